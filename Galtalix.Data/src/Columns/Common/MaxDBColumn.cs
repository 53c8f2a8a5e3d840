/*
 * Wraps another column in the SQL MAX aggregate. With ContainsDBColumn true, an inner rendering X
 * becomes MAX(X); otherwise the ComplexDBColumn rendering is used.
 */
using System;
using System.Text;
using Galtalix.Data.Columns;
namespace Galtalix.Data.Columns.Common
{
    [System.Serializable]
    internal class MaxDBColumn : ComplexDBColumn
    {
        #region [Constructors]

        public MaxDBColumn(DBColumn column, string columnAliasName = "")
            : base(column, columnAliasName)
        {
        }

        #endregion

        #region [Methods-Public,Override]

        public override string Wrap(DBColumn column)
        {
            if (this.ContainsDBColumn)
            {
                return new StringBuilder().Append("MAX").Append("(").Append(this.InnerColumn.Wrap(column)).Append(")").ToString();
            }
            return base.Wrap(column);
        }

        protected override object Clone()
        {
            // Clones the inner column through ICloneable and keeps the alias, so the copy can be
            // changed on its own.
            return new MaxDBColumn((this.InnerColumn as ICloneable).Clone() as DBColumn, this.ColumnAliasName);
        }

        #endregion
    }
}
