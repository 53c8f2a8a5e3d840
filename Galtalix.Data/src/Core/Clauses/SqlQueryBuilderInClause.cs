/*
 * Tests a column against the rows of a nested SELECT builder. The text is the column text, IN, and
 * the inner query's command text in parentheses.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.Common;
using Galtalix.Common.Utils;
using Galtalix.Data.Columns;
using Galtalix.Data.Builder;
namespace Galtalix.Data.Core.Clauses
{
    /// <summary>
    /// In句を表すクラスです。
    /// </summary>
    internal class SqlQueryBuilderInClause : ConditionalClauseForSqlQueryBuilder
    {
        #region @ Constructors

        public SqlQueryBuilderInClause(DBColumn column, SelectSqlQueryBuilder builder)
            : base(column, builder)
        {
        }

        #endregion

        #region @ Methods

        protected override object Clone()
        {
            // Only the column is cloned. The copy receives the same inner builder instance, so the
            // original and the clone render from one shared subquery builder.
            return new SqlQueryBuilderInClause((this.Column as ICloneable).Clone() as DBColumn, this.InnerBuilder);
        }

        protected override StringBuilder CreateText(StringBuilder query)
        {
            return query
                .Append(this.ColumnText)
                .Append(" ")
                .Append("IN")
                .Append(" ")
                .Append("(")
                .Append(this.SqlQuery.CommandText)
                .Append(")");
        }

        #endregion
    }
}
