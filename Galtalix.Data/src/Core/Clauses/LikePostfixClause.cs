/*
 * Builds a starts-with LIKE clause: InitializeValues rewrites the single value in place as value%,
 * so abc becomes abc%.
 */
using System;
using Galtalix.Data.Columns;
namespace Galtalix.Data.Core.Clauses
{
    // PostfixLike
    internal class LikePostfixClause : LikeClause
    {
        #region @ Constructors

        public LikePostfixClause(DBColumn column, object value)
            : base(column, new object[] { value })
        {
        }

        #endregion
        #region @ Methods

        protected override void InitializeValues(object[] values)
        {
            values.SetValue(string.Format("{0}%", values.GetValue(0)), 0);
        }

        protected override object Clone()
        {
            ICloneable cloneable = this.Value as ICloneable;

            // An ICloneable value is cloned for the copy; any other value object is reused as it
            // is.
            return new LikePostfixClause((this.Column as ICloneable).Clone() as DBColumn, (cloneable != null) ? cloneable.Clone() : this.Value);
        }

        #endregion
    }
}
