/*
 * Reads MapObject entries for a category code. Both version bounds are nullable and default to -1.
 */
using System;
using System.Collections.Generic;

using Catalog.Map.Model;

namespace Catalog.Service
{
    public interface IMapSelector
    {
        IEnumerable<MapObject> Select(String catcd, Int32? from = -1, Int32? to = -1);
    }
}
