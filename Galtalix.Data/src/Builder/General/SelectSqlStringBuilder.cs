/*
 * A SQL Server select builder that differs from its base only in how the WHERE body is written:
 * parameters are inlined as literals through ToWhereText.
 */
using System.Linq;
using Galtalix.Data.Definitions;
using Galtalix.Data.Core;
using System.Text;

namespace Galtalix.Data.Builder.General {
	internal class SelectSqlStringBuilder : SelectSqlQueryBuilder {

		#region Constructor
		public SelectSqlStringBuilder(TableSchema schema, string tableAliasName = "") : base(schema, tableAliasName, "System.Data.SqlClient") {

		}
		#endregion

		#region Sql Query Overriding
		protected override void OnCreateWhereClause(StringBuilder query) {
			query.Append(SqlStringBuilderUtils.ToWhereText(Where));
		}
		#endregion
	}
}
