using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Catalog.Map.Model;
using ClosedXML.Excel;
using Feather.Core;

namespace Catalog.Map.Resolver.Impl
{
    [Resolver("KOREA", ResolverInput.Excel)]
    internal sealed class KoreaMapResolver : ClosedXMLExcelMapResolver
    {
        /// <summary>
        /// Thrown when a coordinate token does not split into exactly two parts; Message and
        /// ToString both format the cell id, cell counter and token index on each call.
        /// </summary>
        internal class PositionNotPairException : Exception
        {
            readonly String __id;
            readonly int __row;
            readonly int __pair;
            
            public PositionNotPairException(String pos, int row, int pair)
            {
                this.__id = pos;
                this.__row = row;
                this.__pair = pair;
            }
            String GetMessageText()
            {
                return String.Format("[{0}] Row Index = {1}, Pair Index={2}, Position is not pair.", __id, __row, __pair);       
            }
            public override string ToString()
            {
                return GetMessageText();
            }
            public override string Message
            {
                get { return GetMessageText(); }
            }
        }
        private const String KEY_RESOLVER = "KOREA";
        private readonly PolygonCloser __util = PolygonCloser.New();

        /// <summary>
        /// Zero-based indexes into the five values read from columns 1 to 5 of a row, so column 1
        /// holds the polygon text and column 5 the edition.
        /// </summary>
        internal class XLCellIndex
        {
            public const int Polygon = 0;
            public const int Title = 1;
            public const int Name = 2;
            public const int Scale = 3;
            public const int Edition = 4;
        }

        public KoreaMapResolver(IMapMetadataHeader info) : base(info) {}
        public KoreaMapResolver(IMapMetadataHeader info, ILogger logger) : base(info, logger) {}

        private void MapMetadata(MapObject output, IMapMetadataHeader info, IXLWorksheet ws)
        {
            output.Metadata = new MapMetadata();
            output.Metadata.Category = "Korea";
            output.Metadata.Type = "Paper";
            output.Metadata.SchemaVersion = "1.0.0.0";
            info.SetHeader(new MapMetadataHeader(output.Metadata));
        }
        
        private void MapCell(MapObject output, IXLWorksheet ws)
        {
            // Data starts at row 3, and the loop stops at the first row with no content, so a
            // blank row in the middle ends the import.
            IXLRow row = ws.Row(3);
            // Only rows that produce a cell advance i, so the "row index" in a
            // PositionNotPairException is a cell counter rather than the sheet row number.
            int i = 0;  // for error
            for (; !row.IsEmpty(); row = row.RowBelow())
            {
                var values = GetValuesFromXLCells(row.Cells(1, 5));
                if (!Skip(values.ElementAt(XLCellIndex.Name)))
                {
                    MapCell cell = new MapCell();
                    cell.Name = values.ElementAt(XLCellIndex.Name);
                    cell.Title = values.ElementAt(XLCellIndex.Title);
                    // Scale text is reduced to an integer and stored as an invariant string:
                    // "1:50,000" becomes "50000", and unparseable text becomes "0".
                    cell.Scale = NormalizeScale(values.ElementAt(XLCellIndex.Scale)).ToInvariantString();
                    cell.Edition = values.ElementAt(XLCellIndex.Edition);
                    cell.UnitId = cell.Name;
                    
                    cell.AddPolygon(
                        new Polygon(
                            GetPositionCollection(
                                values.ElementAt(XLCellIndex.Polygon), cell.Name, i)));
                    output.AddCell(cell);
                    output.AddUnitOfSale(Analogize(cell));
                    i++;
                }
            }
        }

        /// <summary>
        /// Null or empty text gives 0. Text containing a colon is cut to the part after the first
        /// colon and parsed again. TryParse then accepts group separators of the current culture,
        /// since no provider is passed. Anything else, such as "1/50000", yields 0.
        /// </summary>
        private int NormalizeScale(string scale)
        {
            if (String.IsNullOrEmpty(scale))
                return 0;
            
            int result = 0;

            if (-1 != scale.IndexOf(":"))
                return NormalizeScale(scale.Split(':').ElementAt(1));
            
            if (int.TryParse(scale, NumberStyles.AllowThousands, null, out result))
                return result;

            return 0;
        }

        private UnitOfSale Analogize(MapCell cell)
        {
            return new UnitOfSale(cell.Name, String.Empty, cell.Name, null, null, "Y");
        }

        private PositionCollection GetPositionCollection(string text, string id, int row)
        {
            PositionCollection result = new PositionCollection();
            // Strips the "Polygon ((" prefix and the "))" suffix, then splits on commas. For
            // example, "Polygon ((126.5 37.2, 127 37.2))" gives the tokens "126.5 37.2" and " 127
            // 37.2".
            IEnumerable<string> positions = new StringBuilder(text)
                                                            .Replace("Polygon ((", String.Empty)
                                                            .Replace("))", String.Empty)
                                                            .ToString().Split(',');
            int index = 0;
            foreach (var pos in positions)
            {
                // Each trimmed token must split on single spaces into exactly two parts; a doubled
                // inner space yields an extra empty part and throws.
                string[] pair = pos.Trim().Split(' ');
                if (2 != pair.Length)
                    throw new PositionNotPairException(id, row, index);
                // The first number is east and the second north, so they are passed to Position in
                // swapped order; decimal.Parse throws FormatException on non-numeric text.
                decimal north = decimal.Parse(pair[1], CultureInfo.InvariantCulture);
                decimal east = decimal.Parse(pair[0], CultureInfo.InvariantCulture);
                result.Add(new Position(north, east));
                index++;
            }
            return result;
        }
        
        /// <summary>
        /// A null name counts as empty and is kept; only names beginning with "F" are skipped.
        /// </summary>
        private bool Skip(string code)
        {
            return (code ?? string.Empty).StartsWith("F");
        }

        protected override IEnumerable<MapObject> Resolve(XLWorkbook workbook, IMapMetadataHeader info, ILogger logger)
        {
            MapObject result = new MapObject();
            IXLWorksheet ws = workbook.Worksheet(1);
            {
                MapMetadata(result, info, ws);
                MapCell(result, ws);
                
            }
            return new MapObject[] { result.Reorder() };
        }

        protected override void Dispose(bool disposing)
        {
            if (!disposing)
                return;
            // Nothing to do.
        }
    }
}
