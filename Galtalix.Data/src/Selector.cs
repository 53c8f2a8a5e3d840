/*
 * An immutable named connection target holding a name, a connection string and an invariant
 * provider name, from which connections are built on demand.
 */
using System.Data;
using System.Data.Common;

namespace Galtalix.Data
{
    public sealed class Selector
    {
        private readonly string __name;
        private readonly string __invariantProviderName;
        private readonly string __connstr;
        /// <summary>
        /// Construction goes through New, and the provider defaults to SqlClient.
        /// </summary>
        private Selector(string name, string connstr, string invariantProviderName = @"System.Data.SqlClient")
        {
            this.__name                   = name;
            this.__connstr                = connstr;
            this.__invariantProviderName  = invariantProviderName;
        }

        public static Selector New(string name, string connstr, string invariantProviderName = @"System.Data.SqlClient")
        {
            return new Selector(name, connstr, invariantProviderName);
        }

        public IDbConnection NewConnection()
        {
            // The factory is resolved from the provider name on every call. Each call returns a
            // new, unopened connection with its connection string set, and the caller owns and
            // disposes it.
            DbProviderFactory factory = DbProviderFactories.GetFactory(__invariantProviderName);
            IDbConnection sqlconn = null;
            sqlconn = factory.CreateConnection();
            sqlconn.ConnectionString = __connstr;

            return sqlconn;
        }

        public string Name
        {
            get { return __name; }
        }

        public string ConnectionString
        {
            get { return __connstr; }
        }

        public string InvariantProviderName
        {
            get { return __invariantProviderName; }
        }
    }
}
