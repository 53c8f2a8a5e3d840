/*
 * Reads PersistenceSelector entries that match a criteria object, and takes a sequence of them
 * through the inherited Update.
 */
using System.Collections.Generic;

using Galtalix.Data;

namespace Catalog.Service
{
    public interface IPersistenceSelector : IUpdate<IEnumerable<PersistenceSelector>>
    {
        IEnumerable<PersistenceSelector> Select(PersistenceSelectorCriteria criteria);
    }
}
