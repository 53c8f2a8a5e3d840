/*
 * Gives NotInClause a typed front, boxing the values into an object array for the base. Clone
 * clones each value that implements ICloneable, reuses the rest, and casts them all back into a
 * new T array.
 */
using System;
using System.Linq;
using System.Data.Common;
using Galtalix.Common.Utils;
using Galtalix.Data.Columns;
namespace Galtalix.Data.Core.Clauses
{
    /// <summary>
    /// NotIn句を表すクラスです。
    /// </summary>
    internal class NotInClause<T> : NotInClause
    {
        #region @ Constructors

        public NotInClause(DBColumn column, T[] values)
            : base(column, values.Cast<object>().ToArray())
        {
        }

        #endregion

        #region @ Methods

        protected override object Clone()
        {
            return new NotInClause<T>((this.Column as ICloneable).Clone() as DBColumn, this.Values.Select((value) => (value is ICloneable) ? (value as ICloneable).Clone() : value).Cast<T>().ToArray<T>());
        }

        #endregion
    }
}
