using Galtalix.Data.Core;
using Galtalix.Data.Core.Assets;
using Galtalix.Data.Columns;
using Galtalix.Data.Columns.Common;
using Galtalix.Data.Definitions;
using Galtalix.Data.Definitions.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Collections.ObjectModel;

namespace Galtalix.Data.Builder {
    /// <summary>
    /// SQL クエリビルダに対する機能の定義を提供します。
    /// このクラスは SQL クエリビルダの抽象クラスです。
    /// </summary>
    public abstract class SqlQueryBuilder : INewSqlQuery, IDisposable, ICloneable {
        /// <summary>
        /// Created once per builder in the constructor and handed out through Querier, so every
        /// clause made for this builder shares it.
        /// </summary>
        private ClauseQuerier __querier;
        /// <summary>
        /// Stays null until Where is first read or ChangeWhereRoot runs, so a builder that never
        /// uses a condition never allocates a root clause.
        /// </summary>
        private ConditionalClause __rootClause;
        private object __tag;
        private string __tableAliasName;
        private string __sqlQuery;
        private string __providerName;
        private TableSchema __schema;
        private IParameterName __pconverter;
        /// <summary>
        /// When true, the next query build adds every schema column as a temporary projection and
        /// removes it again afterwards.
        /// </summary>
        private bool __volatiled = false;
        /// <summary>
        /// Projection columns in insertion order; the order in which columns are added is the order
        /// the derived builders can emit them.
        /// </summary>
        private IList<DBColumn> __columns = new List<DBColumn>();
        /// <summary>
        /// Refilled on every parameter pass, so it holds only the parameters of the most recent
        /// build.
        /// </summary>
        private IList<Parameter> __parameters = new List<Parameter>();

        /// <summary>
        /// Tag marking columns added by RegisterAll, so UnregisterAll can remove exactly those and
        /// leave user-added columns.
        /// </summary>
        protected const string KEY_COLUMN_REG      = "REGISTER_20130625_F";
        /// <summary>
        /// Tag marking columns added for a single build, so ClearVolatileColumns can strip them
        /// without touching the registered or user-added ones.
        /// </summary>
        protected const string KEY_COLUMN_VOLATILE = "VOLATILE_20130625_D";

        /// <summary>
        /// 項目を初期化し、新しいインスタンスを作成します。
        /// </summary>
        /// <param name="schema">SQL クエリビルダで構築するデータベーステーブルの定義です。</param>
        /// <param name="tableAliasName">
        /// データベーステーブルのエイリアス名です。
        /// これは、SQL クエリ発行後にマッピングが実行される際に、
        /// CLR 型とマッピングを省略しないように指定された場合に使用されます。
        /// 指定しない場合は、CLR 型とのマッピングは行われません。
        /// </param>
        /// <param name="sqlProviderName"></param>
        public SqlQueryBuilder(TableSchema schema, string tableAliasName = "", string sqlProviderName = "System.Data.SqlClient") {
            __schema = schema;
            // Null becomes an empty string and surrounding spaces are trimmed, so
            // HasTableAliasName can rely on a whitespace test alone.
            __tableAliasName = (tableAliasName ?? string.Empty).Trim();
            // A null provider name falls back to the SQL Server client, matching the parameter
            // default.
            __providerName = sqlProviderName ?? "System.Data.SqlClient";
            // The querier receives this builder, so it must be created after the schema and alias
            // are set.
            __querier = ClauseQuerier.New(this);
            __pconverter = ParameterNameFactory.Get(sqlProviderName);
        }

        /// <summary>
        /// SQL クエリを構築し、SQL クエリを表す文字列を返します。
        /// </summary>
        /// <param name="query">SQL クエリを組み立てる際に使用する文字列ビルダーです。</param>
        /// <returns>SQL クエリを表す文字列。</returns>
        protected abstract string CreateQueryStatement(StringBuilder query);

        /// <summary>
        /// 指定した型 T から SQL の構成要素の取得に使用する列名を射影列セクションに追加します。
        /// </summary>
        /// <typeparam name="T">SQL の構成要素の取得に使用する列名を列名を表す式ツリーのオペランドとして使用する型です。</typeparam>
        /// <param name="expr">SQL の構成要素を示す文字列の取得に使用する列名の型の列名を表した式ツリーです。</param>
        /// <param name="columnAliasName">この項目が射影列セクションに追加されるときに使用するエイリアス名です。</param>
        /// <returns>
        /// この列を構築した SQL 文字列ビルダーへの参照です。
        /// </returns>
        /// <exception cref="SqlQueryBuilderException">
        /// SQL 文字列の構築を中断するエラーが発生した場合にスローされます。
        /// </exception>
        public SqlQueryBuilder Add<T>(Expression<Func<T, object>> expr, string columnAliasName = "") where T : class {
            // Duplicates are not checked here; adding the same member twice yields two projection
            // entries.
            InnerColumns.Add(this.Column<T>(expr, columnAliasName));
            return this;
        }

        /// <summary>
        /// 指定した型 T から SQL の構成要素の取得に使用する列名を射影列セクションに追加します。
        /// </summary>
        /// <param name="func">SQL の構成要素の取得に使用する列名の型の列名を表したデリゲートです。</param>
        /// <param name="columnAliasName">この項目が射影列セクションに追加されるときに使用するエイリアス名です。</param>
        /// <returns>
        /// この列を構築した SQL 文字列ビルダーへの参照です。
        /// </returns>
        /// <exception cref="SqlQueryBuilderException">
        /// SQL 文字列の構築を中断するエラーが発生した場合にスローされます。
        /// </exception>
        public SqlQueryBuilder Add(Func<SqlQueryBuilder, string, DBColumn> func, string columnAliasName = "") {
            // The delegate receives this builder so it can build the column in this builder's
            // context; a null result is still added.
            InnerColumns.Add(func.Invoke(this, columnAliasName));
            return this;
        }

        /// <summary>
        /// 指定した型 T から SQL の構成要素の取得に使用する列名を射影列セクションに追加します。
        /// </summary>
        /// <param name="columnName">SQL の構成要素の取得に使用する列名です。</param>
        /// <param name="columnAliasName">この項目が射影列セクションに追加されるときに使用するエイリアス名です。</param>
        /// <returns>
        /// この列を構築した SQL 文字列ビルダーへの参照です。
        /// </returns>
        /// <exception cref="SqlQueryBuilderException">
        /// SQL 文字列の構築を中断するエラーが発生した場合にスローされます。
        /// </exception>
        public SqlQueryBuilder Add(string columnName, string columnAliasName = "") {
            // Null, empty or whitespace names are ignored silently rather than producing a blank
            // column.
            if (string.IsNullOrWhiteSpace(columnName)) { return this; }
            InnerColumns.Add(this.Column(columnName, columnAliasName));
            return this;
        }
        
        /// <summary>
        /// 指定した DBColumn を射影列セクションに追加します。
        /// この操作は、DBColumn クラスの Tag プロパティを使用して、最終 SQL の作成位置を決定する操作に影響を及ぼすことができます。
        /// </summary>
        /// <param name="column">追加する DBColumn です。</param>
        /// <returns>
        /// この列を構築した SQL 文字列ビルダーへの参照です。
        /// </returns>
        public SqlQueryBuilder Add(DBColumn column) {
            // Compared by reference, not by column name, so two distinct DBColumn objects for the
            // same column can both be added.
            if (InnerColumns.Any(col => (object)col == (object)column) == false)
                InnerColumns.Add(column);
            return this;
        }

        /// <summary>
        /// 列名の範囲を指定して複数の SQL の構成要素の取得に使用する列名を射影列セクションに追加します。
        /// </summary>
        /// <param name="columnNames">SQL の構成要素の取得に使用する列名の方を表す複数の文字列です。</param>
        /// <returns>
        /// この列を構築した SQL 文字列ビルダーへの参照です。
        /// </returns>
        /// <exception cref="SqlQueryBuilderException">
        /// SQL 文字列の構築を中断するエラーが発生した場合にスローされます。
        /// </exception>
        public SqlQueryBuilder AddRange(IEnumerable<string> columnNames) {
            // Each name goes through Add(string), so blank names in the sequence are skipped one
            // by one.
            foreach (var columnName in columnNames) Add(columnName);
            return this;
        }

        /// <summary>
        /// 指定した DBColumn を射影列セクションから削除します。
        /// </summary>
        /// <param name="column">削除する DBColumn です。</param>
        /// <returns>この列を構築した SQL 文字列ビルダーへの参照です。</returns>
        public SqlQueryBuilder Remove(DBColumn column) {
            InnerColumns.Remove(column);
            return this;
        }

        /// <summary>
        /// 現在の SQL 文字列ビルダーの指定された引数座標値に存在する射影列セクションに格納された項目 DBColumn を削除します。
        /// 座標値が範囲外の場合は何も行いません。
        /// </summary>
        /// <param name="index">削除する DBColumn の座標値です。</param>
        /// <returns>この列を構築した SQL 文字列ビルダーへの参照です。</returns>
        public SqlQueryBuilder RemoveAt(int index) {
            // Out-of-range indexes, negative or at or past Count, return without change instead of
            // throwing.
            if (0 > index || (InnerColumns.Count - 1) < index) { return this; }
            InnerColumns.RemoveAt(index);
            return this;
        }

        /// <summary>
        /// 現在の SQL 文字列ビルダーの射影列セクションに存在する DBColumn を全て削除します。
        /// </summary>
        public void RemoveAll() { InnerColumns.Clear(); }

        /// <summary>
        /// パラメータ predicate に指定した条件に一致する DBColumn を返します。
        /// </summary>
        /// <param name="predicate">DBColumn に対する検査を行う条件です。</param>
        /// <returns>
        /// predicate で指定した条件に一致する DBColumn。
        /// 定義されていない場合 null。
        /// </returns>
        public DBColumn Find(Predicate<DBColumn> predicate) {
            // A null predicate is treated as no match and returns null.
            if (predicate == null) { return null; }
            foreach (var column in InnerColumns) {
                // Only the first match is returned, in projection order.
                if (predicate(column)) { return column; }
            }
            return null;
        }

        /// <summary>
        /// パラメータ expr に指定した式を満たしている DBColumn を返します。
        /// </summary>
        /// <typeparam name="T">DBColumn に対する検査を行う条件を表す式ツリーのオペランドとして使用する型です。</typeparam>
        /// <param name="expr">DBColumn に対する検査を行う条件を表した式ツリーです。</param>
        /// <returns>
        /// predicate で指定した条件に一致する DBColumn。
        /// 定義されていない場合 null。
        /// </returns>
        public DBColumn Find<T>(Expression<Func<T, object>> expr) where T : class {
            var columnName = DBColumnHelper.Column<T>(expr);
            // The name comparison ignores case using the current culture.
            return Find(p => p.ColumnName.Equals(columnName, StringComparison.CurrentCultureIgnoreCase));
        }
        
        /// <summary>
        /// 現在の SQL 文字列ビルダーが保持するスキーマ定義を使用して、
        /// 射影列セクションに登録されている DBColumn のタグを上書きして、
        /// テーブルの全ての列を射影列セクションに登録します。
        /// </summary>
        public virtual void RegisterAll() {
            // Each call adds a fresh set of schema columns; calling it twice doubles them, since
            // Add's reference check is not used here.
            DBColumn column = null;
            foreach(var definition in TableSchema.Columns) {
                column = this.Column(definition.ColumnName, "");
                column.Tag = KEY_COLUMN_REG;
                InnerColumns.Add(column);
            }
        }

        /// <summary>
        /// 現在の SQL 文字列ビルダーが保持するスキーマ定義を使用して、
        /// 射影列セクションに登録されている項目のタグの値が "REGISTER_20130625_F" の DBColumn を削除します。
        /// </summary>
        public virtual void UnregisterAll() {
            // ToList takes a snapshot first, because removing while enumerating the live list
            // would throw.
            foreach (var column in InnerColumns.Where(col => col.Tag == KEY_COLUMN_REG).ToList()) Remove(column);
        }

        /// <summary>
        /// 指定したオブジェクトを条件として SQL クエリ構文を生成する準備を行います。
        /// </summary>
        /// <param name="instance">
        /// SQL クエリ構文を生成する際に条件に使用する値を定義した方を表すオブジェクトです。
        /// </param>
        /// <returns>
        /// SQL クエリ生成の準備の結果を "true" する値。
        /// </returns>
        protected internal bool Prepare(object instance) {
            // Any exception is swallowed and reported as false; the caller then gets an empty
            // query rather than the exception.
            try { __sqlQuery = CreateQueryStatement(instance); return true; } catch { return false; }
        }

        /// <summary>
        /// 指定したオブジェクトを条件として SQL クエリ構文を生成する準備を行います。
        /// </summary>
        /// <param name="instance">
        /// SQL クエリ構文を生成する際に条件に使用する値を定義した方を表すオブジェクトです。
        /// </param>
        /// <param name="uniqueIdx">識別変数の番号管理に使用するインデックス値です。</param>
        /// <returns>
        /// SQL クエリ生成の準備の結果を "true" する値。
        /// </returns>
        protected internal bool Prepare(object instance, ref int uniqueIdx) {
            // Same as the overload above, but the parameter numbering continues from uniqueIdx,
            // letting several builders share one numbering sequence.
            try { __sqlQuery = CreateQueryStatement(instance, ref uniqueIdx); return true; } catch { return false; }
        }

        /// <summary>
        /// 指定したオブジェクトを条件とした値情報に使用するパラメータを生成します。
        /// </summary>
        /// <param name="source">値情報の設定する際に条件に使用する値を定義した方を表すオブジェクトです。</param>
        /// <returns>
        /// SQL クエリ生成の準備の結果を "true" する値。
        /// </returns>
        protected bool TryCreateParameter(object source) { int idx = 0; return TryCreateParameter(source, ref idx); }

        /// <summary>
        /// 指定したオブジェクトを条件とした値情報に使用するパラメータを生成します。
        /// </summary>
        /// <param name="source">値情報の設定する際に条件に使用する値を定義した方を表すオブジェクトです。</param>
        /// <param name="uniqueIdx">識別変数の番号管理に使用するインデックス値です。</param>
        /// <returns>
        /// SQL クエリ生成の準備の結果を "true" する値。
        /// </returns>
        protected bool TryCreateParameter(object source, ref int uniqueIdx) {
            // Callers get false instead of an exception; CreateQueryStatement turns that into a
            // SqlQueryBuilderException.
            try {
                // Cleared first so parameters from an earlier build never leak into this one.
                InnerParameters.Clear();
                OnCreateParameters(InnerParameters, source, ref uniqueIdx);
                return true;
            } catch { return false; }
        }

        /// <summary>
        /// 指定したオブジェクトを条件とした値情報に使用するパラメータを生成します。
        /// </summary>
        /// <param name="paramters">後で使用する Parameter の情報を登録するコレクションです。</param>
        /// <param name="source">値情報の設定する際に条件に使用する値を定義した方を表すオブジェクトです。</param>
        /// <param name="uniqueIdx">識別変数の番号管理に使用するインデックス値です。</param>
        protected virtual void OnCreateParameters(IList<Parameter> paramters, object source, ref int uniqueIdx) {
            // Only WHERE parameters are collected here; derived builders that need more override
            // this method.
            if (Where.Prepare(ref uniqueIdx)) {
                foreach (ClauseParameter param in Where.Parameters) InnerParameters.Add(param);
            }
        }

        /// <summary>
        /// 指定したオブジェクトを条件として SQL クエリ構文を生成します。
        /// </summary>
        /// <param name="source">SQL クエリを生成する際に条件に使用する値を定義した方を表すオブジェクトです。</param>
        /// <returns>SQL クエリ構文。</returns>
        protected string CreateQueryStatement(object source) {
            // Starts numbering from zero, so parameter names restart on every standalone build.
            int idx = 0;
            try {
                return CreateQueryStatement(source, ref idx);
            } finally {
                idx = 0;
            }
        }

        /// <summary>
        /// 指定したオブジェクトを条件として SQL クエリ構文を生成します。
        /// </summary>
        /// <param name="source">SQL クエリを生成する際に条件に使用する値を定義した方を表すオブジェクトです。</param>
        /// <param name="uniqueIdx">識別変数の番号管理に使用するインデックス値です。</param>
        /// <returns>SQL クエリ構文。</returns>
        protected string CreateQueryStatement(object source, ref int uniqueIdx) {
            var query = new StringBuilder();
            try {
                try {
                    // Volatile columns must be added before the statement is built, or a builder
                    // with no projection would produce an empty column list.
                    PrepareVolatileColumns(InnerColumns, source, ref uniqueIdx);
                } catch (Exception ex) {
                    throw new SqlQueryBuilderException(Words.EX_SQL_QUERY_BUILDER_0001, ex);
                }
                // Parameters are created before the text, so uniqueIdx has advanced past them when
                // the derived builder writes the statement.
                if (TryCreateParameter(source, ref uniqueIdx)) {
                    return CreateQueryStatement(query);
                }
                else throw new SqlQueryBuilderException(Words.EX_SQL_QUERY_BUILDER_0003, new InvalidOperationException());
            } finally {
                // Runs whether the build succeeds or fails, so temporary columns never remain in
                // the projection.
                try {
                    ClearVolatileColumns(source);
                } catch (Exception ex) {
                    // An exception thrown here replaces any exception already leaving the try
                    // block.
                    throw new SqlQueryBuilderException(Words.EX_SQL_QUERY_BUILDER_0002, ex);
                }
            }
        }

        /// <summary>
        /// 指定したオブジェクトを条件として SQL クエリ構文を生成するために射影する類を作成します。
        /// </summary>
        /// <param name="columns">OnCreateColumns メソッドの定義に使用するコレクションです。</param>
        /// <param name="uniqueIdx">識別変数の番号管理に使用するインデックス値です。</param>
        protected internal virtual void PrepareVolatileColumns(IList<DBColumn> columns, object source, ref int uniqueIdx) {
            // An empty projection switches on volatile mode, so a builder with no explicit columns
            // selects every schema column for this build.
            if (!InnerColumns.Any()) __volatiled = true;
            if (__volatiled) {
                DBColumn column = null;
                foreach (var def in TableSchema.Columns) {
                    column = this.Column(def.ColumnName, "");
                    column.Tag = KEY_COLUMN_VOLATILE;
                    // Tagged so the cleanup after the build can find and remove exactly these
                    // columns.
                    InnerColumns.Add(column);
                }
            }
        }

        /// <summary>
        /// OnCreateColumns メソッドが定義した揮発性のある項目を除去します。
        /// </summary>
        protected internal virtual void ClearVolatileColumns(object source) {
            // Does nothing unless volatile mode was set, so a builder with explicit columns keeps
            // them all.
            if (__volatiled) {
                // Tag comparison ignores case, unlike UnregisterAll, which compares tags with ==.
                foreach (var column in InnerColumns.Where(col => string.Equals(col.Tag, KEY_COLUMN_VOLATILE, StringComparison.InvariantCultureIgnoreCase)).ToList())
                    InnerColumns.Remove(column);
                // Reset so the next build decides volatile mode again from the projection it then
                // has.
                __volatiled = false;
            }
        }

        object ICloneable.Clone() { return Clone(); }

        /// <summary>
        /// SuppressFinalize runs in finally so it still happens if Dispose(true) throws.
        /// </summary>
        void IDisposable.Dispose() { try { Dispose(true); } finally { GC.SuppressFinalize(this); } }

        protected virtual object Clone() { return null; }

        /// <summary>
        /// Lets callers force the next cleanup to run even when the projection was not empty at
        /// build time.
        /// </summary>
        protected internal void SetAsVolatiled() { __volatiled = true; }

        protected void Dispose(bool disposing) {
            if (disposing) {
                // After disposal the collections are null, so any further Add, Remove or build on
                // this instance throws.
                __columns.Clear(); __columns = null;
                __parameters.Clear(); __parameters = null;
                __querier = null;
                if (__rootClause != null) __rootClause.Clear(); __rootClause = null;
                __schema = null;
            }
        }

        /// <summary>
        /// WHERE 句の最上位の条件句を指定した種類に切り替え、既存の条件句を複製して引き継ぎます。
        /// </summary>
        /// <param name="whereRoot">最上位の条件句の種類です。</param>
        public void ChangeWhereRoot(WhereRoot whereRoot) {
            var previous = __rootClause;
            // A new root is always created, even when the requested kind matches the current one.
            __rootClause = (whereRoot == WhereRoot.AND) ? Querier.And() : Querier.Or();
            if (previous != null) {
                foreach (ConditionalClause clause in previous.Clauses) {
                    ICloneable cloneable = clause;
                    // Children are cloned rather than moved, so the old root and the new root
                    // share no clause objects.
                    if (clause != null) __rootClause.AddClause(cloneable.Clone() as ConditionalClause);
                }
            }
        }

        /// <summary>
        /// 指定したオブジェクトを条件として SQL クエリを生成します。
        /// </summary>
        /// <param name="instance">SQL クエリを生成する際に条件に使用する値を定義した方を表すオブジェクトです。</param>
        /// <param name="collect">生成後に揮発性のある項目を除去する場合 "true" とする値です。</param>
        /// <returns>SQL クエリ。生成に失敗した場合は空の SQL クエリ。</returns>
        public virtual SqlQuery NewSqlQuery(object instance = null, bool collect = false) {
            if (Prepare(instance)) {
                // Parameters are cloned so the returned query is not changed by later builds that
                // reuse InnerParameters.
                var sqlQuery = new SqlQuery(CommandText, InnerParameters.Select(p => ((ICloneable)p).Clone() as Parameter).ToList());
                if (collect) {
                    // Forcing volatile mode makes cleanup remove every volatile-tagged column,
                    // even those added while volatile mode was off.
                    SetAsVolatiled();
                    ClearVolatileColumns(instance);
                }
                return sqlQuery;
            }
            else return new SqlQuery(string.Empty, new List<Parameter>(0));
        }

        /// <summary>
        /// 指定したオブジェクトを条件として SQL クエリを生成します。
        /// </summary>
        /// <param name="uniqueIdx">識別変数の番号管理に使用するインデックス値です。</param>
        /// <param name="instance">SQL クエリを生成する際に条件に使用する値を定義した方を表すオブジェクトです。</param>
        /// <param name="collect">生成後に揮発性のある項目を除去する場合 "true" とする値です。</param>
        /// <returns>SQL クエリ。生成に失敗した場合は空の SQL クエリ。</returns>
        public virtual SqlQuery NewSqlQuery(ref int uniqueIdx, object instance = null, bool collect = false) {
            if (Prepare(instance, ref uniqueIdx)) {
                // uniqueIdx was already advanced by Prepare, so the next builder sharing the
                // counter continues after these parameters.
                var sqlQuery = new SqlQuery(CommandText, InnerParameters.Select(p => ((ICloneable)p).Clone() as Parameter).ToList());
                if (collect) {
                    SetAsVolatiled();
                    ClearVolatileColumns(instance);
                }
                return sqlQuery;
            }
            else return new SqlQuery(string.Empty, new List<Parameter>(0));
        }

        /// <summary>
        /// SQL クエリ構文を記述するオブジェクトを作成するために使用する要素です。
        /// </summary>
        public ClauseQuerier Querier { get { return __querier; } }

        /// <summary>
        /// 射影列セクションに登録された DBColumn のリストです。
        /// </summary>
        protected internal IList<DBColumn> InnerColumns { get { return __columns; } protected set { __columns = value; } }

        /// <summary>
        /// 射影列セクションに登録された DBColumn の読み取り専用リストを返します。
        /// </summary>
        public ReadOnlyCollection<DBColumn> Columns { get { return new ReadOnlyCollection<DBColumn>(__columns); } }

        /// <summary>
        /// SQL クエリで使用するパラメータのリストです。
        /// </summary>
        protected internal IList<Parameter> InnerParameters { get { return __parameters; } protected set { __parameters = value; } }

        /// <summary>
        /// 最後に生成した SQL クエリ構文です。
        /// </summary>
        protected internal string CommandText { get { return __sqlQuery; } }

        /// <summary>
        /// データベーステーブルのエイリアス名です。
        /// </summary>
        public string TableAliasName { get { return __tableAliasName; } set { __tableAliasName = (value ?? string.Empty).Trim(); } }

        /// <summary>
        /// ADO.NET の接続プロバイダの名前です。
        /// </summary>
        public string ProviderName { get { return __providerName; } }

        /// <summary>
        /// データベーステーブルのエイリアス名が指定されている場合 "true" する値です。
        /// </summary>
        public bool HasTableAliasName { get { return !string.IsNullOrWhiteSpace(TableAliasName); } }

        /// <summary>
        /// WHERE 句の最上位の条件句です。
        /// </summary>
        public ConditionalClause Where {
            get {
                // Created on first read with AND as the default root; ChangeWhereRoot can switch
                // it to OR.
                if (__rootClause == null) __rootClause = Querier.And();
                return __rootClause;
            }
            protected set { __rootClause = value; }
        }

        /// <summary>
        /// WHERE 句に条件が登録されている場合 "true" する値です。
        /// </summary>
        public virtual bool HasWhere { get { return Where.Clauses.Count != 0; } }

        /// <summary>
        /// 任意のデータを保持するための値です。
        /// </summary>
        public object Tag { get { return __tag; } set { __tag = value; } }

        /// <summary>
        /// パラメータ名の変換に使用する要素です。
        /// </summary>
        protected internal IParameterName ParameterName { get { return __pconverter; } }

        /// <summary>
        /// SQL クエリビルダで構築するデータベーステーブルの定義です。
        /// </summary>
        protected internal TableSchema TableSchema { get { return __schema; } }
    }
}
