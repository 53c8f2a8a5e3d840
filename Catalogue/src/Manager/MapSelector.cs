/*
 * Reads map objects through a new SqlMapService per call, sharing one caller-supplied connection
 * and a trace logger. Sources are a file (Import, Raw), the whole store (SelectAll), or the store
 * filtered by code and an optional type code (SelectOnly). Dispose closes the connection.
 */
using Catalog.Client;
using Catalog.Map;
using Catalog.Map.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace Catalogue.Manager
{
    public sealed class MapSelector : IDisposable
    {
        private IDbConnection __sqlconn;

        private readonly global::Feather.Core.ILogger __logger =
            new global::Feather.Core.Log.Impl.TraceLogger("SampleMapSelector.Logger")
            ;

        /// <summary>
        /// The constructor is private, so instances come from New, which takes the connection the
        /// selector closes on Dispose.
        /// </summary>
        private MapSelector(IDbConnection sqlconn)
        {
            // (Constructor([IDbConnection]))
            this.__sqlconn =
                sqlconn
                ;
        }

        public static MapSelector New(IDbConnection sqlconn)
        {
            return
                new MapSelector(sqlconn)
                ;
        }

        // (MapSelector.Import(System.String) : IEnumerable[MapObject])

        public IEnumerable<MapObject> Import(string fname)
        {
            // A missing file yields an empty list without a service being created.
            if (!File.Exists(fname))
            {
                return new List<MapObject>(0);
            }
            using (var svc = SqlMapService.New(
                this.__sqlconn, this.__logger))
            {
                return
                    svc.Import(fname)
                    ;
            }
        }

        // (MapSelector.SelectAll() : IEnumerable[MapObject])

        public IEnumerable<MapObject> SelectAll()
        {
            using (var svc = SqlMapService.New(
                this.__sqlconn, this.__logger))
            {
                return
                    svc.SelectAll()
                    ;
            }
        }

        // (MapSelector.SelectOnly(System.String, System.String) : IEnumerable[MapObject])

        public IEnumerable<MapObject> SelectOnly(string code, string typecd = null)
        {
            using (var svc = SqlMapService.New(
                this.__sqlconn, this.__logger))
            {
                // A null typecd, the default, goes into SqlMapCriteria as is; for example,
                // SelectOnly("A1") builds criteria ("A1", null).
                return
                    svc.Select(
                        new SqlMapCriteria(
                            code, typecd
                            ))
                    ;
            }
        }

        // (MapSelector.Raw(System.String, Catalog.Map.Vendor, ResolverInput) : IEnumerable[MapObject])

        public IEnumerable<MapObject> Raw(string fname, Vendor vendor, Catalog.Map.Resolver.ResolverInput input)
        {
            // Like Import, this checks the file first, then wraps the path as a read-only transfer
            // source and imports it with the given vendor and resolver input.
            if (!File.Exists(fname))
            {
                return new List<MapObject>(0);
            }
            using (var svc = SqlMapService.New(
                this.__sqlconn, this.__logger))
            {
                return
                    svc.Import(
                        global::Feather.Core.Net.TransferSource.ReadOnly(fname), vendor, input)
                    ;
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            // Close failures are ignored so Dispose does not throw, even when it is called more
            // than once.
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
