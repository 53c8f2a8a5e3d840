/*
 * Holds one page of query results with the total row count, and derives the number of pages from
 * that total and MaxRows, which defaults to 10.
 */
using System.Collections.Generic;

namespace Galtalix.Data.Repository
{
    public class Block<TData>
        where TData : class
    {
        private static readonly int DEFAULT_MAX_ROWS = 10;
        private readonly int __index;
        private readonly long __totalCount;
        private readonly IList<TData> __items;

        public Block(int index, long totalCount, IList<TData> data)
        {
            __index      = index;
            __totalCount = totalCount;
            __items      = data;

            MaxRows      = DEFAULT_MAX_ROWS;
        }

        public int Index
        {
            get { return __index; }
        }

        public int MaxRows
        {
            get;
            set;
        }

        public int BlockCount
        {
            get
            {
                // Ceiling division: 25 rows at 10 per block gives 2 + 1 = 3, and 20 rows gives 2 +
                // 0 = 2. MaxRows 0 is treated as 1, and Convert.ToInt32 throws OverflowException
                // if the quotient exceeds the int range.
                return 
                    System.Convert.ToInt32(TotalCount/(MaxRows == 0 ? 1 : MaxRows)) + 
                    (TotalCount % (MaxRows == 0 ? 1 : MaxRows) == 0 ? 0 : 1);
            }
        }

        public long TotalCount
        {
            get { return __totalCount; }
        }

        public IList<TData> Items
        {
            get { return __items; }
        }
    }
}
