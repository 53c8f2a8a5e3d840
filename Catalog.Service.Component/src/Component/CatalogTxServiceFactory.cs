/*
 * Lazily creates and caches one instance each of the inventory, notice, map and map-selector
 * transaction services, all built over the single database connection passed to New. Each accessor
 * builds its service on the first call and returns that same object afterwards, so every service
 * handed out shares the one connection. Disposing the factory closes that shared connection for
 * all of them.
 */
using System;
using System.Data;
using Catalog.Code;
using Catalog.Map;
using Feather.Core;

namespace Catalog.Service.Component
{
    /// <summary>
    /// 거래 서비스 Factory
    /// </summary>
    public sealed class CatalogTxServiceFactory : ICatalogTxServiceFactory, IAcceptLogger, IDisposable
    {
        private readonly IDbConnection __sqlconn;
        private readonly CatalogCodes __codes;

        private IInventoryTxService __s1;
        private INoticeTxService __s2;
        private IMapTxService __s3;
        private IMapSelector __s4;

        private ILogger __logger;

        /// <summary>
        /// Private so that instances come only from New; the connection and codes are stored as
        /// given, without opening or checking them.
        /// </summary>
        private CatalogTxServiceFactory(IDbConnection sqlconn, CatalogCodes codes)
        {
            this.__sqlconn = sqlconn;
            this.__codes = codes;
        }

        /// <summary>
        /// 거래 서비스 Factory 생성
        /// </summary>
        /// <param name="sqlconn"></param>
        /// <returns></returns>
        public static ICatalogTxServiceFactory New(IDbConnection sqlconn, CatalogCodes codes)
        {
            return (new CatalogTxServiceFactory(sqlconn, codes));
        }

        /// <summary>
        /// 고정자료 거래 서비스
        /// </summary>
        /// <returns></returns>
        public IInventoryTxService Inventory()
        {
            if (null == this.__s1)
            {
                this.__s1 = InventoryTxService.New(this.__sqlconn);
            }

            return (this.__s1);
        }

        /// <summary>
        /// 자료 거래 서비스
        /// </summary>
        /// <param name="codes"></param>
        /// <returns></returns>
        public IMapTxService Map(CatalogCodes codes)
        {
            // Only the codes passed on the first call are used; later calls return the cached
            // service whatever codes they pass.
            if (null == this.__s3)
            {
                this.__s3 = MapTxService.New(this.__sqlconn, codes, null);
            }

            return (this.__s3);
        }

        /// <summary>
        /// 자료 선정 서비스
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        public IMapSelector MapCache(IMapMetadataHeaderProvider provider)
        {
            // As with Map, the provider given on the first call is kept, and later providers are
            // not used.
            if (null == this.__s4)
            {
                this.__s4 = CacheMapSelector.New(this.__sqlconn, provider);
            }
            return (this.__s4);
        }

        /// <summary>
        /// 공지 거래 서비스
        /// </summary>
        /// <returns></returns>
        public INoticeTxService Notice()
        {
            if (null == this.__s2)
            {
                // Unlike Map, this service takes the code set supplied at construction, not one
                // passed per call.
                this.__s2 = NoticeTxService.New(this.__sqlconn, this.__codes);
            }

            return (this.__s2);
        }

        void IAcceptLogger.Accept(ILogger logger)
        {
            this.__logger = logger;
        }

        public void Dispose()
        {
            // Only the connection is closed here; the cached services are not disposed, and any
            // error from Close is swallowed so Dispose does not throw.
            try
            {
                if (null != this.__sqlconn)
                    this.__sqlconn.Close();
            }
            catch { /* ignored */ }
        }
    }
}
