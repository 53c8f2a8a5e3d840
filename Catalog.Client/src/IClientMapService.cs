/*
 * Declares the client map service: reading MapObjects, importing them from a file path or from a
 * network source resolved for a vendor, exporting them to a network target as a Stream, and
 * updating them through IUpdate.
 */
using System;
using System.IO;
using System.Collections.Generic;

using Feather.Core.Net;
using Catalog.Service;
using Catalog.Map;
using Catalog.Map.Model;
using Catalog.Map.Resolver;

namespace Catalog.Client
{
    public interface IClientMapService : IUpdate<IEnumerable<MapObject>>, IUpdate, IDisposable
    {
        IEnumerable<MapObject> Select(SqlMapCriteria criteria);
        IEnumerable<MapObject> SelectAll();
        IEnumerable<MapObject> Import(string fpath);
        IEnumerable<MapObject> Import(INetworkTransferSource source, Vendor vendor, ResolverInput input);
        Stream Export(IEnumerable<MapObject> source, INetworkTransferSource target);
    }
}
