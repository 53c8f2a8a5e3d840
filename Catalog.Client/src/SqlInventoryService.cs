/*
 * Keeps per-ship inventory rows in a local database in step with incoming inventory bundles, and
 * offers counting, lookup, paging and onboard-status updates over the same table. The update path
 * flattens each bundle into one row per ship item. It upserts those rows inside a transaction,
 * keeping any onboard edition and flag already stored, and then records a version per customer and
 * ship through the version service. Reads and onboard updates go through a plain repository, while
 * the bulk update uses a separate transactional persistence object. Init creates both on the
 * connection given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Catalog.Inventory.New;
using Catalog.Service;
using Galtalix.Data.Definitions;
using Galtalix.Data.Definitions.Helper;
using Galtalix.Data.Repository;
using Feather.Core;
using Feather.Core.Net;
using Catalog.Client.Data.Sqlite;

namespace Catalog.Client
{
    public sealed class SqlInventoryService : SqlUpdateService<IEnumerable<InventoryBundle>>, IClientInventoryService
    {
        /// <summary>
        /// Service name reported in every ValidationResult this class returns, through the Name
        /// override.
        /// </summary>
        private static readonly string KEY_NM = "@service/change_set/inventory";
        private TableSchema __schema;
        /// <summary>
        /// Version service that gets one version record per customer and ship pair after each
        /// inventory update.
        /// </summary>
        private IUpdate<_VersionInfo> __service;
        /// <summary>
        /// Non-transactional repository behind the public Count, Select and UpdateOnboard members.
        /// </summary>
        private IDataRepository<ShipInventory> __r1;
        /// <summary>
        /// Transactional persistence used only by Update, so a batch of upserts is committed or
        /// rolled back as one unit.
        /// </summary>
        private ITxObjectDataPersistence __txobj;

        public SqlInventoryService(IDbConnection sqlconn, ILogger logger = null) : base(sqlconn, logger)
        {
            try
            {
                // Init creates every repository and service field; if it throws, the stack trace
                // is logged and the exception is rethrown, so no half-built instance is handed
                // out.
                Init(sqlconn);
            }
            catch (Exception e)
            {
                if (logger != null) logger.Exception(e.StackTrace);
                throw e;
            }
        }
        public static IClientInventoryService New(IDbConnection sqlconn, ILogger logger = null)
        {
            return new SqlInventoryService(sqlconn, logger);
        }
        protected override ValidationResult Update(IEnumerable<InventoryBundle> input, ILogger logger)
        {
            // The connection may arrive closed, and the transaction below needs it open.
            if (ConnectionState.Open != Connection.State) Connection.Open();

            ValidationResult result = null;
            try
            {
                __txobj.BeginTransaction();

                // Rows are produced lazily, so bundles are flattened while the transaction is
                // open; a bundle holding two ships with three items each yields six upserts.
                foreach (var inv in GenerateShipInventory(input))
                {
                    // Customer code, ship code and item code together identify a stored row.
                    var criteria = new ShipInventoryCriteria(inv.CustCode, inv.ShipCode, inv.ItemCode);

                    var cnt = __txobj.Count<ShipInventory>(criteria);

                    if (cnt != 0)
                    {
                        // An existing row keeps its stored onboard edition and flag, because
                        // freshly generated rows carry empty strings for both; the update then
                        // overwrites every other column from the new data.
                        var assigned = __txobj.Find<ShipInventory>(criteria).FirstOrDefault();
                        if (assigned != null)
                        {
                            inv.OnboardEdition = assigned.OnboardEdition;
                            inv.OnboardYN = assigned.OnboardYN;
                            // A false result from the update does not stop the rest of the batch.
                            if (__txobj.Update(inv)) { }
                        }
                    }
                    else
                    {
                        __txobj.Insert(inv);
                    }
                }
                __txobj.Commit();

                // Versions are written after the commit, one per distinct customer and ship pair,
                // using the highest item version in that group; items with versions 3 and 5 for
                // the same ship record 5.
                foreach (var grp in input.SelectMany(i=>i.Items).GroupBy(i=>new {_1=i.CustCode, _2=i.ShipCode }))
                {
                    result = __service.Update(new _VersionInfo("C201", "201", grp.Max(i => i.Version)));
                    // A rejected version update is only traced, and the method still reports
                    // success once the loop finishes.
                    if (!result.Valid)
                    {
                        if(logger!=null)logger.Trace(result.ToString());
                    }
                }
                return ValidationResult.Success(Name);
            }
            catch (Exception e)
            {
                if (logger != null) logger.Exception(e.StackTrace);
                // Any exception is logged, the transaction object is rolled back and a failure
                // result is returned instead of propagating.
                __txobj.Rollback();
                return ValidationResult.Failure(Name);
            }
        }

        /// <summary>
        /// Flattens the bundle, ship and item levels into one ShipInventory per item, copying ship
        /// details onto each row, leaving onboard fields empty and setting RegDate to the current
        /// local time.
        /// </summary>
        private IEnumerable<ShipInventory> GenerateShipInventory(IEnumerable<InventoryBundle> bundles)
        {
            foreach (var bundle in bundles)
            {
                foreach (var i in bundle.Items)
                {
                    foreach (var item in i.Items)
                    {
                        yield return new ShipInventory()
                        {
                            CustCode = i.CustCode,
                            CustName = i.CustName,
                            ShipCode = i.ShipCode,
                            ShipName = i.ShipName,
                            IMO = i.IMO,
                            ItemCode = item.ItemCode,
                            ItemName = item.ItemName,
                            AutoGB = item.AutoGB,
                            Edition = item.Edition,
                            OnboardEdition = string.Empty,
                            OnboardYN = string.Empty,
                            RegDate = System.DateTime.Now
                        };
                    }
                }
            }
        }
        /// <summary>
        /// Builds the same flattened rows as positional value arrays in the order customer code and
        /// name, ship code and name, IMO, item code and name, edition, AutoGB, two empty onboard
        /// values and the timestamp; a null item name becomes an empty string.
        /// </summary>
        private IEnumerable<object[]> Generate(IEnumerable<InventoryBundle> bundles)
        {
            foreach (var bundle in bundles)
            {
                foreach (var i in bundle.Items)
                {
                    foreach (var item in i.Items)
                    {
                        yield return new object[]
                        {
                            i.CustCode,i.CustName,i.ShipCode,i.ShipName,i.IMO
                            ,item.ItemCode,item.ItemName ?? string.Empty,item.Edition,item.AutoGB,string.Empty,string.Empty,System.DateTime.Now
                        };
                    }
                }
            }
        }

        protected override string Name => KEY_NM;

        protected override void Dispose(bool disposing)
        {
            if (disposing) { }
        }

        public long Count()
        {
            return __r1.Count();
        }

        public long Count(ShipInventoryCriteria criteria)
        {
            return __r1.Count(criteria);
        }

        /// <summary>
        /// Matches on item code alone, so when several ships hold the item, only the first row the
        /// repository returns is used.
        /// </summary>
        public ShipInventory Select(string itemcd)
        {
            return __r1.Find(new ShipInventoryCriteria(null, null,itemcd)).FirstOrDefault();

        }

        public IEnumerable<ShipInventory> Select(ShipInventoryCriteria criteria)
        {
            // A null criteria yields an empty sequence without querying.
            if (criteria == null) return new ShipInventory[] { };

            return __r1.Find(criteria);
        }


        public IEnumerable<ShipInventory> SelectAll()
        {
            return __r1.FindAll();
        }

        public Block<ShipInventory> Select(ShipInventoryCriteria criteria, int index, int maxRows = 10, int maxBlock = 10)
        {
            // A null criteria falls back to unfiltered paging with the same index and sizes.
            if (criteria == null) return Select(index,maxRows,maxBlock);

            return __r1.Find(criteria, index, maxRows, maxBlock);

        }

        public Block<ShipInventory> Select(int index, int maxRows = 10, int maxBlock = 10)
        {
            return __r1.FindAll(index, maxRows, maxBlock);
        }

        /// <summary>
        /// Returns false when no row has the item code; otherwise it changes only the first
        /// matching row and returns the repository's update result.
        /// </summary>
        public bool UpdateOnboard(string itemcd, string onboardYn, string onboardEdition)
        {
            var selected = Select(itemcd);
            if (selected != null)
            {
                selected.OnboardYN = onboardYn;
                selected.OnboardEdition = onboardEdition;
                return __r1.Update(selected);
            }

            return false;
        }

        private void Init(IDbConnection sqlconn)
        {
            // All four members are built on the caller's connection, and the table schema comes
            // from the ShipInventory type.
            __schema = TableSchema.New(typeof(ShipInventory), true);
            __service = VersionInfoService.New(sqlconn);
            __r1 = new SqliteDataRepository<ShipInventory>(sqlconn, null);
            __txobj = DataRepository.CreateTx(sqlconn);
        }
    }
}
