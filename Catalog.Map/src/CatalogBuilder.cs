/*
 * Serializes map objects into a caller-supplied stream through part builders taken from a
 * StreamMapPartBuilderFactory. Build asks the factory for the metadata, cell, polygon and
 * unit-of-sale builders once. It then writes each map in turn: a header carrying the cell and unit
 * counts, then every cell immediately followed by its polygons, then the units of sale. The
 * constructors are internal, so the static New methods are the public entry points.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Feather.Core;
using Feather.Core.Net;
using Feather.Messaging;
using Catalog.Map.Builder;
using Catalog.Map.Builder.Impl;
using Catalog.Map.Model;

namespace Catalog.Map
{
	public sealed class CatalogBuilder : StreamMapBuilder
	{
		internal CatalogBuilder(IEnumerable<MapObject> input, IStreamMapPartBuilderFactory factory, IMapMetadataHeader metadata, ILogger logger = null) :
			base(input, factory, metadata, logger) { }

		internal CatalogBuilder(MapObject input, IStreamMapPartBuilderFactory factory, IMapMetadataHeader metadata, ILogger logger = null) :
			base(input, factory, metadata, logger) { }

		public static IBuilder<INetworkTransferSource, Stream> New(IEnumerable<MapObject> input, IMapMetadataHeader metadata, ILogger logger = null)
		{
			return new CatalogBuilder(input, new StreamMapPartBuilderFactory(logger), metadata, logger);
		}

		public static IBuilder<INetworkTransferSource, Stream> New(MapObject input, IMapMetadataHeader metadata, ILogger logger = null)
		{
			return new CatalogBuilder(input, new StreamMapPartBuilderFactory(logger), metadata, logger);
		}

		protected sealed override Stream Build(Stream source, IEnumerable<MapObject> input, IStreamMapPartBuilderFactory factory, ILogger logger = null)
		{
			var metadataBuilder = factory.GetMetadataBuilder(Metadata);
			var cellBuilder = factory.GetCellBuilder();
			var polygonBuilder = factory.GetPolygonBuilder();
			var unitOfSaleBuilder = factory.GetUnitOfSaleBuilder();

			// ToArray materializes the input once before writing starts, so a lazily built
			// sequence is enumerated only one time.
			foreach(var map in input.ToArray())
			{
				try
				{
					// The header is written ahead of the parts and carries the counts of the cells
					// and units that follow it, so the write order below must stay as it is.
					var header = new MapMetadataHeader(map.Metadata)
					{
						CellCount = map.Cells.Count,
						UnitOfSaleCount = map.UnitOfSales.Count
					};
					metadataBuilder.Build(new Tuple<MapMetadataHeader, Stream>(header, source));

					foreach(var cell in map.Cells)
					{
						cellBuilder.Build(new Tuple<MapCell, Stream>(cell, source));
						foreach(var polygon in cell.Data.Polygons)
							polygonBuilder.Build(new Tuple<Polygon, Stream>(polygon, source));
					}

					foreach(var unit in map.UnitOfSales)
						unitOfSaleBuilder.Build(new Tuple<UnitOfSale, Stream>(unit, source));
				}
				catch(Exception e)
				{
					if(null != logger)
						logger.Exception(e.StackTrace);
					throw e;
				}
			}
			return source;
		}

		protected override void Dispose(bool disposing) { if(disposing) { } }
	}
}
