/*
 * Builds a sequence of TOut items from two MapTableSet snapshots, one previous and one next.
 */
using System.Collections.Generic;

namespace Catalog.Service
{
    public interface IChangeSet<TOut> where TOut : class
    {
        IEnumerable<TOut> GetChangeSet(MapTableSet previous, MapTableSet next);
    }
}
