using Catalog.External.Domain;
using Galtalix.Data.Repository;
using Feather.Core;
using System;
using System.Collections.Generic;
using System.Data;

namespace Catalog.External.Impl
{
    /// <summary>
    /// The InventoryService class is service class for inventory data service.
    /// </summary>
    public sealed class InventoryService : IInventoryService
    {
        private InventoryService(IDbConnection sqlconn)
        {
            __sqlconn = sqlconn;
            __r       = DataRepository.Create<InventoryT>(__sqlconn);
        }

        /// <summary>
        /// The New method creates new InventoryService service instance.
        /// </summary>
        /// <param name="sqlconn">
        /// The sqlconn argument indicates the database connection.
        /// </param>
        /// <returns>
        /// The New method returns InventoryService instance.
        /// </returns>
        public static InventoryService New(IDbConnection sqlconn)
        {
            return new InventoryService(sqlconn);
        } 
        
        public IEnumerable<InventoryT> Select(InventoryCriteria criteria)
        {
            // A null criteria gives an empty result without touching the database.
            if (criteria == null) return new InventoryT[0];
            return __r.Find(criteria);
        }

        /// <summary>
        /// The SelectByCust method finds data by customer code.
        /// </summary>
        /// <param name="custcd">
        /// The custcd argument indicates customer code.
        /// </param>
        /// <returns>
        /// The SelectByCust method returns the result of query.
        /// </returns>
        public IEnumerable<InventoryT> SelectByCust(String custcd)
        {
            // Null ship and item codes leave those columns out of the filter, so all ships of the
            // customer are returned.
            return Select(new InventoryCriteria(custcd, null, null));
        }

        /// <summary>
        /// The SelectByShip method finds data by ship code.
        /// </summary>
        /// <param name="custcd">
        /// The custcd argument indicates customer code.
        /// </param>
        /// <param name="shipcd">
        /// The shipcd argument indicates ship code.
        /// </param>
        /// <returns>
        /// The SelectByShip method returns the result of query. 
        /// </returns>
        public IEnumerable<InventoryT> SelectByShip(String custcd, String shipcd)
        {
            return Select(new InventoryCriteria(custcd, shipcd, null));
        }

        /// <summary>
        /// Paged query: index picks the page, maxRows the page size and maxBlock the number of
        /// pages per block.
        /// </summary>
        public Block<InventoryT> Select(InventoryCriteria criteria, int index, int maxRows, int maxBlock)
        {
            // An empty block with zero total count stands in for a null criteria.
            if (criteria == null) return new Block<InventoryT>(0, 0L, new List<InventoryT>());
            return __r.Find(criteria, index, maxRows, maxBlock);
        }

        public Block<InventoryT> SelectByCust(String custcd, int index, int maxRows = 10, int maxBlock = 10)
        {
            return Select(new InventoryCriteria(custcd, null, null), index, maxRows, maxBlock);
        }
        public Block<InventoryT> SelectByShip(String custcd, String shipcd, int index, int maxRows = 10, int maxBlock = 10)
        {
            return Select(new InventoryCriteria(custcd, shipcd, null), index, maxRows, maxBlock);

        }

        /// <summary>
        /// Unlike the other selectors this goes straight to the repository, with no null check of
        /// its own.
        /// </summary>
        public IEnumerable<InventoryT> SelectByItem(String custcd, String shipcd, String itemcd)
        {
            return __r.Find(new InventoryCriteria(custcd, shipcd, itemcd));
        }
        #region member fields

        private readonly IDbConnection __sqlconn;
        private readonly IDataRepository<InventoryT> __r;
        #endregion

        public void Dispose()
        {
            // Each disposable is closed in turn and its errors ignored, so one failure does not
            // stop the rest.
            foreach(IDisposable d in new IDisposable[] { __r })
            {
                if (d == null) continue;
                try
                {
                    d.Dispose();
                } catch (Exception)
                {}
            }
        }
        private ILogger __logger;
        void IAcceptLogger.Accept(ILogger logger)
        {
            __logger = logger;
        }
    }
}
