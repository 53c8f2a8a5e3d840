/*
 * Builds a condition from a nested select query instead of literal values. The base constructor
 * gets an empty value array. The nested query is only built when parameter names are initialized,
 * and at that point its parameters become this clause's values and parameters.
 */
using System.Collections.Generic;
using System.Linq;
using Galtalix.Data.Builder;
using Galtalix.Data.Columns;
using Galtalix.Data.Columns.Common;

namespace Galtalix.Data.Core
{
    abstract class ConditionalClauseForSqlQueryBuilder : ConditionalClause
    {
        SelectSqlQueryBuilder __builder;
        SqlQuery __sqlquery;

        public ConditionalClauseForSqlQueryBuilder(DBColumn column, SelectSqlQueryBuilder builder)
            : base(column, new object[0])
        {
            __builder = builder;
        }

        protected override void InitializeParameterNames(IList<ClauseParameter> parameters, ref int uniqueIdx)
        {
            // Ordinals restart at zero for this clause, and unique IDs continue from the caller's
            // counter as it was on entry.
            var paramIndex = 0;
            var paramUniqueID = uniqueIdx;
            // The counter is passed by reference to the inner builder, so the counter the caller
            // sees afterwards is whatever the nested query leaves in it.
            __sqlquery = InnerBuilder.NewSqlQuery(ref uniqueIdx, null, false);

            // Values must be replaced before the loop, because each ClauseParameter constructor
            // reads Values at its ordinal.
            Values = __sqlquery.Parameters.Select(p => p.Value).ToArray();
            foreach (var param in __sqlquery.Parameters)
                parameters.Add(new ClauseParameter(this, InnerBuilder.Column(param.ColumnName), paramIndex++, paramUniqueID++));
        }


        protected SelectSqlQueryBuilder InnerBuilder { get { return __builder; } }
        protected SqlQuery SqlQuery { get { return __sqlquery; } }
    }
}
