/*
 * Excludes rows whose column value appears in a nested SELECT builder's results. The text is the
 * column text, NOT IN, and the inner query's command text in parentheses.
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
    /// NotIn句を表すクラスです。
    /// </summary>
    internal class SqlQueryBuilderNotInClause : ConditionalClauseForSqlQueryBuilder
    {
        #region @ Constructors

        public SqlQueryBuilderNotInClause(DBColumn column, SelectSqlQueryBuilder builder)
            : base(column, builder)
        {
        }

        #endregion

        #region @ Methods

        protected override StringBuilder CreateText(StringBuilder query)
        {
            return query
                .Append(this.ColumnText)
                .Append(" ")
                .Append("NOT IN")
                .Append(" ")
                .Append("(")
                .Append(this.SqlQuery.CommandText)
                .Append(")");
        }

        protected override object Clone()
        {
            // Both the column and the inner builder are cloned, so changing the copy's subquery
            // leaves the original clause untouched.
            return new SqlQueryBuilderNotInClause((this.Column as ICloneable).Clone() as DBColumn, (this.InnerBuilder as ICloneable).Clone() as SelectSqlQueryBuilder);
        }

        #endregion
    }
}
