/*
 * Base for columns built around another column. The constructor copies the inner column's name and
 * container, and takes the inner column's alias when the given alias is null or whitespace. A null
 * inner column throws before the body runs. When ContainsDBColumn is true, Wrap hands rendering to
 * the inner column, passing this wrapper. Otherwise it emits the name through
 * WrapWithSquareBracket.
 */
using Galtalix.Common.Utils;

namespace Galtalix.Data.Columns
{
    public abstract class ComplexDBColumn : DBColumn
    {
        #region [Fields-Private]

        private DBColumn __innerDbColumn;

        #endregion
        #region [Constructors]

        /// <summary>
        /// コンストラクタです
        /// </summary>
        /// <param name="innerDbColumn"></param>
        protected ComplexDBColumn(DBColumn innerDbColumn, string columnAliasName = "")
            : base(innerDbColumn.ColumnName, innerDbColumn.Container, string.IsNullOrWhiteSpace(columnAliasName) ? innerDbColumn.ColumnAliasName : columnAliasName)
        {
            this.__innerDbColumn = innerDbColumn;
        }

        #endregion

        #region [Methods-Public,Override]

        public override string Wrap(DBColumn column)
        {
            if (this.ContainsDBColumn)
            {
                return this.InnerColumn.Wrap(this);
            }
            return this.ColumnName.WrapWithSquareBracket();
        }

        #endregion

        #region [Properties-Public,Override]

        public override DBColumn InnerColumn
        {
            get { return this.__innerDbColumn; }
        }

        #endregion
    }
}
