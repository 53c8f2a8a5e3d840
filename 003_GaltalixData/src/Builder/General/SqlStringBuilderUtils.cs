using System;
using System.Text;
using Galtalix.Data.Core;
using Galtalix.Data.Builder;

namespace Galtalix.Data.Builder.General {
	 internal static class SqlStringBuilderUtils {

		public static string Normalize(object value) {
			if (value == null) {
				return string.Empty;
			}
			if (value is DateTime) {
				value = ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss");
			}
			return value.ToString().Replace("'", "''").Trim(new char[] { ',' });
		}

		public static string ToWhereText(ConditionalClause clause) {
			StringBuilder builder = new StringBuilder(clause.Text);
			foreach (ClauseParameter param in clause.Parameters) {
				builder.Replace(param.ParameterName, "'" + Normalize(param.Value) + "'");
			}
			return builder.ToString();
		}
	}
}
