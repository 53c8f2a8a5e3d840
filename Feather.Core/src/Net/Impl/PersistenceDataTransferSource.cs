/*
 * Uses the rows of a SELECT query as a transfer source. Each GetStream call builds a new command
 * from the query builder, opens the connection if it is not open, and wraps the data reader in a
 * PersistenceDataStream. Validate checks only that the connection and the query are present, and
 * sets no failure code.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Galtalix.Data;
using Galtalix.Data.Builder;
namespace Feather.Core.Net.Impl
{
    sealed class PersistenceDataTransferSource : INetworkTransferSource
    {
        private readonly string              __name;
        private readonly IDbConnection       __sqlconn;
        private readonly SelectSqlQueryBuilder __sql;

        public PersistenceDataTransferSource(string name, IDbConnection sqlconn, SelectSqlQueryBuilder sql)
        {
            __name    = name;
            __sqlconn = sqlconn;
            __sql     = sql;
        }
        public Stream GetStream()
        {
            var cmd = __sql.NewSqlQuery(null, true).ToDbCommand(__sqlconn);
            try
            {
                if (__sqlconn.State != ConnectionState.Open) __sqlconn.Open();                
                // With CommandBehavior.CloseConnection, closing the reader also closes the
                // connection, which this method may have opened.
                return new PersistenceDataStream(cmd.ExecuteReader(CommandBehavior.CloseConnection));
            }
            catch (Exception)
            { throw; }
        }
        public IEnumerable<Stream> GetStreams()
        {
            return new[] { GetStream() };
        }

        public ValidationResult Validate()
        {
            if (null == __sqlconn) return ValidationResult.Failure(__name).Append("Persistence connection instance can't be null.");
            if (null == __sql) return ValidationResult.Failure(__name).Append("SQL query instance can't be null.");
            return ValidationResult.Success(__name);
        }
    }
}
