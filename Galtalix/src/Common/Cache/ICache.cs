/*
 * Declares a named cache of reference objects that carries a logger, can be disposed and raises an
 * Action event.
 */
using System;
using Galtalix.Common.Logger;

namespace Galtalix.Common.Cache
{
    public interface ICache<CType> : ILoggable, IDisposable where CType : class
    {
        void Set(string name, CType cache);
        void Remove(string name);
        void Clear();
        CType Get(string name);
        bool Contains(string name);

        event EventHandler<CacheEventArgs<CType>> Action;
    }
}
