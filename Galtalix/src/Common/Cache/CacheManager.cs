/*
 * Keeps objects in memory under string names, stamps each with the time it was last set or read,
 * and drops entries whose stamp is older than a threshold. A timer calls ProcessGarbage
 * periodically. That sweep and every ICache member lock on the instance, so a sweep never runs
 * while a Set, Get or Remove is in progress. The two dictionaries use the same integer keys and
 * always change together. Set, Renew, Remove and Expire each raise Action while the lock is held,
 * so handlers run inside it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Galtalix.Common.Logger;

namespace Galtalix.Common.Cache
{
    /// <summary>
    /// Apart from the Action event and ProcessGarbage, members are explicit interface
    /// implementations, reachable only through the interfaces.
    /// </summary>
    internal class CacheManager<CType> : ICache<CType> where CType : class
    {
        public event EventHandler<CacheEventArgs<CType>> Action;
        /// <summary>
        /// Action names are passed in CacheEventArgs so handlers can tell why an entry changed.
        /// </summary>
        private static class CacheAction
        {
            public static readonly string Set = "Set";
            public static readonly string Renew = "Renew";
            public static readonly string Remove = "Remove";
            public static readonly string Expire = "Expire";
        }

        /// <summary>
        /// Decides whether setting an existing key again refreshes its stamp; see Set.
        /// </summary>
        private readonly CacheExpansion __renew = CacheExpansion.Interval;
        private readonly Timer __timer;
        private readonly int __threshold;
        private IDictionary<int, CType> __caches = new Dictionary<int, CType>();
        /// <summary>
        /// Holds the last-touch time of each entry in DateTime ticks, keyed like __caches.
        /// </summary>
        private IDictionary<int, long> __ticks = new Dictionary<int, long>();
        private ILogger __logger = NullTraceLogger.Null;

        #region ::  CTOR :
        public CacheManager(int interval = Cache.DEFAULT_INTERVAL_SECONDS, int threshold = Cache.DEFAULT_THRESHOLD_SECONDS, CacheExpansion renew = CacheExpansion.Interval)
        {
            lock (this)
            {
                // Only ProcessGarbage removes entries by age, so without the timer no entry ever
                // expires; the timer exists only when both threshold and interval exceed their
                // DISABLE constants.
                __threshold = threshold;
                __renew = renew;
                // The timer fires at once and then every interval seconds. An interval of 0 runs
                // the callback only once.
                if (Cache.DISABLE_THRESHOLD < __threshold && Cache.DISABLE_INTERVAL < interval)
                {
                    __timer = new Timer(state => ProcessGarbage(state),
                                                 this, 0, interval * 1000);
                }
            }
        }
        #endregion

        #region ::  ProcessGarbage :
        /// <summary>
        /// Synchronized takes the lock on this, the same lock the other members use.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected virtual void ProcessGarbage(object state)
        {
            try
            {
                // The keys are copied first because entries are removed inside the loop, which
                // would otherwise invalidate the enumerator.
                foreach (int cname in __caches.Keys.ToArray())
                {
                    TimeSpan span = new TimeSpan(DateTime.Now.Ticks - __ticks[cname]);

                    // Example: with threshold 60, an entry stamped 75 seconds ago is removed and
                    // Expire is raised; one stamped 59 seconds ago stays until a later sweep.
                    if (span.TotalSeconds >= __threshold)
                    {
                        CType cache = __caches[cname];

                        __caches.Remove(cname); __ticks.Remove(cname);

                        if (Action != null) { Action(this, new CacheEventArgs<CType>(CacheAction.Expire, cache)); }
                    }
                }
            }
            catch(Exception ex)
            {
                // An exception, including one thrown by an Action handler, ends the current sweep;
                // the remaining keys are checked on the next tick.
                Console.WriteLine(ex.ToString());
            }
        }
        #endregion

        #region ::  Set :
        void ICache<CType>.Set(string name, CType cache)
        {
            // Blank names and null values are ignored without raising any event.
            if (string.IsNullOrWhiteSpace(name)) return;

            if (cache != null)
            {
                string actionName = CacheAction.Set;
                int hashkey = name.GetHashCode();

                lock (this)
                {
                    // An existing key turns the action into Renew, and the value is replaced in
                    // either mode. Example in Interval mode with threshold 60: set at 0s and set
                    // again at 50s, the stamp stays at 0s, so the entry expires at the first sweep
                    // after 60s.
                    if (__caches.ContainsKey(hashkey)) { actionName = CacheAction.Renew; }

                    __caches[hashkey] = cache;
                    // When a key is set again, the stamp is refreshed only in Renew mode; in
                    // Interval mode it keeps its original expiry.
                    if (
                            CacheAction.Set.Equals(actionName)
                         || (CacheAction.Renew.Equals(actionName) && __renew == CacheExpansion.Renew)
                       )
                    {
                        __ticks[hashkey] = DateTime.Now.Ticks;
                    }

                    if (Action != null) { Action(this, new CacheEventArgs<CType>(actionName, cache)); }
                }
            }
        }
        #endregion

        #region ::  Remove :
        void ICache<CType>.Remove(string name)
        {
            // Removing an unknown name does nothing and raises no event.
            if (string.IsNullOrWhiteSpace(name)) return;

            int hashkey = name.GetHashCode();
            lock (this)
            {
                if (__caches.ContainsKey(hashkey))
                {
                    CType cache = __caches[hashkey];

                    __caches.Remove(hashkey);
                    __ticks.Remove(hashkey);

                    if (Action != null) { Action(this, new CacheEventArgs<CType>(CacheAction.Remove, cache)); }
                }
            }
        }
        #endregion
        #region ::  Clear :
        /// <summary>
        /// Drops everything without raising Remove or Expire events.
        /// </summary>
        void ICache<CType>.Clear()
        {
            lock (this)
            {
                __caches.Clear();
                __ticks.Clear();
            }
        }
        #endregion


        #region ::  Get :
        CType ICache<CType>.Get(string name)
        {
            if (string.IsNullOrWhiteSpace(name)) return default(CType);

            int hashkey = name.GetHashCode();
            lock (this)
            {
                if (__caches.ContainsKey(hashkey))
                {
                    // Reading refreshes the stamp in both modes, so an entry read more often than
                    // every threshold seconds never expires.
                    __ticks[hashkey] = DateTime.Now.Ticks;
                    return __caches[hashkey];
                }
            }

            return default(CType);
        }
        #endregion

        #region ::  Contains :
        /// <summary>
        /// Unlike the other members, a null name throws here.
        /// </summary>
        bool ICache<CType>.Contains(string name)
        {
            lock (this)
            {
                return __caches.ContainsKey(name.GetHashCode());
            }
        }
        #endregion

        #region ::  Dispose :
        /// <summary>
        /// After Dispose the dictionaries are null, so any later member call throws; a sweep that
        /// runs afterwards has its exception caught and printed.
        /// </summary>
        void IDisposable.Dispose()
        {
            lock (this)
            {
                if (__timer != null) { __timer.Dispose(); }

                __caches.Clear();
                __ticks.Clear();

                __caches = null;
                __ticks = null;
            }
        }
        #endregion


        #region ::  ILogger impl :
        ILogger ILoggable.Log
        {
            get { return __logger; }
            // A null value falls back to the null logger, so Log is never null.
            set { __logger = value ?? NullTraceLogger.Null; }
        }
        #endregion
    }
}
