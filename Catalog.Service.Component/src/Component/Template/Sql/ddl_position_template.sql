-- MapBatchService.CreateTableSet: the polygon vertex table of a map table set
-- (MapTableSet.Position). ${table_name}: full table name. LATITUDE/LONGITUDE are millionths of a
-- degree; GRP_ID and SEQ_NO are smallint (PositionChangeSetSelector reads them as short).
CREATE TABLE ${table_name} (
    [CAT_CD]    NVARCHAR(7)   NOT NULL,
    [TYPE]      NVARCHAR(7)   NOT NULL,
    [NAME]      NVARCHAR(100) NOT NULL,
    [SCALE]     NVARCHAR(50)  NOT NULL,
    [GRP_ID]    SMALLINT      NOT NULL,
    [SEQ_NO]    SMALLINT      NOT NULL,
    [LATITUDE]  INT           NULL,
    [LONGITUDE] INT           NULL,
    [HCODE]     INT           NULL,
    PRIMARY KEY ([CAT_CD], [TYPE], [NAME], [SCALE], [GRP_ID], [SEQ_NO])
)
