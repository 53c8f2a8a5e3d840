-- InventoryBatchUpdate.Drop: drops the table when it exists.
-- ${table_name}, ${schema}: its name and schema; ${full_table_name}: schema.table.
IF EXISTS (SELECT * FROM INFORMATION_SCHEMA.TABLES
            WHERE TABLE_NAME = N'${table_name}' AND TABLE_SCHEMA = N'${schema}')
    BEGIN
        DROP TABLE ${full_table_name}
    END
