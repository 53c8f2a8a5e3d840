/*
 * Supplies builders that each write one map part, namely a cell, metadata header, polygon or unit
 * of sale, to a given stream.
 */
using Catalog.Map.Model;
using Feather.Messaging;
using System;
using System.IO;

namespace Catalog.Map
{
    public interface IStreamMapPartBuilderFactory
    {
        IBuilder<Tuple<MapCell, Stream>, Stream> GetCellBuilder();

        IBuilder<Tuple<MapMetadataHeader, Stream>, Stream> GetMetadataBuilder(IMapMetadataHeader metadata);

        IBuilder<Tuple<Polygon, Stream>, Stream> GetPolygonBuilder();

        IBuilder<Tuple<UnitOfSale, Stream>, Stream> GetUnitOfSaleBuilder();
    }
}
