/*
 * Renders DAY around the inner column's SQL, e.g. created gives DAY(created). When
 * ContainsDBColumn is false it uses the base class rendering.
 */
using System;
using System.Text;


namespace Galtalix.Data.Columns.Microsoft
{
    [Serializable]
    class DayDBColumn : ComplexDBColumn
    {
        public DayDBColumn(DBColumn innerDbColumn, string columnAliasName = "")
            : base(innerDbColumn, columnAliasName)
        {
        }

        public override string Wrap(DBColumn column)
        {
            if (ContainsDBColumn)
            {
                return new StringBuilder()
                    .Append("DAY")
                    .Append("(")
                    .Append(InnerColumn.Wrap(column))
                    .Append(")")
                    .ToString();
            }
            return base.Wrap(column);
        }

        protected override object Clone()
        {
            // Copies the wrapper around a clone of the inner column, keeping the alias.
            return new DayDBColumn(((System.ICloneable)InnerColumn).Clone() as DBColumn, ColumnAliasName);
        }
    }
}
