/*
 * Renders REPLICATE of the inner column's SQL repeated a fixed count. When ContainsDBColumn is
 * false it uses the base class rendering.
 */
using System;
using System.Text;


namespace Galtalix.Data.Columns.Microsoft
{
    [Serializable]
    class ReplicateDBColumn : ComplexDBColumn
    {
        int __count;

        public ReplicateDBColumn(DBColumn innerDbColumn, int count, string columnAliasName = "")
            : base(innerDbColumn, columnAliasName)
        {
            __count = count;
        }

        public override string Wrap(DBColumn column)
        {
            if (ContainsDBColumn)
            {
                // The count is appended as an integer, e.g. name with count 3 gives
                // REPLICATE(name,3).
                return new StringBuilder()
                    .Append("REPLICATE")
                    .Append("(")
                    .Append(InnerColumn.Wrap(column))
                    .Append(",")
                    .Append(__count)
                    .Append(")")
                    .ToString();
            }
            return base.Wrap(column);
        }

        protected override object Clone()
        {
            // The clone keeps the count and alias, and wraps a clone of the inner column.
            return new ReplicateDBColumn(((System.ICloneable)InnerColumn).Clone() as DBColumn, __count, ColumnAliasName);
        }
    }
}
