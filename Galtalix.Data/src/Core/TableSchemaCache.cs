/*
 * Caches table schemas by name, forwarding each ICache operation, logger access and disposal to an
 * inner cache manager built in the constructor. Events from that manager are re-raised through
 * Action with this object as sender. A shared instance is offered through Instance, and the public
 * constructor allows separate, independent caches.
 */
using Galtalix.Common.Cache;
using Galtalix.Common.Logger;
using Galtalix.Common.Utils;
using Galtalix.Data.Definitions;
using System;

namespace Galtalix.Data.Core
{
    /// <summary>
    /// テーブルスキーマのキャッシュを行います。
    /// </summary>
    public class TableSchemaCache : ICache<TableSchema>, ILoggable, IDisposable
    {
        private ICache<TableSchema> __cache;
        public event EventHandler<CacheEventArgs<TableSchema>> Action;

        public TableSchemaCache()
        {
            // The manager is created before the subscription on the next line, which needs the
            // field to be set.
            __cache = Galtalix.Common.Cache.Cache.CreateManager<TableSchema>(60, 60, CacheExpansion.Renew);
            __cache.Action += (s, e) => EventUtils.Notify(Action, this, e);
        }
        #region "ICache を実装する"

        public void Set(string name, TableSchema cache)
        {
            __cache.Set(name, cache);
        }

        public void Remove(string name)
        {
            __cache.Remove(name);
        }

        public TableSchema Get(string name)
        {
            return __cache.Get(name);
        }

        public bool Contains(string name)
        {
            return __cache.Contains(name);
        }

        public void Clear()
        {
            __cache.Clear();
        }

        public ILogger Log
        {
            get
            {
                return ((ILoggable)__cache).Log;
            }
            set
            {
                ((ILoggable)__cache).Log = value;
            }
        }

        /// <summary>
        /// Disposal goes straight to the inner cache manager.
        /// </summary>
        public void Dispose()
        {
            ((IDisposable)__cache).Dispose();
        }
        #endregion

        #region "シングルトン"
        /// <summary>
        /// Initialized once with the class; disposing it disposes the inner cache for every user of
        /// Instance.
        /// </summary>
        private static readonly TableSchemaCache __instance = new TableSchemaCache();

        public static TableSchemaCache Instance
        {
            get
            {
                return __instance;
            }
        }
        #endregion
    }
}
