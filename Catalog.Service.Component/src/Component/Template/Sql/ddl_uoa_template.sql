-- MapBatchService.CreateTableSet: the unit-of-sale table of a map table set
-- (MapTableSet.UnitOfSale). ${table_name}: full table name.
CREATE TABLE ${table_name} (
    [CAT_CD] NVARCHAR(7)   NOT NULL,
    [TYPE]   NVARCHAR(7)   NOT NULL,
    [ID]     NVARCHAR(50)  NOT NULL,
    [CAT_NO] NVARCHAR(50)  NULL,
    [TITLE]  NVARCHAR(255) NULL,
    [USAGE]  NVARCHAR(50)  NULL,
    [U_TYPE] NVARCHAR(50)  NULL,
    [HCODE]  INT           NULL,
    PRIMARY KEY ([CAT_CD], [TYPE], [ID])
)
