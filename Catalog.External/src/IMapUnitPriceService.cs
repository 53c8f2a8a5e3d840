/*
 * Returns the mapped unit prices that match a UnitPriceCriteria, and is disposable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Catalog.External.Domain;

namespace Catalog.External
{
    public interface IMapUnitPriceService : IDisposable
    {
        IEnumerable<MapUnitPrice> GetUnitPrice(UnitPriceCriteria criteria);
    }
}
