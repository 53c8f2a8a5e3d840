using Galtalix.Data.Core;
using Galtalix.Data.Definitions;
using Galtalix.Data.Definitions.Helper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Galtalix.Data.Builder.Join {
    /// <summary>
    /// SELECT 文の JOIN 構文を保持するリポジトリです。
    /// </summary>
    internal sealed class SqlJoinRepository {
        private SelectJoinSqlQueryBuilder __sqlJoinBuilder;
        /// <summary>
        /// Joins in registration order, which is the order their text can be emitted.
        /// </summary>
        private List<SqlJoin> __sqlJoins = new List<SqlJoin>();
        /// <summary>
        /// Maps upper-cased aliases to builders; the first builder registered for an alias wins and
        /// later ones with the same alias are not stored.
        /// </summary>
        private IDictionary<string, SelectSqlQueryBuilder> __lookup = new Dictionary<string, SelectSqlQueryBuilder>();

        /// <summary>
        /// 項目を初期化して新しいインスタンスを作成します。
        /// </summary>
        /// <param name="builder">SqlJoin を組み立てる SelectJoinSqlQueryBuilder のインスタンスです。</param>
        public SqlJoinRepository(SelectJoinSqlQueryBuilder builder) {
           __sqlJoinBuilder = builder;
        }

        private static string __NormalizeKey(string tableAliasName) {
            // Null becomes empty and case is folded with the current culture, so "t1" and "T1"
            // find the same builder.
            return (tableAliasName ?? string.Empty).ToUpper();
        }

        /// <summary>
        /// パラメータ T で指定したエンティティ型から構築した SelectSqlQueryBuilder のインスタンスだけを返します。
        /// </summary>
        /// <remarks>本メソッドは、実行時の JOIN 先が重複した場合にのみ、複数の要素を返します。</remarks>
        /// <typeparam name="T">取得する Select 構文のビルダを構築しているエンティティ型です。</typeparam>
        /// <returns>SelectSqlQueryBuilder のインスタンス群。</returns>
        public IEnumerable<SelectSqlQueryBuilder> Type<T>() {
            // Only builders whose mapped type is exactly T match; derived types do not.
            return __lookup.Values.Where(f => f.TableSchema.Mapper.MapTo as Type == typeof(T));
        }

        /// <summary>
        /// 比較を行う DBColumn の結合情報を __sqlJoins フィールドに登録します。
        /// </summary>
        /// <param name="sqlJoin">比較を行う DBColumn の結合情報が登録されているインスタンスです。</param>
        /// <returns>登録したパラメータ sqlJoin の値。</returns>
        public SqlJoin AddSqlJoin(SqlJoin sqlJoin) {
            if (sqlJoin == null) { throw new ArgumentNullException("sqlJoin"); }
            string akey = __NormalizeKey(sqlJoin.A.TableAliasName), bkey = __NormalizeKey(sqlJoin.B.TableAliasName);
            // Existing entries are kept, so re-registering a known alias never replaces its
            // builder.
            if (!__lookup.ContainsKey(akey)) { __lookup.Add(akey, sqlJoin.A); }
            if (!__lookup.ContainsKey(bkey)) { __lookup.Add(bkey, sqlJoin.B); }
            // The join is always appended, even when both aliases were already known.
            __sqlJoins.Add(sqlJoin);
            return sqlJoin;
        }

        /// <summary>
        /// 比較を行う DBColumn の結合情報を __sqlJoins フィールドに登録します。
        /// </summary>
        /// <param name="a">FromClause で記述した JOIN 対象の DBColumn です。</param>
        /// <param name="b">JoinClause で記述した JOIN 対象の DBColumn です。</param>
        /// <param name="joinType">パラメータ b で指定した JOIN 対象の結合の種類です。</param>
        /// <param name="postisquery">パラメータ b が SQL クエリの場合 "true" する値。</param>
        /// <returns>SqlJoin のインスタンス</returns>
        public SqlJoin AddSqlJoin(SelectSqlQueryBuilder a, SelectSqlQueryBuilder b, JoinType joinType, bool postisquery = false) { return AddSqlJoin(new SqlJoin(a, b, joinType, postisquery)); }

        /// <summary>
        /// テーブルのエイリアス名を使用して、SqlJoin クラスから SqlBuilder を取得できるかどうかを判断します。
        /// </summary>
        /// <param name="tableAliasName">判断に使用する、SqlBuilder.TableAliasName の値です。</param>
        /// <returns>SqlBuilder.TableAliasName に存在する場合 "true" する値。</returns>
        public bool HasSqlJoin(string tableAliasName) { return __lookup.ContainsKey(__NormalizeKey(tableAliasName)); }

        /// <summary>
        /// パラメータ tableAliasName と同じエイリアス名を持つ SqlBuilder を返します。
        /// </summary>
        /// <param name="tableAliasName">検索に使用する SqlBuilder に格納された TableAliasName の値です。</param>
        /// <returns>SqlBuilder。</returns>
        public SelectSqlQueryBuilder FindSqlBuilder(string tableAliasName) {
            var key = __NormalizeKey(tableAliasName);
            // Returns null instead of throwing for an unknown alias.
            return __lookup.ContainsKey(key) ? __lookup[key] : null;
        }

        /// <summary>
        /// JOIN 構文に登録された SQL ビルダのリストを返します。
        /// </summary>
        public IEnumerable<SelectSqlQueryBuilder> References { get { return __lookup.Values; } }

        /// <summary>
        /// JOIN 構文に登録された SqlJoin オブジェクトのリストを返します。
        /// </summary>
        public ReadOnlyCollection<SqlJoin> SqlJoins { get { return __sqlJoins.AsReadOnly(); } }

        /// <summary>
        /// SqlJoin を構築してそれを内包する親の SelectJoinSqlQueryBuilder を返します。
        /// </summary>
        public SelectJoinSqlQueryBuilder SqlBuilder { get { return __sqlJoinBuilder; } }

        /// <summary>
        /// 項目を初期化して新しいインスタンスを作成します。
        /// </summary>
        /// <param name="builder">SqlJoin を組み立てる SelectJoinSqlQueryBuilder のインスタンスです。</param>
        /// <returns>SqlJoinBuilder のインスタンス。</returns>
        public static SqlJoinRepository New(SelectJoinSqlQueryBuilder builder) { return new SqlJoinRepository(builder); }
    }
}
