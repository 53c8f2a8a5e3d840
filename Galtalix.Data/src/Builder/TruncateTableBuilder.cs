using Galtalix.Data.Core;
using Galtalix.Data.Core.Assets;
using Galtalix.Data.Definitions;
using Galtalix.Data.Definitions.Helper;
using System.Linq;
using System.Text;

namespace Galtalix.Data.Builder {
    /// <summary>
    /// TRUNCATE TABLE 文の SQL ビルダです。
    /// </summary>
    public sealed class TruncateTableBuilder : SqlQueryBuilder {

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
        /// <param name="sqlProviderName">SQL の生成の最適化に使用する ADO.NET の接続プロバイダの名前です。</param>
        public TruncateTableBuilder(TableSchema schema, string tableAliasName = "", string sqlProviderName = "System.Data.SqlClient")
            : base(schema, tableAliasName, sqlProviderName) { }

        /// <summary>
        /// SQL クエリを構築し、SQL クエリを表す文字列を返します。
        /// </summary>
        /// <param name="query">SQL クエリを組み立てる際に使用する文字列ビルダーです。</param>
        /// <returns>SQL クエリを表す文字列。</returns>
        protected override string CreateQueryStatement(StringBuilder query) {
            // Only the table name is written; columns, alias and WHERE conditions held by the base
            // builder do not appear in the statement.
            query.Append("TRUNCATE").Append(" ")
                 .Append("TABLE").Append(" ")
                 .Append(TableSchema.FullTableName());
            // The builder passed in is appended to, so any text it already holds comes before this
            // statement.
            return query.ToString();
        }
    }
}
