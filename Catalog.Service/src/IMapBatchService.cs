/*
 * Writes MapObject sequences in batches into the MapTableSet exposed by Table, and can create,
 * drop or truncate that table set.
 */
using System;
using System.Collections.Generic;

using Feather.Core.Net;
using Catalog.Map.Model;

namespace Catalog.Service
{
    public interface IMapBatchService :
        IUpdate,
        IDisposable,
        IUpdate<IEnumerable<MapObject>>
    {
        ValidationResult CreateTableSet();
        ValidationResult DropTableSet();
        ValidationResult TruncateTableSet();
        MapTableSet Table { get; }
    }
}
