/*
 * Renders LTRIM around the inner column's SQL, e.g. an inner column rendered as name gives
 * LTRIM(name). When ContainsDBColumn is false it uses the base class rendering instead.
 */
using System;
using System.Text;


namespace Galtalix.Data.Columns.Common
{
    [Serializable]
    public class LTrimDBColumn : ComplexDBColumn
    {
        public LTrimDBColumn(DBColumn innerDbColumn, string columnAliasName = "")
            : base(innerDbColumn, columnAliasName)
        {
        }

        public override string Wrap(DBColumn column)
        {
            if (ContainsDBColumn)
            {
                return new StringBuilder()
                    .Append("LTRIM")
                    .Append("(")
                    .Append(InnerColumn.Wrap(column))
                    .Append(")")
                    .ToString();
            }
            return base.Wrap(column);
        }

        protected override object Clone()
        {
            // Builds a new instance around a clone of the inner column, taken through ICloneable,
            // and keeps the alias.
            return new LTrimDBColumn(((System.ICloneable)InnerColumn).Clone() as DBColumn, ColumnAliasName);
        }
    }
}
