/*
 * Puts a numeric literal into generated SQL as a column. The number is held as a string and
 * emitted exactly as given, with no quoting, brackets or table alias. The base column name stays
 * empty.
 */
using Galtalix.Data.Builder;

namespace Galtalix.Data.Columns.Common
{
    [System.Serializable]
    internal class NumberDBColumn : SimpleDBColumn
    {
        #region [Fields]

        /// <summary>
        /// 数値
        /// </summary>
        private string __number;

        #endregion
        #region [Constructors]

        /// <summary>
        /// 数値データクラスのインスタンスを生成します
        /// </summary>
        /// <param name="number"></param>       
        public NumberDBColumn(string number, SqlQueryBuilder container, string columnAliasName = "")
            : base(string.Empty, container, columnAliasName)
        {
            this.__number = number;
        }

        #endregion
        #region [Methods-Public.Override]

        /// <summary>
        /// 数値を文字列表現で取得します
        /// </summary>
        /// <param name="column"></param>
        /// <returns></returns>
        public override string Wrap(DBColumn column)
        {
            // A null number makes this ToString call throw NullReferenceException.
            return this.__number.ToString();
        }

        protected override object Clone(SqlQueryBuilder container)
        {
            // The copy is bound to the supplied builder, not to this instance's container.
            return new NumberDBColumn(this.__number, container, this.ColumnAliasName);
        }

        #endregion
    }
}
