/*
 * Declares the client inventory service: paged, filtered, single-item and full reads of
 * ShipInventory records, counts with and without criteria, an onboard update keyed by item code,
 * and bundle updates through IUpdate.
 */
using System;
using System.Collections.Generic;
using Galtalix.Data.Repository;
using Catalog.Service;
using Catalog.Inventory.New;

namespace Catalog.Client
{
    public interface IClientInventoryService : IUpdate<IEnumerable<InventoryBundle>>, IUpdate, IDisposable
    {
        /// <summary>
        /// Paged reads return a Block, with 10 rows per page by default.
        /// </summary>
        Block<ShipInventory> Select(int index, int maxRows = 10, int maxBlock = 10);
        Block<ShipInventory> Select(ShipInventoryCriteria criteria, int index, int maxRows = 10, int maxBlock = 10);
        ShipInventory Select(string itemcd);
        IEnumerable<ShipInventory> Select(ShipInventoryCriteria criteria);
        IEnumerable<ShipInventory> SelectAll();
        bool UpdateOnboard(string itemcd, string onboardYn, string onboardEdition);
        long Count();
        long Count(ShipInventoryCriteria criteria);
    }
}
