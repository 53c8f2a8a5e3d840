/*
 * Reads a chart index from the first worksheet of an Excel workbook and turns it into one
 * MapObject. MapCell walks the rows from row 3 down to the first empty row, carrying each chart
 * code forward into rows that leave it blank, and hands each finished run of same-code rows to
 * GroupMapCell. GroupMapCell splits a run by scale text into MapCells, builds one rectangular
 * polygon per row from the degree-minute bounds through __convert and GetPositionCollection, and
 * adds one unit of sale per run. Resolve sets the fixed metadata before any row is read.
 */
using System.Collections.Generic;
using System.Linq;

using Feather.Core;

using ClosedXML.Excel;
using Catalog.Map.Model;

using System;
using System.Globalization;

namespace Catalog.Map.Resolver.Impl
{
    /// <summary>
    /// Registered under the key "AUS" for Excel input.
    /// </summary>
    [ResolverAttribute(KEY_RESOLVER, ResolverInput.Xml, Input = ResolverInput.Excel)]
    internal sealed class AustraliaMapResolver : ClosedXMLExcelMapResolver
    {
        #region Nested Type(s)

        /// <summary>
        /// Zero-based positions in the eight values read from columns 1 to 8 of each row;
        /// GetPositionCollection receives the four bound columns from NorthLat on.
        /// </summary>
        internal class XLCellIndex
        {
            public const Int32 Code = 0;
            public const Int32 Title = 1;
            public const Int32 Scale = 2;
            public const Int32 Edition = 3;
            public const Int32 NorthLat = 4;
            public const Int32 SouthLat = 5;
            public const Int32 EastLon = 6;
            public const Int32 WestLon = 7;
        }

        #endregion

        #region Private Static Constants

        /// <summary>
        /// AUS
        /// </summary>
        private const string KEY_RESOLVER = "AUS";

        #endregion

        #region Private Static Members

        /// <summary>
        /// One instance serves every polygon of the sheet; GroupMapCell passes it each polygon
        /// together with its cell name before the polygon is added.
        /// </summary>
        private readonly PolygonCloser __util = PolygonCloser.New();

        /// <summary>
        /// GetPositionCollection builds a rectangle only when the north latitude passes this check.
        /// </summary>
        private readonly Func<string, Boolean> __validate = (p) => !string.IsNullOrEmpty(p);
        /// <summary>
        /// Turns text such as "12 30 S" into signed decimal degrees: 12 + 30/60 = 12.5, and because
        /// "S" is not found in "NE" the result is -12.5, while "N" or "E" keep it positive.
        /// Degrees, minutes and hemisphere must be separated by single spaces; fewer than three
        /// parts, or a doubled space that leaves an empty part, makes ElementAt or decimal.Parse
        /// throw.
        /// </summary>
        private readonly Func<string, decimal> __convert = (p) =>
        {
            var parts = p.Trim().Split(new [] { ' ' });
            // ----------
            var deg = decimal.Parse(parts.ElementAt(0), CultureInfo.InvariantCulture);
            var min = decimal.Parse(parts.ElementAt(1), CultureInfo.InvariantCulture) / 60;
            var idx = -1 < "NE".IndexOf(parts.ElementAt(2)) ? +1 : -1;
            return (deg + min) * idx;
        };

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AustraliaMapResolver"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        public AustraliaMapResolver(IMapMetadataHeader info)
            : base(info)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="AustraliaMapResolver"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="logger">The logger.</param>
        public AustraliaMapResolver(IMapMetadataHeader info, ILogger logger)
            : base(info, logger)
        { }

        #endregion

        #region Excel Worksheet Processing

        /// <summary>
        /// Stamps a fixed category, type and schema version on a fresh metadata object and
        /// publishes it as the shared header in info.
        /// </summary>
        private void MapMetadata(MapObject output, IMapMetadataHeader info, IXLWorksheet ws)
        {
            output.Metadata = new MapMetadata();
            output.Metadata.Category = "Australia";
            output.Metadata.Type = "Paper";
            output.Metadata.SchemaVersion = "1.0.0.0";
            info.SetHeader(new MapMetadataHeader(output.Metadata));
        }

        /// <summary>
        /// Returns the trimmed cell text, or the carried value b when the cell is null or empty; a
        /// cell holding only spaces is not empty, so it yields "" rather than b.
        /// </summary>
        private string Get(string a, string b)
        {
            return string.IsNullOrEmpty(a) ? b : a.Trim();
        }

        /// <summary>
        /// Splits on colon, slash, space and hyphen, then parses the only part, or the second of
        /// two parts, allowing the current culture's group separator. For example, "1:250,000"
        /// gives 250000, and so does "250000". Any other part count, such as "1 : 250 000" with
        /// three parts, or a failed parse, gives 0.
        /// </summary>
        public static int NormalizeScale(string scale)
        {
            var parts = scale.Split(new char[] { ':', '/', ' ', '-' }, StringSplitOptions.RemoveEmptyEntries);
            if (0 < parts.Length)
            {
                if (1 == parts.Length)
                {
                    int val = 0;
                    if (int.TryParse(parts.ElementAt(0), NumberStyles.AllowThousands, null, out val))
                    {
                        return val;
                    }
                }
                else if (2 == parts.Length)
                {
                    int val = 0;
                    if (int.TryParse(parts.ElementAt(1), NumberStyles.AllowThousands, null, out val))
                    {
                        return val;
                    }
                }
                return 0;
            }
            return 0;
        }

        /// <summary>
        /// code and title hold the chart code and the Edition value of the run being collected, and
        /// list holds that run's rows. A row with a blank Code cell continues the current run. A
        /// row with a different code flushes the run to GroupMapCell and starts a new one. The
        /// first data row needs a code, because TEMP_COD would otherwise be null when compared.
        /// </summary>
        private void MapCell(MapObject output, IXLWorksheet worksheet)
        {
            var code = (string)null;
            var title = (string)null;
            var list = new List<IEnumerable<string>>();

            var row = worksheet.Row(0x03);
            while (!row.IsEmpty())
            {
                var values = GetValuesFromXLCells(row.Cells(0x01, 0x08));

                var TEMP_COD = Get(values.ElementAt(XLCellIndex.Code), code);
                var TEMP_TIT = Get(values.ElementAt(XLCellIndex.Edition), title);

                if (string.IsNullOrEmpty(code)) { code = TEMP_COD; }
                if (string.IsNullOrEmpty(title)) { title = TEMP_TIT; }

                // Codes are compared ignoring case, so "ab1" continues a run of "AB1". The first
                // row sets code to its own value before this check, so it joins the empty list
                // instead of flushing it.
                if (!TEMP_COD.Equals(code, StringComparison.InvariantCultureIgnoreCase))
                {
                    GroupMapCell(output, list);
                    code = TEMP_COD;
                    title = TEMP_TIT;
                    list = new List<IEnumerable<string>>();
                    list.Add(values);
                }
                else
                {
                    // Writing the carried values back means that a scale group that begins with a
                    // blank-code row still gets the chart's code and edition, because GroupMapCell
                    // reads them from a group's first row.
                    values[XLCellIndex.Code] = TEMP_COD;
                    values[XLCellIndex.Edition] = TEMP_TIT;
                    list.Add(values);
                }
                row = row.RowBelow();
            }
            // The rows of the last chart are grouped here, so the final code in the sheet
            // reaches the output.
            GroupMapCell(output, list);
        }

        /// <summary>
        /// Each distinct trimmed scale text becomes one MapCell, whose name, title, scale and
        /// edition come from the first row with that scale; every row of that scale adds one
        /// polygon. For example, rows scaled "1:50,000", "1:50,000" and "1:250,000" give two cells,
        /// and the first has two polygons. One unit of sale is then added for the run from its
        /// first row, and an empty list adds nothing.
        /// </summary>
        private void GroupMapCell(MapObject output, List<IEnumerable<string>> list)
        {
            var cell = list.ElementAtOrDefault(0);
            foreach (var grouping in list.GroupBy(i => i.ElementAt(XLCellIndex.Scale).Trim()))
            {
                var mapCell = new MapCell();

                var first = grouping.ElementAt(0);
                mapCell.Name = first.ElementAt(XLCellIndex.Code);
                mapCell.Title = first.ElementAt(XLCellIndex.Title);
                mapCell.Scale = NormalizeScale(first.ElementAt(XLCellIndex.Scale)).ToInvariantString();
                mapCell.Edition = first.ElementAt(XLCellIndex.Edition);
                mapCell.UnitId = mapCell.Name;

                foreach (var node in grouping)
                {
                    // Skip(4) leaves the NorthLat, SouthLat, EastLon and WestLon values in that
                    // order.
                    var polygon = new Polygon(GetPositionCollection(node.Skip(0x04)));
                    __util.Close(mapCell.Name, polygon);
                    mapCell.AddPolygon(polygon);
                }
                output.AddCell(mapCell);
            }
            if (null != cell)
            {
                output.AddUnitOfSale(Analogize(cell));
            }
        }



        /// <summary>
        /// Needs exactly the four bounds; any other count, or a blank north latitude, gives an
        /// empty collection. Otherwise it builds a closed ring of five positions, each given as
        /// latitude then longitude, in the order NW, NE, SE, SW and back to NW.
        /// </summary>
        private PositionCollection GetPositionCollection(IEnumerable<String> pos)
        {
            if (4 != pos.Count()) return new PositionCollection();
            if (__validate(pos.ElementAt(0)))
            {
                var collection = new PositionCollection();

                var latN = __convert(pos.ElementAt(0));
                var latS = __convert(pos.ElementAt(1));
                var lonE = __convert(pos.ElementAt(2));
                var lonW = __convert(pos.ElementAt(3));
                // -------------------
                collection.Add(new Position(latN, lonW));
                collection.Add(new Position(latN, lonE));
                collection.Add(new Position(latS, lonE));
                collection.Add(new Position(latS, lonW));
                collection.Add(new Position(latN, lonW));
                // -------------------
                return collection;
            }
            return new PositionCollection();
        }
        #endregion

        #region DocumentMapResolver Overrides

        /// <summary>
        /// Reads only the first worksheet, because ClosedXML numbers sheets from 1. It sets the
        /// metadata before grouping the rows and returns the single MapObject after Reorder.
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

        /// <summary>
        /// Uses the row's first value, the chart code, as both the id and the title of the unit of
        /// sale, with an empty description; the argument order matches the constructor call in
        /// UnitOfSalePartResolver.
        /// </summary>
        private UnitOfSale Analogize(IEnumerable<string> cell)
        {
            return new UnitOfSale(cell.ElementAt(0), string.Empty, cell.ElementAt(0), null, null, "Y");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            { }
        }

        #endregion
    }
}
