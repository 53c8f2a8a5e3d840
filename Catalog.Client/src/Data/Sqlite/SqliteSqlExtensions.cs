/*
 * Adds a TableSchema extension that creates a SqliteSelectSqlQueryBuilder for the given table
 * alias with the SQLite provider name.
 */
using Galtalix.Data.Columns;
using Galtalix.Data.Columns.Common;
using Galtalix.Data.Builder;
using Galtalix.Data.Definitions;

namespace Catalog.Client.Data.Sqlite
{
    static class SqliteSqlExtensions
    {
        public static SqliteSelectSqlQueryBuilder SelectSqliteBuilder(this TableSchema schema, string tableAliasName = "")
            => new SqliteSelectSqlQueryBuilder(schema, tableAliasName, "System.Data.Sqlite");
    }
}
