-- MapBatchService.CreateTableSet: the cell table of a map table set (MapTableSet.Cell).
-- ${table_name}: full table name. Column order is the order MapBatchService fills rows in.
CREATE TABLE ${table_name} (
    [CAT_CD]  NVARCHAR(7)   NOT NULL,
    [TYPE]    NVARCHAR(7)   NOT NULL,
    [NAME]    NVARCHAR(100) NOT NULL,
    [SCALE]   NVARCHAR(50)  NOT NULL,
    [USAGE]   NVARCHAR(50)  NULL,
    [TITLE]   NVARCHAR(255) NULL,
    [EDITION] NVARCHAR(20)  NULL,
    [U_ID]    NVARCHAR(50)  NULL,
    [HCODE]   INT           NULL,
    PRIMARY KEY ([CAT_CD], [TYPE], [NAME], [SCALE])
)
