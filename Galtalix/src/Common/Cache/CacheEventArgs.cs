/*
 * Carries an action name and a cache object for ICache events; a null name becomes empty and any
 * name is trimmed, while the cache is stored as given.
 */
using System;

namespace Galtalix.Common.Cache
{
    public class CacheEventArgs<CType> : EventArgs where CType : class
    {
        private string __actionName;
        private CType __cache;
        public CacheEventArgs(string actionName, CType cache)
        {
            __actionName = (actionName ?? string.Empty).Trim();
            __cache = cache;
        }

        public string Action
        {
            get { return __actionName; }
        }

        public CType Cache
        {
            get { return __cache; }
        }
    }
}
