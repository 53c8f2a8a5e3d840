/*
 * Pairs a column with a sort direction for ordering. Wrap appends a space and the SortDirection
 * member's name to the inner column's text, so ASC yields the inner text followed by ASC. Unlike
 * the other wrappers, it does not check ContainsDBColumn. No alias is passed to the base, so the
 * inner column's alias is used.
 */
using System;
using Galtalix.Common.Utils;

namespace Galtalix.Data.Columns
{
    [Serializable]
    public class SortDBColumn : ComplexDBColumn
    {
        #region [Fields-Private]

        private SortDirection __direction = SortDirection.ASC;

        #endregion
        #region [Constructors]

        public SortDBColumn(DBColumn innerDbColumn, SortDirection direction)
            : base(innerDbColumn)
        {
            this.__direction = direction;
        }

        #endregion
        #region [Methods-Public,Override]

        public override string Wrap(DBColumn column)
        {
            return string.Format("{0} {1}", this.InnerColumn.Wrap(column), this.Direction.ToString());
        }

        protected override object Clone()
        {
            return new SortDBColumn((this.InnerColumn as ICloneable).Clone() as DBColumn, this.__direction);
        }

        #endregion

        #region [Properties-Public]

        public SortDirection Direction
        {
            get { return this.__direction; }
        }

        #endregion
    }
}
