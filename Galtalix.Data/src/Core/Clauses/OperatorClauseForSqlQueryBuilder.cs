/*
 * Compares a column with the result of a nested SELECT builder. The text is the column text, the
 * operator literal, and then the inner query's command text in parentheses, so LessThan gives the
 * column text, < and the parenthesised inner command text. An unmapped operator throws
 * NotSupportedException from OperatorUtil when the text is built.
 */
using System;
using Galtalix.Data.Columns;
using Galtalix.Data.Builder;
using System.Text;

namespace Galtalix.Data.Core.Clauses
{
    internal class OperatorClauseForSqlQueryBuilder : ConditionalClauseForSqlQueryBuilder
    {
        #region @ Fields

        private Operator __operator = Operator.Equals;

        #endregion

        #region @ Constructors

        public OperatorClauseForSqlQueryBuilder(DBColumn column, SelectSqlQueryBuilder builder, Operator @operator)
            : base(column, builder)
        {
            // The Equals default on the field is always replaced here, since this is the only
            // constructor.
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
                             .Append("(")
                             .Append(this.SqlQuery.CommandText)
                             .Append(")");
        }

        protected override object Clone()
        {
            // Both the column and the inner builder are cloned, so the copy renders from its own
            // subquery builder.
            return new OperatorClauseForSqlQueryBuilder((this.Column as ICloneable).Clone() as DBColumn, (this.InnerBuilder as ICloneable).Clone() as SelectSqlQueryBuilder, this.__operator);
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
