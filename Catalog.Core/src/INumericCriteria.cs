/*
 * Contract for one encoding width: whether a value fits, and its byte form.
 */
using System.Collections.Generic;

namespace Catalog.Core
{
    public interface INumericCriteria
    {
        bool Support(int value);

        IEnumerable<byte> ToBytes(int value);
    }
}
