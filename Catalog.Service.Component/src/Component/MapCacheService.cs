/*
 * Reads and writes MapCache records on one database connection. Reads go through a plain
 * repository, using criteria built by the nested classes: one on category code and version, one on
 * category code and a version range. Register and Unregister run on a separate transactional
 * object over the same connection. They commit on success, roll back on any exception and report
 * the outcome as a ValidationResult carrying this service's name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Galtalix.Data.Builder;
using Galtalix.Data.Repository;
using Galtalix.Data.Columns;
using Galtalix.Data.Columns.Common;
using Feather.Core;
using Feather.Core.Net;
using Catalog.Map.Model.TX;
using Catalog.Domain.Owner;

namespace Catalog.Service.Component 
{
    public sealed class MapCacheService : IDisposable, Feather.Core.IAcceptLogger
    {
        private readonly IDbConnection __sqlconn;
        private readonly IDataRepository<MapCache> __r;
        private readonly ITxObjectDataPersistence __txobj;
        private ILogger __logger;

        /// <summary>
        /// No logger is set at construction; exceptions are logged only after one is supplied
        /// through IAcceptLogger.Accept.
        /// </summary>
        private MapCacheService(IDbConnection sqlconn)
	    {
            __sqlconn = sqlconn;
            __r = DataRepository.Create<MapCache>(__sqlconn);
            __txobj = DataRepository.CreateTx(__sqlconn);
        }

        public static MapCacheService New(IDbConnection sqlconn)
        {
            return new MapCacheService(sqlconn);            
        }

        public MapCache Select(string catcd, int version)
        {
            // Returns the first match, or null when no row has that category code and version.
            return __r.Find(new __PKCriteria(catcd, version)).FirstOrDefault();
        }

        public IEnumerable<MapCache> Select(string catcd, int from, int? to)
        {
            return __r.Find(new __VersionRangeCriteria(catcd, from, to));
        }

        public ValidationResult Register(MapCache cache)
        {
            // A null cache skips the transaction and falls through to the failure result below,
            // and so does an exception once it has been rolled back.
            if(null != cache)
            {
                try
                {                
                    __txobj.BeginTransaction();

                    // The existing row is looked up by category code and version through the
                    // transactional object, making the call an update when the row exists and an
                    // insert otherwise.
                    MapCache found = __txobj
                        .Find<MapCache>(new __PKCriteria(cache.CategoryCode, cache.Version))
                        .FirstOrDefault();

                    if(null != found)
                    {
                        __txobj.Update(cache);                                
                    }
                    else
                    {
                        __txobj.Insert(cache);
                    }

                    __txobj.Commit();
                    return ValidationResult.Success(Name);
                }
                catch(Exception e)
                {
                    if(null != __logger)
                    {
                        __logger.Exception(e.StackTrace);
                    }
                    __txobj.Rollback();
                }
            }

            return ValidationResult.Failure(Name).Append("Argument MapCache instance is null.");
        }

        public ValidationResult Unregister(MapCache cache)
        {
            return Unregister(new MapCache[] { cache });
        }

        /// <summary>
        /// All deletes share one transaction, so a failure on any of them rolls back the whole
        /// batch. Null entries are skipped. A null collection throws at ToArray inside the try,
        /// which also ends in rollback and a failure result.
        /// </summary>
        public ValidationResult Unregister(IEnumerable<MapCache> caches)
        {
            try
            {
                __txobj.BeginTransaction();

                foreach(MapCache cache in caches.ToArray())
                {
                    if(null != cache)
                    {
                        __txobj.Delete(cache);
                    }
                }

                __txobj.Commit();
                return ValidationResult.Success(Name);
            }
            catch(Exception e)
            {
                if(null != __logger)
                {
                    __logger.Exception(e.StackTrace);
                }
                __txobj.Rollback();
                return ValidationResult.Failure(Name);
            }
        }

        /// <summary>
        /// Builds the cache file name from category code and version, for example ("AB", 3) gives
        /// AB_3.cat.
        /// </summary>
        public string GetMapCacheFileName(string catcd, int  version)
        {
            return string.Format("{0}_{1}.cat", catcd, version);
        }

        /// <summary>
        /// Any exception from disposing the read repository is swallowed so Dispose does not throw.
        /// </summary>
        public void Dispose()
        {
            if(null != __r)
            {
                try
                {
                    __r.Dispose();
                }
                catch(Exception) { }
            }
        }

        void IAcceptLogger.Accept(ILogger logger)
        {
            __logger = logger;
        }

        private string Name
        {
	        get { return "service/map_cache_service"; }
        }

        /// <summary>
        /// Matches on category code and version. An empty code or a negative version leaves out
        /// that clause, so either part can be used alone.
        /// </summary>
        [Serializable]
        sealed class __PKCriteria : Criteria
        {
            public __PKCriteria(string catcd, int version)
            {
                Storage
                    .SetWhenNull("A0", catcd)
                    .SetWhenNull("A1", version);
            }

            protected override SqlQueryBuilder Assign(SqlQueryBuilder builder)
            {
                if(HasCategoryCode)
                {
                    builder.Where.AddClause(qr => qr.Equals(b => b.Column<MapCache>(o => o.CategoryCode), CategoryCode));
                }

                if(HasVersion)
                {
                    builder.Where.AddClause(qr => qr.Equals(b => b.Column<MapCache>(o => o.Version), Version));
                }

                return builder;
            }

            private bool HasCategoryCode
            {
                get { return !string.IsNullOrEmpty(CategoryCode); }
            }

            private bool HasVersion
            {
                // Version reads back -1 when no value is stored, so -1 or any smaller version
                // means no filter, while 0 is still a valid version.
                get { return (-1) < Version; }
            }

            private string CategoryCode
            {
                get { return Storage.Get<string>("A0", string.Empty); }
            }

            private int Version
            {
                get { return Storage.Get<int>("A1", -1); }
            }

        }

        /// <summary>
        /// Matches on category code and hands From and To to a RangeCriteria on the Version column,
        /// which applies the bounds to the builder.
        /// </summary>
        [Serializable]
        sealed class __VersionRangeCriteria : Criteria
        {
            public __VersionRangeCriteria(string catcd, int? from, int? to)
            {
                Storage
                    .SetWhenNull("A0", catcd)
                    .SetWhenNull("A1", from)
                    .SetWhenNull("A2", (to.HasValue && (-1 == to.Value)) ? null : to);
            }

            protected override SqlQueryBuilder Assign(SqlQueryBuilder builder)
            {
                if(HasCategoryCode)
                {
                    builder.Where.AddClause(qr => qr.Equals(b => b.Column<MapCache>(o => o.CategoryCode), CategoryCode));
                }

                IAssignRepositoryFilter rangeFilter = new RangeCriteria<int>(From, To)
                    .Column(b => b.Column<MapCache>(o => o.Version));

                if(null != rangeFilter)
                {
                    rangeFilter.Assign(builder);
                }
                return builder;
            }

            private bool HasCategoryCode
            {
                get { return !string.IsNullOrEmpty(CategoryCode); }
            }

            private bool HasFrom
            {
                get { return From != null && From.HasValue; }
            }

            private bool HasTo
            {
                get { return To != null && To.HasValue; }
            }

            private string CategoryCode
            {
                get { return Storage.Get<string>("A0", string.Empty); }
            }

            private int? From
            {
                get { return Storage.Get<int?>("A1", default(int?)); }
            }

            public int? To
            {
                get { return Storage.Get<int?>("A2", default(int?)); }
            }
        }
    }
}
