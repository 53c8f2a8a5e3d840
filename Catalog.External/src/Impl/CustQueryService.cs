/*
 * Gives query-only access to customer records through a repository built from the supplied
 * connection, with instances created via New and disposed when done. Unpaged lookups with no
 * criteria return an empty result, while paged lookups with no criteria list all customers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Catalog.External.Domain;
using Galtalix.Data.Repository;
using Feather.Core;

namespace Catalog.External.Impl
{
    public sealed class CustQueryService : ICustQueryServce
    {
        private CustQueryService(IDbConnection sqlconn, ILogger logger = null)
        {
            __sqlconn = sqlconn;
            __logger = logger;
            __r       = DataRepository.Create<Customer>(sqlconn);
        }

        public static ICustQueryServce New(IDbConnection sqlconn, ILogger logger = null)
        {
            return new CustQueryService(sqlconn, logger);
        }

        public IEnumerable<Customer> GetCustomer(CustCriteria criteria)
        {
            if (criteria == null) return new Customer[0];

            return __r.Find(criteria);
        }


        public Block<Customer> GetCustomerAll(int index, int maxRows = 10, int maxBlock = 10)
        {
            return __r.FindAll(index, maxRows, maxBlock);

        }
        public Block<Customer> GetCustomer(CustCriteria criteria, int index, int maxRows = 10, int maxBlock = 10)
        {
            // Here a null criteria means list everything page by page, unlike the unpaged
            // overload, which returns nothing.
            if (criteria == null) return GetCustomerAll(index, maxRows, maxBlock);
            return __r.Find(criteria, index, maxRows, maxBlock);
        }

        bool __disposed;
        IDataRepository<Customer> __r;
        IDbConnection __sqlconn;
        ILogger __logger;

        public void Dispose()
        {
            // Repeated calls do nothing. A repository disposal error is swallowed and the flag is
            // still set in finally, so a failed disposal is not retried. The connection field is
            // not disposed here.
            if (__disposed) return;
            try
            {
                __r.Dispose();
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
