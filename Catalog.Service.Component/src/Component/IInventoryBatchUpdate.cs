/*
 * Declares a disposable, logger-accepting updater fed by network transfer sources, with Create and
 * Drop steps that each return a validation result.
 */
using System;
using Catalog.Code;
using Galtalix.Core;
using Galtalix.Data;
using Feather.Core;
using Feather.Core.Net;

namespace Catalog.Service.Component
{
    public interface IInventoryBatchUpdate : IUpdate<INetworkTransferSource>, IDisposable, IAcceptLogger
    {
        ValidationResult Create();
        ValidationResult Drop();
    }
}
