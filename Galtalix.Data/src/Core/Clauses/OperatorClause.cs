/*
 * Compares a column with one bound value using a comparison operator. The text is the column text,
 * the operator literal and ParameterName(0), so GreaterThanEquals gives the column text, >= and
 * the first parameter name. Only the first value appears in the text. An operator that
 * OperatorUtil does not map throws NotSupportedException when the text is built, not in the
 * constructor.
 */
using System;
using Galtalix.Data.Columns;
using System.Text;

namespace Galtalix.Data.Core.Clauses
{
    internal class OperatorClause : ConditionalClause
    {
        #region @ Fields

        private Operator __operator;

        #endregion

        #region @ Constructors

        public OperatorClause(DBColumn column, object[] values, Operator @operator)
            : base(column, values)
        {
            this.__operator = @operator;
        }

        #endregion
        #region @ Methods

        protected override StringBuilder CreateText(StringBuilder query)
        {
            return query.Append(this.ColumnText)
                             .Append(" ")
                             .Append(OperatorUtil.OpToLiteral(this.Operator))
                             .Append(" ")
                             .Append(this.ParameterName(0));
        }

        protected override object Clone()
        {
            return new OperatorClause((this.Column as ICloneable).Clone() as DBColumn, this.Values, this.__operator);
        }

        #endregion

        #region @ Properties

        protected Operator Operator
        {
            get { return this.__operator; }
        }

        #endregion
    }
}
