/*
 * Renders SUBSTRING of the inner column's SQL with a fixed start index and length. When
 * ContainsDBColumn is false it uses the base class rendering.
 */
using System;
using System.Text;


namespace Galtalix.Data.Columns.Microsoft
{
    [Serializable]
    class SubstringDBColumn : ComplexDBColumn
    {
        int __startIndex;

        int __length;

        public SubstringDBColumn(DBColumn innerDbColumn, int startIndex, int length, string columnAliasName = "")
            : base(innerDbColumn, columnAliasName)
        {
            __startIndex = startIndex;
            __length = length;
        }

        public override string Wrap(DBColumn column)
        {
            if (ContainsDBColumn)
            {
                // Both numbers are written as integers in the order start, length, with no spaces.
                // For example, name with start 2 and length 4 gives SUBSTRING(name,2,4); the
                // values pass through unchanged.
                return new StringBuilder()
                    .Append("SUBSTRING")
                    .Append("(")
                    .Append(InnerColumn.Wrap(column))
                    .Append(",")
                    .Append(__startIndex)
                    .Append(",")
                    .Append(__length)
                    .Append(")")
                    .ToString();
            }
            return base.Wrap(column);
        }

        protected override object Clone()
        {
            // The clone keeps the start, length and alias, and wraps a clone of the inner column.
            return new SubstringDBColumn(((System.ICloneable)InnerColumn).Clone() as DBColumn, __startIndex, __length, ColumnAliasName);
        }
    }
}
