/*
 * Base class for downloaders that run a SQL command and let a subclass consume its result.
 * Download(SqlQuery) builds a command on the shared connection, opens it if needed, and calls the
 * abstract Download with the constructor's args and the logger set through IAcceptLogger. The
 * connection is closed after every call. Exceptions are logged and returned as a failure result.
 * The builder overload first turns the builder into a query.
 */
using Feather.Core.Net;
using Galtalix.Data.Builder;
using Feather.Core;
using System;
using System.Data;

namespace Catalog.App.Component
{
    public abstract class SqlDownloader : IDownloader<SelectSqlQueryBuilder>, IDisposable, IAcceptLogger, IDownloader<SqlQuery>
    {
        #region >>> ctor <<<
        private string __name;
        private IDbConnection __sqlconn;
        /// <summary>
        /// Stays null until IAcceptLogger.Accept is called, and until then exceptions are not
        /// logged.
        /// </summary>
        private ILogger __logger;
        private DownloaderArgs __args;

        protected internal string Name { get { return __name; } }

        protected abstract ValidationResult Download(DownloaderArgs args, IDbCommand sqlcmd, ILogger logger);

        protected abstract void Dispose(bool disposing);

        protected SqlDownloader(string name, IDbConnection sqlconn, DownloaderArgs args)
        {
            __name = name;
            __sqlconn = sqlconn;
            __args = args;
        }
        #endregion

        #region << IDownload<SqlQuery> >>
        public ValidationResult Download(SqlQuery args)
        {
            using (var _c = args.ToDbCommand(__sqlconn))
            {
                try
                {
                    // Opens only when not already open, so a caller's open connection is reused.
                    if (ConnectionState.Open != __sqlconn.State) __sqlconn.Open();
                    return Download(__args, _c, __logger);
                }
                catch (Exception e)
                {
                    if (__logger != null)
                        __logger.Exception(e.StackTrace);

                    // The failure carries no name, unlike the subclass's success result.
                    return ValidationResult.Failure(null);
                }
                finally
                {
                    // Closing after every call means each download opens the connection again.
                    if (__sqlconn != null) __sqlconn.Close();
                }
            }
        }
        #endregion

        #region << IDownload<SqlQueryBuilder> >>
        public ValidationResult Download(SelectSqlQueryBuilder args)
        {
            return Download(args.NewSqlQuery(null, false));
        }
        #endregion

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Explicit implementation, so the logger can be set only through the IAcceptLogger
        /// interface.
        /// </summary>
        void IAcceptLogger.Accept(ILogger logger)
        {
            __logger = logger;
        }
    }
}
