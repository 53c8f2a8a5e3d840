using System;

namespace Galtalix.Data.Builder {
    /// <summary>
    /// SQL クエリビルダーの操作で発生した予期せぬエラーを表現するために使用する例外です。
    /// </summary>
    public class SqlQueryBuilderException : Exception {
        /// <summary>
        /// 項目を初期化して例外のインスタンスを作成します。
        /// </summary>
        /// <param name="message">例外の原因を説明するメッセージです。</param>
        /// <param name="innerException">例外発生の原因とする他の例外です。</param>
        public SqlQueryBuilderException(string message, Exception innerException) : base(message, innerException) { }
    }
}
