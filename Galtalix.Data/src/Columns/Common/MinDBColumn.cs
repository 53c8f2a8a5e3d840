/*
 * Aggregate column that renders MIN around the inner column's SQL, e.g. price gives MIN(price).
 * When ContainsDBColumn is false it uses the base class rendering.
 */
using System;
using System.Text;


namespace Galtalix.Data.Columns.Common
{
    [Serializable]
    class MinDBColumn : ComplexDBColumn
    {
        public MinDBColumn(DBColumn column, string columnAliasName = "")
            : base(column, columnAliasName)
        {
        }

        public override string Wrap(DBColumn column)
        {
            if (ContainsDBColumn)
            {
                return new StringBuilder()
                    .Append("MIN")
                    .Append("(")
                    .Append(InnerColumn.Wrap(column))
                    .Append(")")
                    .ToString();
            }
            return base.Wrap(column);
        }

        protected override object Clone()
        {
            // The copy wraps a clone of the inner column and reuses the alias, so the two wrappers
            // never share an inner column object.
            return new MinDBColumn(((System.ICloneable)InnerColumn).Clone() as DBColumn, ColumnAliasName);
        }
    }
}
