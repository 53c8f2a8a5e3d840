/*
 * Builds a DELETE statement for the schema's table, with its parameters. OnCreateParameters fills
 * the Where clause when the caller set no filter, prepares it, and copies its parameters into the
 * caller's list. CreateQueryStatement writes DELETE FROM with the full table name and adds WHERE
 * only when Where has clauses, so its text depends on Where having been filled first.
 */
namespace Galtalix.Data.Builder
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Text;
    using Galtalix.Data.Columns;
    using Galtalix.Data.Core;
    using Galtalix.Data.Definitions;
    using Galtalix.Data.Definitions.Helper;

    public class DeleteSqlQueryBuilder : CrudSqlQueryBuilder
    {
        public DeleteSqlQueryBuilder(TableSchema schema, string sqlProviderName = "System.Data.SqlClient")
            : base(schema, sqlProviderName)
        {

        }

        protected override void OnCreateParameters(IList<Parameter> parameters,
                                                   object source,
                                                   ref int uniqueIdx)
        {
            // With no explicit filter, the filter becomes key = value for each primary key read
            // from source. A type without primary keys fails the build instead of deleting every
            // row of the table.
            if (!Where.HasChildClauses)
            {
                // Each primary key gives one equality clause whose value is read from source, so a
                // two-column key yields two clauses.
                foreach (var clause in
                    Col.PrimaryKeys()
                       .Select(col =>
                            Querier.Equals(
                                col.ColumnName,
                                Col.Value<object>(col.ColumnName, source))))
                {
                    Where.AddClause(clause);
                }
                if (!Where.HasChildClauses)
                    throw new InvalidOperationException("No primary key or filter selects the rows to delete.");
            }

            // The counter is passed by reference so parameter numbering continues across builders.
            // Parameters are copied only when Prepare returns true.
            if (Where.Prepare(ref uniqueIdx))
            {
                foreach (ClauseParameter param in Where.Parameters)
                {
                    parameters.Add(param);
                }
            }
        }

        protected override string CreateQueryStatement(StringBuilder query)
        {
            query
                .Append("DELETE")
                .Append(" ")
                .Append("FROM")
                .Append(" ")
                .Append(DefinitionHelper.FullTableName(TableSchema));

            // Without clauses the statement has no WHERE and covers the whole table.
            if (Where.HasChildClauses)
            {
                query
                    .Append(" ")
                    .Append("WHERE")
                    .Append(" ")
                    .Append(Where.Text);
            }

            return query.ToString();
        }
    }
}
