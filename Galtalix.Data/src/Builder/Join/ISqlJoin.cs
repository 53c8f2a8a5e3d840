/*
 * Fluent interfaces for building SQL joins. A join clause opens a join to a table schema, a select
 * builder or an entity type, and the ON clause adds column comparisons. The connector returned
 * after each step chains And/Or conditions, further joins from a named earlier alias, or Complete,
 * which gives back the finished SelectSqlQueryBuilder.
 */
using System;
using Galtalix.Data.Definitions;
using Galtalix.Data.Columns;
using Galtalix.Data.Core;
using System.Linq.Expressions;

namespace Galtalix.Data.Builder.Join {
	/// <summary>
	/// Sql Join 인터페이스
	/// </summary>
	public interface ISqlJoinClause {
		/// <summary>
		/// Joins default to InnerJoin, and the alias names the joined table for later lookups and
		/// ON conditions.
		/// </summary>
		ISqlJoinConnector Join(TableSchema schema, string tableAliasName, JoinType joinType = JoinType.InnerJoin);
		/// <summary>
		/// Takes an existing select builder as the joined source instead of a table schema.
		/// </summary>
		ISqlJoinConnector Join(SelectSqlQueryBuilder queryBuilder, string tableAliasName, JoinType joinType = JoinType.InnerJoin);
		ISqlJoinConnector Join(Type entityType, string tableAliasName, JoinType joinType = JoinType.InnerJoin);
		ISqlJoinConnector Join<T>(string tableAliasName, JoinType joinType = JoinType.InnerJoin);
	}

	/// <summary>
	/// JOIN 타입.
	/// </summary>
	public enum JoinType : int {
		InnerJoin = 1,
		LeftOuterJoin = 2,
		RightOuterJoin = 3
	}

	/// <summary>
	/// Each comparison comes in three forms: two DBColumns, two selectors applied to the join's
	/// left and right builders, or two entity property expressions resolved through the join
	/// repository.
	/// </summary>
	public interface ISqlJoinOnClause : ISqlJoinClause {
		ISqlJoinConnector Equals(DBColumn previous, DBColumn current);
		ISqlJoinConnector Equals(Func<SelectSqlQueryBuilder, DBColumn> previous, Func<SelectSqlQueryBuilder, DBColumn> current);
		ISqlJoinConnector Equals<T, V>(Expression<Func<T, Object>> previous, Expression<Func<V, Object>> current) where T : class where V : class;

		ISqlJoinConnector NotEquals(DBColumn previous, DBColumn current);
		ISqlJoinConnector NotEquals(Func<SelectSqlQueryBuilder, DBColumn> previous, Func<SelectSqlQueryBuilder, DBColumn> current);
		ISqlJoinConnector NotEquals<T, V>(Expression<Func<T, Object>> previous, Expression<Func<V, Object>> current) where T : class where V : class;

		ISqlJoinConnector GreaterThanEquals(DBColumn previous, DBColumn current);
		ISqlJoinConnector GreaterThanEquals(Func<SelectSqlQueryBuilder, DBColumn> previous, Func<SelectSqlQueryBuilder, DBColumn> current);
		ISqlJoinConnector GreaterThanEquals<T, V>(Expression<Func<T, Object>> previous, Expression<Func<V, Object>> current) where T : class where V : class;

		ISqlJoinConnector LessThan(DBColumn previous, DBColumn current);
		ISqlJoinConnector LessThan(Func<SelectSqlQueryBuilder, DBColumn> previous, Func<SelectSqlQueryBuilder, DBColumn> current);
		ISqlJoinConnector LessThan<T, V>(Expression<Func<T, Object>> previous, Expression<Func<V, Object>> current) where T : class where V : class;

		ISqlJoinConnector LessThanEquals(DBColumn previous, DBColumn current);
		ISqlJoinConnector LessThanEquals(Func<SelectSqlQueryBuilder, DBColumn> previous, Func<SelectSqlQueryBuilder, DBColumn> current);
		ISqlJoinConnector LessThanEquals<T, V>(Expression<Func<T, Object>> previous, Expression<Func<V, Object>> current) where T : class where V : class;
	}


	/// <summary>
	/// A connector is also an ON clause, so more comparisons can follow; And and Or return an ON
	/// clause for the next comparison.
	/// </summary>
	public interface ISqlJoinConnector : ISqlJoinOnClause, ISqlJoinClause {

		ISqlJoinOnClause And();
		ISqlJoinOnClause Or();

		/// <summary>
		/// These overloads name the earlier alias to join from and take the join type with no
		/// default.
		/// </summary>
		ISqlJoinConnector Join(string previousTableAliasName, TableSchema schema, string tableAliasName, JoinType joinType);
		ISqlJoinConnector Join(string previousTableAliasName, SelectSqlQueryBuilder queryBuilder, string tableAliasName, JoinType joinType);
		ISqlJoinConnector Join(string previousTableAliasName, Type entityType, string tableAliasName, JoinType joinType);
		ISqlJoinConnector Join<T>(string preivousTableAliasName, string tableAliasName, JoinType joinType);
		SelectSqlQueryBuilder Complete();
	}
}
