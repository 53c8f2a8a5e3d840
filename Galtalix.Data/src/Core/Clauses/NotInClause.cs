/*
 * Builds a NOT IN condition with one bound parameter per value. CreateText joins the names from
 * ParameterName(index) with commas inside parentheses, so two values give the column text, NOT IN
 * and two parameter names. No values give NOT IN ().
 */
using System;
using System.Linq;
using System.Text;
using System.Data.Common;
using Galtalix.Common.Utils;
using Galtalix.Data.Columns;

namespace Galtalix.Data.Core.Clauses
{
    /// <summary>
    /// NotIn句を表すクラスです。
    /// </summary>
    internal class NotInClause : ConditionalClause
    {
        #region @ Constructors

        public NotInClause(DBColumn column, object[] values)
            : base(column, values)
        {
        }

        #endregion

        #region @ Methods

        protected override object Clone()
        {
            return new NotInClause((this.Column as ICloneable).Clone() as DBColumn, this.Values);
        }

        protected override StringBuilder CreateText(StringBuilder query)
        {
            return query
                .Append(this.ColumnText)
                .Append(" ")
                .Append("NOT IN")
                .Append(" ")
                .Append("(")
                .Append(string.Join(",", this.Values.Select((val, index) => this.ParameterName(index))))
                .Append(")");
        }

        #endregion
    }
}
