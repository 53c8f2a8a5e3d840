/*
 * Adds AOSRecvData updates and a Rollback by parent index to the distribution queries. Each Use
 * overload returns the same interface, so calls can be chained.
 */
using System;

using Feather.Core;
using Feather.Core.Net;

using Feather.Messaging;

using Catalog.Code;
using Catalog.Domain.Owner;

namespace Catalog.Service
{
    public interface IDataDistTaskService :
        IUpdate<AOSRecvData>,
        IDisposable,
        IDataDistQueryService
    {
        IDataDistTaskService Use(TaskBus<Byte[]> bus);
        IDataDistTaskService Use(IRepositorySet set);
        /// <summary>
        /// issuer defaults to null when omitted.
        /// </summary>
        IDataDistTaskService Use(IIssuer issuer = null);
        IDataDistTaskService Use(CatalogCodes codes);

        ValidationResult Rollback(Int32 pidx);
    }
}
