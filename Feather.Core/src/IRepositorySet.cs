/*
 * A set of repository handlers looked up by id, with a settable root and a list of keys.
 */
using System;
using System.Collections.Generic;

namespace Feather.Core
{
    public interface IRepositorySet
    {
        IRepositorySet SetRoot(String root);

        IRepositoryHandler Get(string id);

        IEnumerable<String> Keys { get; }
    }
}
