using System;
using System.Text;


namespace Galtalix.Data.Columns.Microsoft
{
    /// <summary>
    /// Renders ASCII(inner), the code of the leftmost character.
    /// </summary>
    [Serializable]
    class AsciiDBColumn : ComplexDBColumn
    {
        public AsciiDBColumn(DBColumn innerDbColumn, string columnAliasName = "")
            : base(innerDbColumn, columnAliasName)
        {
        }

        public override string Wrap(DBColumn column)
        {
            // Falls back to the base rendering when there is no inner column, avoiding ASCII().
            if (ContainsDBColumn)
            {
                return new StringBuilder()
                    .Append("ASCII")
                    .Append("(")
                    .Append(InnerColumn.Wrap(column))
                    .Append(")")
                    .ToString();
            }
            return base.Wrap(column);
        }

        /// <summary>
        /// Deep copy of the inner column keeps clones independent of the source.
        /// </summary>
        protected override object Clone()
        {
            return new AsciiDBColumn(((System.ICloneable)InnerColumn).Clone() as DBColumn, ColumnAliasName);
        }
    }
}
