-- Ship database (client_storage.db): the tables Catalog.Client's stores write and read, and the ones
-- UpdateWizard, Catalogue and PaperProductManagement query directly. Make it with:  sqlite3 client_storage.db < client_storage.sql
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

-- Read by Catalogue (DbHandlerClass.GetPortList, DeleteBasketItem).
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

-- Code rows the programs read (ClientCodeService; UpdateWizard's DbHandlerClass joins C201 by NAME).
-- C101 map types: VALUE places a catalogue in its group (1-19 UKHO digital, 20-29 UKHO paper,
-- 31-39 Korea, 41-49 Japan, 51-59 Australia, 61-69 US, 71-77 the misc catalogues 60x) and is the
-- byte a map file stores; the shore (Catalog.Service.Component catalog_codes.sql) has the same codes and values.
-- C102 media types: VALUE is the character a map file stores. C201 message types: one per update
-- group, named as UpdateWizard's VersionManager names them.
INSERT INTO TB_CFG_CODE_CATEGORY (CAT_CD, NAME, IS_DELETED) VALUES
    ('C101', 'MAP TYPE', 'N'), ('C102', 'MEDIA TYPE', 'N'), ('C201', 'MESSAGE TYPE', 'N');

INSERT INTO TB_CFG_CODE (CAT_CD, CODE, NAME, VALUE, IS_DELETED) VALUES
    ('C101', '101', 'AVCS', '1', 'N'), ('C101', '102', 'ARCS', '2', 'N'), ('C101', '103', 'E_NP', '3', 'N'),
    ('C101', '104', 'ADP_TT', '4', 'N'), ('C101', '105', 'ADP_LIGHTS', '5', 'N'), ('C101', '106', 'ADRS2', '6', 'N'),
    ('C101', '107', 'ADRS1345', '7', 'N'), ('C101', '108', 'ADRS6', '8', 'N'),
    ('C101', '121', 'ATT', '21', 'N'), ('C101', '122', 'ALL', '22', 'N'), ('C101', '123', 'ALRS', '23', 'N'),
    ('C101', '124', 'ASD', '24', 'N'), ('C101', '126', 'ADMIRALTY', '26', 'N'),
    ('C101', '201', 'KOREA', '31', 'N'), ('C101', '301', 'JAPAN', '41', 'N'),
    ('C101', '401', 'AUSTRALIA', '51', 'N'), ('C101', '501', 'US', '61', 'N'),
    ('C101', '601', 'DOMESTIC', '71', 'N'), ('C101', '602', 'FOREIGN', '72', 'N'), ('C101', '603', 'UKHO MISC', '73', 'N'),
    ('C101', '604', 'KOREA MISC', '74', 'N'), ('C101', '605', 'JCG MISC', '75', 'N'), ('C101', '606', 'AUS MISC', '76', 'N'),
    ('C101', '607', 'FAA MISC', '77', 'N'),
    ('C102', '100', 'UNKNOWN', 'U', 'N'), ('C102', '102', 'DIGITAL', 'D', 'N'), ('C102', '103', 'PAPER', 'P', 'N'),
    ('C201', '101', 'UKHO', '101', 'N'), ('C201', '102', 'KOREA', '102', 'N'), ('C201', '103', 'JAPAN', '103', 'N'),
    ('C201', '104', 'AUSTRALIA', '104', 'N'), ('C201', '105', 'US', '105', 'N'),
    ('C201', '110', 'DOMESTIC PUB', '110', 'N'), ('C201', '120', 'FOREIGN PUB', '120', 'N'),
    ('C201', '130', 'UKHO MISC', '130', 'N'), ('C201', '140', 'KOREA MISC', '140', 'N'),
    ('C201', '150', 'JCG MISC', '150', 'N'), ('C201', '160', 'AUS MISC', '160', 'N'),
    ('C201', '170', 'FAA MISC', '170', 'N'), ('C201', '201', 'INVENTORY', '201', 'N'),
    ('C201', '305', 'NOTICE', '305', 'N');

-- One version row per update group; 0 is nothing installed, so the first package (version 1)
-- follows it.
INSERT INTO TB_INFO_VERSION (CAT_CD, CODE, VERSION)
    SELECT CAT_CD, CODE, 0 FROM TB_CFG_CODE WHERE CAT_CD = 'C201';
