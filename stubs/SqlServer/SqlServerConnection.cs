// A stand-in for SQL Server: a connection to a SQLite file. The schemas SVC, SCH, TRD and CAT are
// SQLite databases attached under those names (files next to the main one, "<main>.<schema>.db");
// dbo is the main database.
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;

namespace SqlServer.Stub
{
    public sealed class SqlServerConnection : DbConnection
    {
        internal static readonly string[] Schemas = { "SVC", "SCH", "TRD", "CAT" };

        internal readonly SQLiteConnection Inner = new SQLiteConnection();

        public SqlServerConnection() { }

        public SqlServerConnection(string connectionString) { ConnectionString = connectionString; }

        public override string ConnectionString
        {
            get { return Inner.ConnectionString; }
            set { Inner.ConnectionString = value; }
        }

        public override string Database { get { return Inner.Database; } }

        public override string DataSource { get { return Inner.DataSource; } }

        public override string ServerVersion { get { return Inner.ServerVersion; } }

        public override ConnectionState State { get { return Inner.State; } }

        public override void ChangeDatabase(string databaseName) { Inner.ChangeDatabase(databaseName); }

        public override void Open()
        {
            Inner.Flags |= SQLiteConnectionFlags.UseConnectionTypes;
            Inner.Open();
            // An IDENTITY key has to be declared INTEGER in SQLite; SQL Server reads it as int.
            Inner.AddTypeMapping("INTEGER", DbType.Int32, false);
            string main = new SQLiteConnectionStringBuilder(Inner.ConnectionString).DataSource;
            bool memory = string.IsNullOrEmpty(main) || main == ":memory:";
            using (var cmd = Inner.CreateCommand())
            {
                foreach (string schema in Schemas)
                {
                    cmd.CommandText = "ATTACH DATABASE @file AS " + schema;
                    cmd.Parameters.Clear();
                    cmd.Parameters.AddWithValue("@file", memory ? ":memory:"
                        : Path.ChangeExtension(main, null) + "." + schema + ".db");
                    cmd.ExecuteNonQuery();
                }
            }
        }

        public override void Close() { Inner.Close(); }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            // SQLite takes ReadCommitted and Serializable; the stricter SQL Server levels become
            // Serializable.
            if (isolationLevel != IsolationLevel.Unspecified && isolationLevel != IsolationLevel.ReadCommitted)
                isolationLevel = IsolationLevel.Serializable;
            return new SqlServerTransaction(this, Inner.BeginTransaction(isolationLevel));
        }

        protected override DbCommand CreateDbCommand() { return new SqlServerCommand { Connection = this }; }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
