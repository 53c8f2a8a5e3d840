/*
 * Builds one reusable SQL command per data state from a table schema: a select for Unchanged, an
 * insert for Added, a delete for Removed and an update for Modified. The constructor creates the
 * four builders and turns each into a command on the given connection. Callers then bind a
 * transaction with SetTx before executing, and fetch commands with GetCommand. Dispose releases
 * the commands but leaves the builders in place.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Galtalix.Data;
using Galtalix.Data.Core;
using Galtalix.Data.Definitions;
using Galtalix.Data.Builder;

using Feather.Core.Data;

namespace Catalog.Client
{
    public sealed class SqlCommandSet : IDisposable
    {
        /// <summary>
        /// Keyed by the same four states as __sql, and kept so callers can reach the builder behind
        /// each command.
        /// </summary>
        private readonly IDictionary<DataState, SqlQueryBuilder>
            __builders = new Dictionary<DataState, SqlQueryBuilder>();

        private readonly IDictionary<DataState, IDbCommand>
            __sql = new Dictionary<DataState, IDbCommand>();

        public SqlCommandSet(TableSchema schema, IDbConnection sqlconn)
        {
            Initializer(schema, sqlconn);
        }

        private void Initializer(TableSchema schema, IDbConnection sqlconn)
        {
            __builders.Add(DataState.Unchanged, schema.UniqueSelectBuilder(""));
            __builders.Add(DataState.Added, schema.InsertBuilder("System.Data.SqlClient"));
            __builders.Add(DataState.Removed, schema.DeleteBuilder("System.Data.SqlClient"));
            __builders.Add(DataState.Modified, schema.UpdateBuilder("System.Data.SqlClient"));

            foreach (KeyValuePair<DataState, SqlQueryBuilder> pair in __builders)
            {
                __sql.Add(pair.Key, Sql(pair.Value).ToDbCommand(sqlconn));
            }
        }

        public IDbCommand GetCommand(DataState state)
        {
            // A state with no entry gives null. After Dispose clears the map, every state gives
            // null.
            return __sql.ContainsKey(state) ? __sql[state] : null;
        }

        public SqlQueryBuilder GetBuilder(DataState state)
        {
            return __builders.ContainsKey(state) ? __builders[state] : null;
        }

        public SqlQuery Sql(SqlQueryBuilder builder)
        {
            return builder.NewSqlQuery(null, true);
        }

        public SqlCommandSet SetTx(IDbTransaction tx)
        {
            // Must be called again for each new transaction, because every command keeps whatever
            // transaction was last assigned to it.
            foreach (IDbCommand command in __sql.Values)
                command.Transaction = tx;

            return this;
        }

        public void Dispose()
        {
            foreach (IDisposable disposable in __sql.Values)
            {
                // An error from one command is swallowed so the remaining commands still get
                // disposed.
                try { disposable.Dispose(); }
                catch { }
            }

            __sql.Clear();
        }
    }
}
