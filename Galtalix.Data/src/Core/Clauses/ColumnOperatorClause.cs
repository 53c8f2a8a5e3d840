/*
 * Compares one column with another. The text is the first column's text, the operator literal from
 * OperatorUtil and the second column's Text, such as A >= B. An empty value array goes to the
 * base, since nothing is bound as a parameter.
 */
using System;
using Galtalix.Data.Columns;
using Galtalix.Data.Core.Clauses;
using System.Text;
namespace Galtalix.Data.Core.Clauses
{
    internal class ColumnOperatorClause : OperatorClause
    {
        #region @ Fields

        private DBColumn __column2;

        #endregion

        #region @ Constructors

        #endregion
        #region @ Constructors

        public ColumnOperatorClause(DBColumn column1, Operator @operator, DBColumn column2)
            : base(column1, new object[0], @operator)
        {
            // The second column is cloned and the alias is cleared on the copy only, so the
            // caller's column keeps its alias and the comparison renders the copy without one.
            this.__column2 = (column2 as ICloneable).Clone() as DBColumn;
            this.__column2.ColumnAliasName = string.Empty;
        }

        #endregion
        #region @ Methods

        protected override StringBuilder CreateText(StringBuilder query)
        {
            return query
                .Append(this.ColumnText)
                .Append(" ")
                .Append(OperatorUtil.OpToLiteral(this.Operator))
                .Append(" ")
                .Append(this.__column2.Text);
        }

        protected override object Clone()
        {
            return new ColumnOperatorClause((this.Column as ICloneable).Clone() as DBColumn, this.Operator, (this.__column2 as ICloneable).Clone() as DBColumn);
        }

        #endregion
    }
}
