/*
 * Base LIKE condition holding exactly one value, rendered as the column text, LIKE and the first
 * parameter name. The static Like factory picks a subclass whose InitializeValues adds % wildcards
 * around that value.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.Common;
using Galtalix.Common.Utils;
using Galtalix.Data.Columns;
namespace Galtalix.Data.Core.Clauses
{
    /// <summary>
    /// Like句を表すクラスです。
    /// </summary>
    internal class LikeClause : ConditionalClause
    {
        #region @ Constructors

        public LikeClause(DBColumn column, object[] values)
            : base(column, values)
        {
            // The check runs after the base constructor has already received the values. A null
            // array, or any count other than one, throws ArgumentOutOfRangeException.
            if (values == null || 1 != values.Length)
            {
                throw new ArgumentOutOfRangeException("values");
            }
        }

        #endregion

        #region @ Methods

        protected override object Clone()
        {
            return new LikeClause((this.Column as ICloneable).Clone() as DBColumn, this.Values);
        }

        protected override StringBuilder CreateText(StringBuilder query)
        {
            return query
                .Append(this.ColumnText)
                .Append(" ")
                .Append("LIKE")
                .Append(" ")
                .Append(this.ParameterName(0));
        }

        public static ConditionalClause Like(DBColumn column, object value, Suffix suffix)
        {
            // For the value abc, Both gives %abc%, Prefix gives %abc and Postfix gives abc%. Any
            // other Suffix throws NotSupportedException.
            switch (suffix)
            {
                case Suffix.Both: return new LikeBothSuffixClause(column, value);
                case Suffix.Prefix: return new LikePrefixClause(column, value);
                case Suffix.Postfix: return new LikePostfixClause(column, value);
                default: throw new System.NotSupportedException();
            }
        }

        #endregion

        #region @ Properties

        protected internal object Value
        {
            get { return this.Values.FirstOrDefault(); }
        }

        #endregion
    }
}
