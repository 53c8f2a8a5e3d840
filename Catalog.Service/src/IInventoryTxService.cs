/*
 * Reads and updates InventoryBundle objects by IMO. Select takes either one exact version or an
 * optional from/to range whose bounds default to null.
 */
using System;

using Feather.Core;
using Feather.Core.Net;

using Catalog.Domain.Owner;
using Catalog.Inventory.New;

namespace Catalog.Service
{
    public interface IInventoryTxService : 
        IUpdate<InventoryBundle>,
        IUpdate,
        IDisposable,
        IAcceptLogger
    {
        InventoryBundle Select(String imo, Int32 ver);
        InventoryBundle Select(String imo, Int32? from = null, Int32? to = null);
    }
}
