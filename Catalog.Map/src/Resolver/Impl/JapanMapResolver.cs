/*
 * Reads a chart index from the first worksheet of an Excel workbook into one MapObject. MapCell
 * walks the rows from row 4 down to the first empty row and gathers consecutive rows with the same
 * chart number into a run. GroupMapCell treats the first row of each run as the header that
 * supplies name, title and unit of sale, while the remaining rows supply scale, edition and
 * coordinate pairs. Each data row yields a closed polygon that __spliter may break into several
 * polygons. Resolve sets the fixed metadata before any row is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Feather.Core;

using ClosedXML.Excel;

using Catalog.Map.Model;

namespace Catalog.Map.Resolver.Impl
{
    [ResolverAttribute(KEY_RESOLVER, ResolverInput.Xml, Input = ResolverInput.Excel)]
    public sealed class JapanMapResolver : ClosedXMLExcelMapResolver
    {
        #region Nested Type(s)

        /// <summary>
        /// Zero-based positions in the seventeen values read from columns 1 to 17; the latitude and
        /// longitude pairs start right after SeqNo, at index 7.
        /// </summary>
        internal class XLCellIndex
        {
            public const Int32 No = 0x00;
            public const Int32 ChartNo = 0x01;
            public const Int32 Title = 0x02;
            public const Int32 Publication = 0x03;
            public const Int32 Scale = 0x04;
            public const Int32 FullSize = 0x05;
            public const Int32 SeqNo = 0x06;
        }

        #endregion

        #region Private Static Constants

        /// <summary>
        /// JAPAN
        /// </summary>
        private const string KEY_RESOLVER = "JAPAN";

        #endregion

        #region Private Static Members

        private readonly PolygonCloser __util = PolygonCloser.New();

        /// <summary>
        /// Takes each closed polygon built from a row and returns the polygons that are actually
        /// added to the cell.
        /// </summary>
        private readonly PolygonSpliter __spliter = PolygonSpliter.New();

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="JapanMapResolver"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        public JapanMapResolver(IMapMetadataHeader info) 
            : base (info)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="JapanMapResolver"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="logger">The logger.</param>
        public JapanMapResolver(IMapMetadataHeader info, ILogger logger) 
            : base (info, logger)
        { }

        #endregion

        #region Excel Worksheet Processing

        /// <summary>
        /// Returns the trimmed cell text, or the carried value b when the cell is null or empty.
        /// </summary>
        private string GetValue(string a, string b)
        {
            return string.IsNullOrEmpty(a) ? b : a.Trim();
        }

        /// <summary>
        /// Fixed metadata with an empty edition, published as the shared header through info.
        /// </summary>
        private void MapMetadata(MapObject output, IMapMetadataHeader info, IXLWorksheet ws)
        {
            output.Metadata = new MapMetadata();
            output.Metadata.Category = "Japan";
            output.Metadata.Type = "Paper";
            output.Metadata.Edition = string.Empty;
            output.Metadata.SchemaVersion = "1.0.0.0";
            info.SetHeader(new MapMetadataHeader(output.Metadata));
        }

        /// <summary>
        /// code and title carry the chart number and the publication of the current run and fill
        /// blank cells in later rows. A different number, compared ignoring case, flushes the run.
        /// With two or more rows, the first row is passed as the header and the rest as data, while
        /// a lone row serves as both. For example, rows A1, A2, A3 give header A1 and data A2, A3,
        /// and a single row B is header and data at once.
        /// </summary>
        private void MapCell(MapObject output, IXLWorksheet ws)
        {
            var code = (string)null;
            var title = (string)null;
            var list = new List<IEnumerable<string>>();

            var row = ws.Row(0x04);
            while (!row.IsEmpty())
            {
                var values = GetValuesFromXLCells(row.Cells(0x01, 0x11));

                var TEMP_COD = GetValue(values.ElementAt(XLCellIndex.No), code);
                var TEMP_TIT = GetValue(values.ElementAt(XLCellIndex.Publication), title);

                if (string.IsNullOrEmpty(code)) { code = TEMP_COD; }
                if (string.IsNullOrEmpty(title)) { title = TEMP_TIT; }

                if (!TEMP_COD.Equals(code, StringComparison.InvariantCultureIgnoreCase))
                {
                    code = TEMP_COD;
                    title = TEMP_TIT;
                    GroupMapCell(output, list.FirstOrDefault(), 0x01 < list.Count ? list.Skip(0x01).ToList() : list);
                    list = new List<IEnumerable<string>>();
                    // The rows of the last chart in the sheet are flushed after the loop ends.
                    list.Add(values);
                }
                else
                {
                    // Writing the carried publication back lets GroupMapCell read an edition from
                    // whichever row leads a scale group.
                    values[XLCellIndex.No] = TEMP_COD;
                    values[XLCellIndex.Publication] = TEMP_TIT;
                    list.Add(values);
                }
                row = row.RowBelow();
            }
            // An empty sheet leaves list empty, so nothing is added.
            if (0 < list.Count)
            {
                GroupMapCell(output, list.FirstOrDefault(), 0x01 < list.Count ? list.Skip(0x01).ToList() : list);
            }
        }

        /// <summary>
        /// Data rows are grouped by trimmed scale text, with one MapCell per group. Each cell is
        /// named and titled from the header row first, but takes its scale and edition from the
        /// group's first row. first is null only when list is empty, and then neither a cell nor a
        /// unit of sale is added.
        /// </summary>
        private void GroupMapCell(MapObject output, IEnumerable<string> first, List<IEnumerable<string>> list)
        {
            foreach (var grouping in list.GroupBy(i => i.ElementAt(XLCellIndex.Scale).Trim()))
            {
                var mapCell = new MapCell();

                var cell = grouping.ElementAtOrDefault(0);
                // ---------
                mapCell.Name = first.ElementAt(XLCellIndex.No).Trim();
                mapCell.Title = first.ElementAt(XLCellIndex.Title).Trim();
                mapCell.Scale = NormalizeScale(cell.ElementAt(XLCellIndex.Scale).Trim()).ToInvariantString();
                mapCell.Edition = cell.ElementAt(XLCellIndex.Publication).Trim();
                mapCell.UnitId = mapCell.Name;
                // ---------
                foreach (var node in grouping)
                {
                    var polygon = new Polygon();
                    // Pairs are read at indexes 7 and 8, then 9 and 10, and so on up to 15 and 16
                    // for a seventeen-value row. A pair is skipped unless both values parse as
                    // decimals in the current culture.
                    for (int seqNo = XLCellIndex.SeqNo + 0x01; seqNo < node.Count(); seqNo += 0x02)
                    {
                        var index = seqNo;
                        var item = node.Skip(index).Take(0x02);
                        var lat = 0M;
                        var lon = 0M;
                        if (decimal.TryParse(item.ElementAt(0), out lat) && decimal.TryParse(item.ElementAt(1), out lon))
                        {
                            polygon.AddPosition(new Position(lat, lon));
                        }
                    }
                    // A copy of the first position is appended to close the ring, so three valid
                    // pairs give four positions. A row with no valid pair gives an empty polygon,
                    // which is still passed to the splitter.
                    if (0 < polygon.Positions.Count())
                    {
                        polygon.AddPosition(polygon.Positions.FirstOrDefault().Clone() as Position);
                    }
                    var polygons = __spliter.GetPolygons(polygon);
                    foreach (var newPolygon in polygons.ToArray())
                    {
                        mapCell.AddPolygon(newPolygon);
                    }
                }
                output.AddCell(mapCell);
            }
            if (null != first)
            {
                output.AddUnitOfSale(Analogize(first));
            }
        }

        private UnitOfSale Analogize(IEnumerable<string> cell)
        {
            return new UnitOfSale(cell.ElementAt(0), string.Empty, cell.ElementAt(0), null, null, "Y");
        }


        /// <summary>
        /// Empty text gives 0. Text without a colon is parsed allowing the current culture's group
        /// separator; text with a colon is parsed from the part after the first colon, so
        /// "1:50,000" gives 50000 and "1:2:3" gives 2. A failed parse gives 0, including text with
        /// surrounding spaces, because this style allows no white space.
        /// </summary>
        private Int32 NormalizeScale(string scale)
        {
            if (string.IsNullOrEmpty(scale))
            {
                return 0;
            }
            var val = 0;
            if (-1 == scale.IndexOf(":"))
            {
                if (int.TryParse(scale, System.Globalization.NumberStyles.AllowThousands, null, out val))
                {
                    return val;
                }
                else
                {
                    return 0;
                }
            }
            return NormalizeScale(scale.Split(new[] { ':' }).ElementAt(0x01));
        }
        #endregion

        #region DocumentMapResolver Overrides

        /// <summary>
        /// Reads only the first worksheet. It sets the metadata before grouping the rows and
        /// returns the single MapObject after Reorder.
        /// </summary>
        protected override IEnumerable<MapObject> Resolve(XLWorkbook workbook, IMapMetadataHeader info, ILogger logger)
        {
            var output = new MapObject();
            var ws = workbook.Worksheet(0x01);
            {
                MapMetadata(output, info, ws);
                MapCell(output, ws);
            }
            return new MapObject[] { output.Reorder() };
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            { }
        }

        #endregion
    }
}
