/*
 * Applies Oracle's LENGTH function to another column. An inner rendering X becomes LENGTH(X) when
 * ContainsDBColumn is true; otherwise the ComplexDBColumn rendering is used.
 */
namespace Galtalix.Data.Columns.Oracle
{
    using System;
    using System.Text;
    using Galtalix.Data.Columns;

    [System.Serializable]
    internal class LengthDBColumn : ComplexDBColumn
    {
        #region [Constructors]

        public LengthDBColumn(DBColumn innerDbColumn, string columnAliasName = "")
            : base(innerDbColumn, columnAliasName)
        {
        }

        #endregion
        #region [Methods-Public,Override]

        public override string Wrap(DBColumn column)
        {
            if (this.ContainsDBColumn)
            {
                return new StringBuilder().Append("LENGTH").Append("(").Append(this.InnerColumn.Wrap(column)).Append(")").ToString();
            }
            return base.Wrap(column);
        }

        protected override object Clone()
        {
            // The inner column is copied through ICloneable and the alias is kept, so the clone
            // owns its own inner column.
            return new LengthDBColumn((this.InnerColumn as ICloneable).Clone() as DBColumn, this.ColumnAliasName);
        }

        #endregion
    }
}
