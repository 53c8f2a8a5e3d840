/*
 * Hands out a new part builder on every call, each given the logger passed to the factory
 * constructor.
 */
using Catalog.Map.Model;
using Feather.Core;
using Feather.Messaging;
using System;
using System.IO;

namespace Catalog.Map.Builder.Impl
{
    internal sealed class StreamMapPartBuilderFactory
        : IStreamMapPartBuilderFactory
    {
        private readonly ILogger __logger;

        public StreamMapPartBuilderFactory(ILogger logger = null)
        {
            __logger = logger;
        }

        public IBuilder<Tuple<MapCell, Stream>, Stream> GetCellBuilder()
        {
            return new CellPartBuilder(__logger);
        }

        /// <summary>
        /// A new MetadataPartBuilder is made per call, so each request can supply its own header
        /// resolver.
        /// </summary>
        public IBuilder<Tuple<MapMetadataHeader, Stream>, Stream> GetMetadataBuilder(IMapMetadataHeader metadata)
        {
            return new MetadataPartBuilder(metadata, __logger);
        }

        public IBuilder<Tuple<Polygon, Stream>, Stream> GetPolygonBuilder()
        {
            return new PolygonPartBuilder(__logger);
        }

        public IBuilder<Tuple<UnitOfSale, Stream>, Stream> GetUnitOfSaleBuilder()
        {
            return new UnitOfSalePartBuilder(__logger);
        }
    }    
}
