/*
 * Reads one chart cell record from a binary catalog stream into a MapCell: first a fixed sequence
 * of header fields, then a run of position records that are gathered into polygons by their
 * polygon numbers. StreamMapResolver calls this once per cell after the metadata header. Every
 * field has to be consumed in order so that the next record starts at the right byte.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Feather.Core;
using Feather.Core.Data;

using Catalog.Core;
using Catalog.Map;
using Catalog.Map.Model;

namespace Catalog.Map.Resolver.Impl
{
    internal sealed class CellPartResolver : StreamMapPartResolver<MapCell>
    {
        #region Private Static Members

        /// <summary>
        /// GetScaleString uses this helper to turn the variable-length scale bytes into a number.
        /// </summary>
        private readonly ByteNumericHelper __h = ByteNumericHelper.New(0x02, 0x03);

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CellPartResolver"/> class.
        /// </summary>
        public CellPartResolver(IMapMetadataHeader info, ILogger logger = null)
            : base(info, logger)
        { }

        #endregion

        #region Catalog Byte Map Part Resolver Members

        /// <summary>
        /// Fields are read in this order: state byte, name, title, scale, usage character, edition,
        /// unit id, a record count and one skipped byte. The count is the number of position
        /// records, not polygons. Each record holds a state byte, a 16-bit polygon number, a 16-bit
        /// position number and two 32-bit coordinates in millionths of a degree, so 35123456
        /// becomes 35.123456.
        /// </summary>
        protected override MapCell Resolve(Stream input, MapCell output, IMapMetadataHeader info, ILogger logger = null)
        {
            output.State = (DataState)Enum.ToObject(typeof(DataState),NextByte(input));
            output.Name = NextString(input);
            output.Title = NextString(input);
            output.Scale = GetScaleString(input);
            output.Usage = Convert.ToChar(NextByte(input)).ToString();
            output.Edition = NextString(input);
            output.UnitId = NextString(input);

            int polygonCount = NextInt32(input);
            SkipByte(input);

            IDictionary<short,PositionCollection> pPair = new Dictionary<short, PositionCollection>();
            try
            {
                for (int polygonCounter = 0; polygonCounter < polygonCount; polygonCounter++)
                {
                    var aPositionState = (DataState)Enum.ToObject(typeof(DataState), NextByte(input));
                    short polygonNo = NextInt16(input);
                    short positionNo = NextInt16(input);
                    int latitude = NextInt32(input);
                    int longitude = NextInt32(input);
                    

                    // Records that share a polygon number are collected in the order they arrive,
                    // so the stream may interleave the positions of several polygons.
                    if (false == pPair.ContainsKey(polygonNo))
                    {
                        pPair[polygonNo] = new PositionCollection();
                    }

                    pPair[polygonNo].Add(new Position((decimal)latitude / 1000000, (decimal)longitude / 1000000) { No = positionNo, State = aPositionState });
                }

                foreach (var key in pPair.Keys)
                {
                    // Each assembled polygon keeps its number but gets the state Unchanged, while
                    // its positions keep the states read for them.
                    output.AddPolygon(new Polygon(pPair[key]) { No = key, State = DataState.Unchanged });
                }
            }
            finally
            {
                pPair.Clear();
                pPair = null;
            }

            return output;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            { }
        }

        #endregion

        #region Private Helper Functions

        /// <summary>
        /// The size in the header byte's meta counts the header itself. A size of 0 gives "0";
        /// otherwise the stream moves back one byte and Size bytes, header included, are handed to
        /// __h.
        /// </summary>
        private string GetScaleString(Stream input)
        {
            var scaleHeader = NextByte(input);
            var scaleMeta = ByteNumericHelper.GetMeta(scaleHeader);
            if (0 == scaleMeta.Size)
            {
                return 0.ToString();
            }
            Seek(input, -(1));
            return __h.ToValue(NextBytes(input, scaleMeta.Size)).ToString();
        }

        #endregion
    }
}
