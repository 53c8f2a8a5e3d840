/*
 * Static factories that create generic and object repositories and transaction-aware persistence
 * objects over an IDbConnection. The connection is either passed in or built from a named entry in
 * the application's connection-strings configuration.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using Galtalix.Core;
using Galtalix.Data.Builder;
using Galtalix.Data.Core;
using Galtalix.Data.Definitions;

namespace Galtalix.Data.Repository
{
    public static class DataRepository
    {
        public static IDataRepository<TData> Create<TData>(IDbConnection sqlconn, TableSchema schema = null, string sqlProviderName = @"System.Data.SqlClient")
            where TData : class, new()
        {
            return new DataRepository<TData>(sqlconn, schema, sqlProviderName);
        }
        
        public static IDataRepository<TData> Create<TData>(string connStrName, TableSchema schema = null, string sqlProviderName = @"System.Data.SqlClient")
            where TData : class, new()
        {
            // The configured ProviderName picks the connection type, while sqlProviderName is
            // passed separately and defaults to SqlClient whatever the configuration says.
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[connStrName];
            if (null == settings)
            {
                throw new ArgumentNullException("connStrName", Galtalix.Data.Core.Assets.Words.CONN_STR_MUST_BE_SET);
            }

            // The connection gets its connection string but is not opened here.
            DbConnection conn = null;
            conn = DbProviderFactories.GetFactory(settings.ProviderName).CreateConnection();
            conn.ConnectionString = settings.ConnectionString;

            return new DataRepository<TData>(conn, schema, sqlProviderName);
        }

        public static ITxDataPersistence<TData> CreateTx<TData>(IDbConnection sqlconn, TableSchema schema = null, string sqlProviderName = @"System.Data.SqlClient")
                where TData : class, new()
        {
            return new TxGenericDataPersistence<TData>(sqlconn, schema, sqlProviderName);
        }

        public static ITxObjectDataPersistence CreateTx(IDbConnection sqlconn)
        {
            // Always passes the SqlClient provider name.
            return new TxObjectDataPersistence(sqlconn, @"System.Data.SqlClient");
        }
    }
}
