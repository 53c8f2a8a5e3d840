/*
 * Generic inclusive range filter on one column. A from bound adds a greater-than-or-equal clause
 * and a to bound adds a less-than-or-equal clause; either may be null to leave that side open. The
 * column is not fixed by the class: callers supply a callback through Column, and Assign invokes
 * it on the builder.
 */
namespace Catalog.Service
{
    using Galtalix.Data;
    using Galtalix.Data.Builder;
    using Galtalix.Data.Columns;
    using Feather.Core;
    using System;

    /// <summary>
    /// 범위형 검색조건입니다
    /// </summary>
    [System.Serializable]
    public class RangeCriteria<T>
        : Criteria
        where T : struct
    {
        # region - Fields -

        /// <summary>
        /// The default returns null, so until Column is called, Assign adds no clause at all.
        /// </summary>
        private Func<SqlQueryBuilder, DBColumn> __callback = s => null;
        private readonly T? __from;
        private readonly T? __to;

        # endregion

        # region -  Constructors  -

        public RangeCriteria(T? from, T? to)
	    {
		    __from = from;
            __to = to;
	    }

        # endregion

        # region -  Overrides  -

        protected override SqlQueryBuilder Assign(SqlQueryBuilder builder)
        {
            DBColumn column = __callback(builder);
            if(null != column) {
                // For RangeCriteria<int>(3, null) only column >= 3 is added; with (3, 7), both
                // clauses together give 3 to 7 inclusive.
                if(HasFromVal) {
                    builder
                        .Where
                        .AddClause(qr => qr.GreaterThanEquals(column, __from.Value));
                }

                if(HasToVal) {
                    builder
                        .Where
                        .AddClause(qr => qr.LessThanEquals(column, __to.Value));
                }
            }

            return builder;
        }

        # endregion
    
        # region -  Conditionals  -

        private bool HasFromVal
        {
            get { return __from.HasValue; }
        }

        private bool HasToVal
        {
            get { return __to.HasValue;}
        }

        # endregion
    
        # region -  Methods  -

        /// <summary>
        /// Returns this so that the column can be chained onto the constructor call.
        /// </summary>
        public RangeCriteria<T> Column(Func<SqlQueryBuilder, DBColumn> callback)
        {
            __callback = callback;
            return this;
        }

        # endregion        
    }
}
