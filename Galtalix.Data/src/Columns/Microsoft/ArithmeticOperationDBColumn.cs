/*
 * Renders an infix arithmetic expression from two columns and an operator, each side rendered
 * through its own Wrap. The first column also goes to the base constructor as the inner column.
 * Wrap and Clone work only from the two private operand fields.
 */
using System;
using System.Text;


namespace Galtalix.Data.Columns.Microsoft
{
    [Serializable]
    class ArithmeticOperationDBColumn : ComplexDBColumn
    {
        DBColumn __column1 = null;

        DBColumn __column2 = null;

        ArithmeticOperator __operator;


        public ArithmeticOperationDBColumn(DBColumn column1, DBColumn column2, ArithmeticOperator @operator, string columnAliasName = "")
            : base(column1, columnAliasName)
        {
            __column1 = column1;
            __column2 = column2;
            __operator = @operator;
        }
        
        public override string Wrap(DBColumn column)
        {
            // The infix form is built only when both operands are non-null. For example, columns
            // price and qty with Mulitiply render as (price * qty), and nested operations render
            // as ((a + b) * c). If either operand is null, the base class rendering is used.
            if ((__column1 != null) && (__column2 != null))
            {
                // The expression is parenthesised so that its grouping holds when it is nested
                // inside another operation.
                return new StringBuilder()
                    .Append("(")
                    .Append(__column1.Wrap(column))
                    .Append(" ")
                    .Append(Op(__operator))
                    .Append(" ")
                    .Append(__column2.Wrap(column))
                    .Append(")").ToString();
            }
            return base.Wrap(column);
        }

        protected string Op(ArithmeticOperator @operator)
        {
            // Maps the operator to its SQL symbol. Any value not listed throws
            // NotSupportedException, and that exception surfaces from Wrap.
            switch (@operator)
            {
                case ArithmeticOperator.Add:
                    return "+";
                case ArithmeticOperator.Substract:
                    return "-";
                case ArithmeticOperator.Mulitiply:
                    return "*";
                case ArithmeticOperator.Divide:
                    return "/";
                case ArithmeticOperator.Modulus:
                    return "%";
                default:
                    throw new NotSupportedException();
            }
        }

        protected override object Clone()
        {
            // Clones both operand fields rather than the base inner column. The copy is then
            // rebuilt from those clones with the same operator and alias.
            return new ArithmeticOperationDBColumn(((System.ICloneable)__column1).Clone() as DBColumn, ((System.ICloneable)__column2).Clone() as DBColumn, __operator, ColumnAliasName);
        }
    }
}
