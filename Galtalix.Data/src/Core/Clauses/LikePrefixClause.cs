/*
 * Builds an ends-with LIKE clause: InitializeValues rewrites the single value in place as %value,
 * so abc becomes %abc.
 */
using System;
using Galtalix.Data.Columns;
namespace Galtalix.Data.Core.Clauses
{
    // PrefixLike
    internal class LikePrefixClause : LikeClause
    {
        #region @ Constructors

        public LikePrefixClause(DBColumn column, object value)
            : base(column, new object[] { value })
        {
        }

        #endregion
        #region @ Methods

        protected override void InitializeValues(object[] values)
        {
            values.SetValue(string.Format("%{0}", values.GetValue(0)), 0);
        }

        protected override object Clone()
        {
            ICloneable cloneable = this.Value as ICloneable;

            // The copy gets a clone of the value when the value implements ICloneable, and
            // otherwise the same value object.
            return new LikePrefixClause((this.Column as ICloneable).Clone() as DBColumn, (cloneable != null) ? cloneable.Clone() : this.Value);
        }

        #endregion
    }
}
