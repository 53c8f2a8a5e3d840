/*
 * Encloses another column's rendering in parentheses: when ContainsDBColumn is true, an inner
 * rendering X becomes (X). When it is false, the column renders as ComplexDBColumn does.
 */
namespace Galtalix.Data.Columns.Common
{
    using System;
    using Galtalix.Data.Columns;
    using Galtalix.Common.Utils;
    using System.Text;

    [System.Serializable]
    internal class BracketDBColumn : ComplexDBColumn
    {
        #region [Constructors]

        public BracketDBColumn(DBColumn innerDbColumn, string columnAliasName)
            : base(innerDbColumn, columnAliasName)
        {
        }

        #endregion

        #region [Methods-Public,Override]

        public override string Wrap(DBColumn column)
        {
            if (this.ContainsDBColumn)
            {
                return new StringBuilder().Append("(").Append(this.InnerColumn.Wrap(column)).Append(")").ToString();
            }
            return base.Wrap(column);
        }

        protected override object Clone()
        {
            // The inner column is cloned through ICloneable and the alias is kept, so changes to
            // the copy do not reach the original's inner column.
            return new BracketDBColumn((this.InnerColumn as ICloneable).Clone() as DBColumn, this.ColumnAliasName);
        }

        #endregion
    }
}
