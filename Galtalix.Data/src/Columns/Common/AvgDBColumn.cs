/*
 * Wraps another column in the SQL AVG aggregate. When ContainsDBColumn is true, Wrap emits AVG(
 * followed by the inner column's own rendering and a closing parenthesis. Otherwise it falls back
 * to the ComplexDBColumn rendering.
 */
using System;
using System.Text;
using Galtalix.Data.Columns;
namespace Galtalix.Data.Columns.Common
{
    [System.Serializable]
    internal class AvgDBColumn : ComplexDBColumn
    {
        #region [Constructors]

        public AvgDBColumn(DBColumn innerDbColumn, string columnAliasName = "")
            : base(innerDbColumn, columnAliasName)
        {
        }

        #endregion

        #region [Methods-Public,Override]

        public override string Wrap(DBColumn column)
        {
            if (this.ContainsDBColumn)
            {
                return new StringBuilder().Append("AVG").Append("(").Append(this.InnerColumn.Wrap(column)).Append(")").ToString();
            }
            return base.Wrap(column);
        }

        protected override object Clone()
        {
            // Copies the inner column through ICloneable, so the clone shares no inner column
            // object with the original.
            return new AvgDBColumn((this.InnerColumn as ICloneable).Clone() as DBColumn, this.ColumnAliasName);
        }

        #endregion
    }
}
