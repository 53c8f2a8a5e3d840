/*
 * Builds a SQL Server UPDATE statement with values inlined as quoted literals, in both the SET
 * list and the WHERE text.
 */
using System;
using System.Linq;
using System.Text;
using Galtalix.Data.Core;
using Galtalix.Data.Definitions.Helper;
using Galtalix.Data.Definitions;

namespace Galtalix.Data.Builder.General {
	internal class UpdateSqlStringBuilder : UpdateSqlQueryBuilder {

		#region Constructor
		public UpdateSqlStringBuilder(TableSchema schema) : base(schema, "System.Data.SqlClient") { }

		protected override string CreateQueryStatement(StringBuilder query) {
			// Only DataParameter entries form the SET list. A column Name holding A'B and a null
			// Age give Name='A''B',Age=NULL.
			query.Append("UPDATE")
				.Append(" ")
				.Append(DefinitionHelper.FullTableName(TableSchema))
				.Append(" ")
				.Append("SET")
				.Append(" ")
				.Append(
					string.Join(
					",",
						InnerParameters.Where(p => (p is DataParameter))
							.Select(p => p.ColumnName + "=" + (p.Value == null ? "NULL" : "'" + SqlStringBuilderUtils.Normalize(p.Value) + "'"))
					)
				);
			if (HasWhere) {
				query.Append(" ")
				.Append("WHERE")
				.Append(" ")
				.Append(SqlStringBuilderUtils.ToWhereText(Where));
			}
			return query.ToString();
		}
		#endregion

	}
}
