/*
 * Builds a contains-style LIKE clause: InitializeValues rewrites the single value in place as
 * %value%, so abc becomes %abc%.
 */
using System;
using Galtalix.Data.Columns;
namespace Galtalix.Data.Core.Clauses
{
    // Like
    internal class LikeBothSuffixClause : LikeClause
    {
        #region @ Constructors

        public LikeBothSuffixClause(DBColumn column, object value)
            : base(column, new object[] { value })
        {

        }

        #endregion
        #region @ Methods

        protected override void InitializeValues(object[] values)
        {
            values.SetValue(string.Format("%{0}%", values.GetValue(0)), 0);
        }

        protected override object Clone()
        {
            ICloneable cloneable = this.Value as ICloneable;

            // The value is cloned when it implements ICloneable; otherwise the same object is
            // handed to the new clause.
            return new LikeBothSuffixClause((this.Column as ICloneable).Clone() as DBColumn, (cloneable != null) ? cloneable.Clone() : this.Value);
        }

        #endregion
    }
}
