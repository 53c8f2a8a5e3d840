/*
 * Reads the persons in charge of customers through a CustPersonInCharge repository, opened with
 * the SqlClient provider on a connection the caller supplies. The string overload wraps one code
 * in a CustPersonCriteria and passes it to the criteria overload. That overload runs Find and
 * turns any exception into an empty result, logging the stack trace when a logger is set. The
 * logger can be replaced through IAcceptLogger.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Galtalix.Data.Repository;
using Feather.Core;
using Catalog.External.Domain;

namespace Catalog.External.Impl
{
    public sealed class CustPersonService : ICustPersonService, IDisposable, IAcceptLogger
    {
        private readonly IDataRepository<CustPersonInCharge> __repository;
        private ILogger __logger;
        private bool __disposed;

        private CustPersonService(System.Data.IDbConnection sqlconn, ILogger logger = null)
            : base()
        {
            __logger = logger;

            __repository = DataRepository.Create<CustPersonInCharge>(sqlconn, sqlProviderName: "System.Data.SqlClient");
        }

        public static ICustPersonService New(System.Data.IDbConnection sqlconn, ILogger logger = null)
        {
            return new CustPersonService(sqlconn, logger);
        }
        
        public IEnumerable<CustPersonInCharge> GetPersonInCust(string custcd)
        {
            // A null code becomes an empty string, so the criteria always holds exactly one
            // element.
            return this.GetPersonInCust(new CustPersonCriteria(new[] { custcd ?? string.Empty }));
        }

        public IEnumerable<CustPersonInCharge> GetPersonInCust(CustPersonCriteria criteria)
        {
            IEnumerable<CustPersonInCharge> rows;
            try
            {
                rows = __repository.Find(criteria as Galtalix.Data.Repository.IAssignRepositoryFilter);
            }
            catch (Exception e)
            {
                if (__logger != null)
                    __logger.Exception(e.StackTrace);

                // Callers get an empty list both on failure and when nothing matches; only the log
                // tells the two apart.
                rows = new List<CustPersonInCharge>(0);
            }
            return rows;
        }

        public void Dispose()
        {
            if (!__disposed)
            {
                try
                {
                    try
                    {
                        ((IDisposable)__repository).Dispose();
                    }
                    catch (Exception) { }
                }
                finally
                {
                    // Set in finally, and disposal errors are swallowed, so later Dispose calls do
                    // nothing further.
                    __disposed = true;
                }
            }
        }

        void IAcceptLogger.Accept(ILogger proxy)
        {
            __logger = proxy;
        }
    }
}
