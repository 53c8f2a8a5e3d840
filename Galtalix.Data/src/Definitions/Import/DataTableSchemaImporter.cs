/*
 * Turns each DataColumn of a DataTable into a column definition, in the table's column order. The
 * base class holds the schema and table and passes the table to Import.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

namespace Galtalix.Data.Definitions.Import
{
    internal sealed class DataTableSchemaImporter : SchemaImporter<DataTable>
    {
        #region ISchemaImporter<DataTable> 멤버

        public DataTableSchemaImporter(TableSchema schema,
            DataTable table)
            : base(schema, table)
        {
        }

        protected override IList<IColumnDefinition> Import(DataTable target)
        {
            // A column is a key when it is in the table's PrimaryKey array. It is read-only when
            // it auto-increments or is marked ReadOnly.
            return
                target.Columns.OfType<DataColumn>()
                    .Select(
                        column =>
                        new ColumnDefinition(column.ColumnName, column.DataType, column.MaxLength,
                                             target.PrimaryKey.Contains(column), column.AutoIncrement || column.ReadOnly,
                                             column.AutoIncrement, (int)column.AutoIncrementSeed,
                                             (int)column.AutoIncrementStep, column.AllowDBNull, column.Ordinal))
                    .ToList<IColumnDefinition>();
        }

        #endregion
    }
}
