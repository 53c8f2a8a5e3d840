-- InventoryBatchUpdate.Create: the table its bulk copy fills with InventoryObject rows
-- ("||"-delimited inventory lines). ${full_table_name}: schema.table.
CREATE TABLE ${full_table_name} (
    [CUST_CD] NVARCHAR(15)  NOT NULL,
    [CUST_NM] NVARCHAR(100) NULL,
    [SHIP_CD] NVARCHAR(40)  NOT NULL,
    [SHIP_NM] NVARCHAR(100) NULL,
    [ITEM_CD] NVARCHAR(20)  NOT NULL,
    [ITEM_NM] NVARCHAR(100) NULL,
    [EDITION] NVARCHAR(20)  NULL,
    [AUTO_GB] NVARCHAR(1)   NULL,
    [HASH]    INT           NULL,
    PRIMARY KEY ([CUST_CD], [SHIP_CD], [ITEM_CD])
)
