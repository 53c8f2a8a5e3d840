/*
 * Reads map objects back from cached files. A cache service built on the connection lists the
 * cache entries for a catalogue code and version range, and a resolver parses each entry's file
 * into map objects that are streamed to the caller.
 */
using Catalog.Domain.Owner;
using Catalog.Map;
using Catalog.Map.Model;
using Catalog.Map.Resolver;
using Catalog.Service.Component;
using Feather.Core.Net;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Feather.Messaging;

namespace Catalog.Service
{
    public sealed class CacheMapSelector : IMapSelector
    {
        private readonly IDbConnection __sqlconn;
        private readonly MapCacheService __service;
        private readonly IMapMetadataHeaderProvider __provider;

        private CacheMapSelector(IDbConnection sqlconn, IMapMetadataHeaderProvider provider)
        {
            __provider = provider;
            __sqlconn = sqlconn;
            __service = MapCacheService.New(__sqlconn);
        }

        public static IMapSelector New(IDbConnection sqlconn, IMapMetadataHeaderProvider provider) { return new CacheMapSelector(sqlconn, provider); }

        public IEnumerable<MapObject> Select(string catcd, int? from = -1, int? to = -1)
        {
            // Select is an iterator, so the resolver is created only when enumeration starts. It
            // is disposed when enumeration ends or is abandoned, and one resolver serves every
            // file in that pass.
            using (IResolver<INetworkTransferSource, IEnumerable<MapObject>> __r2 = CatalogResolverFactory.New(__provider).New(Vendor.Internal, ResolverInput.Byte))
            {
                // A null from passed explicitly is treated like the default of -1, which
                // otherwise only applies when the argument is omitted.
                foreach (MapCache cache in __service.Select(catcd, from ?? -1, to))
                {
                    // An entry whose file no longer exists is skipped instead of failing the whole
                    // sequence.
                    if (!File.Exists(cache.Path)) { continue; }
                    foreach (MapObject m in __r2.Resolve(TransferSource.ReadOnly(cache.Path)))
                    {
                        yield return m;
                    }
                }
            }
        }
    }
}
