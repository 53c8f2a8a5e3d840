/*
 * Embeds a string literal in generated SQL as a column. Wrap encloses the text in single quotes
 * and doubles every embedded quote, so O'Neil renders as 'O''Neil'. Null contents render as ''.
 */
using System.Text;
using Galtalix.Data.Builder;

namespace Galtalix.Data.Columns.Common
{
    [System.Serializable]
    internal class TextDBColumn : SimpleDBColumn
    {
        #region [Fields]

        /// <summary>
        /// 内容
        /// </summary>
        private string __contents;

        #endregion
        #region [Constructors]

        /// <summary>
        /// テキストデータクラスのインスタンスを生成します
        /// </summary>
        /// <param name="contents"></param>       
        public TextDBColumn(string contents, SqlQueryBuilder container, string columnAliasName = "")
            : base(string.Empty, container, columnAliasName)
        {
            this.__contents = contents;
        }

        #endregion
        #region [Methods-Public,Override]

        /// <summary>
        /// テキストを文字列表現で取得します
        /// </summary>
        /// <returns></returns>
        public override string Wrap(DBColumn column)
        {
            return new StringBuilder("'").Append((this.__contents ?? string.Empty).Replace("'", "''")).Append("'").ToString();
        }

        protected override object Clone(SqlQueryBuilder container)
        {
            // The raw contents are passed on rather than the escaped form, so a clone escapes its
            // quotes once when wrapped instead of doubling them again.
            return new TextDBColumn(this.__contents, container, this.ColumnAliasName);
        }

        #endregion
    }

}
