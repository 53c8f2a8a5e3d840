// A stand-in for SQL Server: a command. Its T-SQL is turned into SQLite's (TSql.Translate) and
// run by a SQLite command; parameters and the data reader are System.Data.SQLite's own.
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Text.RegularExpressions;

namespace SqlServer.Stub
{
    public sealed class SqlServerCommand : DbCommand
    {
        private static readonly Regex __count = new Regex(@"^\s*SELECT\s+(TOP\s+\d+\s+)?COUNT\s*\(", RegexOptions.IgnoreCase);

        private readonly SQLiteCommand __inner = new SQLiteCommand();
        private SqlServerConnection __conn;
        private SqlServerTransaction __tx;

        public override string CommandText { get; set; }

        public override int CommandTimeout
        {
            get { return __inner.CommandTimeout; }
            set { __inner.CommandTimeout = value; }
        }

        /// <summary>
        /// Stored but never read, so StoredProcedure text runs as plain SQL here, unlike
        /// SqlCommand, which calls the named procedure.
        /// </summary>
        public override CommandType CommandType { get; set; } = CommandType.Text;

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource { get; set; }

        protected override DbConnection DbConnection
        {
            get { return __conn; }
            set { __conn = (SqlServerConnection)value; }
        }

        protected override DbParameterCollection DbParameterCollection { get { return __inner.Parameters; } }

        protected override DbTransaction DbTransaction
        {
            get { return __tx; }
            set { __tx = (SqlServerTransaction)value; }
        }

        public override void Cancel() { __inner.Cancel(); }

        /// <summary>
        /// Does nothing in this stub, while SqlCommand.Prepare compiles the command on the server.
        /// </summary>
        public override void Prepare() { }

        protected override DbParameter CreateDbParameter() { return __inner.CreateParameter(); }

        private SQLiteCommand Ready()
        {
            __inner.Connection = __conn == null ? null : __conn.Inner;
            __inner.Transaction = __tx == null ? null : __tx.Inner;
            __inner.CommandText = TSql.Translate(CommandText);
            return __inner;
        }

        public override int ExecuteNonQuery() { return Ready().ExecuteNonQuery(); }

        /// <summary>
        /// SQL Server counts in int; SQLite gives a long, which is narrowed here.
        /// </summary>
        public override object ExecuteScalar()
        {
            object value = Ready().ExecuteScalar();
            if (value is long && __count.IsMatch(CommandText))
                return (int)(long)value;
            return value;
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return Ready().ExecuteReader(behavior);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) __inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
