/*
 * Bitwise AND between the inner column's SQL and a fixed operand, e.g. flags & 4. The sealed Wrap
 * in BitwiseDBColumn renders the inner column and passes that text here.
 */
using System;
using System.Text;


namespace Galtalix.Data.Columns.Microsoft
{
    [Serializable]
    class AndBitwiseDBColumn : BitwiseDBColumn
    {
        public AndBitwiseDBColumn(
            DBColumn innerDbColumn,
            object operand,
            string columnAliasName = "")
            : base(innerDbColumn, operand, columnAliasName)
        {
        }

        protected override string Bitwise(string columnText, object operand)
        {
            // A ComplexDBColumn inner keeps its grouping by getting extra parentheses. For
            // example, an arithmetic inner rendered as (a + b) becomes ((a + b)) & 4.
            if ((ContainsDBColumn) && (InnerColumn is ComplexDBColumn))
            {
                return new StringBuilder()
                    .Append("(")
                    .Append(columnText)
                    .Append(")")
                    .Append(" ")
                    .Append(Op(Operator))
                    .Append(" ")
                    .Append(operand).ToString();
            }
            else
            {
                // A plain column is written bare, e.g. flags & 4. The operand is appended through
                // its ToString, with no quoting.
                return new StringBuilder()
                    .Append(columnText)
                    .Append(" ")
                    .Append(Op(Operator))
                    .Append(" ")
                    .Append(operand).ToString();
            }
        }

        protected override object Clone()
        {
            // The clone reuses the same operand object and wraps a clone of the inner column.
            return new AndBitwiseDBColumn(((System.ICloneable)InnerColumn).Clone() as DBColumn, Operand, ColumnAliasName);
        }

        public override BitwiseOperator Operator
        {
            get { return BitwiseOperator.And; }
        }
    }
}
