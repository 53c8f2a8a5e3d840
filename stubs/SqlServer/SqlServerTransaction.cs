// A stand-in for SQL Server: a transaction, handed on to the SQLite transaction underneath.
using System.Data;
using System.Data.Common;
using System.Data.SQLite;

namespace SqlServer.Stub
{
    public sealed class SqlServerTransaction : DbTransaction
    {
        private readonly SqlServerConnection __conn;
        internal readonly SQLiteTransaction Inner;

        internal SqlServerTransaction(SqlServerConnection conn, SQLiteTransaction inner)
        {
            __conn = conn;
            Inner = inner;
        }

        protected override DbConnection DbConnection { get { return __conn; } }

        /// <summary>
        /// Reports SQLite's level, so RepeatableRead or Snapshot reads back as Serializable, unlike
        /// SqlTransaction.
        /// </summary>
        public override IsolationLevel IsolationLevel { get { return Inner.IsolationLevel; } }

        public override void Commit() { Inner.Commit(); }

        public override void Rollback() { Inner.Rollback(); }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
