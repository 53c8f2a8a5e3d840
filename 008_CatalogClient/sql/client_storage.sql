-- Ship database (client_storage.db): the tables 008's stores write and read, and the ones
-- 004, 011 and 019 query directly. Make it with:  sqlite3 client_storage.db < client_storage.sql
-- Integers are INTEGER (read back as Int64); the map stores and SqlNoticeService fill rows by
-- column position, so the column order below is the order their value arrays use.

-- Map catalogue (SqlMapService, SqlMapBatchService; MapTableSet names them).
CREATE TABLE TB_INFO_MAP (
    CAT_CD      TEXT    NOT NULL,
    TYPE        TEXT    NOT NULL,
    EDITION     TEXT,
    V_SCHEMA    TEXT,
    HCODE       INTEGER,
    PRIMARY KEY (CAT_CD, TYPE)
);

CREATE TABLE TB_INFO_CELL (
    CAT_CD      TEXT    NOT NULL,
    TYPE        TEXT    NOT NULL,
    NAME        TEXT    NOT NULL,
    SCALE       TEXT    NOT NULL,
    USAGE       TEXT,
    TITLE       TEXT,
    EDITION     TEXT,
    U_ID        TEXT,
    HCODE       INTEGER,
    PRIMARY KEY (CAT_CD, TYPE, NAME, SCALE)
);

-- LATITUDE/LONGITUDE: millionths of a degree.
CREATE TABLE TB_INFO_POS (
    CAT_CD      TEXT    NOT NULL,
    TYPE        TEXT    NOT NULL,
    NAME        TEXT    NOT NULL,
    SCALE       TEXT    NOT NULL,
    GRP_ID      INTEGER NOT NULL,
    SEQ_NO      INTEGER NOT NULL,
    LATITUDE    INTEGER,
    LONGITUDE   INTEGER,
    HCODE       INTEGER,
    PRIMARY KEY (CAT_CD, TYPE, NAME, SCALE, GRP_ID, SEQ_NO)
);

CREATE TABLE TB_INFO_UOS (
    CAT_CD      TEXT    NOT NULL,
    TYPE        TEXT    NOT NULL,
    ID          TEXT    NOT NULL,
    CAT_NO      TEXT,
    TITLE       TEXT,
    USAGE       TEXT,
    U_TYPE      TEXT,
    HCODE       INTEGER,
    PRIMARY KEY (CAT_CD, TYPE, ID)
);

-- Ship inventory (SqlInventoryService, ShipInventory).
CREATE TABLE TB_INFO_INVT (
    CUST_CD     TEXT    NOT NULL,
    CUST_NM     TEXT,
    SHIP_CD     TEXT    NOT NULL,
    SHIP_NM     TEXT,
    IMO         TEXT,
    ITEM_CD     TEXT    NOT NULL,
    ITEM_NM     TEXT,
    EDITION     TEXT,
    AUTOGB      TEXT,
    ONBOARD_YN  TEXT,
    ONBOARD_EDT TEXT,
    REG_DATE    DATETIME,
    PRIMARY KEY (CUST_CD, SHIP_CD, ITEM_CD)
);

-- Version stamps (VersionInfoService, _VersionInfo).
CREATE TABLE TB_INFO_VERSION (
    CAT_CD      TEXT    NOT NULL,
    CODE        TEXT    NOT NULL,
    VERSION     INTEGER,
    PRIMARY KEY (CAT_CD, CODE)
);

-- Notices (SqlNoticeService; NoticeT, NoticeFileT). IDX comes from the package.
CREATE TABLE TB_INFO_NOTICE (
    IDX         INTEGER NOT NULL PRIMARY KEY,
    OWN_CD      TEXT,
    SUBJECT     TEXT,
    BODY        TEXT,
    REG_ID      TEXT,
    REG_IP      TEXT,
    REG_DATE    DATETIME
);

CREATE TABLE TB_INFO_NOTICE_FILE (
    IDX         INTEGER NOT NULL PRIMARY KEY,
    PIDX        INTEGER NOT NULL,
    DISP_NM     TEXT,
    FILE_NM     TEXT,
    FILE_SIZE   INTEGER,
    MIME_TYPE   TEXT,
    REG_ID      TEXT,
    REG_IP      TEXT,
    REG_DATE    DATETIME
);

-- Code tables (ClientCodeService; CodeDetail, CodeCategory). TIMESTAMP is read as byte[].
CREATE TABLE TB_CFG_CODE (
    CODE         TEXT    NOT NULL,
    CAT_CD       TEXT    NOT NULL,
    NAME         TEXT    NOT NULL,
    DESCRIPTION  TEXT,
    DATA         BLOB,
    VALUE        TEXT,
    ACRONYM      TEXT,
    TAG          TEXT,
    ORDINAL      INTEGER,
    IN_USE       TEXT,
    IS_VISIBLE   TEXT,
    IS_IMMUTABLE TEXT,
    IS_DELETED   TEXT,
    TIMESTAMP    BLOB,
    REG_ID       TEXT,
    REG_IP       TEXT,
    REG_DATE     DATETIME,
    PRIMARY KEY (CAT_CD, CODE)
);

CREATE TABLE TB_CFG_CODE_CATEGORY (
    CAT_CD       TEXT    NOT NULL PRIMARY KEY,
    NAME         TEXT    NOT NULL,
    DESCRIPTION  TEXT,
    SCHEMA_NAME  TEXT,
    TABLE_NAME   TEXT,
    ORDINAL      INTEGER,
    IN_USE       TEXT,
    IS_VISIBLE   TEXT,
    IS_IMMUTABLE TEXT,
    IS_DELETED   TEXT,
    TIMESTAMP    BLOB,
    REG_ID       TEXT,
    REG_IP       TEXT,
    REG_DATE     DATETIME
);

-- Read by 011 (DbHandlerClass.GetPortList, DeleteBasketItem).
CREATE TABLE PORT_INFO (
    COUNTRY     TEXT,
    PORT_NAME   TEXT,
    LATITUDE    TEXT,
    LONGITUDE   TEXT
);

CREATE TABLE TB_BASKET (
    TYPE        TEXT    NOT NULL,
    CATALOG_NO  TEXT    NOT NULL
);
