/*
 * Abstract base for bitwise column expressions. It stores an operand, and its sealed Wrap renders
 * the inner column and hands that text, with the operand, to the subclass's Bitwise. Each subclass
 * reports its Operator and formats the result, using Op for the symbol.
 */
using System;


namespace Galtalix.Data.Columns.Microsoft
{
    [Serializable]
    public abstract class BitwiseDBColumn : ComplexDBColumn
    {
        private object __operand = null;


        public BitwiseDBColumn(
            DBColumn innerDbColumn,
            object operand,
            string columnAliasName = "")
            : base(innerDbColumn, columnAliasName)
        {
            __operand = operand;
        }

        /// <summary>
        /// Sealed, so every subclass shares this path and only customises Bitwise. When
        /// ContainsDBColumn is false the base class rendering is used and Bitwise is not called.
        /// </summary>
        public sealed override string Wrap(DBColumn column)
        {
            if (ContainsDBColumn)
            {
                return Bitwise(InnerColumn.Wrap(column), Operand);
            }
            return base.Wrap(column);
        }
        
        protected abstract string Bitwise(string columnText, object operand);

        protected static string Op(BitwiseOperator @operator)
        {
            // Maps the four operators to their symbols. Any other value throws
            // NotSupportedException.
            switch (@operator)
            {
                case BitwiseOperator.And:
                    return "&";
                case BitwiseOperator.Or:
                    return "|";
                case BitwiseOperator.Not:
                    return "~";
                case BitwiseOperator.Xor:
                    return "^";
                default:
                    throw new NotSupportedException();
            }
        }

        public abstract BitwiseOperator Operator
        {
            get;
        }

        public object Operand
        {
            get
            {
                return __operand;
            }
        }
    }
}
