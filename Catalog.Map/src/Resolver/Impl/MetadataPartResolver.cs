/*
 * Reads the fixed-layout header at the start of each map record in a binary catalog stream, copies
 * it into a MapMetadataHeader and publishes it through info. StreamMapResolver uses the CellCount
 * and UnitOfSaleCount read here to know how many cell and unit-of-sale records follow.
 */
using System;
using System.IO;

using Feather.Core;
using Feather.Core.Data;

using Catalog.Map;
using Catalog.Map.Model;

namespace Catalog.Map.Resolver.Impl
{
    internal sealed class MetadataPartResolver : StreamMapPartResolver<MapMetadataHeader>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MetadataPartResolver"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="logger">The logger.</param>
        public MetadataPartResolver(IMapMetadataHeader info, ILogger logger = null)
            : base (info, logger)
        { }

        #endregion

        #region Catalog Byte Resolver Members

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            { }
        }

        #endregion

        #region Byte Handler

        /// <summary>
        /// Every field is read in stream order, including the leading byte, the first character and
        /// the trailing byte, which are not stored; this leaves the stream at the first cell
        /// record. The schema version is set to a fixed string, not read from the stream.
        /// </summary>
        protected override MapMetadataHeader Resolve(Stream input, MapMetadataHeader output, IMapMetadataHeader info, ILogger logger = null)
        {
            var emptyByte = NextByte(input);
            var typeName = NextChar(input);
            var type = NextChar(input);
            var state = NextByte(input);
            var category = NextByte(input);
            var edition = NextString(input);
            var dateStemp = NextString(input);
            var version = NextInt32(input);
            // ----
            var cellCount = NextInt32(input);
            var uosCount = NextInt32(input);
            // ----
            var CryptFlag = NextByte(input);
            
            output.CellCount = cellCount;
            output.UnitOfSaleCount = uosCount;
            output.CategoryVal = (byte) category;
            output.Data.SchemaVersion = "2.0.4.6";
            output.TypeVal = (byte)type;
            output.Data.Edition = edition;
            output.Data.DateStamp = dateStemp;
            output.Data.State = (DataState)Enum.ToObject(typeof(DataState), state);
            output.Data.Version = version;
            // -----------------------

            info.SetHeader(output);
            return output;
        }

        #endregion
    }
}
