/*
 * Inventory queries filtered by criteria, by customer, by customer and ship, or by customer, ship
 * and item. Every form except the item filter also has a paged overload that returns a Block.
 */
using System;
using System.Collections.Generic;
using Catalog.External.Domain;
using Feather;
using Feather.Core;
using Galtalix.Data.Repository;

namespace Catalog.External
{
    public interface IInventoryService : IDisposable, IAcceptLogger
    {
        IEnumerable<InventoryT> Select(InventoryCriteria criteria);
        IEnumerable<InventoryT> SelectByCust(string custcd);
        IEnumerable<InventoryT> SelectByItem(string custcd, string shipcd, string itemcd);
        IEnumerable<InventoryT> SelectByShip(string custcd, string shipcd);

        /// <summary>
        /// In the paged overloads, index chooses the page. maxRows and maxBlock default to 10 in
        /// each of them.
        /// </summary>
        Block<InventoryT> Select(InventoryCriteria criteria, int index, int maxRows = 10, int maxBlock = 10);
        Block<InventoryT> SelectByCust(string custcd, int index, int maxRows = 10, int maxBlock = 10);
        Block<InventoryT> SelectByShip(string custcd, string shipcd, int index, int maxRows = 10, int maxBlock = 10);
    }
}
