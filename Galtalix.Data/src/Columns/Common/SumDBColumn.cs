/*
 * Aggregate column that renders SUM(x) through string.Format, e.g. an inner column rendered as
 * amount gives SUM(amount). When ContainsDBColumn is false it uses the base class rendering.
 */
using System;


namespace Galtalix.Data.Columns.Common
{
    [Serializable]
    public class SumDBColumn : ComplexDBColumn
    {
        public SumDBColumn(DBColumn innerDbColumn, string columnAliasName = "")
            : base(innerDbColumn, columnAliasName)
        {
        }

        public override string Wrap(DBColumn column)
        {
            if (ContainsDBColumn)
            {
                return string.Format("SUM({0})", InnerColumn.Wrap(column));
            }
            return base.Wrap(column);
        }

        protected override object Clone()
        {
            // The copy wraps a clone of the inner column and keeps the alias.
            return new SumDBColumn(((System.ICloneable)InnerColumn).Clone() as DBColumn, ColumnAliasName);
        }
    }
}
