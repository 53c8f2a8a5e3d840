/*
 * Gives InClause a typed front. The constructor boxes each T into an object array for the base.
 * Clone casts the stored values back into a new T array, and the value objects themselves are
 * shared, not cloned.
 */
using System;
using System.Linq;
using System.Data.Common;
using Galtalix.Common.Utils;
using Galtalix.Data.Columns;

namespace Galtalix.Data.Core.Clauses
{
    /// <summary>
    /// In句を表すクラスです。
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <remarks>値が複数指定されても並列で検索は行われないので注意すること！</remarks>
    internal class InClause<T> : InClause
    {
        #region @ Constructors

        public InClause(DBColumn column, T[] values)
            : base(column, values.Cast<object>().ToArray())
        {
        }

        #endregion

        #region @ Methods

        protected override object Clone()
        {
            return new InClause<T>((this.Column as ICloneable).Clone() as DBColumn, this.Values.Cast<T>().ToArray());
        }

        #endregion
    }
}
