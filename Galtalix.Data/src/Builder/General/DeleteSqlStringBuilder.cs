/*
 * Builds the text of a SQL Server DELETE statement from a table schema. Where-clause parameters
 * are written into the text as quoted literals through SqlStringBuilderUtils.ToWhereText, not left
 * as placeholders.
 */
using System.Linq;
using System.Text;
using Galtalix.Data.Core;
using Galtalix.Data.Definitions;
using Galtalix.Data.Definitions.Helper;

namespace Galtalix.Data.Builder.General {
	internal class DeleteSqlStringBuilder : DeleteSqlQueryBuilder {

		#region Constructor
		public DeleteSqlStringBuilder(TableSchema schema) : base(schema, "System.Data.SqlClient") { }
		#endregion

		protected override string CreateQueryStatement(StringBuilder query) {
			query.Append("DELETE")
				.Append(" ")
				.Append("FROM")
				.Append(" ")
				.Append(DefinitionHelper.FullTableName(TableSchema));
			// With no where clause, no WHERE is appended, so the statement targets every row of
			// the table.
			if (HasWhere) {
				query.Append(" ")
				.Append("WHERE")
				.Append(" ")
				.Append(SqlStringBuilderUtils.ToWhereText(Where));
			}
			return query.ToString();
		}
	}
}
