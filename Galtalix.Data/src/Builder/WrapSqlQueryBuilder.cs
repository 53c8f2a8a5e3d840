/*
 * Builds a SELECT whose FROM clause is another builder's query in parentheses, optionally followed
 * by an alias. The constructor reuses the inner builder's table schema, and outer columns are
 * looked up by each inner column's alias or name. PrepareVolatileColumns builds the inner query
 * and stores it. OnCreateParameters and OnCreateFromClause both read that stored query, so they
 * depend on PrepareVolatileColumns having run first in the same build. The inner build receives
 * the same uniqueIdx counter by reference, so it advances the counter that the outer build then
 * continues from.
 */
#region Imported Types

using Galtalix.Data.Definitions;
using System.Collections.Generic;
using Galtalix.Data.Columns;
using Galtalix.Data.Columns.Common;
using Galtalix.Data.Core;
using System.Linq;
using System.Text;

#endregion

namespace Galtalix.Data.Builder
{
    public class WrapSqlQueryBuilder : SelectSqlQueryBuilder
    {
        private SqlQueryBuilder __innerBuilder;
        private SqlQuery __query;

        /// <summary>
        /// Constructor initialize all components
        /// </summary>
        /// <param name="builder"></param>
        /// <param name="tableAliasName"></param>
        /// <param name="sqlProviderName"></param>
        public WrapSqlQueryBuilder(SqlQueryBuilder builder, string tableAliasName = "", string sqlProviderName = "System.Data.SqlClient")
            : base(builder.TableSchema, tableAliasName, sqlProviderName)
        {
            __innerBuilder = builder;
        }

        /// <summary>
        /// Mark columns to <see cref="SelectSqlQueryBuilder.InnerColumns"/>
        /// </summary>
        public override void RegisterAll()
        {
            // With no inner columns the default registration is used. Otherwise each inner column
            // is mirrored by its alias when it has one, else by its name, since that is the name
            // the wrapped query exposes.
            if (InnerBuilder.Columns.Count == 0)
            {
                base.RegisterAll();
                return;
            }

            foreach (DBColumn col in InnerBuilder.Columns)
            {
                DBColumn col2 = null;

                if( col.HasColumnAliasName )
                {
                    col2 = this.Column( col.ColumnAliasName );
                }
                else
                {
                    col2 = this.Column(col.ColumnName);
                }

                // Tagged KEY_COLUMN_REG, unlike the KEY_COLUMN_VOLATILE tag used for columns
                // prepared per build.
                col2.Tag = KEY_COLUMN_REG;
                InnerColumns.Add(col2);
            }
        }

        protected internal override void PrepareVolatileColumns(IList<DBColumn> columns, object source, ref int uniqueIdx)
        {
            try
            {
                // The inner query must be built before the FROM clause and parameters are
                // produced; if it throws, the error is passed on to the caller.
                __query = InnerBuilder.NewSqlQuery(ref uniqueIdx, source, false);
            }
            catch
            {
                throw;
            }

            // Columns are derived from the inner builder only when the caller supplied none; a
            // non-empty list is left unchanged.
            if (!columns.Any())
            {
                if (!InnerBuilder.Columns.Any())
                {
                    base.PrepareVolatileColumns(columns, source, ref uniqueIdx);
                    return;
                }

                foreach (DBColumn c in InnerBuilder.Columns)
                {
                    DBColumn c2 = null;

                    if (c.HasColumnAliasName)
                    {
                        c2 = this.Column(c.ColumnAliasName);
                    }
                    else
                    {
                        c2 = this.Column(c.ColumnName);
                    }

                    c2.Tag = KEY_COLUMN_VOLATILE;
                    columns.Add(c2);
                }

                // Once its columns have been copied outward, the inner builder is marked as
                // volatiled and its volatile columns are cleared for this source.
                InnerBuilder.SetAsVolatiled();
                InnerBuilder.ClearVolatileColumns(source);
            }
        }

        protected override void OnCreateParameters(IList<Data.Core.Parameter> parameters, object source, ref int uniqueIdx)
        {
            // Outer parameters come first, followed by the inner query's parameters in the inner
            // query's own order.
            base.OnCreateParameters(parameters, source, ref uniqueIdx);

            foreach (Parameter param in __query.Parameters)
            {
                parameters.Add(param);
            }
        }

        /// <summary>
        /// Return false
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        protected override bool WhereAutoGenerate(object source)
        {
            return false;
        }

        protected override void OnCreateFromClause(StringBuilder query)
        {
            // For inner text "SELECT a FROM t" and alias x this appends "(SELECT a FROM t) x".
            // Without an alias only the parenthesised text is written.
            query.Append("(").Append(__query.CommandText).Append(")")
                .Append(HasTableAliasName ? " " : string.Empty)
                .Append(HasTableAliasName ? TableAliasName : string.Empty);
        }

        public override bool UseOrderBy
        {
            get
            {
                return base.UseOrderBy;
            }
            set
            {
                // The setting is also pushed down to the inner builder when that builder is a
                // SelectSqlQueryBuilder, so both levels share the same ORDER BY choice.
                base.UseOrderBy = value;

                if (InnerBuilder != null && InnerBuilder is SelectSqlQueryBuilder)
                {
                    (InnerBuilder as SelectSqlQueryBuilder).UseOrderBy = value;
                }
            }
        }

        protected SqlQueryBuilder InnerBuilder
        {
            get { return __innerBuilder; }
        }
    }
}
