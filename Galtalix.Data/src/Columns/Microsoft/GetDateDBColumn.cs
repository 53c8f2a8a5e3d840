/*
 * A builder-bound column that always renders GETDATE(). Wrap ignores its argument, and the base
 * column name is empty. Clone rebuilds the column on whichever container it is given.
 */
using Galtalix.Data.Builder;
using Galtalix.Data.Columns.Common;

namespace Galtalix.Data.Columns.Microsoft
{
    public class GetDateDBColumn : SimpleDBColumn
    {
        public GetDateDBColumn(SqlQueryBuilder builder, string columnAliasName = "")
            : base(string.Empty, builder, columnAliasName)
        {
        }

        public override string Wrap(DBColumn column)
        {
            return "GETDATE()";
        }

        protected override object Clone(SqlQueryBuilder container)
        {
            return new GetDateDBColumn(container, ColumnAliasName);
        }
    }
}
