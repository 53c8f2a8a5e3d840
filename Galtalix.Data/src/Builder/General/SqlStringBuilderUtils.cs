/*
 * Turns values into SQL literal text, and replaces parameter names in a where-clause text with
 * those literals.
 */
using System;
using System.Text;
using Galtalix.Data.Core;
using Galtalix.Data.Builder;

namespace Galtalix.Data.Builder.General {
	 internal static class SqlStringBuilderUtils {

		/// <summary>
		/// Null gives an empty string, and a DateTime becomes yyyy-MM-dd HH:mm:ss. Single quotes
		/// are doubled and leading or trailing commas are trimmed, so O'Neil becomes O''Neil.
		/// </summary>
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
			string text = clause.Text ?? string.Empty;
			StringBuilder builder = new StringBuilder();
			int i = 0;
			while (i < text.Length) {
				string matchName = null;
				object matchValue = null;
				// The longest parameter name that matches at position i wins. With @id and @id2
				// defined, the text a=@id2 has @id2 replaced whole, not @id followed by 2.
				foreach (ClauseParameter param in clause.Parameters) {
					string name = param.ParameterName;
					if (!string.IsNullOrEmpty(name) && text.Length - i >= name.Length
						&& string.CompareOrdinal(text, i, name, 0, name.Length) == 0
						&& (matchName == null || name.Length > matchName.Length)) {
						matchName = name;
						matchValue = param.Value;
					}
				}
				if (matchName == null) {
					builder.Append(text[i]);
					i++;
					continue;
				}
				builder.Append(matchValue == null ? "NULL" : "'" + Normalize(matchValue) + "'");
				i += matchName.Length;
			}
			return builder.ToString();
		}
	}
}
