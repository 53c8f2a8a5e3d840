/*
 * Reads partner discount rows from the repository and turns each into a CustDiscountRate with a
 * use flag and four product-type rates. Lookup failures are logged when a logger is set and come
 * back as an empty result rather than an exception.
 */
using Catalog.External.Domain;
using Galtalix.Data.Repository;
using Feather.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Catalog.External.Impl
{
    public sealed class DiscountRateService : IDiscountRateService, IAcceptLogger
    {
        private DiscountRateService(IDbConnection sqlconn, ILogger logger = null)
        {
            this.__repository = DataRepository.Create<CustDiscount>(sqlconn);
            this.__logger = logger;
        }

        public static IDiscountRateService New(IDbConnection sqlconn, ILogger logger = null)
        {
            return new DiscountRateService(sqlconn, logger);
        }

        private bool __disposed;
        private ILogger __logger;
        private readonly IDataRepository<CustDiscount> __repository;

        /// <summary>
        /// Maps one row. UseDiscount is true only for "Y" in either case, and the four rates are
        /// added under fixed type names, so each type appears once.
        /// </summary>
        private CustDiscountRate To(CustDiscount input)
        {
            var r = new CustDiscountRate();
            r.Code      = input.CustCode;
            r.Name      = input.Name;
            r.UseDiscount = input.UseYN.Equals("Y", StringComparison.InvariantCultureIgnoreCase);
            r.Add(new UnitDiscountRate("AVCS", input.AVCS));
            r.Add(new UnitDiscountRate("ADP", input.ADP));
            r.Add(new UnitDiscountRate("ARCS", input.ARCS));
            r.Add(new UnitDiscountRate("ECDIS", input.ECDIS));
            return r;
        }

        public CustDiscountRate GetDiscount(string custcd)
        {
            // Returns the first converted entry, or null when the code matches nothing or the
            // lookup fails.
            var r = GetDiscount(new DiscountRateCriteria(custcd));
            return r.FirstOrDefault();
        }

        public IEnumerable<CustDiscountRate> GetDiscount(DiscountRateCriteria criteria)
        {
            if (criteria == null)
            {
                return new List<CustDiscountRate>(0);
            }

            try
            {
                // ToArray forces both the query and the mapping to run inside the try, so errors
                // raised while reading or converting rows are caught here too.
                return __repository.Find(criteria).Select(i => To(i)).ToArray();
            }
            catch (Exception ex)
            {
                // Only the stack trace text is handed to the logger.
                if (__logger != null) __logger.Exception(ex.StackTrace);
                return new List<CustDiscountRate>(0);
            }
        }

        public void Dispose()
        {
            if (__disposed) return;
            try
            {
                __repository.Dispose();
            }
            catch (Exception)
            {}
            finally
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
