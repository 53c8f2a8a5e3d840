/*
 * Gives versioned access to MapObject sets by category code. Select reads one version or a range
 * whose bounds default to -1. NewVersion takes a code and a Holder and returns a version number.
 * SetVersionToMaps applies a version to a set of maps.
 */
using System;
using System.Collections.Generic;

using Feather.Core.Net;
using Catalog.Map.Model;

namespace Catalog.Service
{
    public interface IMapTxService :
        IUpdate,
        IDisposable
    {
        IEnumerable<MapObject> Select(String catcd, Int32 version);
        IEnumerable<MapObject> Select(String catcd, Int32? from = -1, Int32? to = -1);

        Int32 NewVersion(String code, Holder holder);

        ValidationResult SetVersionToMaps(Int32 ver, IEnumerable<MapObject> map, Holder holder);
    }
}
