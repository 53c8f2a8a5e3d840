/*
 * Loads column mappings for each schema of a MapTableSet from a database connection, optionally
 * skipping tables that do not exist. A logger can be attached through IAcceptLogger.
 */
namespace Catalog.Service
{
    using Galtalix.Data;
    using System.Diagnostics.Contracts;
    using System.Data;
    using Feather.Core;
    using Galtalix.Data.Builder;
    using System;

    public sealed class MapTableSetSchema : IAcceptLogger
    {
        private readonly IDbConnection __sqlconn;
        private readonly bool __checkTableExistence;

        private ILogger __logger;

        public MapTableSetSchema(IDbConnection sqlconn, bool checkTableExistence = true)
        {
            __checkTableExistence = checkTableExistence;
            __sqlconn = sqlconn;
        }

        public MapTableSet Import(MapTableSet table)
        {
            Contract.Result<MapTableSet>();

            foreach (var q in table.Schemata)
            {
                try
                {
                    // With the check on, a missing table leaves that schema's MapTo untouched.
                    // With it off, TableSchemaOnly is called for every schema.
                    if (!__checkTableExistence || q.TableExists(__sqlconn))
                        q.MapTo = q.TableSchemaOnly(__sqlconn);
                }
                catch (Exception e)
                {
                    // The first failure is logged if a logger was accepted and is then rethrown,
                    // so later schemas in the set are not processed.
                    if (__logger != null) __logger.Exception(e.StackTrace);
                    throw e;
                }
            }

            return table;
        }

        void IAcceptLogger.Accept(ILogger logger)
        {
            __logger = logger;
        }
    }
}
