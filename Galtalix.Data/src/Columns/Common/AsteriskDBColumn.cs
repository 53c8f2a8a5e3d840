/*
 * Supplies the bare * of a SELECT list as a column object. The SimpleDBColumn base gets an empty
 * column name, and Wrap ignores both the table alias and the column passed in, so the rendered
 * text is always a lone asterisk.
 */
namespace Galtalix.Data.Columns.Common
{
    using Galtalix.Data.Columns;
    using Galtalix.Data.Builder;

    public class AsteriskDBColumn : SimpleDBColumn
    {
        #region [Constants]

        private const string CHAR_ASTERISK = "*";

        #endregion
        #region [Constructors]

        /// <summary>
        /// 生成器をもとに, アスタリスクを使用する列の定義情報を作成します。
        /// </summary>
        /// <param name="builder">生成器</param>
        /// <param name="columnAliasName">列のエイリアス名</param>       
        public AsteriskDBColumn(SqlQueryBuilder builder, string columnAliasName)
            : base(string.Empty, builder, columnAliasName)
        {
        }

        #endregion

        #region [Methods-Public,Override]

        /// <summary>
        /// アスタリスクを文字列表現で返します
        /// </summary>
        /// <param name="column"></param>
        /// <returns></returns>
        public override string Wrap(DBColumn column)
        {
            return CHAR_ASTERISK;
        }

        /// <summary>
        /// Binds the copy to the given builder and carries over only the column alias, since there
        /// is no name or value to copy.
        /// </summary>
        protected override object Clone(SqlQueryBuilder container)
        {
            return new AsteriskDBColumn(container, this.ColumnAliasName);
        }

        #endregion
    }
}
