/*
 * Picks the column type for a query builder: DataTableColumn when the schema maps to a DataTable,
 * otherwise ObjectColumn.
 */
using System.Data;
using Galtalix.Data.Builder;

namespace Galtalix.Data
{
    internal static class ColumnFactory
    {
        public static IColumn New(SqlQueryBuilder builder)
        {
            if (builder.TableSchema.MapTo is DataTable)
            {
                return new DataTableColumn(builder);
            }

            return new ObjectColumn(builder);
        }
    }
}
