/*
 * A disposable factory that hands out catalog-side services and the shared CatalogCodes, and
 * accepts a logger through IAcceptLogger.
 */
using System;
using Catalog.Code;
using Catalog.Service.Component;
using Feather.Core;

namespace Catalog.Service {

    // ===================================
    // Catalog Service Factory.
    // ===================================
    public interface ICatalogServiceFactory : IDisposable, IAcceptLogger {
        /// <summary>
        /// This overload takes a catcd and returns the concrete CatalogService; the parameterless
        /// overload below returns only the query interface.
        /// </summary>
        CatalogService Catalog(string catcd);
        ICatalogQueryService Catalog();
        IDeploySetUpService Deploy();
        IInventoryService Inventory();
        IInventoryTxService InventoryTx();
        INoticeService Notice();
        INoticeTxService NoticeTx();
        ISchedulerService Scheduler();
        IMapService Map(MapTableSet set);
        CatalogCodes Codes { get; }
    }
}
