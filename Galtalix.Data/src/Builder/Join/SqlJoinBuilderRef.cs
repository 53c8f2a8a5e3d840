/*
 * Registry of select builders keyed by table alias, matched case-insensitively by upper-casing the
 * alias. Each entry records whether the builder was supplied by the caller or built from a table
 * schema.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Galtalix.Data.Builder.Join {
	public class SqlJoinBuilderRef {
		public class SqlJoinRef {
			public SqlJoinRef(SelectSqlQueryBuilder builder, bool isquerybuilder) {
				Value = builder;
				IsQueryBuilder = isquerybuilder;
			}

			public SelectSqlQueryBuilder Value { get; private set; }
			public Boolean IsQueryBuilder { get; private set; }
		}

		private SqlJoinBuilderRef() {
		}

		public SqlJoinBuilderRef AddRef<T>(string tableAliasName) {
			return AddRef(tableAliasName, Definitions.TableSchema.New(Definitions.TableMapper.From(typeof(T)), true));
		}

		public SqlJoinBuilderRef AddRef(string tableAliasName, Type entityType) {
			return AddRef(tableAliasName, Definitions.TableSchema.New(Definitions.TableMapper.From(entityType), true));
		}

		public SqlJoinBuilderRef AddRef(string tableAliasName, Definitions.TableSchema schema) {
			// An empty alias is ignored, and an alias already present keeps its first builder, so
			// a later add with the same alias in any letter case changes nothing.
			if (string.IsNullOrEmpty(tableAliasName)) {
				return this;
			}
			if (ContainsRef(tableAliasName)) {
				return this;
			}
			// A builder created here from the schema is flagged false, against true for a builder
			// the caller supplies in the next overload.
			__references[__NomalizeKey(tableAliasName)] = new SqlJoinRef(schema.SelectBuilder(tableAliasName, "System.Data.SqlClient"), false);
			return this;
		}

		public SqlJoinBuilderRef AddRef(string tableAliasName, SelectSqlQueryBuilder sqlQueryBuilder) {
			if (string.IsNullOrEmpty(tableAliasName)) {
				return this;
			}
			if (ContainsRef(tableAliasName)) {
				return this;
			}
			__references[__NomalizeKey(tableAliasName)] = new SqlJoinRef(sqlQueryBuilder, true);
			return this;
		}

		/// <summary>
		/// An empty key maps to N, so ContainsRef or FindRef with an empty alias finds an entry
		/// registered as n or N.
		/// </summary>
		private static String __NomalizeKey(string tableAliasName) {
			if (string.IsNullOrEmpty(tableAliasName)) {
				return "N";
			}
			return tableAliasName.ToUpper();
		}

		public bool ContainsRef(string tableAliasName) {
			return __references.ContainsKey(__NomalizeKey(tableAliasName));
		}

		public SqlJoinRef FindRef(string tableAliasName) {
			if (ContainsRef(tableAliasName)) {
				return __references[__NomalizeKey(tableAliasName)];
			}
			return null;
		}

		public System.Collections.ObjectModel.ReadOnlyCollection<SqlJoinRef> Refs {
			get {
				// Returns a read-only copy of the current values, so later AddRef calls do not
				// change a list already taken.
				return __references.Values.ToList().AsReadOnly();
			}
		}

		IDictionary<string, SqlJoinRef> __references = new Dictionary<string, SqlJoinRef>();

		public static SqlJoinBuilderRef New() {
			return new SqlJoinBuilderRef();
		}
	}
}
