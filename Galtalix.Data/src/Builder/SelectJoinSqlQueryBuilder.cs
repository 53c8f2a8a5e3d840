/*
 * Extends the select builder with joins, which are held in a repository created for this builder.
 * The Join overloads add a joined builder and return a connector for stating the ON condition. The
 * column, FROM and parameter steps then fold the joined builders' columns, join text and filters
 * into this one query. The repository's references include this builder itself, so each step skips
 * it with ReferenceEquals. RegisterAll and UnregisterAll(alias) add or drop every column of one
 * joined table, tagged with a key made from its alias.
 */
namespace Galtalix.Data.Builder
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Text;

    using Galtalix.Data.Core;
    using Galtalix.Data.Columns;
    using Galtalix.Data.Columns.Common;
    using Galtalix.Data.Definitions;
    using Galtalix.Data.Builder.Join;

    public class SelectJoinSqlQueryBuilder : SelectSqlQueryBuilder, ISqlJoinClause
    {
        /// <summary>
        /// Owns the joined builders and their join definitions.
        /// </summary>
        private readonly SqlJoinRepository __sqlJoinBuilder;

        internal SelectJoinSqlQueryBuilder(TableSchema schema,
                                           string                tableAliasName = "",
                                           string                sqlProviderName = "System.Data.SqlClient")
            : base(schema,
                   tableAliasName,
                   sqlProviderName)
        {
            __sqlJoinBuilder = SqlJoinRepository.New(this);    
        }

        protected override void OnCreateSelectColumnsClause(System.Text.StringBuilder query)
        {
            base.OnCreateSelectColumnsClause(query);

            var references =
                __sqlJoinBuilder
                    .References
                    .Where(r => !ReferenceEquals(this, r));

            // needComma starts true only when this builder's own columns were already written.
            var needComma = InnerColumns.Any();

            foreach (var reference in references)
            {
                // Joined tables without selected columns are skipped, which leaves no empty entry
                // between commas.
                if (!reference.InnerColumns.Any())
                {
                    continue;
                }

                // A leading comma is added only when columns have already been written before
                // this table's columns.
                if (needComma)
                {
                    query.Append(",");
                }
                needComma = true;
                query.Append(
                    String.Join(",",
                    reference
                            .InnerColumns
                            .Select(col => col.Text)));
            }
        }

        protected override void OnCreateParameters(IList<Parameter> paramters,
                                                   object source,
                                                   ref int uniqueIdx)
        {
            
            // Joined filters are numbered from a copy of the counter, and the ref counter is
            // advanced only by the base call.
            var realUniqueIdx = uniqueIdx;
            var references =
                __sqlJoinBuilder
                    .References
                    .Where(r => r.HasWhere && !ReferenceEquals(this, r));

            foreach (var reference in references)
            {
                if (reference.Prepare(source,
                                      ref realUniqueIdx))
                {
                    // Each prepared joined filter becomes a child of this builder's Where before
                    // the base call runs.
                    Where.AddClause(reference.Where);
                }
            }

            base.OnCreateParameters(paramters,
                                    source,
                                    ref uniqueIdx);
        }

        protected override void OnCreateFromClause(System.Text.StringBuilder query)
        {
            base.OnCreateFromClause(query);

            // A space follows the base FROM text, then each join's text is appended in order with
            // no separator between joins.
            query.Append(" ");

            foreach (var join in __sqlJoinBuilder.SqlJoins)
            {
                query.Append(join.ToString());
            }
        }

        public override void UnregisterAll()
        {
            base.UnregisterAll();
        }

        public void RegisterAll(string tableAliasName)
        {
            var reference =
                __sqlJoinBuilder.FindSqlBuilder(tableAliasName);

            // An unknown alias adds nothing.
            if (reference != null)
            {
                DBColumn outerColumn = null;

                foreach (var def in reference.TableSchema.Columns)
                {
                    outerColumn =
                        reference.Column(def.ColumnName, String.Empty);
                    // The tag lets UnregisterAll(alias) find exactly the columns added for this
                    // alias.
                    outerColumn.Tag = MakeKey(tableAliasName);

                    InnerColumns.Add(outerColumn);
                }
            }
        }

        public void UnregisterAll(string tableAliasName)
        {
            var columns =
                InnerColumns
                    .Where(col => String.Equals(col.Tag, MakeKey(tableAliasName)))
                    .ToList();

            foreach (var col in columns)
            {
                Remove(col);
            }
        }

        public JoinPart InPart(string tableAliasName)
        {
            var reference =
                FindSqlBuilder(tableAliasName);

            if (reference != null)
            {
                return
                    JoinPart.Real(this, reference);
            }

            // An unknown alias gives a null-object part rather than a null reference.
            return JoinPart.Null(this, null);
        }

        public ISqlJoinConnector Join(TableSchema schema,
                                      string tableAliasName,
                                      JoinType joinType = JoinType.InnerJoin)
        {
            // The joined builder is created with the SqlClient provider and the given alias,
            // whatever provider this builder uses.
            var sqlJoin =
                __sqlJoinBuilder.AddSqlJoin(this,
                                            schema.SelectBuilder(tableAliasName, "System.Data.SqlClient"),
                                            joinType,
                                            false);

            return SqlJoinConnector.New(sqlJoin, __sqlJoinBuilder, SqlJoinOnClause.New(sqlJoin, __sqlJoinBuilder));
        }

        public ISqlJoinConnector Join(SelectSqlQueryBuilder sqlQueryBuilder,
                                      string tableAliasName,
                                      JoinType joinType = JoinType.InnerJoin)
        {
            var sqlJoin =
                __sqlJoinBuilder.AddSqlJoin(this,
                                            sqlQueryBuilder,
                                            joinType,
                                            true);

            return SqlJoinConnector.New(sqlJoin, __sqlJoinBuilder, SqlJoinOnClause.New(sqlJoin, __sqlJoinBuilder));
        }

        public ISqlJoinConnector Join(Type entityType, 
                                      string tableAliasName,
                                      JoinType joinType = JoinType.InnerJoin)
        {
            // The type is mapped into a schema, and the schema overload does the rest.
            return Join(
                TableSchema.New(
                    TableMapper.From(entityType), true),
                tableAliasName,
                joinType);
        }

        public ISqlJoinConnector Join<T>(string tableAliasName,
                                         JoinType joinType = JoinType.InnerJoin)
        {
            return Join(
                TableSchema.New(
                    TableMapper.From(typeof(T)), true),
                tableAliasName,
                joinType);
        }

        /// <summary>
        /// An empty alias gives the shared register key. Otherwise the key is a fixed prefix plus
        /// the alias in upper case, so "ord" and "ORD" yield the same key.
        /// </summary>
        private string MakeKey(string tableAliasName)
        {
            if (String.IsNullOrEmpty(tableAliasName))
            {
                return KEY_COLUMN_REG;
            }

            return "REGISTER_20130625_F_" + tableAliasName.ToUpper();
        }

        internal SelectSqlQueryBuilder FindSqlBuilder(string tableAliasName)
        {
            return __sqlJoinBuilder.FindSqlBuilder(tableAliasName);
        }
    }
}
