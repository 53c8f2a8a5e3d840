/*
 * Reads and writes inventory data stored as flat InventoryTx rows on one database connection.
 * Select fetches matching rows through a repository and regroups them into Inventory objects with
 * nested items; Update flattens a bundle back into one row per item and inserts them all inside a
 * single transaction on a transaction object built from the same connection. The logger is
 * optional and is used only after Accept has supplied one.
 */
using Catalog.Domain.Owner;
using Catalog.Inventory.New;
using Galtalix.Data;
using Galtalix.Data.Repository;
using Feather.Core;
using Feather.Core.Data;
using Feather.Core.Net;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Catalog.Service
{
    public sealed class InventoryTxService : IInventoryTxService, IAcceptLogger
    {
        private static readonly string KEY_NM = "@service/inventory_tx";
        private readonly System.Data.IDbConnection __sqlconn;
        private readonly IDataRepository<InventoryTx> __repository;
        private readonly ITxObjectDataPersistence __txobj;

        private ILogger __logger;

        private InventoryTxService(System.Data.IDbConnection sqlconn) {
            __sqlconn = sqlconn;
            __repository = DataRepository.Create<InventoryTx>(__sqlconn);
            __txobj = DataRepository.CreateTx(__sqlconn);
        }

        public static InventoryTxService New(System.Data.IDbConnection sqlconn) => new InventoryTxService(sqlconn);

        public InventoryBundle Select(string imo, int? from = null, int? to = null) {            
            List<InventoryTx> result = __repository.Find(new InventoryTxVerCriteria(imo, from, to));
            List<Inventory.New.Inventory> bundle = new List<Inventory.New.Inventory>();
            Inventory.New.Inventory inventory;
            // Rows sharing customer, ship, IMO and version form one Inventory; GroupBy keeps
            // first-appearance order, so three rows across two versions yield two inventories
            // holding two and one items. With no rows the bundle is empty.
            foreach(var grp in result.GroupBy(i => new { CustCode = i.CustCode, ShipCode = i.ShipCode, IMO = i.IMO, Version = i.Version})) {
                // The group's first row supplies the header fields; every row, the first included,
                // adds one item.
                inventory = ToInventory(grp.ElementAt(0));
                foreach (InventoryTx item in grp) inventory.Add(ToInventoryItem(item));
                bundle.Add(inventory);
            }

            InventoryBundle ret = new InventoryBundle(bundle.ToArray());
            return ret;
        }

        public InventoryBundle Select(string custcd, int ver) {
            // Passes the version as both the lower and the upper bound of the first overload.
            return this.Select(custcd, ver, ver);
        }

        public ValidationResult Update(InventoryBundle input) {
            try {
                // Every item insert shares this transaction, so one failing insert rolls back all
                // rows of the bundle.
                __txobj.BeginTransaction();
                foreach(Inventory.New.Inventory inv in input.Items) {
                    foreach(InventoryItem item in inv.Items) {
                        __txobj.Insert(ToInvTx(inv, item));
                    }
                }
                __txobj.Commit();

                return ValidationResult.Success(Name);
            }catch(Exception e) {
                // Only the stack trace is logged, and the failure result carries no message.
                if (__logger != null) __logger.Exception(e.StackTrace);
                __txobj.Rollback();
            }
            return ValidationResult.Failure(Name);
        }

        /// <summary>
        /// Releases nothing and does not close the connection passed to New.
        /// </summary>
        public void Dispose() {

        }

        private InventoryItem ToInventoryItem(InventoryTx input) {
            InventoryItem item = new InventoryItem();
            item.ItemCode = input.ItemCode;
            item.ItemName = input.ItemName;
            item.Edition = input.Edition;
            item.AutoGB = input.AutoGB;
            // Read rows are always marked Unchanged, whatever was stored.
            item.State = DataState.Unchanged;
            return item;
        }

        private Inventory.New.Inventory ToInventory(InventoryTx input) {
            Inventory.New.Inventory inv = new Inventory.New.Inventory();
            inv.CustCode = input.CustCode;
            inv.CustName = input.CustName;
            inv.ShipCode = input.ShipCode;
            inv.ShipName = input.ShipName;
            inv.IMO = input.IMO;
            inv.Version = input.Version;
            return inv;
        }

        private InventoryTx ToInvTx(Catalog.Inventory.New.Inventory inv, InventoryItem item) {
            // Idx, TokenId and Version are set to fixed values rather than copied from the
            // Inventory; ProcState is "U" and RegDate takes local time at conversion.
            return new InventoryTx {
                Idx = -1,
                TokenId = Guid.Empty,
                Version = -1,
                CustCode = inv.CustCode,
                CustName = inv.CustName,
                ShipCode = inv.ShipCode,
                ShipName = inv.ShipName,
                IMO = inv.IMO,
                ItemCode = item.ItemCode,
                ItemName = item.ItemName,
                AutoGB = item.AutoGB,
                Edition = item.Edition,
                ProcState = "U",
                RegDate = DateTime.Now
            };
        }

        void IAcceptLogger.Accept(ILogger logger) => __logger = logger;

        /// <summary>
        /// A non-InventoryBundle argument arrives as null; reading its Items inside the try then
        /// ends in rollback and a Failure result.
        /// </summary>
        ValidationResult IUpdate.Update(object input) => this.Update(input as InventoryBundle);

        private string Name => KEY_NM;
    }
}
