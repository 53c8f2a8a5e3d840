/*
 * Builds a SQL SELECT statement for one table schema from toggles and lists held on the builder.
 * CreateQueryStatement writes the keywords in a fixed order and calls a virtual hook for each
 * part, so subclasses such as the join builder can extend the column list or FROM text without
 * changing that order. Parameter creation follows the same split: the base binds WHERE parameters
 * first, then HAVING parameters are numbered from the advanced index. PrepareVolatileColumns adds
 * tagged primary key filters, and ClearVolatileColumns removes the clauses carrying that tag.
 */
namespace Galtalix.Data.Builder
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Text;
    using System.Linq.Expressions;
    using Galtalix.Data.Core;
    using Galtalix.Data.Columns;
    using Galtalix.Data.Definitions;
    using Galtalix.Data.Definitions.Helper;
    using System.Collections;

    public class SelectSqlQueryBuilder : ObjectSqlQueryBuilder
    {
        /// <summary>
        /// Both lists start empty and are exposed as live lists through GroupBy and OrderBy, so
        /// callers add to them directly.
        /// </summary>
        private IList<DBColumn>           __groupBys   = new List<DBColumn>();
        private IList<SortDBColumn>       __orderBys   = new List<SortDBColumn>();
        /// <summary>
        /// Holds 10 rows, but only takes effect once UseTop is set.
        /// </summary>
        private TopSelect                 __topSelect  = new TopSelect(10, TopMethod.Row);
        /// <summary>
        /// All four flags start false, so a new builder writes only SELECT, the columns, FROM and
        /// an optional WHERE; lists filled while a flag is off are kept but not written.
        /// </summary>
        private bool                      __useDistinct;
        private bool                      __useOrderBy;
        private bool                      __useTop;
        private bool                      __useGroupBy;
        /// <summary>
        /// Stays null until Having is read or ChangeHavingRoot runs.
        /// </summary>
        private ConditionalClause         __having;

        public SelectSqlQueryBuilder(TableSchema schema,
                                     string tableAliasName = "",
                                     string sqlProviderName = "System.Data.SqlClient")
            : base(schema,
                   tableAliasName,
                   sqlProviderName)
        {
        }

        /// <summary>
        /// Column texts are joined with bare commas; with texts a and b the output is a,b.
        /// </summary>
        protected virtual void OnCreateSelectColumnsClause(StringBuilder query)
        {
            query
                .Append(
                    String.Join(",",
                    InnerColumns
                        .Select(col => col.Text)));
        }

        /// <summary>
        /// The alias follows the full table name after one space; with no alias only the name is
        /// written.
        /// </summary>
        protected virtual void OnCreateFromClause(StringBuilder query)
        {
            query.Append(DefinitionHelper.FullTableName(TableSchema));

            if (HasTableAliasName)
            {
                query
                    .Append(" ")
                    .Append(TableAliasName);
            }
        }

        /// <summary>
        /// Only the clause text is written here; CreateQueryStatement has already appended the
        /// WHERE keyword, as it does for the other clause hooks.
        /// </summary>
        protected virtual void OnCreateWhereClause(StringBuilder query)
        {
            query.Append(Where.Text);
        }

        protected virtual void OnCreateOrderByClause(StringBuilder query)
        {
            query.Append(
                String.Join(",",
                OrderBy.Select(col => col.Text)));
        }

        protected virtual void OnCreateGroupByClause(StringBuilder query)
        {
            query.Append(
                String.Join(",",
                GroupBy.Select(col => col.Text)));
        }

        protected virtual void OnCreateHavingClause(StringBuilder query)
        {
            query.Append(Having.Text);
        }

        /// <summary>
        /// Having parameters are numbered after the base parameters, and only when grouping is on.
        /// </summary>
        protected override void OnCreateParameters(IList<Parameter> paramters,
                                                   object source,
                                                   ref int uniqueIdx)
        {
            // The base runs first so its WHERE parameters take the lower indexes and HAVING
            // continues from the advanced uniqueIdx.
            base.OnCreateParameters(paramters, source, ref uniqueIdx);

            // This is the same test that guards the HAVING text in CreateQueryStatement, so
            // parameters are created only for a HAVING clause that is written.
            if (UseGroupBy && HasHaving)
            {
                // Parameters are copied only when Prepare reports true.
                if (Having.Prepare(ref uniqueIdx))
                {
                    foreach (ClauseParameter param in Having.Parameters)
                    {
                        InnerParameters.Add(param);
                    }
                }
            }
        }

        /// <summary>
        /// When a source is given and no filter is set, a key = value clause is added per primary
        /// key. Each one is tagged volatile so ClearVolatileColumns can remove it afterwards.
        /// </summary>
        protected internal override void PrepareVolatileColumns(IList<DBColumn> columns,
                                                           object source,
                                                           ref int uniqueIdx)
        {
            // The base runs first, before any key filter is added.
            base.PrepareVolatileColumns(columns, source, ref uniqueIdx);            

            ConditionalClause clause = null;

            // WhereAutoGenerate is virtual, so a subclass decides when key filters are added; by
            // default it needs a source and an empty filter.
            if (WhereAutoGenerate(source))
            {
                foreach (var colDef in Col.PrimaryKeys())
                {
                    clause =
                        Querier.Equals(
                            colDef.ColumnName,
                            Col.Value<object>(colDef.ColumnName, source));

                    clause.Tag = KEY_COLUMN_VOLATILE;

                    Where.AddClause(clause);
                }
            }
        }

        protected internal override void ClearVolatileColumns(object source)
        {
            base.ClearVolatileColumns(source);

            // ToArray takes a snapshot, because clauses are removed during the loop.
            foreach (ConditionalClause clause in
                Where.Clauses.ToArray())
            {
                // Only clauses carrying the volatile tag are removed; clauses the caller added
                // stay in Where. Only the top level of Where.Clauses is scanned.
                if (String.Equals(clause.Tag, KEY_COLUMN_VOLATILE))
                {
                    Where.RemoveClause(clause);
                }
            }
        }

        protected virtual bool WhereAutoGenerate(object source)
        {
            // A single existing clause turns the key filter off, and so does a null source.
            return source != null && !Where.HasChildClauses;
        }

        /// <summary>
        /// Clauses are written in SQL order: DISTINCT before TOP, and WHERE, GROUP BY, HAVING,
        /// ORDER BY. HAVING is written only when UseGroupBy is on.
        /// </summary>
        protected override string CreateQueryStatement(StringBuilder query)
        {
            // With DISTINCT and TOP both on, the start reads SELECT DISTINCT, then Top.Text and a
            // space; each optional word brings its own trailing space, so a flag that is off adds
            // nothing.
            query
                .Append("SELECT")
                .Append(" ")
                .Append(UseDistinct ? "DISTINCT" : String.Empty)
                .Append(UseDistinct ? " " : String.Empty)
                .Append(UseTop ? Top.Text : String.Empty)
                .Append(UseTop ? " " : String.Empty);

            OnCreateSelectColumnsClause(query);

            query
                .Append(" ")
                .Append("FROM")
                .Append(" ");

            OnCreateFromClause(query);

            if (HasWhere)
            {
                OnCreateWhereClause(query
                                        .Append(" ")
                                        .Append("WHERE")
                                        .Append(" "));
            }

            // GROUP BY needs both the flag and at least one column; HAVING below is tested on its
            // own and does not look at the GroupBy list.
            if (UseGroupBy && HasGroupBy)
            {
                OnCreateGroupByClause(query
                                        .Append(" ")
                                        .Append("GROUP BY")
                                        .Append(" "));
            }

            if (UseGroupBy && HasHaving)
            {
                OnCreateHavingClause(query
                                        .Append(" ")
                                        .Append("HAVING")
                                        .Append(" "));
            }

            // ORDER BY is written last, and only when UseOrderBy is on and OrderBy has entries.
            if (UseOrderBy && HasOrderBy )
            {
                OnCreateOrderByClause(query
                                        .Append(" ")
                                        .Append("ORDER BY")
                                        .Append(" "));
            }

            return query.ToString();
        }

        /// <summary>
        /// Replaces the having root, discarding any clauses already added.
        /// </summary>
        public void ChangeHavingRoot(WhereRoot havingRoot)
        {
            // AND picks an AND root; any other WhereRoot value gives an OR root.
            __having = (havingRoot == WhereRoot.AND) ? Querier.And() : Querier.Or();
        }

        public bool UseDistinct
        {
            get
            {
                return __useDistinct;
            }
            set
            {
                __useDistinct = value;
            }
        }

        public virtual bool UseOrderBy
        {
            get
            {
                return __useOrderBy;
            }
            set
            {
                __useOrderBy = value;
            }
        }

        public bool UseTop
        {
            get
            {
                return __useTop;
            }
            set
            {
                __useTop = value;
            }
        }

        public bool UseGroupBy
        {
            get
            {
                return __useGroupBy;
            }
            set
            {
                __useGroupBy = value;
            }
        }

        /// <summary>
        /// The setter replaces the whole TopSelect, which is written only while UseTop is on.
        /// </summary>
        public TopSelect Top
        {
            get
            {
                return __topSelect;
            }
            set
            {
                __topSelect = value;
            }
        }

        /// <summary>
        /// There is no setter: the same list instance is returned each time and is changed in
        /// place.
        /// </summary>
        public IList<SortDBColumn> OrderBy
        {
            get
            {
                return __orderBys;
            }
        }

        public IList<DBColumn> GroupBy
        {
            get
            {
                return __groupBys;
            }
        }

        /// <summary>
        /// Created lazily as an AND root on first access.
        /// </summary>
        public ConditionalClause Having
        {
            get
            {
                if (__having == null)
                {
                    __having = Querier.And();
                }
                return __having;
            }
        }

        /// <summary>
        /// Reading this creates an empty AND root through the Having getter if none exists yet.
        /// </summary>
        protected internal bool HasHaving
        {
            get
            {
                return Having.HasChildClauses;
            }
        }

        protected internal bool HasOrderBy
        {
            get
            {
                // True once at least one entry is in the list.
                return 0 < __orderBys.Count;
            }
        }

        protected internal bool HasGroupBy
        {
            get
            {
                return 0 < __groupBys.Count;
            }
        }
    }
}
