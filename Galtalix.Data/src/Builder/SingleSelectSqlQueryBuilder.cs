/*
 * Turns a select into a lookup by primary key for the span of one build. PrepareVolatileColumns
 * saves the Top, OrderBy, GroupBy and Distinct flags and the current filter, then swaps in an AND
 * of key equality clauses. ClearVolatileColumns restores the flags and the saved filter. The two
 * calls must pair in that order, or the key filter stays in place.
 */
namespace Galtalix.Data.Builder
{
    using System;
    using System.Collections.Generic;

    using Galtalix.Data.Columns;
    using Galtalix.Data.Core;
    using Galtalix.Data.Definitions;
    using Galtalix.Data.Definitions.Helper;
    
    internal class SingleSelectSqlQueryBuilder : SelectSqlQueryBuilder
    {
        private bool __useTop;
        private bool __useOrderBy;
        private bool __useGroupBy;
        private bool __useDistinct;
        private ConditionalClause __cloneWhereClause;

        public SingleSelectSqlQueryBuilder(TableSchema schema,
                                           string      tabltAliasName = "",
                                           string      sqlProviderName = "System.Data.SqlClient")
            : base(schema,
                   tabltAliasName,
                   sqlProviderName)
        {
        }

        protected internal override void PrepareVolatileColumns(IList<DBColumn> columns,
                                                           object source,
                                                           ref int uniqueIdx)
        {
            base.PrepareVolatileColumns(columns, source, ref uniqueIdx);

            // Saved here so ClearVolatileColumns can put them back after the build.
            __useTop        = UseTop;
            __useOrderBy    = UseOrderBy;
            __useGroupBy    = UseGroupBy;
            __useDistinct   = UseDistinct;

            // The caller's filter is saved, empty or not, so the restore puts back this query's
            // own filter.
            __cloneWhereClause = Where;

            Where = Querier.And();

            foreach (var def in Col.PrimaryKeys())
            {
                // With a source, each key is compared with its value read from that object.
                if (source != null)
                {
                    Where.AddClause(
                        Querier.Equals(
                            def.ColumnName,
                            Col.Value<object>(def.ColumnName, source)));
                }
                else
                {
                    // Without a source, each key is compared with its type's default, such as 0
                    // for an int key and null for a string key.
                    Where.AddClause(
                        Querier.Equals(
                            def.ColumnName,
                            def.Type.IsValueType ? Activator.CreateInstance(def.Type) : null));
                }
            }
        }

        protected internal override void ClearVolatileColumns(object source)
        {
            base.ClearVolatileColumns(source);

            UseTop      = __useTop;
            UseOrderBy  = __useOrderBy;
            UseGroupBy  = __useGroupBy;
            UseDistinct = __useDistinct;

            // The temporary key clause is emptied of its clauses and parameters before the saved
            // filter is put back.
            Where.InnerCaluses.Clear();
            Where.InnerParameters.Clear();
            Where = null;
            Where = __cloneWhereClause;
        }
    }
}
