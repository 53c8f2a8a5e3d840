/*
 * Renders REPLACE from the inner column's SQL, a search text and a replacement text. Each text is
 * turned into a text column only at render time.
 */
using System;
using System.Text;

using Galtalix.Data.Columns.Common;

namespace Galtalix.Data.Columns.Microsoft
{
    [Serializable]
    class ReplaceDBColumn : ComplexDBColumn
    {
        private string __sourceText;

        private string __targetText;

        public ReplaceDBColumn(DBColumn innerDbColumn, string sourceText, string targetText, string columnAliasName = "")
            : base(innerDbColumn, columnAliasName)
        {
            // Null texts become empty strings, so Wrap and Clone never hand null to TextDBColumn.
            __sourceText = sourceText ?? string.Empty;
            __targetText = targetText ?? string.Empty;
        }

        public override string Wrap(DBColumn column)
        {
            if (ContainsDBColumn)
            {
                // Each text is wrapped in a TextDBColumn bound to this column's Container and
                // appended as an object. Its SQL form is therefore whatever TextDBColumn's
                // ToString yields, placed between commas after the inner column.
                return new StringBuilder()
                    .Append("REPLACE")
                    .Append("(")
                    .Append(InnerColumn.Wrap(column))
                    .Append(",")
                    .Append(new TextDBColumn(__sourceText, Container))
                    .Append(",")
                    .Append(new TextDBColumn(__targetText, Container))
                    .Append(")")
                    .ToString();
            }

            return base.Wrap(column);
        }

        protected override object Clone()
        {
            // The clone keeps both stored texts, already null-free, and wraps a clone of the inner
            // column.
            return new ReplaceDBColumn(((System.ICloneable)InnerColumn).Clone() as DBColumn, __sourceText, __targetText, ColumnAliasName);
        }
    }
}
