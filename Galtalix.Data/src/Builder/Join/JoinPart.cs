using Galtalix.Data.Builder;
using Galtalix.Data.Columns;
using Galtalix.Data.Core;
using System;

namespace Galtalix.Data.Builder.Join {
    /// <summary>
    /// SELECT 文内の FROM 区に対する JOIN 構文を記述するクエリビルダです。
    /// </summary>
    public abstract class JoinPart {
        /// <summary>
        /// The builder receiving the projection columns that this part adds.
        /// </summary>
        private SelectJoinSqlQueryBuilder __container;
        /// <summary>
        /// May be null; Querier then returns null instead of throwing.
        /// </summary>
        private SelectSqlQueryBuilder __builder;

        /// <summary>
        /// 項目を初期化して新しいインスタンスを作成します。
        /// </summary>
        /// <param name="container">JOIN 構文で使用するクエリビルダです。</param>
        /// <param name="builder">JOIN 処理で使用する SELECT 文の SQL ビルダです。</param>
        protected JoinPart(SelectJoinSqlQueryBuilder container, SelectSqlQueryBuilder builder) {
            __container = container;
            __builder = builder;
        }

        /// <summary>
        /// JOIN 処理で使用するクエリビルダです。
        /// </summary>
        protected SelectJoinSqlQueryBuilder Container { get { return __container; } }

        /// <summary>
        /// JOIN 処理で使用する SELECT 文の SQL ビルダです。
        /// </summary>
        protected SelectSqlQueryBuilder Part { get { return __builder; } }

        /// <summary>
        /// SQL クエリ構文を記述するオブジェクトを作成するために使用する要素です。
        /// </summary>
        public ClauseQuerier Querier { get { return (__builder == null) ? null : __builder.Querier; } }

        /// <summary>
        /// 結合するクエリビルダ オブジェクトを返します。
        /// </summary>
        public SelectSqlQueryBuilder Builder { get { return __builder; } }

        /// <summary>
        /// パラメータ builder の情報を持つ SQL クエリビルダを作成します。
        /// </summary>
        /// <param name="container">JoinPart を構築してまとめるビルダです。</param>
        /// <param name="builder">JoinPart として取り込む SQL クエリビルダです。</param>
        /// <returns>SQL クエリビルダ オブジェクト。</returns>
        public static JoinPart Real(SelectJoinSqlQueryBuilder container, SelectSqlQueryBuilder builder) {
            return new RealJoinPart(container, builder);
        }

        /// <summary>
        /// 何も行わないクエリビルダ オブジェクト NullJoinPart を作成します。
        /// </summary>
        /// <param name="container">NullJoinPart を構築してまとめるビルダです。</param>
        /// <param name="builder">NullJoinPart として取り込む SQL クエリビルダです。</param>
        /// <returns>NullJoinPart のインスタンス。</returns>
        public static JoinPart Null(SelectJoinSqlQueryBuilder container, SelectSqlQueryBuilder builder) {
            // Used where additions must be accepted but ignored, so callers can chain without null
            // checks.
            return new NullJoinPart(container, builder);
        }

        /// <summary>
        /// パラメータ builder から射影列のグループを作成します。
        /// </summary>
        /// <param name="func">射影列を記述する検査式です。</param>
        /// <param name="columnAliasName">この項目が射影列セクションに追加されるときに使用するエイリアス名です。</param>
        /// <returns>この JoinPart への参照。</returns>
        public abstract JoinPart Add(Func<SelectSqlQueryBuilder, string, DBColumn> func, string columnAliasName);
    }

    /// <summary>
    /// Accepts every Add and discards it, returning itself so chains continue.
    /// </summary>
    internal class NullJoinPart : JoinPart {

        /// <summary>
        /// 項目を初期化して新しいインスタンスを作成します。
        /// </summary>
        /// <param name="container">JOIN 構文で使用するクエリビルダです。</param>
        /// <param name="builder">JOIN 処理で使用する SELECT 文の SQL ビルダです。</param>
        public NullJoinPart(SelectJoinSqlQueryBuilder container, SelectSqlQueryBuilder builder) : base(container, builder) { }

        public override JoinPart Add(Func<SelectSqlQueryBuilder, string, DBColumn> func, string columnAliasName) { return this; }
    }

    internal class RealJoinPart : JoinPart {

        /// <summary>
        /// 項目を初期化して新しいインスタンスを作成します。
        /// </summary>
        /// <param name="container">JOIN 構文で使用するクエリビルダです。</param>
        /// <param name="builder">JOIN 処理で使用する SELECT 文の SQL ビルダです。</param>
        public RealJoinPart(SelectJoinSqlQueryBuilder container, SelectSqlQueryBuilder builder) : base(container, builder) { }

        public override JoinPart Add(Func<SelectSqlQueryBuilder, string, DBColumn> func, string columnAliasName) {
            // The column is built against this part's builder but added to the container's
            // projection; a null delegate is ignored.
            if (func != null) { Container.Add(func(this.Part, columnAliasName)); }
            return this;
        }
    }
}
