/*
 * Renders "column BETWEEN p0 AND p1" for a two-value range. When the bounds are DateTime values,
 * it widens them to whole days. Cloning goes through the constructor with copies of the values,
 * and applying the adjustment again to values already adjusted returns them unchanged.
 */
using Galtalix.Data.Columns;
using System;
using System.Linq;
using System.Text;

namespace Galtalix.Data.Core.Clauses
{

    /// <summary>
    /// 指定された範囲の属性を使用する条件  "A &lt;= B &lt;= C" を定義します。
    /// </summary>
    internal class BetweenClause : ConditionalClause
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="column"></param>
        /// <param name="values"></param>
        public BetweenClause(DBColumn column, object[] values)
            : base(column, values)
        {
        }

        protected override void InitializeValues(object[] values)
        {
            // Base-class hook for the incoming values; here its only step is the DateTime range
            // adjustment.
            RerangeWhenDateTime(values);
        }

        /// <summary>
        /// 日時型について、引数の1 つめと 2 つめの値が整合するように、
        /// 値の時間で表現される範囲を再設定します。
        /// </summary>
        /// <param name="values"></param>
        private void RerangeWhenDateTime(object[] values)
        {
            // Any count other than exactly two values leaves the array untouched.
            if (2 != values.Length)
            {
                return;
            }
            // If the second value cannot be unboxed to DateTime, the exception is swallowed before
            // either SetValue runs, so both values stay as given.
            try
            {
                // Only the first value's type is tested. For example, bounds at 14:30 on one day
                // and 08:00 on a later day become 00:00:00 of the first day and 23:59:59.997 of
                // the second, so both whole days fall inside the range.
                if (null != values.GetValue(0) && typeof(DateTime) == values.GetValue(0).GetType())
                {
                    var d1 = (DateTime)values.GetValue(0);
                    var d2 = (DateTime)values.GetValue(1);
                    values.SetValue(new DateTime(d1.Year, d1.Month, d1.Day, 0, 0, 0), 0);
                    // The array is changed in place, so the caller's array itself now holds the
                    // adjusted bounds.
                    values.SetValue(new DateTime(d2.Year, d2.Month, d2.Day, 23, 59, 59, 997), 1);
                }
            }
            catch { }
        }

        protected override object Clone()
        {
            var values = Values.Select(value => value is ICloneable ? (value as ICloneable).Clone() : value).ToArray();
            return new BetweenClause(((ICloneable)Column).Clone() as DBColumn, values);
        }

        /// <summary>
        /// Between .. And で表現される条件文を使います。
        /// </summary>
        /// <param name="query"></param>
        protected override StringBuilder CreateText(StringBuilder query)
        {
            // Uses only parameter indexes 0 and 1, matching the two bounds.
            return query
                .Append(ColumnText)
                .Append(" ")
                .Append("BETWEEN")
                .Append(" ")
                .Append(ParameterName(0))
                .Append(" ")
                .Append("AND")
                .Append(" ")
                .Append(ParameterName(1));
        }

    }
}
