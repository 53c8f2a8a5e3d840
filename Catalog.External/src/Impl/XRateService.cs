/*
 * Fetches exchange-rate records by sub-code through a repository, using a nested criteria that
 * filters on a main code and a sub-code. Each currency shortcut passes one fixed sub-code to
 * GetXRate, and the main code falls back to a built-in value when none is given.
 */
using System;
using System.Data;
using System.Linq;
using Catalog.External.Domain;
using Galtalix.Data.Repository;
using Feather.Core;
using Galtalix.Data.Builder;
using Galtalix.Data.Core;
using Galtalix.Data.Columns.Common;

namespace Catalog.External.Impl
{
    /// <summary>
    /// The XRateService class is service class of the exchange rate.
    /// </summary>
    public sealed class XRateService : IXRateService, IAcceptLogger
    {
        private XRateService(IDbConnection sqlconn, ILogger logger = null)
        {
            __repository = DataRepository.Create<ExchangeRate>(sqlconn);
        }

        public static IXRateService New(IDbConnection sqlconn, ILogger logger = null)
        {
            return new XRateService(sqlconn, logger);
        }

        private bool __disposed;
        private ILogger __logger;
        private readonly IDataRepository<ExchangeRate> __repository;

        public ExchangeRate GetXRate(string code)
        {
            // Passing null as the category makes the criteria use its default main code. The first
            // matching record is returned, or null when none match.
            return __repository.Find(new DefaultXRateCriteria(null, code)).FirstOrDefault();
        }

        public ExchangeRate GetKRW()
        {
            // The shortcuts differ only in the fixed sub-code they pass.
            return GetXRate("01");
        }

        public ExchangeRate GetUSD()
        {
            return GetXRate("02");
        }

        public ExchangeRate GetGBP()
        {
            return GetXRate("03");
        }

        public ExchangeRate GetJPY()
        {
            return GetXRate("06");
        }

        public ExchangeRate GetEUR()
        {
            return GetXRate("09");
        }

        public void Dispose()
        {
            if (__disposed) return;
            try
            {
                __repository.Dispose();
            }
            catch (Exception)
            { 
            }
            finally
            {
                __disposed = true;
            }
        }

        void IAcceptLogger.Accept(ILogger proxy)
        {
            __logger = proxy;
        }

        [Serializable]
        internal class DefaultXRateCriteria : Criteria
        {
            /// <summary>
            /// Main code used when the caller supplies none.
            /// </summary>
            private static readonly string KEY_MAIN_CD = "CD020";

            public DefaultXRateCriteria(string catcd, string code)
            {
                // Stores the main code under s_01, falling back to KEY_MAIN_CD when catcd is null,
                // and stores the sub-code under s_02. The getters read these keys back with an
                // empty string as the default.
                this.Storage
                    .SetWhenNull("s_01", catcd, KEY_MAIN_CD, true)
                    .SetWhenNull("s_02", code);
            }

            protected override SqlQueryBuilder Assign(SqlQueryBuilder builder)
            {
                // Adds one equality condition on the main-code column and one on the sub-code
                // column. Both are always added, even when a stored value is empty.
                builder
                    .Where
                    .AddClause(q => q.Equals(b => b.Column<ExchangeRate>(o => o.MainCode), MainCode));
                builder
                    .Where
                    .AddClause(q => q.Equals(b => b.Column<ExchangeRate>(o => o.SubCode), Code));

                return builder;
            }

            internal string MainCode
            {
                get
                {
                    return this.Storage.Get<string>("s_01", string.Empty);
                }
            }

            internal bool HasMainCode
            {
                get
                {
                    return !string.IsNullOrEmpty(this.MainCode);
                }
            }

            internal string Code
            {
                get
                {
                    return this.Storage.Get<string>("s_02", string.Empty);
                }
            }

            internal bool HasCode
            {
                get
                {
                    return !string.IsNullOrEmpty(this.Code);
                }
            }
        }
    }
}
