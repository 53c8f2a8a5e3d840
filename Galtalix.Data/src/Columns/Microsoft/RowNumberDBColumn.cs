/*
 * Renders a ROW_NUMBER window column, ordered by a stored SortDBColumn and bound to a builder.
 */
using System.Text;

using Galtalix.Data.Builder;

namespace Galtalix.Data.Columns.Microsoft
{
    class RowNumberDBColumn : SimpleDBColumn
    {
        private SortDBColumn __column = null;

        /// <summary>
        /// The base column name is copied from the sort column, so this column reports the sorted
        /// column's name even though Wrap never uses it.
        /// </summary>
        public RowNumberDBColumn(SortDBColumn column, SqlQueryBuilder builder, string columnAliasName = "")
            : base(column.ColumnName, builder, columnAliasName)
        {
            __column = column;
        }

        public override string Wrap(DBColumn column)
        {
            // The argument is ignored, and the ORDER BY body is the sort column's Text placed
            // inside OVER (...).
            return new StringBuilder("ROW_NUMBER( )")
                .Append(" ")
                .Append("OVER")
                .Append(" ")
                .Append("(")
                .Append("ORDER BY")
                .Append(" ")
                .Append(__column.Text)
                .Append(")")
                .ToString();
        }

        protected override object Clone(SqlQueryBuilder container)
        {
            // The clone copies the sort column and binds the copy to the container passed in.
            return new RowNumberDBColumn(((System.ICloneable)__column).Clone() as SortDBColumn, container, ColumnAliasName);
        }
    }
}
