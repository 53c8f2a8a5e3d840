/*
 * Exports map objects through a SqlMapService built over a connection the caller passes to New,
 * and closes that connection on Dispose.
 */
using Catalog.Client;
using Catalog.Map;
using Catalog.Map.Model;
using System;
using System.Collections.Generic;
using System.Data;

namespace Catalogue.Manager
{
    public sealed class MapExporter : IDisposable
    {
        private IDbConnection __sqlconn;

        private readonly global::Feather.Core.ILogger __logger =
            new global::Feather.Core.Log.Impl.TraceLogger("SampleMapSelector.Logger")
            ;

        private MapExporter(IDbConnection sqlconn)
        {
            // (Constructor([IDbConnection]))
            this.__sqlconn =
                sqlconn
                ;
        }

        public static MapExporter New(IDbConnection sqlconn)
        {
            return
                new MapExporter(sqlconn)
                ;
        }

        /// <summary>
        /// Each call builds its own service on the shared connection and logger, and disposes both
        /// the handle Export returns and the service before returning.
        /// </summary>
        public void Export(IEnumerable<MapObject> input, global::Feather.Core.Net.INetworkTransferSource target)
        {
            using (var svc = SqlMapService.New(
                this.__sqlconn, this.__logger))
            {
                using (svc.Export(input, target))
                {
                    return;
                }
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            // Close errors are swallowed so Dispose does not throw, and the connection object
            // itself is not disposed.
            if (this.__sqlconn != null)
            {
                try
                {
                    this.__sqlconn.Close();
                }
                catch { }
            }
        }

        #endregion
    }
}
