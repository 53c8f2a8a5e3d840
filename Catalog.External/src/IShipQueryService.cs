/*
 * Vessel lookups by customer and ship code, by IMO string or by criteria. The paged criteria form
 * defaults index to 0.
 */
using System;
using System.Collections.Generic;
using Catalog.External.Domain;
using Galtalix.Data.Repository;

namespace Catalog.External
{
    public interface IShipQueryService : IDisposable
    {
        ShipInfo GetShip(string custcd, string shipcd);
        IEnumerable<ShipInfo> GetShip(string imo);
        IEnumerable<ShipInfo> GetShip(ShipCriteria criteria);
        Block<ShipInfo> GetShip(ShipCriteria criteria, int index = 0, int maxRows = 10, int maxBlock = 10);

        string GetPICMailAddress(string custcd, string shipcd, string @default = "");
        IDictionary<string, string> GetPICMailAddress(ShipCriteria criteria, string @default = "");
    }
}
