// A stand-in for SQL Server: the ADO.NET provider factory. It hands out connections that run
// the code's T-SQL on SQLite (System.Data.SQLite). Register it in App.config under
// system.data/DbProviderFactories and name its invariant as the connection string's providerName.
using System.Data.Common;

namespace SqlServer.Stub
{
    public sealed class SqlServerFactory : DbProviderFactory
    {
        public static readonly SqlServerFactory Instance = new SqlServerFactory();

        public override DbConnection CreateConnection() { return new SqlServerConnection(); }

        public override DbCommand CreateCommand() { return new SqlServerCommand(); }

        public override DbParameter CreateParameter() { return new System.Data.SQLite.SQLiteParameter(); }
    }
}
