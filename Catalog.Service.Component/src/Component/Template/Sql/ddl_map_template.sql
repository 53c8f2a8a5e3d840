-- MapBatchService.CreateTableSet: the map catalogue table of a map table set (MapTableSet.Map).
-- ${table_name}: full table name. Column order is the order MapBatchService fills rows in.
CREATE TABLE ${table_name} (
    [CAT_CD]         NVARCHAR(7)   NOT NULL,
    [TYPE]           NVARCHAR(7)   NOT NULL,
    [EDITION]        NVARCHAR(20)  NULL,
    [SCHEMA_VERSION] NVARCHAR(20)  NULL,
    [DATE_STAMP]     NVARCHAR(8)   NULL,
    [HCODE]          INT           NULL,
    PRIMARY KEY ([CAT_CD], [TYPE])
)
