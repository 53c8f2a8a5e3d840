/*
 * Streams a UKHO catalogue XML document through a forward-only XmlReader and splits it into one
 * map object per title group. Header fields are read first into a template metadata, whose
 * category is the name of the element after Paper or Digital. Later elements with that name are
 * parsed as cells, and UnitOfSale elements as units of sale. The nested Appendix files both under
 * a key taken from their title. At the end of the document it publishes a header per group, splits
 * some polygons, drops units not for sale with their cells, and drops cancelled cells.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Catalog.Map.Model;
using Feather.Core;

namespace Catalog.Map.Resolver.Impl
{
    [Resolver("UKHO", ResolverInput.Xml, Input = ResolverInput.Xml)]
    internal sealed class UKHOMapResolver : XmlMapResolver
    {
        /// <summary>
        /// Groups map objects by title key. Each group gets its own MapObject holding a clone of
        /// the template metadata; the group is created on first Indexing and fetched by GetMap.
        /// </summary>
        private class Appendix : IDisposable
        {
            readonly IDictionary<string, MapObject> __indexes = new Dictionary<string, MapObject>();
            private readonly MapMetadata __meta;
            private readonly PolygonSpliter __spliter = PolygonSpliter.New();
            public Appendix(MapMetadata template)
            {
                __meta = template;
            }
            public Appendix Indexing(string title)
            {
                string key = GetKey(title);
                if (!__indexes.ContainsKey(key))
                    __indexes[key] = new MapObject(__meta.Clone() as MapMetadata, new MapCellCollection(), new UnitOfSaleCollection());
                return this;
            }
            public MapObject GetMap(string title)
            {
                // Throws KeyNotFoundException when Indexing was never called for the title's key,
                // so a group must be indexed before anything is added to it.
                return __indexes[GetKey(title)];
            }
            public IEnumerable<MapObject> Normalize(IMapMetadataHeader header)
            {
                foreach (var map in __indexes) {
                    // Each group's header carries its key as Tag, and polygons are split before
                    // Reorder runs on the same object.
                    header.SetHeader(
                        new MapMetadataHeader(map.Value.Metadata) { Tag = map.Key });
                    NorimalizePolygons(map.Value).Reorder();
                }
                // Not-for-sale removal runs over all groups together, before cancelled cells are
                // removed. Both steps get array snapshots of the values.
                RemoveNotForSale(__indexes.Values.ToArray());
                RemoveCancelled(__indexes.Values.ToArray());
                // A new array is returned, so the result outlives Dispose clearing the dictionary.
                return __indexes.Values.ToArray();
            }
            string GetKey(string title)
            {
                // Titles starting with ADRS are keyed by their first space-separated word, so
                // "ADRS1345 Part 1" gives "ADRS1345". Every other title, including null, shares
                // the empty key.
                if ((title ?? string.Empty).StartsWith("ADRS"))
                    return title.Split(new String[] { " " }, StringSplitOptions.RemoveEmptyEntries)
                                .ElementAt(0);
                return String.Empty;
            }
            void RemoveCancelled(IEnumerable<MapObject> maps)
            {
                // The ToArray copies let RemoveCell change a map's cells while they are being
                // walked.
                foreach (var map in maps.ToArray())
                    foreach (var cell in map.Cells.ToArray())
                        if (cell.IsCancelled)
                            map.RemoveCell(cell);
            }
            void RemoveNotForSale(IEnumerable<MapObject> maps)
            {
                // Builds one index over all groups. For each unit pair whose unit of sale exists
                // and is not on sale, every cell listed for that pair is removed from the owning
                // map, then the unit of sale itself; pairs with no owning map are skipped.
                using (var index = MapObjectIndex.New(maps).Indexing())
                {
                    foreach (var unit in index.Units)
                    {
                        MapObject map = index.Map(unit.Item1);
                        if (null == map)
                            continue;
                        var uos = index.UnitOfSales(unit.Item1, unit.Item2);
                        if (uos != null && false == uos.OnSale)
                        {
                            foreach (var cell in index.Cells(unit.Item1, unit.Item2).ToArray())
                                map.RemoveCell(cell);
                            map.RemoveUnitOfSale(uos);
                        }
                    }
                }
            }
            bool CanSplitPolycon(MapMetadata header)
            {
                // Only category codes "102" and "126" have their polygons split.
                if (header.CategoryCode.Equals("102") ||
                    header.CategoryCode.Equals("126")) return true;
                return false;
            }
            MapObject NorimalizePolygons(MapObject obj)
            {
                if (!CanSplitPolycon(obj.Metadata))
                    return obj;
                
                foreach (var cell in obj.Cells)
                {
                    // The polygon list is copied and then cleared, so each original polygon is
                    // replaced by the pieces PolygonSpliter returns for it.
                    var snap = cell.Data.Polygons.ToArray();
                    cell.Data.Polygons.Clear();
                    foreach (var polygon in snap)
                        foreach (var splited in __spliter.GetPolygons(polygon).ToArray())
                            cell.AddPolygon(splited);
                }
                return obj;
            }
            
            #region Implimentation of IDisposable
            public void Dispose()
            {
                __indexes.Clear();
            }
            #endregion

            public MapMetadata Template { get { return __meta; } }
        }

        /// <summary>
        /// Invariant, case-insensitive name comparison that is false when the first argument is
        /// null, so a null category tag matches no element.
        /// </summary>
        private readonly Func<String, String, bool> __eq 
            = (String a, String b) => null != a && a.Equals(b, StringComparison.InvariantCultureIgnoreCase);
        private const String KEY_RESOLVER = "UKHO";
        private readonly PolygonCloser __util = PolygonCloser.New();
        private readonly PolygonSpliter __spilter = PolygonSpliter.New();

        public UKHOMapResolver(IMapMetadataHeader info) : base(info) {}
        public UKHOMapResolver(IMapMetadataHeader info, ILogger logger) : base(info, logger) {}
        
        private Panel ResolvePanel(XmlReader reader)
        {
            // Reads the four panel fields in document order, because the reader only moves
            // forward; a panel without an ID yields null and is not added.
            var ret = new Panel();
            if (SkipToElement(reader, "PanelID")) ret.Id = Value(reader); 
            if (SkipToElement(reader, "PanelAreaName")) ret.Area = Value(reader);
            if (SkipToElement(reader, "PanelName")) ret.Name = Value(reader);
            if (SkipToElement(reader, "PanelScale")) ret.Scale = Value(reader);
            return String.IsNullOrEmpty(ret.Id) ? null : ret;
        }

        /// <summary>
        /// Fills a new metadata on output from the same header elements and returns the Tag of the
        /// header built from it.
        /// </summary>
        private string MapMetadata(XmlReader reader, MapObject output, IMapMetadataHeader info)
        {
            output.Metadata = new MapMetadata();
            if (SkipToElement(reader, "UKHOCatalogueFile"))
                output.Metadata.SchemaVersion = reader.GetAttribute("SchemaVersion");
            if (SkipToElement(reader, "MD_FileIdentifier"))
                output.Metadata.Edition = Value(reader);
            if (SkipToElement(reader, "MD_DateStamp"))
                output.Metadata.DateStamp = Value(reader);
            if (SkipToElement(reader, new String[] { "Paper", "Digital" }))
            {
                output.Metadata.Type = reader.Name;
                SkipToNextElement(reader);
                output.Metadata.Category = reader.Name;
            }
            return info.SetHeader(new MapMetadataHeader(output.Metadata)).Tag;
        }

        /// <summary>
        /// Reads the schema version, edition, date stamp and the Paper or Digital type into the
        /// template. The element right after Paper or Digital names the category:
        /// &lt;Paper&gt;&lt;X&gt; gives Type "Paper" and Category "X". That name is returned and
        /// used as the cell element name.
        /// </summary>
        private string MapMetadata(XmlReader reader, MapMetadata m)
        {
            if (SkipToElement(reader, "UKHOCatalogueFile"))
                m.SchemaVersion = reader.GetAttribute("SchemaVersion");
            if (SkipToElement(reader, "MD_FileIdentifier"))
                m.Edition = Value(reader);
            if (SkipToElement(reader, "MD_DateStamp"))
                m.DateStamp = Value(reader);
            if (SkipToElement(reader, new String[] { "Paper", "Digital" }))
            {
                m.Type = reader.Name;
                SkipToNextElement(reader);
                m.Category = reader.Name;
            }
            return m.Category;
        }
        
        /// <summary>
        /// Limits that are absent stay 0. The result is a closed ring of five corners, from
        /// north-west clockwise back to north-west. For example, north 10, south 5, east 20 and
        /// west 15 give (10,15), (10,20), (5,20), (5,15), (10,15). As an iterator, it reads the
        /// limits only when enumerated.
        /// </summary>
        private IEnumerable<Position> ResolveBoundingBox(XmlReader reader)
        {
            decimal north = 0, south = 0, east = 0, west = 0;
            if (SkipToElement(reader, "NorthLimit"))
                north = Decimal.Parse(Value(reader), System.Globalization.CultureInfo.InvariantCulture);
            if (SkipToElement(reader, "SouthLimit"))
                south = Decimal.Parse(Value(reader), System.Globalization.CultureInfo.InvariantCulture);
            if (SkipToElement(reader, "EastLimit"))
                east  = Decimal.Parse(Value(reader), System.Globalization.CultureInfo.InvariantCulture);
            if (SkipToElement(reader, "WestLimit")) 
                west = Decimal.Parse(Value(reader), System.Globalization.CultureInfo.InvariantCulture);

            // Vertualization Polygon
            yield return new Position(north, west);
            yield return new Position(north, east);
            yield return new Position(south, east);
            yield return new Position(south, west);
            yield return new Position(north, west);
        }

        protected override IEnumerable<MapObject> Resolve(XmlReader reader, IMapMetadataHeader info, ILogger logger)
        {
            // The template is filled before the scan starts, and each group clones it when
            // indexed, so header reading must finish before any cell or unit is seen.
            using(var appendix = new Appendix(new MapMetadata()))
            {
                {
                    var tag = MapMetadata(reader, appendix.Template);
                    // The inner do-while advances one node per pass until Read returns false at
                    // the end of the document; continue on a non-element node jumps straight to
                    // that Read.
                    while (false == reader.EOF)
                    {
                        do
                        {
                            if (XmlNodeType.Element != reader.NodeType)
                                continue;
                            
                            if (__eq("UnitOfSale", reader.Name))
                            {
                                var uos = new UnitOfSale();
                                // Child elements are read up to the next node named UnitOfSale,
                                // its closing tag. The unit is then filed under its Title, so a
                                // cell whose title has the same key must already have been
                                // indexed, or GetMap throws.
                                while (reader.Read() && false == __eq("UnitOfSale", reader.Name))
                                {
                                    if (XmlNodeType.Element != reader.NodeType)
                                        continue;
                                    if (HasName(reader, "ID"))
                                        uos.Id = Value(reader);
                                    if (HasName(reader, "CatalogueNumber"))
                                        uos.CatalogueNumber = Value(reader);
                                    if (HasName(reader, "Title"))
                                        uos.Title = Value(reader);
                                    if (HasName(reader, "Usage"))
                                        uos.Usage = Value(reader);
                                    if (HasName(reader, "UnitType"))
                                        uos.UnitType = Value(reader);
                                    // Only the exact text ForSale marks the unit for sale; any
                                    // other status gives "N".
                                    if (HasName(reader, "Status"))
                                        uos.Sale = "ForSale".Equals(Value(reader)) ? "Y" : "N";
                                }
                                appendix.GetMap(uos.Title)
                                        .AddUnitOfSale(uos.Nomalize());
                            }
                            
                            // Elements named after the category are cells, and their children are
                            // read up to the next node with that same name.
                            if (__eq(tag, reader.Name))
                            {
                                var cell = new MapCell();
                                Polygon current = null;
                                Polygon boundingBox = null;
                                
                                while (reader.Read() && false == __eq(tag, reader.Name))
                                {
                                    if (XmlNodeType.Element != reader.NodeType)
                                        continue;
                                        
                                    if (HasName(reader, "ShortName"))
                                    {
                                        // A ShortName clears the current and bounding-box
                                        // polygons, so later Position elements are dropped until a
                                        // new Polygon or BoundingBox starts.
                                        cell.Name = Value(reader);
                                        current = null;
                                        boundingBox = null;
                                    }
                                    else if (HasName(reader, "DatasetTitle"))
                                    {
                                        cell.Title = Value(reader);
                                        appendix.Indexing(cell.Title);
                                    }
                                    else if (HasName(reader, "EditionNumber"))
                                    {
                                        cell.Edition = Value(reader);
                                    }
                                    else if (HasName(reader, "Scale"))
                                    {
                                        cell.Scale = Value(reader);
                                    }
                                    else if (HasName(reader, "Usage"))
                                    {
                                        cell.Usage = Value(reader);
                                    }
                                    else if (HasName(reader, "Unit"))
                                    {
                                        // Inside a Unit element, only the nested ID is kept, as
                                        // the cell's unit id.
                                        if (SkipToElement(reader, "ID"))
                                        {
                                            cell.UnitId = Value(reader);
                                        }
                                    }
                                    else if (HasName(reader, "ChartStatus"))
                                    {
                                        // "Cancelled" gives "Y"; Normalize later removes cells
                                        // whose IsCancelled is true.
                                        cell.CancelStatus = "Cancelled".Equals(Value(reader)) ? "Y" : "N";
                                    }
                                    else if (HasName(reader, "Panel"))
                                    {
                                        var panel = ResolvePanel(reader);
                                        if (null != panel)
                                        {
                                            cell.Data.AddPanel(panel);
                                        }
                                    }
                                    else if (HasName(reader, "CatalogueNumber"))
                                    {
                                        cell.CatalogueNumber = Value(reader);
                                    }
                                    else if (HasName(reader, "Polygon"))
                                    {
                                        /* Remove boundingBox when a cell contain polygon element. */
                                        if (null != boundingBox)
                                        {
                                            cell.RemovePolygon(boundingBox);
                                            boundingBox = null;
                                        }
                                        
                                        // Each Polygon element starts a new polygon that collects
                                        // the Position elements after it. A bounding box read
                                        // after a polygon is kept alongside it, since only a box
                                        // seen earlier is removed.
                                        cell.AddPolygon(
                                            (current = new Polygon{Tag = "Polygon"}));
                                    }
                                    else if (HasName(reader, "BoundingBox"))
                                    {
                                        // An empty BoundingBox adds nothing. Otherwise the
                                        // five-corner ring is added and remembered, so a later
                                        // Polygon can replace it; ToArray reads all limits before
                                        // any corner is added.
                                        if (false == reader.IsEmptyElement)
                                        {
                                            cell.AddPolygon(
                                                (current = (boundingBox = new Polygon { Tag = "BoundingBox" })));
                                            foreach (var pos in ResolveBoundingBox(reader).ToArray())
                                                current.AddPosition(pos);
                                        }
                                    }
                                    else if (HasName(reader, "Position"))
                                    {
                                        // Positions outside any polygon are dropped; a missing
                                        // latitude or longitude attribute makes Decimal.Parse
                                        // throw.
                                        if (null != current)
                                        {
                                            current.AddPosition(
                                                Decimal.Parse(reader.GetAttribute("latitude"), System.Globalization.CultureInfo.InvariantCulture),
                                                Decimal.Parse(reader.GetAttribute("longitude"), System.Globalization.CultureInfo.InvariantCulture));
                                        }
                                    }
                                }
                                // Just add the cell to the map.
                                appendix.GetMap(cell.Title)
                                        .AddCell(cell.Normalize());
                            }
                        } while (reader.Read());
                    }
                    // Normalize runs only after the whole document has been read, so every group
                    // is complete before splitting and filtering.
                    return appendix.Normalize(info);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!disposing)
                return;
           // Nothing to do.
        }
    }
}
