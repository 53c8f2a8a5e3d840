/*
 * Turns the first worksheet of an Excel chart list into one MapObject. The metadata is fixed to a
 * US paper catalogue, each chart number and scale becomes a map cell, and each chart number gets
 * one sale unit. MapCell reads from the second row down to the first empty row, filling blank
 * chart numbers and editions from earlier rows and collecting rows until the chart number changes.
 * GroupMapCell then turns each collected block into cells, with polygons built from the coordinate
 * columns.
 */
using ClosedXML.Excel;
using Catalog;
using Catalog.Map.Model;
using Feather.Core;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Catalog.Map.Resolver.Impl
{
    [Resolver("NOAA", ResolverInput.Xml, Input = ResolverInput.Excel)]
    internal sealed class UsMapResolver : ClosedXMLExcelMapResolver
    {
        private const string KEY_RESOLVER = "NOAA";

        /// <summary>
        /// Zero-based positions in a row's value list. The coordinates follow from position 6
        /// onward as latitude and longitude pairs.
        /// </summary>
        internal class XLCellIndex
        {
            public const int ChartNo = 0; // A
            public const int Kapp = 1; // B
            public const int Edition = 2; // C
            public const int EditionDate = 3; // D
            public const int Description = 4; // E
            public const int Scale = 5; // F
        }

        public UsMapResolver(IMapMetadataHeader info) : base(info) { }

        public UsMapResolver(IMapMetadataHeader info, ILogger logger) : base(info, logger) { }

        #region ClosedXMLExcelMapResolver Method

        protected override IEnumerable<MapObject> Resolve(XLWorkbook workbook, IMapMetadataHeader info, ILogger logger)
        {
            var output = new MapObject();
            var ws = workbook.Worksheet(1);
            {
                MapMetadata(output, info, ws);
                MapCell(output, ws);
            }
            return new[] { output.Reorder() };
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
            }
        }

        #endregion ClosedXMLExcelMapResolver Method

        #region Field

        private readonly PolygonCloser __util = PolygonCloser.New();
        private readonly PolygonSpliter __spliter = PolygonSpliter.New();

        #endregion Field

        /// <summary>
        /// A null or empty value falls back to b untrimmed, and any other value is trimmed. A
        /// blanks-only cell therefore becomes an empty string instead of taking the fallback.
        /// </summary>
        private string GetValue(string a, string b) => string.IsNullOrEmpty(a) ? b : a.Trim();

        private void MapMetadata(MapObject output, IMapMetadataHeader info, IXLWorksheet ws)
        {
            output.Metadata = new MapMetadata();
            output.Metadata.Category = "US";
            output.Metadata.Type = "Paper";
            output.Metadata.SchemaVersion = "1.0.0.0";

            info.SetHeader(new MapMetadataHeader(output.Metadata));
        }

        private void MapCell(MapObject output, IXLWorksheet ws)
        {
            string tmpCellNo = null;
            string tmpEdt = null;
            var row = ws.Row(2);
            var groupingCells = new List<IEnumerable<string>>();
            while (!row.IsEmpty())
            {
                // Every cell from column A to the last used one is read, so a blank cell keeps its
                // position.
                var cell = GetValuesFromXLCells(row.Cells(1, row.LastCellUsed().Address.ColumnNumber));
                // Blank chart number and edition cells take the values carried from earlier rows.
                // For example, a row with empty A and C under a row holding "12345" and "5" reads
                // as "12345" and "5".
                var cno = GetValue(cell.ElementAt(XLCellIndex.ChartNo), tmpCellNo);
                var edt = GetValue(cell.ElementAt(XLCellIndex.Edition), tmpEdt);

                // On the first row the carried values are still null, so they start from that
                // row's own values.
                if (string.IsNullOrEmpty(tmpCellNo))
                    tmpCellNo = cno;
                if (string.IsNullOrEmpty(tmpEdt))
                    tmpEdt = edt;

                // A different chart number, ignoring case, closes the current block: that block is
                // grouped into cells, and this row starts the next one.
                if (!cno.Equals(tmpCellNo, StringComparison.InvariantCultureIgnoreCase))
                {
                    tmpCellNo = cno;
                    tmpEdt = edt;
                    GroupMapCell(output, groupingCells.FirstOrDefault(), groupingCells);
                    groupingCells = new List<IEnumerable<string>>();
                    groupingCells.Add(cell);
                }
                else
                {
                    // Writing the carried values back lets the grouping step find the chart number
                    // and edition on every row of the block.
                    cell[XLCellIndex.ChartNo] = cno;
                    cell[XLCellIndex.Edition] = edt;
                    groupingCells.Add(cell);
                }
                row = row.RowBelow();
            }
            // Flushes the last block, which no chart-number change would otherwise close.
            GroupMapCell(output, groupingCells.FirstOrDefault(), groupingCells);
        }

        /// <summary>
        /// Splits a block's rows by trimmed scale text, and each scale gives one cell. The cell's
        /// name, unit id and title come from the block's first row; its scale and edition come from
        /// the first row with that scale. Every row adds its own polygon.
        /// </summary>
        private void GroupMapCell(MapObject output, IEnumerable<string> first, List<IEnumerable<string>> list)
        {
            if (first == null)
                return;

            decimal lat, lon;
            foreach (var group in list.GroupBy(i => i.ElementAt(5).Trim()))
            {
                var polygon = new PositionCollection();
                var cell = new MapCell();
                var cells = group.ElementAtOrDefault(0);
                cell.Name = first.ElementAt(XLCellIndex.ChartNo);
                cell.Title = first.ElementAt(XLCellIndex.Description);
                // NormalizeScale turns text such as "1:80,000" into 80000 before it is stored as
                // text.
                cell.Scale = NormalizeScale(cells.ElementAt(XLCellIndex.Scale)).ToInvariantString();
                cell.Edition = cells.ElementAt(XLCellIndex.Edition);
                cell.UnitId = cell.Name;

                foreach (var i in group)
                {
                    var pos = new Polygon();
                    // Walks the values from position 6 two at a time; a pair where either value
                    // fails to parse as a decimal is skipped.
                    for (int j = 6; j < i.Count(); j += 2)
                    {
                        var v = i.Skip(j).Take(2);
                        if (decimal.TryParse(v.ElementAt(0), out lat) && decimal.TryParse(v.ElementAt(1), out lon))
                            pos.AddPosition(new Position(lat, GetLongitude(lon)));
                    }
                    // Repeats the first point to close the ring; a row with no parsed points adds
                    // no polygon.
                    if (!pos.Positions.Any())
                        continue;
                    pos.AddPosition(pos.Positions.FirstOrDefault().Clone() as Position);
                    // Every polygon the splitter returns for the closed ring is added to the cell.
                    foreach (var t in __spliter.GetPolygons(pos))
                        cell.AddPolygon(t);
                }
                output.AddCell(cell);
            }

            if (first != null)
                output.AddUnitOfSale(Analogize(first));
        }

        private decimal GetLongitude(decimal lon)
        {
            // Values above -180 stay as they are, and -180 or below shift by 360, so -190 becomes
            // 170 and -180 becomes 180.
            return new decimal(-180) < lon ? lon : new decimal(360) + lon;
        }

        /// <summary>
        /// Uses the chart number as both id and catalogue number, with an empty title and sale flag
        /// "Y".
        /// </summary>
        private UnitOfSale Analogize(IEnumerable<string> cell) => new UnitOfSale(cell.ElementAt(XLCellIndex.ChartNo), string.Empty, cell.ElementAt(XLCellIndex.ChartNo), null, null, "Y");

        /// <summary>
        /// Parses the text after the first colon, so "1:80,000" gives 80000. Separators follow the
        /// current culture. Empty or unparsable text gives 0, and so does a space after the colon,
        /// since only thousands separators are allowed.
        /// </summary>
        private int NormalizeScale(string scale)
        {
            if (string.IsNullOrEmpty(scale))
                return 0;

            int sVal = 0;
            if (-1 == scale.IndexOf(":"))
            {
                if (int.TryParse(scale, NumberStyles.AllowThousands, null, out sVal))
                    return sVal;
                return 0;
            }
            return NormalizeScale(scale.Split(':').ElementAt(1));
        }
    }
}
