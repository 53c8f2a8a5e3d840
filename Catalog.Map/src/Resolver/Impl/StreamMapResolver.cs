/*
 * Splits a binary catalog stream into MapObjects, one for each record made of a header, cells and
 * units of sale. The three part resolvers share the stream position, so within each record they
 * must run in this order: MetadataPartResolver first, then CellPartResolver CellCount times, then
 * UnitOfSalePartResolver UnitOfSaleCount times.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Feather.Core;
using Feather.Core.Data;

using Catalog.Core;
using Catalog.Map.Model;

namespace Catalog.Map.Resolver.Impl
{
    [ResolverAttribute(KEY_RESOLVER, ResolverInput.Xml, Input = ResolverInput.Byte)]
    sealed class StreamMapResolver : CatalogResolver
    {
        #region Private Static Constants

        /// <summary>
        /// INTERNAL
        /// </summary>
        private const string KEY_RESOLVER = "INTERNAL";

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="StreamMapResolver"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        public StreamMapResolver(IMapMetadataHeader info)
            : base(info)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="StreamMapResolver"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="logger">The logger.</param>
        public StreamMapResolver(IMapMetadataHeader info, ILogger logger = null)
            : base(info, logger)
        { }

        #endregion

        #region Catalog Byte Map Resolver Members

        protected override IEnumerable<MapObject> Resolve(Stream input, IMapMetadataHeader info, ILogger logger)
        {
            ICollection<MapObject> outputs = new List<MapObject>();
            using (var map = new MetadataPartResolver(info, logger))
            using (var cell = new CellPartResolver(info, logger))
            using (var uos = new UnitOfSalePartResolver(info, logger))
                // ============
                while (input.Length > input.Position + 1)
                {
                    var output = new MapObject();
                    // The header is built around the new output's metadata, and its counts drive
                    // the two loops below.
                    var header = map.Resolve(Args(input, new MapMetadataHeader(output.Metadata)));
                    // ------------
                    for (Int32 idx = 0; idx < header.CellCount; idx++)
                    {
                        output.AddCell(cell.Resolve(Args<MapCell>(input)));
                    }
                    // ------------
                    for (Int32 idx = 0; idx < header.UnitOfSaleCount; idx++)
                    {
                        output.AddUnitOfSale(uos.Resolve(Args<UnitOfSale>(input)));
                    }
                    // ============
                    outputs.Add(output);
                }
                return outputs;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            { }
        }

        #endregion

        #region Input Arguments

        /// <summary>
        /// Pairs the target object with the stream for a part resolver, and creates a new T when no
        /// instance is given.
        /// </summary>
        private Tuple<T, Stream> Args<T>(Stream input, T inst = null) where T : class, new()
        {
            T data = inst;
            if (null == inst) data = new T();
            // ----
            return new Tuple<T, Stream>(data, input);
        }

        #endregion
    }
}
