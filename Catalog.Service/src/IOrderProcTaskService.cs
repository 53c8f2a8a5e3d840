using System;

using Catalog.Code;
using Catalog.Domain.Trade;

namespace Catalog.Service
{
    /// <summary>
    /// Provides a function to upload data into the repository
    /// </summary>
    public interface IOrderProcTaskService :
        IUpdate<Object>,
        IDisposable
    {
        /// <summary>
        /// Selects an order from repository
        /// </summary>
        /// <param name="ordNo">Order number</param>
        /// <param name="seqNo">Order Sequence number</param>
        Catalog.Domain.Trade.Order Select(String ordNo, Int32 seqNo);
        /// <summary>
        /// Uses a data reception service
        /// </summary>
        /// <param name="service">A data reception service</param>
        IOrderProcTaskService Use(IDataReceptionTaskService service);
        /// <summary>
        /// Uses catalog codes
        /// </summary>
        /// <param name="codes">Catalog codes</param>
        IOrderProcTaskService Use(CatalogCodes codes);
    }
}
