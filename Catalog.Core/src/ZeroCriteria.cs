/*
 * Matches only zero and writes it as one zero byte, which GetMeta reads as size zero.
 */
using System.Collections.Generic;

namespace Catalog.Core
{
    internal sealed class ZeroCriteria : INumericCriteria
    {
        public bool Support(int value)
        {
            return value == 0;
        }

        public IEnumerable<byte> ToBytes(int value)
        {
            yield return 0;
        }
    }
}
