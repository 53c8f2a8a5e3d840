/*
 * Implements the ON step of the fluent join API for one SqlJoin, whose A and B sides are its left
 * and right select builders. Comparison methods build a condition with A's Querier, append it to
 * SqlJoin.CurrentClause and return the single connector made in the constructor, so chained
 * conditions keep going to the same join. Join methods create a new SqlJoin whose left side is the
 * current right side B and register it in the shared SqlJoinRepository. They then return a fresh
 * connector and ON clause for that join, so each join hangs off the table joined last.
 */
using System;
using System.Linq;
using Galtalix.Data.Columns;
using Galtalix.Data.Columns.Common;
using Galtalix.Data.Core;
using Galtalix.Data.Core.Clauses;
using Galtalix.Data.Builder.General;

namespace Galtalix.Data.Builder.Join {
	sealed internal class SqlJoinOnClause : ISqlJoinOnClause {

		/// <summary>
		/// The join this ON clause adds conditions to; its A and B sides feed the selector
		/// overloads.
		/// </summary>
		private SqlJoin __sqlJoin;
		/// <summary>
		/// Shared by every join in a chain; it holds builders that are looked up by alias and by
		/// entity type.
		/// </summary>
		private SqlJoinRepository __sqlJoinRepository;
		/// <summary>
		/// Built once and returned by every comparison, so all conditions of this ON clause share
		/// it.
		/// </summary>
		private SqlJoinConnector __sqlJoinConnector;
		/// <summary>
		/// Holds this cast to the interface, because explicit interface implementations can only be
		/// called through it; the This property exposes it.
		/// </summary>
		private ISqlJoinOnClause __self;

		private SqlJoinOnClause(SqlJoin sqlJoin, SqlJoinRepository sqlJoinRepository) {
			__sqlJoin = sqlJoin;
			__sqlJoinRepository = sqlJoinRepository;
			// The connector gets a reference back to this ON clause, linking the pair both ways.
			__sqlJoinConnector = new SqlJoinConnector(__sqlJoin, __sqlJoinRepository, this);
			__self = this;
		}

		#region Conditional join
		#region DBColumn
		ISqlJoinConnector ISqlJoinOnClause.Equals(DBColumn previous, DBColumn current) {
			// The condition is built by A's Querier whichever builders the columns came from, then
			// appended to the join's current clause.
			SqlJoin.CurrentClause.AddClause(SqlJoin.A.Querier.Equals(previous, current));
			return __sqlJoinConnector;
		}

		ISqlJoinConnector ISqlJoinOnClause.Equals(Func<SelectSqlQueryBuilder, DBColumn> previous, Func<SelectSqlQueryBuilder, DBColumn> current) {
			// previous is resolved against the left builder A and current against the right
			// builder B, then the DBColumn overload adds the condition.
			return This.Equals(previous.Invoke(SqlJoin.A), current.Invoke(SqlJoin.B));
		}

		ISqlJoinConnector ISqlJoinOnClause.Equals<T, V>(System.Linq.Expressions.Expression<System.Func<T, object>> previous, System.Linq.Expressions.Expression<System.Func<V, object>> current) {
			// Takes the first builder the repository has for each entity type, so when T and V are
			// the same type both sides resolve to that same builder.
			SelectSqlQueryBuilder first = (SelectSqlQueryBuilder)__sqlJoinRepository.Type<T>().FirstOrDefault();
			SelectSqlQueryBuilder second = (SelectSqlQueryBuilder)__sqlJoinRepository.Type<V>().FirstOrDefault();
			if (first == null || second == null) {
				// Thrown when either entity type has no builder in the repository.
				throw new ArgumentException();
			}
			return This.Equals(first.Column<T>(previous, string.Empty), second.Column<V>(current, string.Empty));
		}
		#endregion

		#region NotEqual
		ISqlJoinConnector ISqlJoinOnClause.NotEquals(DBColumn previous, DBColumn current) {
			// Same flow as Equals, with the condition built by Querier.NotEquals.
			SqlJoin.CurrentClause.AddClause(SqlJoin.A.Querier.NotEquals(previous, current));
			return __sqlJoinConnector;
		}

		ISqlJoinConnector ISqlJoinOnClause.NotEquals(Func<SelectSqlQueryBuilder, DBColumn> previous, Func<SelectSqlQueryBuilder, DBColumn> current) {
			return This.NotEquals(previous.Invoke(SqlJoin.A), current.Invoke(SqlJoin.B));
		}

		ISqlJoinConnector ISqlJoinOnClause.NotEquals<T, V>(System.Linq.Expressions.Expression<System.Func<T, object>> previous, System.Linq.Expressions.Expression<System.Func<V, object>> current) {
			SelectSqlQueryBuilder first = (SelectSqlQueryBuilder)__sqlJoinRepository.Type<T>().FirstOrDefault();
			SelectSqlQueryBuilder second = (SelectSqlQueryBuilder)__sqlJoinRepository.Type<V>().FirstOrDefault();
			if (first == null || second == null) {
				throw new ArgumentException();
			}
			return This.NotEquals(first.Column<T>(previous, string.Empty), second.Column<V>(current, string.Empty));
		}
		#endregion

		#region GreaterThanEquals
		ISqlJoinConnector ISqlJoinOnClause.GreaterThanEquals(DBColumn previous, DBColumn current) {
			// Condition previous >= current, built by A's Querier.
			SqlJoin.CurrentClause.AddClause(SqlJoin.A.Querier.GreaterThanEquals(previous, current));
			return __sqlJoinConnector;
		}

		ISqlJoinConnector ISqlJoinOnClause.GreaterThanEquals(Func<SelectSqlQueryBuilder, DBColumn> previous, Func<SelectSqlQueryBuilder, DBColumn> current) {
			return This.GreaterThanEquals(previous.Invoke(SqlJoin.A), current.Invoke(SqlJoin.B));
		}

		ISqlJoinConnector ISqlJoinOnClause.GreaterThanEquals<T, V>(System.Linq.Expressions.Expression<System.Func<T, object>> previous, System.Linq.Expressions.Expression<System.Func<V, object>> current) {
			SelectSqlQueryBuilder first = (SelectSqlQueryBuilder)__sqlJoinRepository.Type<T>().FirstOrDefault();
			SelectSqlQueryBuilder second = (SelectSqlQueryBuilder)__sqlJoinRepository.Type<V>().FirstOrDefault();
			if (first == null || second == null) {
				throw new ArgumentException();
			}
			return This.GreaterThanEquals(first.Column<T>(previous, string.Empty), second.Column<V>(current, string.Empty));
		}
		#endregion

		#region LessThan
		ISqlJoinConnector ISqlJoinOnClause.LessThan(DBColumn previous, DBColumn current) {
			// Condition previous < current, built by A's Querier.
			SqlJoin.CurrentClause.AddClause(SqlJoin.A.Querier.LessThan(previous, current));
			return __sqlJoinConnector;
		}

		ISqlJoinConnector ISqlJoinOnClause.LessThan(Func<SelectSqlQueryBuilder, DBColumn> previous, Func<SelectSqlQueryBuilder, DBColumn> current) {
			return This.LessThan(previous.Invoke(SqlJoin.A), current.Invoke(SqlJoin.B));
		}

		ISqlJoinConnector ISqlJoinOnClause.LessThan<T, V>(System.Linq.Expressions.Expression<System.Func<T, object>> previous, System.Linq.Expressions.Expression<System.Func<V, object>> current) {
			SelectSqlQueryBuilder first = (SelectSqlQueryBuilder)__sqlJoinRepository.Type<T>().FirstOrDefault();
			SelectSqlQueryBuilder second = (SelectSqlQueryBuilder)__sqlJoinRepository.Type<V>().FirstOrDefault();
			if (first == null || second == null) {
				throw new ArgumentException();
			}
			return This.LessThan(first.Column<T>(previous, string.Empty), second.Column<V>(current, string.Empty));
		}
		#endregion

		#region LessThanEquals
		ISqlJoinConnector ISqlJoinOnClause.LessThanEquals(DBColumn previous, DBColumn current) {
			// Condition previous <= current, built by A's Querier.
			SqlJoin.CurrentClause.AddClause(SqlJoin.A.Querier.LessThanEquals(previous, current));
			return __sqlJoinConnector;
		}

		ISqlJoinConnector ISqlJoinOnClause.LessThanEquals(Func<SelectSqlQueryBuilder, DBColumn> previous, Func<SelectSqlQueryBuilder, DBColumn> current) {
			return This.LessThanEquals(previous.Invoke(SqlJoin.A), current.Invoke(SqlJoin.B));
		}

		ISqlJoinConnector ISqlJoinOnClause.LessThanEquals<T, V>(System.Linq.Expressions.Expression<System.Func<T, object>> previous, System.Linq.Expressions.Expression<System.Func<V, object>> current) {
			SelectSqlQueryBuilder first = (SelectSqlQueryBuilder)__sqlJoinRepository.Type<T>().FirstOrDefault();
			SelectSqlQueryBuilder second = (SelectSqlQueryBuilder)__sqlJoinRepository.Type<V>().FirstOrDefault();
			if (first == null || second == null) {
				throw new ArgumentException();
			}
			return This.LessThanEquals(first.Column<T>(previous, string.Empty), second.Column<V>(current, string.Empty));
		}
		#endregion
		#endregion

		#region join region
		ISqlJoinConnector ISqlJoinClause.Join(Definitions.TableSchema schema, string tableAliasName, JoinType joinType) {
			SqlJoin sqljoin = null;
			// A new alias gets a fresh builder made from the schema; a known alias reuses its
			// registered builder, and the schema argument is ignored.
			if (!SqlJoinBuilder.HasSqlJoin(tableAliasName)) {
				// The new join's left side is this join's right side B, so joins chain from the
				// most recently joined table.
				sqljoin = new SqlJoin(SqlJoin.B, schema.SelectBuilder(tableAliasName, "System.Data.SqlClient"), joinType, false);
			} else {
				sqljoin = new SqlJoin(SqlJoin.B, SqlJoinBuilder.FindSqlBuilder(tableAliasName), joinType, false);
			}

			if (sqljoin != null) {
				// Registers the new join in the shared repository that HasSqlJoin and
				// FindSqlBuilder consult.
				SqlJoinBuilder.AddSqlJoin(sqljoin);
			}

			// Returns a connector for the new join, paired with a new ON clause bound to it, so
			// the comparisons that follow apply to the new join.
			return SqlJoinConnector.New( sqljoin, SqlJoinBuilder, new SqlJoinOnClause(sqljoin, SqlJoinBuilder));
		}

		ISqlJoinConnector ISqlJoinClause.Join(SelectSqlQueryBuilder queryBuilder, string tableAliasName, JoinType joinType) {
			SqlJoin sqljoin = null;
			if (!SqlJoinBuilder.HasSqlJoin(tableAliasName)) {
				// A builder the caller supplies is flagged true; for a known alias the registered
				// builder is used and queryBuilder is ignored.
				sqljoin = new SqlJoin(SqlJoin.B, queryBuilder, joinType, true);
			} else {
				sqljoin = new SqlJoin(SqlJoin.B, SqlJoinBuilder .FindSqlBuilder(tableAliasName), joinType, true);
			}

			if (sqljoin != null) {
				SqlJoinBuilder.AddSqlJoin(sqljoin);
			}
			return SqlJoinConnector.New(sqljoin, SqlJoinBuilder, new SqlJoinOnClause(sqljoin, SqlJoinBuilder));
		}

		ISqlJoinConnector ISqlJoinClause.Join(Type entityType, string tableAliasName, JoinType joinType) {
			// Builds a schema from the type's table mapping and delegates to the schema overload,
			// so its alias handling applies.
			return This.Join(Definitions.TableSchema.New(Definitions.TableMapper.From(entityType), true), tableAliasName, joinType);
		}

		ISqlJoinConnector ISqlJoinClause.Join<T>(string tableAliasName, JoinType joinType) {
			return This.Join(Definitions.TableSchema.New(Definitions.TableMapper.From(typeof(T)), true), tableAliasName, joinType);
		}
		#endregion

		/// <summary>
		/// Starts the ON step of a join, since the constructor is private.
		/// </summary>
		public static ISqlJoinOnClause New(SqlJoin sqlJoin, SqlJoinRepository sqlJoinBuilder) {
			return new SqlJoinOnClause(sqlJoin, sqlJoinBuilder);
		}

		private SqlJoin SqlJoin {
			get {
				return __sqlJoin;
			}
		}

		private SqlJoinRepository SqlJoinBuilder {
			get {
				return __sqlJoinRepository;
			}
		}

		private ISqlJoinOnClause This {
			get {
				return __self;
			}
		}
	}
}
