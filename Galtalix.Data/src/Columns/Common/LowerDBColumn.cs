/*
 * Renders LOWER around the inner column's SQL, e.g. name gives LOWER(name). When ContainsDBColumn
 * is false it uses the base class rendering.
 */
using System;
using System.Text;


namespace Galtalix.Data.Columns.Common
{
    [Serializable]
    public class LowerDBColumn : ComplexDBColumn
    {
        /// <summary>
        /// The alias has no default here, so callers must pass one, even if it is empty.
        /// </summary>
        public LowerDBColumn(DBColumn innerDbColumn, string columnAliasName)
            : base(innerDbColumn, columnAliasName)
        {
        }

        public override string Wrap(DBColumn column)
        {
            if (ContainsDBColumn)
            {
                return new StringBuilder()
                    .Append("LOWER")
                    .Append("(")
                    .Append(InnerColumn.Wrap(column))
                    .Append(")")
                    .ToString();
            }
            return base.Wrap(column);
        }

        protected override object Clone()
        {
            // Copies the wrapper around a clone of the inner column, with the same alias.
            return new LowerDBColumn(((System.ICloneable)InnerColumn).Clone() as DBColumn, ColumnAliasName);
        }
    }
}
