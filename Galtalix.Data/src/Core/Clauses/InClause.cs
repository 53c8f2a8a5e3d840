/*
 * Builds an IN condition with one bound parameter per value. CreateText joins ParameterName(0),
 * ParameterName(1) and so on with commas, so three values give the column text, IN and a
 * parenthesised list of three parameter names. An empty value list renders IN ().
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
    /// In句を表すクラスです。
    /// </summary>
    internal class InClause : ConditionalClause
    {
        #region @ Constructors

        public InClause(DBColumn column, object[] values)
            : base(column, values)
        {
        }

        #endregion

        #region @ Methods

        protected override object Clone()
        {
            return new InClause((this.Column as ICloneable).Clone() as DBColumn, this.Values as object[]);
        }

        protected override StringBuilder CreateText(StringBuilder query)
        {
            return query
                .Append(this.ColumnText)
                .Append(" ")
                .Append("IN")
                .Append(" ")
                .Append("(")
                .Append(string.Join(",", this.Values.Select((val, index) => this.ParameterName(index))))
                .Append(")");
        }

        #endregion
    }
}
