/*
 * Loads item unit prices through a repository and converts each row into a MapUnitPrice holding
 * buy and sales prices for the 3, 6, 9 and 12 month periods. Buy prices arrive as text and are
 * parsed, with blank text meaning zero, while sales prices are passed on as they are.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Catalog.External.Domain;
using Galtalix.Data.Repository;
using Feather.Core;

namespace Catalog.External.Impl
{
    public sealed class MapUnitPriceService : IMapUnitPriceService, IAcceptLogger
    {
        private MapUnitPriceService(IDbConnection sqlconn, ILogger logger = null)
        {
            __logger = logger;
            __repository = DataRepository.Create<UnitPrice>(sqlconn);
        }

        public static IMapUnitPriceService New(IDbConnection sqlconn, ILogger logger = null)
        {
            return new MapUnitPriceService(sqlconn, logger);
        }

        bool __disposed;
        IDataRepository<UnitPrice> __repository;
        ILogger __logger;

        /// <summary>
        /// 商品の購入価格と販売価格を３か月、６か月、９か月、
        /// そして１２か月によって取得する。
        /// </summary>
        /// <param name="criteria">UnitPrice のための検索条件</param>
        /// <returns>検索結果</returns>
        public IEnumerable<MapUnitPrice> GetUnitPrice(UnitPriceCriteria criteria)
        {
            // A null criteria returns an empty list without querying the repository.
            if (criteria == null) return new List<MapUnitPrice>(0);

            ICollection<MapUnitPrice> r = new List<MapUnitPrice>();
            try
            {
                // ToArray reads every row before conversion starts, so a query failure and a parse
                // failure end up in the same catch.
                foreach (var l in __repository.Find(criteria).ToArray())
                {
                    var o = new MapUnitPrice(l.ItemCode, l.ItemName);
                    o.ItemCode = l.ItemCode;
                    o.ItemName = l.ItemName;
                    // Null, empty or whitespace-only text becomes 0. Other text goes through
                    // decimal.Parse under the current culture, so "1500.25" gives 1500.25 where
                    // the period is the decimal separator. Non-numeric text throws a
                    // FormatException, which empties the whole result.
                    o.Buy.Set(3,  string.IsNullOrWhiteSpace(l.BuyPriceFor03Month) ? 0 : decimal.Parse(l.BuyPriceFor03Month));
                    o.Buy.Set(6,  string.IsNullOrWhiteSpace(l.BuyPriceFor06Month) ? 0 : decimal.Parse(l.BuyPriceFor06Month));
                    o.Buy.Set(9,  string.IsNullOrWhiteSpace(l.BuyPriceFor09Month) ? 0 : decimal.Parse(l.BuyPriceFor09Month));
                    o.Buy.Set(12, string.IsNullOrWhiteSpace(l.BuyPriceFor12Month) ? 0 : decimal.Parse(l.BuyPriceFor12Month));
                    o.Sales.Set(3,  l.SalesPriceFor03Month);
                    o.Sales.Set(6,  l.SalesPriceFor06Month);
                    o.Sales.Set(9,  l.SalesPriceFor09Month);
                    o.Sales.Set(12, l.SalesPriceFor12Month);
                    r.Add(o);
                }
            }
            catch (Exception ex)
            {
                // On failure the error is logged and an empty list is returned, as the other ERP
                // services do, so no partial result reaches the caller.
                if (__logger != null) __logger.Exception(ex.StackTrace);
                return new List<MapUnitPrice>(0);
            }
            return r;
        }

        public void Dispose()
        {
            // Repeated calls do nothing, and a disposal error is swallowed while the instance
            // still counts as disposed.
            if (__disposed) return;
            try
            {
                __repository.Dispose();
            } catch (Exception)
            { 
            } finally
            {
                __disposed = true;
            }
        }
        void IAcceptLogger.Accept(ILogger proxy)
        {
            __logger = proxy;
        }
    }
}
