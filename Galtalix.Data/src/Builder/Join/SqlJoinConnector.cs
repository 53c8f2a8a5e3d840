/*
 * Describes one JOIN fluently by implementing three interfaces over a single SqlJoin, the shared
 * SqlJoinRepository and an ISqlJoinOnClause. And and Or choose the clause group that the next ON
 * comparisons go into. The comparison methods and the alias-free Join overloads are handed on to
 * the ON clause object unchanged. The Join overloads that take a previous alias find that earlier
 * builder in the repository, register a new SqlJoin and return a new connector for it, so every
 * connector in a chain shares one repository. Complete ends the chain by returning the
 * repository's parent builder.
 */
using Galtalix.Data.Columns;
using Galtalix.Data.Columns.Common;
using Galtalix.Data.Core;
using Galtalix.Data.Core.Assets;
using Galtalix.Data.Definitions;
using Galtalix.Data.Definitions.Helper;
using System;
using System.Linq;

namespace Galtalix.Data.Builder.Join {
    /// <summary>
    /// SELECT 文に JOIN 構文のセクションを追加するための結合情報を保持します。
    /// </summary>
    internal class SqlJoinConnector : ISqlJoinConnector, ISqlJoinOnClause, ISqlJoinClause {
        /// <summary>
        /// The join this connector describes; its CurrentClause is where And and Or attach new
        /// groups.
        /// </summary>
        private SqlJoin __sqlJoin;
        /// <summary>
        /// Shared by every connector in a chain; holds all joins and the case-insensitive alias
        /// lookup.
        /// </summary>
        private SqlJoinRepository __sqlJoinRepository;
        /// <summary>
        /// Receives the forwarded comparison and Join calls; its return value decides the next step
        /// of the chain.
        /// </summary>
        private ISqlJoinOnClause __on;

        /// <summary>
        /// 項目を初期化して新しいインスタンスを作成します。
        /// </summary>
        /// <param name="sqlJoin">比較を行う DBColumn の結合情報が登録されているインスタンスです。</param>
        /// <param name="sqlJoinBuilder">JOIN 構文を含む SELECT 構文を組み立てる WHEREに SelectJoinSqlQueryBuilder です。</param>
        /// <param name="on">結合動作を行う条件を設定するデータロジック部品のインターフェースです。</param>
        public SqlJoinConnector(SqlJoin sqlJoin, SqlJoinRepository sqlJoinBuilder, ISqlJoinOnClause on) {
            __sqlJoinRepository = sqlJoinBuilder;
            __sqlJoin = sqlJoin;
            __on = on;
        }

        /// <summary>
        /// A fresh And clause is built only to compare its type with the current clause. If the
        /// current clause is already an And, nothing nests; otherwise a new And group is added
        /// under it and becomes current.
        /// </summary>
        ISqlJoinOnClause ISqlJoinConnector.And() {
            if (SqlJoin.CurrentClause.GetType() != SqlJoin.A.Querier.And().GetType()) SqlJoin.CurrentClause = SqlJoin.CurrentClause.AddClause(SqlJoin.A.Querier.And());
            return __on;
        }

        /// <summary>
        /// Example: current is the root And from SqlJoin's constructor; Or() adds an Or child and
        /// makes it current, a second Or() adds nothing, and a later And() nests an And inside that
        /// Or.
        /// </summary>
        ISqlJoinOnClause ISqlJoinConnector.Or() {
            if (SqlJoin.CurrentClause.GetType() != SqlJoin.A.Querier.Or().GetType()) SqlJoin.CurrentClause = SqlJoin.CurrentClause.AddClause(SqlJoin.A.Querier.Or());
            return __on;
        }

        /// <summary>
        /// Repository keys are upper-cased, so "t1" finds a builder registered as "T1". AddSqlJoin
        /// adds A and B to the lookup only if their aliases are not there yet, then appends the
        /// join.
        /// </summary>
        ISqlJoinConnector ISqlJoinConnector.Join(string previousTableAliasName, TableSchema schema, string tableAliasName, JoinType joinType) {
            var pBuilder = this.SqlJoinBuilder.FindSqlBuilder(previousTableAliasName);
            if (previousTableAliasName == null) throw new ArgumentException("previousTableAliasName");
            // The new join is built from the schema as a plain table, so SqlJoin.ToString renders
            // the full table name followed by the alias.
            var sqlJoin = this.SqlJoinBuilder.AddSqlJoin(new SqlJoin(pBuilder, schema.SelectBuilder(tableAliasName), joinType));
            return SqlJoinConnector.New(sqlJoin, SqlJoinBuilder, SqlJoinOnClause.New(sqlJoin, SqlJoinBuilder));
        }

        ISqlJoinConnector ISqlJoinConnector.Join(string previousTableAliasName, SelectSqlQueryBuilder queryBuilder, string tableAliasName, JoinType joinType) {
            var pBuilder = this.SqlJoinBuilder.FindSqlBuilder(previousTableAliasName);
            if (previousTableAliasName == null) throw new ArgumentNullException("previousTableAliasName");
            // postisquery is true, so SqlJoin.ToString renders this builder's generated SQL in
            // parentheses in place of a table name.
            var sqlJoin = this.SqlJoinBuilder.AddSqlJoin(new SqlJoin(pBuilder, queryBuilder, joinType, true));
            return SqlJoinConnector.New(sqlJoin, SqlJoinBuilder, SqlJoinOnClause.New(sqlJoin, SqlJoinBuilder));
        }

        /// <summary>
        /// Builds a schema from the entity type's mapping and goes through the schema overload. The
        /// call uses This because explicit interface members can only be called through the
        /// interface.
        /// </summary>
        ISqlJoinConnector ISqlJoinConnector.Join(string previousTableAliasName, Type entityType, string tableAliasName, JoinType joinType) { return This.Join(previousTableAliasName, TableSchema.New(TableMapper.From(entityType), true), tableAliasName, joinType); }

        /// <summary>
        /// Turns T into a Type and goes through the entity-type overload.
        /// </summary>
        ISqlJoinConnector ISqlJoinConnector.Join<T>(string previousTableAliasName, string currentTableAliasName, JoinType joinType) { return This.Join(previousTableAliasName, typeof(T), currentTableAliasName, joinType); }

        /// <summary>
        /// Returns the builder that owns the repository, which ends the fluent chain.
        /// </summary>
        SelectSqlQueryBuilder ISqlJoinConnector.Complete() { return SqlJoinBuilder.SqlBuilder; }

        /// <summary>
        /// Every comparison overload below is passed to the ON clause object unchanged.
        /// </summary>
        ISqlJoinConnector ISqlJoinOnClause.Equals(DBColumn previous, DBColumn current) { return __on.Equals(previous, current); }

        ISqlJoinConnector ISqlJoinOnClause.Equals(Func<SelectSqlQueryBuilder, DBColumn> previous, Func<SelectSqlQueryBuilder, DBColumn> current) { return __on.Equals(previous, current); }

        ISqlJoinConnector ISqlJoinOnClause.Equals<T, V>(System.Linq.Expressions.Expression<Func<T, object>> previous, System.Linq.Expressions.Expression<Func<V, object>> current) { return __on.Equals<T, V>(previous, current); }

        ISqlJoinConnector ISqlJoinOnClause.NotEquals(DBColumn previous, DBColumn current) { return __on.NotEquals(previous, current); }

        ISqlJoinConnector ISqlJoinOnClause.NotEquals(Func<SelectSqlQueryBuilder, DBColumn> previous, Func<SelectSqlQueryBuilder, DBColumn> current) { return __on.NotEquals(previous, current); }

        ISqlJoinConnector ISqlJoinOnClause.NotEquals<T, V>(System.Linq.Expressions.Expression<Func<T, object>> previous, System.Linq.Expressions.Expression<Func<V, object>> current) { return __on.NotEquals<T, V>(previous, current); }

        ISqlJoinConnector ISqlJoinOnClause.GreaterThanEquals(DBColumn previous, DBColumn current) { return __on.GreaterThanEquals(previous, current); }

        ISqlJoinConnector ISqlJoinOnClause.GreaterThanEquals(Func<SelectSqlQueryBuilder, DBColumn> previous, Func<SelectSqlQueryBuilder, DBColumn> current) { return __on.GreaterThanEquals(previous, current); }

        ISqlJoinConnector ISqlJoinOnClause.GreaterThanEquals<T, V>(System.Linq.Expressions.Expression<Func<T, object>> previous, System.Linq.Expressions.Expression<Func<V, object>> current) { return __on.GreaterThanEquals<T, V>(previous, current); }

        ISqlJoinConnector ISqlJoinOnClause.LessThan(DBColumn previous, DBColumn current) { return __on.LessThan(previous, current); }

        ISqlJoinConnector ISqlJoinOnClause.LessThan(Func<SelectSqlQueryBuilder, DBColumn> previous, Func<SelectSqlQueryBuilder, DBColumn> current) { return __on.LessThan(previous, current); }

        ISqlJoinConnector ISqlJoinOnClause.LessThan<T, V>(System.Linq.Expressions.Expression<Func<T, object>> previous, System.Linq.Expressions.Expression<Func<V, object>> current) { return __on.LessThan<T, V>(previous, current); }

        ISqlJoinConnector ISqlJoinOnClause.LessThanEquals(DBColumn previous, DBColumn current) { return __on.LessThanEquals(previous, current); }

        ISqlJoinConnector ISqlJoinOnClause.LessThanEquals(Func<SelectSqlQueryBuilder, DBColumn> previous, Func<SelectSqlQueryBuilder, DBColumn> current) { return __on.LessThanEquals(previous, current); }

        ISqlJoinConnector ISqlJoinOnClause.LessThanEquals<T, V>(System.Linq.Expressions.Expression<Func<T, object>> previous, System.Linq.Expressions.Expression<Func<V, object>> current) { return __on.LessThanEquals<T, V>(previous, current); }

        /// <summary>
        /// The cast is required because __on is typed only as ISqlJoinOnClause; it throws
        /// InvalidCastException if that object does not also implement ISqlJoinClause.
        /// </summary>
        ISqlJoinConnector ISqlJoinClause.Join(TableSchema schema, string tableAliasName, JoinType joinType) { return ((ISqlJoinClause)__on).Join(schema, tableAliasName, joinType); }

        ISqlJoinConnector ISqlJoinClause.Join(SelectSqlQueryBuilder queryBuilder, string tableAliasName, JoinType joinType) { return ((ISqlJoinClause)__on).Join(queryBuilder, tableAliasName, joinType); }

        ISqlJoinConnector ISqlJoinClause.Join(Type entityType, string tableAliasName, JoinType joinType) { return ((ISqlJoinClause)__on).Join(entityType, tableAliasName, joinType); }

        ISqlJoinConnector ISqlJoinClause.Join<T>(string tableAliasName, JoinType joinType) { return ((ISqlJoinClause)__on).Join<T>(tableAliasName, joinType); }

        /// <summary>
        /// Exposes this instance as ISqlJoinConnector so it can call its own explicit
        /// implementations.
        /// </summary>
        private ISqlJoinConnector This { get { return this; } }

        private SqlJoin SqlJoin { get { return __sqlJoin; } }

        private SqlJoinRepository SqlJoinBuilder { get { return __sqlJoinRepository; } }

        /// <summary>
        /// 項目を初期化して新しいインスタンスを作成します。
        /// </summary>
        /// <param name="sqlJoin">比較を行う DBColumn の結合情報が登録されているインスタンスです。</param>
        /// <param name="sqlJoinBuilder">JOIN 構文を含む SELECT 構文を組み立てる WHEREに SelectJoinSqlQueryBuilder です。</param>
        /// <param name="sqlJoinOnClause">結合動作を行う条件を設定するデータロジック部品を表すインターフェースです。</param>
        /// <returns>SqlJoinConnector のインスンタンス。</returns>
        public static ISqlJoinConnector New(SqlJoin sqlJoin, SqlJoinRepository sqlJoinBuilder, ISqlJoinOnClause sqlJoinOnClause) {
            // Returns the interface type, so callers reach the explicit implementations only
            // through ISqlJoinConnector.
            return new SqlJoinConnector(sqlJoin, sqlJoinBuilder, sqlJoinOnClause);
        }
    }
}
