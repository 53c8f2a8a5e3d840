/*
 * Renders a bitwise NOT as a prefix on the inner column's SQL, with the symbol taken from Op.
 */
using System;


namespace Galtalix.Data.Columns.Microsoft
{
    [Serializable]
    class NotBitwiseDBColmn : BitwiseDBColumn
    {
        public NotBitwiseDBColmn(
            DBColumn innerDbColumn,
            object operand,
            string columnAliasName = "")
            : base(innerDbColumn, operand, columnAliasName)
        {
        }

        protected override string Bitwise(string columnText, object operand)
        {
            // A ComplexDBColumn inner is parenthesised so the prefix applies to the whole
            // expression, e.g. ~(LEN(x)). A plain column is written bare, e.g. ~flags.
            if ((ContainsDBColumn) && (InnerColumn is ComplexDBColumn))
            {
                return string.Format("{0}({1})", Op(Operator), columnText);
            }
            else
            {
                return string.Format("{0}{1}", Op(Operator), columnText);
            }
        }

        protected override object Clone()
        {
            // The clone reuses the same operand object and wraps a clone of the inner column.
            return new NotBitwiseDBColmn(((System.ICloneable)InnerColumn).Clone() as DBColumn, Operand, ColumnAliasName);
        }

        public override BitwiseOperator Operator
        {
            get { return BitwiseOperator.Not; }
        }
    }
}
