/*
 * Extends the generic select builder to produce SQLite syntax, expressing TOP as a trailing LIMIT
 * and adding an optional OFFSET. The clauses are written in the order SELECT [DISTINCT], columns,
 * FROM, WHERE, GROUP BY, HAVING, ORDER BY, LIMIT, OFFSET, and each is included only when it is
 * enabled and has content. LimitOffset holds the number of rows to skip and renders itself as
 * "OFFSET n".
 */
using System;
using System.Text;

using Galtalix.Data.Columns;
using Galtalix.Data.Columns.Common;
using Galtalix.Data.Builder;
using Galtalix.Data.Definitions;
using Galtalix.Data.Core;

namespace Catalog.Client.Data.Sqlite
{
    public sealed class SqliteSelectSqlQueryBuilder : SelectSqlQueryBuilder
    {
        public SqliteSelectSqlQueryBuilder(TableSchema schema, string tableAliasName = "", string sqlProviderName = "System.Data.Sqlite")
            : base(schema, tableAliasName, sqlProviderName) { }

        /// <summary>
        /// The offset of 10 is emitted only when UseLimitOffset and UseTop are both set. MakeBlock
        /// always overwrites the offset before use.
        /// </summary>
        private LimitOffset __offset = LimitOffset.New(10);
        private bool __useOffset = false;

        protected override string CreateQueryStatement(StringBuilder query)
        {
            // DISTINCT and its trailing space are added only when UseDistinct is set. Otherwise a
            // single space separates SELECT from the columns.
            query.Append("SELECT").Append(" ").Append(UseDistinct ? "DISTINCT" : string.Empty).Append(UseDistinct ? (" ") : (string.Empty));

            /**** Select attributes ****/
            OnCreateSelectColumnsClause(query);

            /**** FROM: Target tables ****/
            query.Append(" ").Append("FROM").Append(" ");
            OnCreateFromClause(query);

            /***** WHERE: Create where clause *****/
            if (HasWhere)
                OnCreateWhereClause(query.Append(" ").Append("WHERE").Append(" "));

            /***** GROUP BY: Create group by clause if use *****/
            if (UseGroupBy && HasGroupBy)
                OnCreateGroupByClause(query.Append(" ").Append("GROUP BY").Append(" "));

            // HAVING is written only when GROUP BY is in use.
            if (UseGroupBy && HasHaving)
                OnCreateHavingClause(query.Append(" ").Append("HAVING").Append(" "));

            /***** ORDER BY: Attributes order by *****/
            if (UseOrderBy && HasOrderBy)
                OnCreateOrderByClause(query.Append(" ").Append("ORDER BY").Append(" "));

            // SQLite's LIMIT counts rows and cannot express a percentage, so percent TOP is
            // rejected.
            if (UseTop)
            {
                if (TopMethod.Percent == Top.Method)
                    throw new NotSupportedException("Sqlite doesn't support limits for percent.");
                else
                    query.Append(" ").Append("LIMIT").Append(" ").Append(Top.TopCount);
            }

            // SQLite accepts OFFSET only after LIMIT, so OFFSET requires UseTop. For example, TOP
            // 10 with offset 20 ends the query with " LIMIT 10 OFFSET 20".
            if (UseTop && this.UseLimitOffset)
            {
                query.Append(" ").Append(__offset.Text);
            }

            return query.ToString();
        }

        
        /// <summary>
        /// get LimitOffset object
        /// </summary>
        public LimitOffset Offset
        {
            get => __offset;
            set => __offset = value;
        }

        /// <summary>
        /// get/set value offset use.
        /// </summary>
        public bool UseLimitOffset
        {
            get => __useOffset;
            set => __useOffset = value;
        }
    }

    /// <summary>
    /// Row-skip count used to render the OFFSET clause.
    /// </summary>
    public sealed class LimitOffset : IDBColumnText
    {
        long __cnt;

        private LimitOffset(long cnt)
        {
            this.__cnt = cnt;
        }

        public static LimitOffset New(long cnt) => new LimitOffset(cnt);

        /// <summary>
        /// An offset of 0 renders as "OFFSET 0". The builder does not check HasOffsest.
        /// </summary>
        public override string ToString() => "OFFSET " + this.__cnt.ToString();

        /// <summary>
        /// Is offset used.
        /// </summary>
        public bool HasOffsest => 0 < __cnt;

        /// <summary>
        /// current offset value
        /// </summary>
        public long Offset
        {
            get => __cnt;
            set => __cnt = value;
        }

        /// <summary>
        /// get expression text.
        /// </summary>
        public string Text => ToString();
    }
}
