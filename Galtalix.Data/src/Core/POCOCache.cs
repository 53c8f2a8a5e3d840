/*
 * Keeps column definition properties by name, forwarding each ICache call, logger access and
 * disposal to an inner cache manager created with the object. Events raised by that manager are
 * re-raised through Action with this object as sender. Instances come from NewCache or from the
 * shared Default, because the constructor is protected.
 */
using Galtalix.Data.Definitions;
using Galtalix.Common.Logger;
using Galtalix.Common.Cache;
using Galtalix.Common.Utils;
using System;

namespace Galtalix.Data.Core
{
    /// <summary>
    /// POCO に関するキャッシュを保持するオブジェクトにアクセスできます。
    /// </summary>
    public class POCOCache : ICache<ColumnDefinitionProperty>, ILoggable, IDisposable
    {
        public event EventHandler<CacheEventArgs<ColumnDefinitionProperty>> Action;

        /// <summary>
        /// Set by a field initializer, which runs before the constructor body subscribes to its
        /// Action event; the CreateManager arguments are passed through as given.
        /// </summary>
        private ICache<ColumnDefinitionProperty> __columnDefinitionCache
            = Galtalix.Common.Cache.Cache.CreateManager<ColumnDefinitionProperty>(-1, -1, CacheExpansion.Renew);

        /// <summary>
        /// コンストラクタ
        /// </summary>
        protected POCOCache()
        {
            // Handlers receive this POCOCache as sender rather than the inner manager;
            // EventUtils.Notify is handed the Action delegate as it stands at each event.
            __columnDefinitionCache.Action += (s, e) => EventUtils.Notify(Action, this, e);
        }
        #region "ICache を実装する"

        public void Set(string name, ColumnDefinitionProperty cache)
        {
            __columnDefinitionCache.Set(name, cache);
        }

        public void Remove(string name)
        {
            __columnDefinitionCache.Remove(name);
        }

        public void Clear()
        {
            __columnDefinitionCache.Clear();
        }

        public ColumnDefinitionProperty Get(string name)
        {
            return __columnDefinitionCache.Get(name);
        }

        public bool Contains(string name)
        {
            return __columnDefinitionCache.Contains(name);
        }

        public ILogger Log
        {
            get
            {
                // The logger lives on the inner manager, so both getting and setting go through
                // it.
                return ((ILoggable)__columnDefinitionCache).Log;
            }
            set
            {
                ((ILoggable)__columnDefinitionCache).Log = value;
            }
        }

        /// <summary>
        /// Disposing the Default instance disposes the inner cache shared by every user of Default.
        /// </summary>
        public void Dispose()
        {
            ((IDisposable)__columnDefinitionCache).Dispose();
        }
        #endregion

        #region "静的メソッド"

        /// <summary>
        /// 新しい POCOCache を作成します。
        /// </summary>
        /// <returns></returns>
        public static POCOCache NewCache()
        {
            return new POCOCache();
        }
        #endregion

        #region "静的メンバ"
        /// <summary>
        /// Created once when the class is initialized; each NewCache instance has its own inner
        /// cache, separate from this one.
        /// </summary>
        private static readonly POCOCache __default = new POCOCache();
        
        /// <summary>
        /// アプリケーション全体で共通に参照される POCOCache オブジェクトを取得します。
        /// 通常はこのプロパティで静的に生成され常駐する POCOCacheオブジェクトを使用できます。
        /// </summary>
        public static POCOCache Default
        {
            get
            {
                return __default;
            }
        }

        #endregion
    }
}
