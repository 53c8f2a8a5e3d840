/*
 * Loads chart catalogue products from a SQLite database into a table keyed by category code, turns
 * each cell's polygons into styled map features, and builds the ThinkGeo overlays that show them
 * on a WPF map. LoadData must run first so the cell table and port list are filled. CreateOverlay
 * must then run before the Create...Feature methods, because they look up overlays by name and
 * because it sets the projection and wrapping extent that every layer uses. The AVCS and ARCS
 * overlays are restored from and written to binary data through FileManager, and CheckBinaryDate
 * empties a binary data folder whenever the database file's creation or write time differs from
 * the stamp saved by the last load. The basket, inventory and paper product management overlays
 * are filled later by AddStorageFeatureLayer, which looks up chart features already built and adds
 * them with an edition colour flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using System.IO;
using System.Linq;
using ThinkGeo.MapSuite.Core;
using ThinkGeo.MapSuite.WpfDesktopEdition;
using Catalogue.CustomControll;
using Catalog.Map.Model;
using Catalogue.Repository;
using Catalogue.Manager;
using Catalogue.Util;
using System.Windows.Controls;
using System.Text;

namespace Catalogue.ThinkGeoMap
{
    /// <summary>
    /// Instances share one map control and one cell table. Every overlay, layer and feature created
    /// here is reached later only through its string key in the map's Overlays and Layers
    /// collections. The keys written by the Create...Overlay methods, the layer names set by
    /// InitMemoryFeatureLayer and the lookups in the feature and storage methods must therefore
    /// agree, or the lookups fail.
    /// </summary>
    public class MapManager
    {
        #region private member
        /// <summary>
        /// The map every overlay is added to. It is null after the parameterless constructor until
        /// BaseMap is set, and CreateOverlay, the feature builders, the storage methods and
        /// SetMapZoomLevel all dereference it.
        /// </summary>
        private WpfMap __baseMap;
        /// <summary>
        /// Maps a category code to its product data. Initial seeds each code with an empty
        /// MapObject, so GetMapObject finds an entry for every mapped chart type even when the
        /// database has no rows for it. LoadMapData replaces most entries and appends cells into
        /// the one under 601.
        /// </summary>
        private Dictionary<string, MapObject> __mapData = new Dictionary<string, MapObject>();
        /// <summary>
        /// Filled by LoadPortData and read by CreatePortFeature, which builds one point feature per
        /// entry.
        /// </summary>
        private List<Port_Info> __portList = new List<Port_Info>();
        /// <summary>
        /// Set in CreateOverlay and assigned to every overlay and layer built after it, so it is
        /// null for any layer built before CreateOverlay runs.
        /// </summary>
        private RectangleShape __wrappingExtent;
        private Size __tileSize = new Size(1025, 2048);
        /// <summary>
        /// Converts WGS84 longitude and latitude into Google Maps projection coordinates.
        /// CreateOverlay opens it before any layer uses it. The base map layers get it in
        /// CreateBaseMap, and every layer of the other overlays gets it in CreateOverlay's final
        /// loop, so feature shapes can be stored in degrees.
        /// </summary>
        public Proj4Projection __proj4Projection;
        #endregion

        #region public property
        public WpfMap BaseMap
        {
            get { return __baseMap; }
            set { __baseMap = value; }
        }

        /// <summary>
        /// Setting this replaces the list that CreatePortFeature reads; LoadPortData also replaces
        /// it with a fresh list from the port file.
        /// </summary>
        public List<Port_Info> PortList
        {
            get { return __portList; }
            set { __portList = value; }
        }
        #endregion

        #region public method
        #region constructor
        /// <summary>
        /// Leaves the map unset, so BaseMap must be assigned before any method that builds or reads
        /// overlays is called.
        /// </summary>
        public MapManager()
        {
            Initial();
        }

        /// <summary>
        /// The field keeps the map object the argument referred to at the time of the call;
        /// reassigning the caller's variable afterwards does not change the field.
        /// </summary>
        public MapManager(ref WpfMap baseMap)
        {
            __baseMap = baseMap;
            Initial();
        }
        #endregion

        /// <summary>
        /// Seeds 19 category codes: exactly the codes Match_CatalogtCode returns for the names it
        /// knows. Dictionary.Add throws on a key that already exists, so this may run only once per
        /// instance, which is why only the constructors call it.
        /// </summary>
        private void Initial()
        {
            __mapData.Add("101", new MapObject());
            __mapData.Add("102", new MapObject());
            __mapData.Add("103", new MapObject());
            __mapData.Add("104", new MapObject());
            __mapData.Add("105", new MapObject());
            __mapData.Add("107", new MapObject());
            __mapData.Add("106", new MapObject());
            __mapData.Add("108", new MapObject());
            __mapData.Add("201", new MapObject());
            __mapData.Add("126", new MapObject());
            __mapData.Add("301", new MapObject());
            __mapData.Add("401", new MapObject());
            __mapData.Add("501", new MapObject());
            __mapData.Add("124", new MapObject());
            __mapData.Add("121", new MapObject());
            __mapData.Add("122", new MapObject());
            __mapData.Add("123", new MapObject());
            __mapData.Add("601", new MapObject());
            __mapData.Add("999", new MapObject());
        }

        /// <summary>
        /// Translates a chart type name into its category code first; for example "ARCS" becomes
        /// "102" and "OTHER PRODUCT" becomes "601". A string that is not a known name passes
        /// through unchanged, so a raw code such as "201" also works. A key missing from the table
        /// throws KeyNotFoundException.
        /// </summary>
        public MapObject GetMapObject(string chartType)
        {
            return __mapData[Match_CatalogtCode(chartType)];
        }

        /// <summary>
        /// The order matters. CheckBinaryDate compares the stamp written by the previous load
        /// before LoadMapData overwrites it through SaveBinaryDate. Ports load last because they
        /// come from a separate file rather than the database.
        /// </summary>
        public void LoadData()
        {
            CheckBinaryDate();
            LoadMapData();
            LoadPortData();
        }

        /// <summary>
        /// Builds a stamp from the database file's creation time followed by its last write time,
        /// each formatted as 14 digits, giving a 28 character string. When the stamp file is
        /// missing, or its text differs from the current stamp in any character, the binary data
        /// folder is emptied. If the stamps match, nothing is deleted.
        /// </summary>
        private void CheckBinaryDate()
        {
            if (File.Exists(Global.PATH_BINARY + "\\DBDate.dat"))
            {
                string strDateReaded = File.ReadAllText(Global.PATH_BINARY + "\\DBDate.dat");
                FileInfo fileInfo = new FileInfo(Global.PATH_PARENT + "\\client_storage.db");
                string str1 = fileInfo.CreationTime.ToString("yyyyMMddHHmmss");
                string str2 = fileInfo.LastWriteTime.ToString("yyyyMMddHHmmss");
                string str = str1 + str2;
                // An exact string comparison, so copying or replacing the database file counts as
                // a change as well, because either changes its creation time.
                if (!strDateReaded.Equals(str))
                {
                    DeleteBinayData();
                    return;
                }
            }
            else
            {
                DeleteBinayData();
            }
        }

        /// <summary>
        /// Deletes each file directly inside the BinaryData folder under PATH_DATA; subfolders and
        /// their contents are left alone. A missing folder counts as success. The first exception
        /// stops the loop and returns false, and files deleted before it stay deleted. The callers
        /// shown here do not read the result.
        /// </summary>
        private bool DeleteBinayData()
        {
            try
            {
                var cellDataPath = Global.PATH_DATA + "\\AppData\\BinaryData";
                if (Directory.Exists(cellDataPath))
                {
                    foreach (string fielname in Directory.GetFiles(cellDataPath))
                    {
                        File.Delete(fielname);
                    }
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the same 28 character stamp that CheckBinaryDate compares. The folder is created
        /// first because File.WriteAllText does not create missing folders. LoadMapData calls this
        /// only after all products are stored, so the stamp describes the database the table was
        /// filled from.
        /// </summary>
        private bool SaveBinaryDate()
        {
            if (!Directory.Exists(Global.PATH_BINARY))
                Directory.CreateDirectory(Global.PATH_BINARY);

            FileInfo fileInfo = new FileInfo(Global.PATH_PARENT + "\\client_storage.db");
            string str1 = fileInfo.CreationTime.ToString("yyyyMMddHHmmss");
            string str2 = fileInfo.LastWriteTime.ToString("yyyyMMddHHmmss");
            string str = str1 + str2;
            File.WriteAllText(Global.PATH_BINARY + "\\DBDate.dat", str);
            return false;
        }

        /// <summary>
        /// Reads every product through MapSelector and files it under its category code, visiting
        /// products in descending category code order. Entries are set with the indexer, so a code
        /// the database returns that Initial did not seed is added rather than throwing. If two
        /// products share a code, the one visited last is kept.
        /// </summary>
        public void LoadMapData()
        {
            using (IDbConnection connection = new SQLiteConnection(Global.CONN_DB))
            {
                using (MapSelector selector = MapSelector.New(connection))
                {
                    var products = selector.SelectAll().OrderByDescending(o => o.Metadata.CategoryCode);

                    foreach (MapObject map in products)
                    {
                        // Every category whose code starts with 60, such as 601 or 602, and the
                        // category 125 are merged into the single 601 entry, which
                        // LoadOtherProduct reads. The cells are appended to the object already
                        // held there, so this entry also keeps any cells it held before the call.
                        if (map.Metadata.CategoryCode.StartsWith("60") || map.Metadata.CategoryCode.Equals("125"))
                        {
                            foreach (var cell in map.Cells)
                            {
                                __mapData["601"].AddCell(cell);
                            }
                        }
                        else if (map.Metadata.CategoryCode.Equals("101"))
                        {
                            // For category 101, each cell is joined to the sales units whose Id
                            // equals the cell's UnitId, as a left outer join built from GroupJoin,
                            // SelectMany and DefaultIfEmpty. A cell with no matching unit yields
                            // one new MapCell that keeps its own Title. A cell matching two units
                            // yields two MapCells, each titled from one of the units. For example,
                            // a cell A with UnitId U1 and a cell B with UnitId U9, joined to a
                            // single unit U1 titled T, give A titled T and B with its own title.
                            var mapCells = map.Cells.OrderBy(e => e.Scale);
                            var mapUnits = map.UnitOfSales.OrderBy(e => e.Id);
                            var v = mapCells.GroupJoin(mapUnits,
                                                               c => c.UnitId,
                                                               u => u.Id,
                                                               (x, y) => new { cells = x, units = y })
                                                               .SelectMany(x => x.units.DefaultIfEmpty(),
                                                                           (x, y) => new MapCell
                                                                           {
                                                                               CancelStatus = x.cells.CancelStatus,
                                                                               Data = x.cells.Data,
                                                                               UnitId = x.cells.UnitId,
                                                                               CatalogueNumber = x.cells.CatalogueNumber,
                                                                               Edition = x.cells.Edition,
                                                                               Hash = x.cells.Hash,
                                                                               Name = x.cells.Name,
                                                                               Scale = x.cells.Scale,
                                                                               State = x.cells.State,
                                                                               Usage = x.cells.Usage,
                                                                               Title = y != null ? y.Title : x.cells.Title
                                                                           }
                                                                           );

                            // The joined list replaces the product's cells before the product is
                            // stored, so GetMapObject("AVCS") returns the unit titles. The list
                            // keeps the cells' Scale order, then unit Id order within a cell,
                            // because GroupJoin preserves the order of both inputs.
                            map.Cells = new MapCellCollection(v.ToList());

                            __mapData[map.Metadata.CategoryCode] = map;
                        }
                        else
                        {
                            __mapData[map.Metadata.CategoryCode] = map;
                        }
                    }

                    // Runs inside the selector's using block after the loop. An exception while
                    // reading skips it, leaving the previous stamp file as it was.
                    SaveBinaryDate();
                }
            }
        }

        /// <summary>
        /// Fills the caller's collection with one StorageItem row per 601 product, then one per
        /// E_NP product. FilterOtherProduct skips a cell whose Name is already a ProductNo in the
        /// collection, including rows added earlier in this same loop, so two cells with the same
        /// Name produce only the first row. Each row's three flags come from checking the basket,
        /// inventory and paper management files for the row's builder string.
        /// </summary>
        public void LoadOtherProduct(ref ObservableCollection<StorageItem> items)
        {
            StorageItem item = new StorageItem();

            foreach (var mapCell in GetMapObject("OTHER PRODUCT").Cells)
            {
                if (!FilterOtherProduct(mapCell, items))
                {
                    // Each row is a new StorageItem; the builder string is rebuilt from that same
                    // item for each of the three file checks.
                    item = new StorageItem("OTHER PRODUCT", mapCell);
                    item.InBasket = FileHandlerClass.CheckPreAddItem(Global.PATH_BASKET, item.ToItemBuilder().ToString());
                    item.InInventory = FileHandlerClass.CheckPreAddItem(Global.PATH_INVENTORY, item.ToItemBuilder().ToString());
                    item.InPaperProductManagerment = FileHandlerClass.CheckPreAddItem(Global.PATH_PAPERMANGEMENT, item.ToItemBuilder().ToString());
                    items.Add(item);
                }
            }

            // E_NP rows go through the overload, which does not call FilterOtherProduct, so they
            // are added even when a row with the same ProductNo already exists.
            LoadOtherProduct(ref items, "E_NP".ToString());
        }

        /// <summary>
        /// Adds one row per cell of the given chart type, with no filtering. The chart type string
        /// becomes the row's product type and is also resolved to a category code by GetMapObject.
        /// </summary>
        private void LoadOtherProduct(ref ObservableCollection<StorageItem> items, string chartType)
        {
            StorageItem item = new StorageItem();

            foreach (var mapCell in GetMapObject(chartType.ToString()).Cells)
            {
                item = new StorageItem(chartType.ToString(), mapCell);
                item.InBasket = FileHandlerClass.CheckPreAddItem(Global.PATH_BASKET, item.ToItemBuilder().ToString());
                item.InInventory = FileHandlerClass.CheckPreAddItem(Global.PATH_INVENTORY, item.ToItemBuilder().ToString());
                item.InPaperProductManagerment = FileHandlerClass.CheckPreAddItem(Global.PATH_PAPERMANGEMENT, item.ToItemBuilder().ToString());

                items.Add(item);
            }
        }

        /// <summary>
        /// Replaces the port list. CreatePortFeature reads the list when it runs, so ports loaded
        /// afterwards appear only if it is called again.
        /// </summary>
        public void LoadPortData()
        {
            __portList = FileHandlerClass.GetPortList(Global.PATH_PORT);
        }

        /// <summary>
        /// Sets up the projection and wrapping extent, then builds every overlay in a fixed order
        /// and adds each one to the map under its ChartOverlay name. The overlays start empty;
        /// CreateDigitalFeature, CreatePaperFeature and CreatePortFeature fill them afterwards. The
        /// map unit is meters because the projection's output is Google Maps coordinates.
        /// </summary>
        public void CreateOverlay()
        {
            __baseMap.MapUnit = GeographyUnit.Meter;

            // The projection is opened here, before any layer is given it, because the layers use
            // it to convert their degree coordinates when they draw.
            __proj4Projection = new Proj4Projection();
            __proj4Projection.InternalProjectionParametersString = Proj4Projection.GetWgs84ParametersString();
            __proj4Projection.ExternalProjectionParametersString = Proj4Projection.GetGoogleMapParametersString();
            __proj4Projection.Open();

            if (__proj4Projection != null)
            {
                // The extent, in meters, against which every overlay and layer built afterwards
                // wraps horizontally in AutoWrap mode.
                __wrappingExtent = new RectangleShape(-20037508.2314698, 20037508.2314698, 20037508.2314698, -20037508.2314698); //meter Maximum
            }
            else
            {
                __wrappingExtent = new RectangleShape(-180, 90, 180, -90);
            }

            // Each Create...Overlay call reads __wrappingExtent and __proj4Projection, so they
            // must come after the assignments above. The highlight overlay is created last.
            CreateBaseMap();
            CreatePortOverlay();
            CreateDigitalKENCOverlay();
            CreateDigitalAVCSOverlay();
            CreateDigitalARCSOverlay();
            CreateDigitalE_NPOverlay();
            CreateDigitalADP_TTOverlay();
            CreateDigitalADP_LIGHTSOverlay();
            CreateDigitalADRS1345Overlay();
            CreateDigitalADRS2Overlay();
            CreateDigitalADRS6Overlay();
            CreatePaperKoreaOverlay();
            CreatePaperAdmiraltyOverlay();
            CreatePaperJapanOverlay();
            CreatePaperAustraliaOverlay();
            CreatePaperUSOverlay();
            CreatePaperASDOverlay();
            CreatePaperATTOverlay();
            CreatePaperALLOverlay();
            CreatePaperARDSOverlay();
            CreateInventoryOverlay();
            CreateBasketOverlay();
            CreatePaperProductManagementOverlay();
            CreateHighlightOverlay();

            // Casts every overlay in the map to LayerOverlay and switches it to high speed
            // drawing. Except for the base map, whose layers already got the projection in
            // CreateBaseMap, every layer is cast to FeatureLayer and given the projection. All
            // layers built in this class are InMemoryFeatureLayer, so the cast holds for them.
            foreach (LayerOverlay overlay in __baseMap.Overlays)
            {
                overlay.DrawingQuality = DrawingQuality.HighSpeed;

                // "BASEMAP_OVERLAY" is the text of ChartOverlay.BASEMAP_OVERLAY, because an enum
                // value's ToString returns its member name.
                if (!overlay.Name.Equals("BASEMAP_OVERLAY"))
                {
                    foreach (Layer layer in overlay.Layers)
                    {
                        ((FeatureLayer)layer).FeatureSource.Projection = __proj4Projection;
                    }
                }
            }
        }

        /// <summary>
        /// Fills the electronic chart overlays and then derives KENC from AVCS. AVCS and ARCS may
        /// be restored from binary data; the six overview-only types are built from cells on every
        /// call. This must run after LoadData, which fills the cells, and after CreateOverlay,
        /// which adds the overlays looked up here.
        /// </summary>
        public void CreateDigitalFeature()
        {
            CreateFeatureAVCS(ChartType.AVCS.ToString());
            CreateFeature(ChartType.ARCS.ToString());
            CreateFeatureOnlyOverView(ChartType.E_NP.ToString());
            CreateFeatureOnlyOverView(ChartType.ADP_TT.ToString());
            CreateFeatureOnlyOverView(ChartType.ADP_LIGHTS.ToString());
            CreateFeatureOnlyOverView(ChartType.ADRS1345.ToString());
            CreateFeatureOnlyOverView(ChartType.ADRS2.ToString());
            CreateFeatureOnlyOverView(ChartType.ADRS6.ToString());

            // The AVCS and KENC overlays are built by identical InitMemoryFeatureLayer calls, so
            // they hold the same six layer keys. InitMemoryFeatureLayer also sets each layer's
            // Name equal to its key, which the loop below relies on when it uses an AVCS layer's
            // Name as a KENC key.
            var AVCS = (__baseMap.Overlays["AVCS_OVERLAY"] as LayerOverlay).Layers;
            var KENC = (__baseMap.Overlays["KENC_OVERLAY"] as LayerOverlay).Layers;

            foreach (Layer layer in AVCS)
            {
                var layerKey = layer.Name;
                // Only AVCS features whose CATALOG_NO begins with "KR" are copied into KENC.
                var avcsFeatures = (AVCS[layerKey] as InMemoryFeatureLayer).InternalFeatures.Where(w => w.ColumnValues["CATALOG_NO"].StartsWith("KR"));
                foreach (var feature in avcsFeatures)
                {
                    // A deep clone, so changing the copy's tag and columns leaves the AVCS feature
                    // unchanged. String.Replace rewrites every "AVCS" in the tab-separated tag,
                    // not only the chart type field. CHART_TYPE is set separately.
                    var kencFeature = feature.CloneDeep();
                    kencFeature.Tag = kencFeature.Tag.ToString().Replace("AVCS", "KENC");
                    kencFeature.ColumnValues["CHART_TYPE"] = ChartType.KENC.ToString();
                    // The key is CATALOG_NO and SCALE joined by an underscore. For AVCS features
                    // SCALE holds the Usage value, so a catalogue number KR10 with usage 3 becomes
                    // "KR10_3", the same key form CreateFeatureAVCS uses.
                    string featureKey = kencFeature.ColumnValues["CATALOG_NO"] + "_" + kencFeature.ColumnValues["SCALE"];
                    (KENC[layerKey] as InMemoryFeatureLayer).InternalFeatures.Add(featureKey, kencFeature);
                }
            }
        }

        /// <summary>
        /// Builds every paper chart overlay from its cells. Among the chart types passed to
        /// CreateFeature, only ARCS uses binary data, so all of these run the full cell loop on
        /// each call.
        /// </summary>
        public void CreatePaperFeature()
        {
            CreateFeature(ChartType.KOREA.ToString());
            CreateFeature(ChartType.ADMIRALTY.ToString());
            CreateFeature(ChartType.JAPAN.ToString());
            CreateFeature(ChartType.AUSTRALIA.ToString());
            CreateFeature(ChartType.US.ToString());
            CreateFeature(ChartType.ASD.ToString());
            CreateFeature(ChartType.ATT.ToString());
            CreateFeature(ChartType.ALL.ToString());
            CreateFeature(ChartType.ALRS.ToString());
        }

        public void CreatePortFeature()
        {
            // The port overlay holds exactly one layer, added under "PORT" by CreatePortOverlay,
            // so index 0 is that layer.
            var portLayer = (__baseMap.Overlays["PORT_OVERLAY"] as LayerOverlay).Layers[0] as InMemoryFeatureLayer;

            foreach (var port in __portList)
            {

                // Coordinates are stored as text and parsed with double.Parse under the current
                // culture, with longitude first as the point's x. A value that fails to parse
                // throws and ends the loop, leaving the ports before it added. The point stays in
                // degrees because the layer's projection converts it when drawing.
                var portFeature = new Feature(new PointShape(double.Parse(port.Longitude), double.Parse(port.Latitude)));
                portFeature.ColumnValues.Add("PORT_NAME", port.PortName);

                portLayer.InternalFeatures.Add(portFeature);
            }
        }

        /// <summary>
        /// Replaces the map's track overlay with CustomTrackInteractiveOverlay, then gives the edit
        /// layer and the track shape layer matching label and point styles at zoom level 1. Labels
        /// read the POINT_NO column of each shape.
        /// </summary>
        public void CreateRouteOverlay()
        {
            __baseMap.TrackOverlay = new CustomTrackInteractiveOverlay(ref __baseMap);

            //Style for EditOverlay
            __baseMap.EditOverlay.EditShapesLayer.ZoomLevelSet.ZoomLevel01.DefaultTextStyle = TextStyles.CreateMaskTextStyle("POINT_NO", new GeoFont("Arial", 14), new GeoSolidBrush(GeoColor.StandardColors.Black), new AreaStyle(new GeoPen(GeoColor.StandardColors.Black, 1), new GeoSolidBrush(GeoColor.StandardColors.Orange)), 0, 0);
            __baseMap.EditOverlay.EditShapesLayer.ZoomLevelSet.ZoomLevel01.DefaultTextStyle.YOffsetInPixel = -12;
            __baseMap.EditOverlay.EditShapesLayer.ZoomLevelSet.ZoomLevel01.DefaultTextStyle.PointPlacement = PointPlacement.UpperCenter;
            __baseMap.EditOverlay.EditShapesLayer.ZoomLevelSet.ZoomLevel01.DefaultPointStyle = PointStyles.CreateSimpleCircleStyle(GeoColor.StandardColors.Gray, 8, GeoColor.StandardColors.White, 2);
            __baseMap.EditOverlay.EditShapesLayer.ZoomLevelSet.ZoomLevel01.DefaultTextStyle.LabelAllLineParts = true;
            __baseMap.EditOverlay.EditShapesLayer.ZoomLevelSet.ZoomLevel01.DefaultLineStyle = new LineStyle(new GeoPen(GeoColor.FromArgb(190, 218, 70, 45)));
            // The constructor's pen becomes the outer pen. A white inner pen 2 pixels wide over an
            // outer pen 3 pixels wide leaves a thin edge of the outer colour along each side of
            // the line.
            __baseMap.EditOverlay.EditShapesLayer.ZoomLevelSet.ZoomLevel01.DefaultLineStyle.InnerPen.Color = GeoColor.FromArgb(255, 255, 255, 255);
            __baseMap.EditOverlay.EditShapesLayer.ZoomLevelSet.ZoomLevel01.DefaultLineStyle.InnerPen.Width = 2;
            __baseMap.EditOverlay.EditShapesLayer.ZoomLevelSet.ZoomLevel01.DefaultLineStyle.OuterPen.Width = 3;

            // All five edit capabilities are turned off, so shapes in the edit overlay cannot be
            // resized, rotated, dragged, given new vertices or reshaped with the mouse.
            __baseMap.EditOverlay.CanResize = false;
            __baseMap.EditOverlay.CanRotate = false;
            __baseMap.EditOverlay.CanDrag = false;
            __baseMap.EditOverlay.CanAddVertex = false;
            __baseMap.EditOverlay.CanReshape = false;

            //Style for TrackOverlay
            __baseMap.TrackOverlay.TrackShapeLayer.ZoomLevelSet.ZoomLevel01.DefaultTextStyle = TextStyles.CreateMaskTextStyle("POINT_NO", new GeoFont("Arial", 14), new GeoSolidBrush(GeoColor.StandardColors.Black), new AreaStyle(new GeoPen(GeoColor.StandardColors.Black, 1), new GeoSolidBrush(GeoColor.StandardColors.Orange)), 0, 0);
            // Uses the same label offset and placement as the edit layer, so a point looks the
            // same in both overlays.
            __baseMap.TrackOverlay.TrackShapeLayer.ZoomLevelSet.ZoomLevel01.DefaultTextStyle.YOffsetInPixel = -12;
            __baseMap.TrackOverlay.TrackShapeLayer.ZoomLevelSet.ZoomLevel01.DefaultTextStyle.PointPlacement = PointPlacement.UpperCenter;
            __baseMap.TrackOverlay.TrackShapeLayer.ZoomLevelSet.ZoomLevel01.DefaultPointStyle = PointStyles.CreateSimpleCircleStyle(GeoColor.StandardColors.Gray, 8, GeoColor.StandardColors.White, 2);
            var geoPen = new GeoPen(GeoColor.FromArgb(255, 0, 0, 0)) { DashStyle = LineDashStyle.Solid };
            __baseMap.TrackOverlay.TrackShapeLayer.ZoomLevelSet.ZoomLevel01.DefaultLineStyle = new LineStyle(geoPen);
            __baseMap.TrackOverlay.TrackShapeLayer.ZoomLevelSet.ZoomLevel01.DefaultLineStyle.OuterPen.Width = 3;
            __baseMap.TrackOverlay.TrackShapeLayer.ZoomLevelSet.ZoomLevel01.DefaultAreaStyle.OutlinePen.Width = 2;
            // A fill alpha of 20 out of 255 makes tracked areas an almost transparent blue.
            __baseMap.TrackOverlay.TrackShapeLayer.ZoomLevelSet.ZoomLevel01.DefaultAreaStyle.FillSolidBrush.Color = GeoColor.FromArgb(20, 0, 0, 255);
            __baseMap.TrackOverlay.TrackShapeLayer.DrawingQuality = DrawingQuality.HighSpeed;
        }
        #endregion

        /// <summary>
        /// Builds the base map from three shapefiles under PATH_BASE_MAP: a filled land layer with
        /// outlines, a layer of country name labels and a layer of capital cities. All three get
        /// the projection, AutoWrap and the wrapping extent directly here, because CreateOverlay's
        /// final loop skips this overlay. The overlay draws in multiple tiles backed by a file
        /// cache.
        /// </summary>
        private void CreateBaseMap()
        {
            var baseMapOverlay = new LayerOverlay();
            baseMapOverlay.Name = ChartOverlay.BASEMAP_OVERLAY.ToString();
            baseMapOverlay.DrawingQuality = DrawingQuality.HighSpeed;

            baseMapOverlay.TileType = TileType.MultipleTile;
            var gcolor_country = new GeoColor(255, 255, 217, 102);
            var gcolor_boundary = new GeoColor(136, 152, 139);

            // BuildIndexFile runs before the ShapeFileFeatureLayer for the same file is created,
            // for both the land and the capitals shapefile.
            ShapeFileFeatureLayer.BuildIndexFile(Global.PATH_BASE_MAP + @"\ne_10m_admin_0_scale_rank_minor_islands.shp");
            var ShapeFileLayerWorld = new ShapeFileFeatureLayer(Global.PATH_BASE_MAP + @"\ne_10m_admin_0_scale_rank_minor_islands.shp") { };
            // The land fill and boundary style applies from zoom level 1 through level 20.
            ShapeFileLayerWorld.ZoomLevelSet.ZoomLevel01.DefaultAreaStyle = AreaStyles.CreateSimpleAreaStyle(gcolor_country, gcolor_boundary, 1);
            ShapeFileLayerWorld.ZoomLevelSet.ZoomLevel01.ApplyUntilZoomLevel = ApplyUntilZoomLevel.Level20;

            ShapeFileFeatureLayer ShapeFileLayerCountry02 = new ShapeFileFeatureLayer(Global.PATH_BASE_MAP + @"\Countries02.shp") { };
            // The country layer gets only a text style, so it draws names from the CNTRY_NAME
            // column and no shapes.
            ShapeFileLayerCountry02.ZoomLevelSet.ZoomLevel01.DefaultTextStyle = TextStyles.CreateSimpleTextStyle("CNTRY_NAME", "Arial", 10, DrawingFontStyles.Bold, GeoColor.StandardColors.Black, 3, 3);
            ShapeFileLayerCountry02.ZoomLevelSet.ZoomLevel01.ApplyUntilZoomLevel = ApplyUntilZoomLevel.Level20;

            ShapeFileFeatureLayer.BuildIndexFile(Global.PATH_BASE_MAP + @"\WorldCapitals.shp");
            ShapeFileFeatureLayer ShapeFileLayerCapital = new ShapeFileFeatureLayer(Global.PATH_BASE_MAP + @"\WorldCapitals.shp");
            // Capitals are styled only from zoom level 8 through 20; levels 1 to 7 have no style
            // for this layer.
            ShapeFileLayerCapital.ZoomLevelSet.ZoomLevel08.DefaultPointStyle = PointStyles.CreateSimpleCircleStyle(GeoColor.StandardColors.Blue, 6, GeoColor.StandardColors.Black, 1);
            ShapeFileLayerCapital.ZoomLevelSet.ZoomLevel08.DefaultTextStyle = TextStyles.CreateSimpleTextStyle("CITY_NAME", "Arial", 8, DrawingFontStyles.Italic, GeoColor.StandardColors.Black, 3, 3);
            ShapeFileLayerCapital.ZoomLevelSet.ZoomLevel08.ApplyUntilZoomLevel = ApplyUntilZoomLevel.Level20;

            ShapeFileLayerWorld.DrawingQuality = DrawingQuality.HighSpeed;
            ShapeFileLayerCountry02.DrawingQuality = DrawingQuality.HighSpeed;
            ShapeFileLayerCapital.DrawingQuality = DrawingQuality.HighSpeed;

            ShapeFileLayerWorld.FeatureSource.Projection = __proj4Projection;
            ShapeFileLayerCountry02.FeatureSource.Projection = __proj4Projection;
            ShapeFileLayerCapital.FeatureSource.Projection = __proj4Projection;

            ShapeFileLayerWorld.WrappingMode = WrappingMode.AutoWrap;
            ShapeFileLayerCountry02.WrappingMode = WrappingMode.AutoWrap;
            ShapeFileLayerCapital.WrappingMode = WrappingMode.AutoWrap;

            ShapeFileLayerWorld.WrappingExtent = __wrappingExtent;
            ShapeFileLayerCountry02.WrappingExtent = __wrappingExtent;
            ShapeFileLayerCapital.WrappingExtent = __wrappingExtent;

            baseMapOverlay.WrappingMode = WrappingMode.AutoWrap;
            // Layers draw in the order they are added, so the land fill added first is drawn under
            // the country labels and capitals.
            baseMapOverlay.Layers.Add(ShapeFileLayerWorld);
            baseMapOverlay.Layers.Add(ShapeFileLayerCountry02);
            baseMapOverlay.Layers.Add(ShapeFileLayerCapital);
            baseMapOverlay.WrappingExtent = __wrappingExtent;
            baseMapOverlay.WrappingExtent = __wrappingExtent;
            // The relative folder ".\Cache" resolves against the process working directory, and
            // this overlay's tiles are kept under the id "baseMapOverlay".
            baseMapOverlay.TileCache = new FileBitmapTileCache(@".\Cache", "baseMapOverlay");
            __baseMap.Overlays.Add(ChartOverlay.BASEMAP_OVERLAY.ToString(), baseMapOverlay);
        }

        /// <summary>
        /// A single tile overlay, so the whole view's ports are drawn as one image rather than as
        /// tiles. Ports have no style below zoom level 7. From level 7 to 9 they draw as 6 pixel
        /// circles with their names placed above them; from level 10 to 20 they draw as 8 pixel
        /// circles.
        /// </summary>
        private void CreatePortOverlay()
        {
            var portOverlay = new LayerOverlay();
            portOverlay.DrawingQuality = DrawingQuality.HighSpeed;
            portOverlay.Name = ChartOverlay.PORT_OVERLAY.ToString();
            portOverlay.TileType = TileType.SingleTile;
            portOverlay.WrappingMode = WrappingMode.AutoWrap;

            InMemoryFeatureLayer portLayer = new InMemoryFeatureLayer();
            portLayer.ZoomLevelSet.ZoomLevel07.DefaultPointStyle = PointStyles.CreateSimpleCircleStyle(GeoColor.StandardColors.Transparent, 6, GeoColor.StandardColors.Black, 1);
            portLayer.ZoomLevelSet.ZoomLevel07.DefaultTextStyle = TextStyles.CreateSimpleTextStyle("PORT_NAME", "Arial", 8, DrawingFontStyles.Regular, GeoColor.StandardColors.Black, 0, -5);
            portLayer.ZoomLevelSet.ZoomLevel07.DefaultTextStyle.PointPlacement = PointPlacement.UpperCenter;
            portLayer.ZoomLevelSet.ZoomLevel07.DefaultTextStyle.OverlappingRule = LabelOverlappingRule.NoOverlapping;
            portLayer.ZoomLevelSet.ZoomLevel07.ApplyUntilZoomLevel = ApplyUntilZoomLevel.Level09;

            portLayer.ZoomLevelSet.ZoomLevel10.DefaultPointStyle = PointStyles.CreateSimpleCircleStyle(GeoColor.StandardColors.Transparent, 8, GeoColor.StandardColors.Black, 1);
            portLayer.ZoomLevelSet.ZoomLevel10.DefaultTextStyle = TextStyles.CreateSimpleTextStyle("PORT_NAME", "Arial", 8, DrawingFontStyles.Regular, GeoColor.StandardColors.Black, 0, -5);
            portLayer.ZoomLevelSet.ZoomLevel10.DefaultTextStyle.PointPlacement = PointPlacement.UpperCenter;
            portLayer.ZoomLevelSet.ZoomLevel10.DefaultTextStyle.OverlappingRule = LabelOverlappingRule.NoOverlapping;
            portLayer.ZoomLevelSet.ZoomLevel10.DefaultTextStyle.OverlappingRule = LabelOverlappingRule.AllowOverlapping;
            portLayer.ZoomLevelSet.ZoomLevel10.ApplyUntilZoomLevel = ApplyUntilZoomLevel.Level20;

            portLayer.WrappingMode = WrappingMode.AutoWrap;
            portLayer.WrappingExtent = __wrappingExtent;
            // Added under the key "PORT", although CreatePortFeature reaches it by index.
            portOverlay.Layers.Add("PORT", portLayer);
            __baseMap.Overlays.Add(ChartOverlay.PORT_OVERLAY.ToString(), portOverlay);
        }

        /// <summary>
        /// Clears the stored basket items through FileHandlerClass before the empty basket overlay
        /// is built, so each overlay build starts with an empty basket file and an empty basket
        /// layer.
        /// </summary>
        private void CreateBasketOverlay()
        {
            FileHandlerClass.ClearAllItem(Global.PATH_BASKET);

            // The overlay is not disposed here, because the map keeps and uses the same instance.
            var basketOverlay = new LayerOverlay();
            {
                basketOverlay.DrawingQuality = DrawingQuality.HighSpeed;
                basketOverlay.Name = ChartOverlay.BASKET_OVERLAY.ToString();
                basketOverlay.TileType = TileType.MultipleTile;
                basketOverlay.WrappingMode = WrappingMode.AutoWrap;
                basketOverlay.IsVisible = true;

                // Only the outline colour and a 2 pixel width are set, applied from level 1
                // through 20.
                var basketLayer = new InMemoryFeatureLayer();
                basketLayer.ZoomLevelSet.ZoomLevel01.DefaultAreaStyle.OutlinePen.Color = GeoColor.FromArgb(255, 255, 0, 85);
                basketLayer.ZoomLevelSet.ZoomLevel01.DefaultAreaStyle.OutlinePen.Width = 2;
                basketLayer.ZoomLevelSet.ZoomLevel01.ApplyUntilZoomLevel = ApplyUntilZoomLevel.Level20;
                basketLayer.WrappingMode = WrappingMode.AutoWrap;
                basketLayer.WrappingExtent = __wrappingExtent;

                // AddStorageFeatureLayer finds this overlay as the storage type's name followed by
                // "_OVERLAY", and this layer by the storage type's name alone, so both keys must
                // equal that name.
                basketOverlay.Layers.Add("BASKET", basketLayer);

                __baseMap.Overlays.Add(ChartOverlay.BASKET_OVERLAY.ToString(), basketOverlay);
            }
        }

        /// <summary>
        /// Same layout as the basket overlay but with its own outline colour. Unlike the basket, no
        /// file is cleared before it is built.
        /// </summary>
        private void CreateInventoryOverlay()
        {
            var inventoryOverlay = new LayerOverlay();
            inventoryOverlay.Name = ChartOverlay.INVENTORY_OVERLAY.ToString();
            inventoryOverlay.DrawingQuality = DrawingQuality.HighSpeed;
            inventoryOverlay.TileType = TileType.MultipleTile;
            inventoryOverlay.WrappingMode = WrappingMode.AutoWrap;
            inventoryOverlay.IsVisible = true;

            var inventoryLayer = new InMemoryFeatureLayer();
            inventoryLayer.ZoomLevelSet.ZoomLevel01.DefaultAreaStyle.OutlinePen.Color = GeoColor.FromArgb(255, 255, 255, 0);
            inventoryLayer.ZoomLevelSet.ZoomLevel01.DefaultAreaStyle.OutlinePen.Width = 2;
            inventoryLayer.ZoomLevelSet.ZoomLevel01.ApplyUntilZoomLevel = ApplyUntilZoomLevel.Level20;
            inventoryLayer.WrappingMode = WrappingMode.AutoWrap;
            inventoryLayer.WrappingExtent = __wrappingExtent;
            inventoryLayer.InternalFeatures.Clear();
            inventoryOverlay.Layers.Add("INVENTORY", inventoryLayer);
            __baseMap.Overlays.Add(ChartOverlay.INVENTORY_OVERLAY.ToString(), inventoryOverlay);
        }

        /// <summary>
        /// Starts hidden and draws a 3 pixel white outline. The highlight file is cleared first, as
        /// the basket file is.
        /// </summary>
        private void CreateHighlightOverlay()
        {
            FileHandlerClass.ClearAllItem(Global.PATH_HIGHLIGHT);

            var inventoryOverlay = new LayerOverlay();
            inventoryOverlay.Name = ChartOverlay.HIGHLIGHT_OVERLAY.ToString();
            inventoryOverlay.DrawingQuality = DrawingQuality.HighSpeed;
            inventoryOverlay.TileType = TileType.MultipleTile;
            inventoryOverlay.WrappingMode = WrappingMode.AutoWrap;
            inventoryOverlay.IsVisible = false;

            InMemoryFeatureLayer highlightLayer = new InMemoryFeatureLayer();
            highlightLayer.ZoomLevelSet.ZoomLevel01.DefaultAreaStyle.OutlinePen.Color = GeoColor.FromArgb(255, 255, 255, 255);
            highlightLayer.ZoomLevelSet.ZoomLevel01.DefaultAreaStyle.OutlinePen.Width = 3;
            highlightLayer.ZoomLevelSet.ZoomLevel01.ApplyUntilZoomLevel = ApplyUntilZoomLevel.Level20;
            highlightLayer.WrappingMode = WrappingMode.AutoWrap;
            highlightLayer.WrappingExtent = __wrappingExtent;
            inventoryOverlay.Layers.Add("HIGHLIGHT", highlightLayer);
            __baseMap.Overlays.Add(ChartOverlay.HIGHLIGHT_OVERLAY.ToString(), inventoryOverlay);
        }

        /// <summary>
        /// Styles a storage layer by the COLOR column that AddStorageFeatureLayer sets. A value of
        /// "1" gives a transparent fill with a blue outline and a blue-haloed UNIT_ID label; "2"
        /// gives a diagonal hatch with a red-haloed label. A feature whose COLOR is neither value
        /// gets no fill or label from the value style. A plain line style is added to the same zoom
        /// level after the value style. Only level 1 is set here; the caller extends it to level
        /// 20.
        /// </summary>
        private void CreateCustomStyle(InMemoryFeatureLayer memoryFeatureLayer, GeoColor outerPenColor)
        {
            var avcsTransparentAreaStyle = AreaStyles.CreateSimpleAreaStyle(GeoColor.StandardColors.Transparent, GeoColor.FromArgb(200, 0, 95, 255));
            var avcsTextStyle = TextStyles.CreateSimpleTextStyle("UNIT_ID", "Arial", 9, DrawingFontStyles.Bold, GeoColor.StandardColors.White, GeoColor.FromArgb(255, 0, 0, 255), 1, 0, 0);
            avcsTextStyle.OverlappingRule = LabelOverlappingRule.NoOverlapping;
            var avcsDiagonalLeftHatchStyle = AreaStyles.CreateHatchStyle(GeoHatchStyle.DiagonalLeft, GeoColor.StandardColors.Transparent, GeoColor.FromArgb(20, 200, 20, 20), GeoColor.StandardColors.OrangeRed);
            var kencTextStyle = TextStyles.CreateSimpleTextStyle("UNIT_ID", "Arial", 9, DrawingFontStyles.Bold, GeoColor.StandardColors.White, GeoColor.StandardColors.Red, 1, 0, 0);
            kencTextStyle.OverlappingRule = LabelOverlappingRule.NoOverlapping;

            //ValueStyle.
            var valueStyle = new ValueStyle { ColumnName = "COLOR" };
            // Within each value item the area style comes before the text style, so the label is
            // drawn over the fill.
            valueStyle.ValueItems.Add(new ValueItem("1", new Collection<Style> { avcsTransparentAreaStyle, avcsTextStyle }));
            valueStyle.ValueItems.Add(new ValueItem("2", new Collection<Style> { avcsDiagonalLeftHatchStyle, kencTextStyle }));
            memoryFeatureLayer.ZoomLevelSet.ZoomLevel01.CustomStyles.Add(valueStyle);

            var outerLineStyle = new LineStyle(new GeoPen(GeoColor.FromArgb(200, 0, 95, 255), 2));
            memoryFeatureLayer.ZoomLevelSet.ZoomLevel01.CustomStyles.Add(outerLineStyle);
        }

        /// <summary>
        /// Starts hidden. It is the only overlay in this class given CreateCustomStyle, so it is
        /// the only one whose features change appearance with COLOR.
        /// </summary>
        private void CreatePaperProductManagementOverlay()
        {
            var storageOverlay = new LayerOverlay();
            storageOverlay.Name = ChartOverlay.PAPER_PRODUCT_MANAGEMENT_OVERLAY.ToString();
            storageOverlay.TileType = TileType.MultipleTile;
            storageOverlay.WrappingMode = WrappingMode.AutoWrap;
            storageOverlay.IsVisible = false;

            var storageLayer = new InMemoryFeatureLayer();
            CreateCustomStyle(storageLayer, GeoColor.FromArgb(200, 0, 95, 255));
            storageLayer.ZoomLevelSet.ZoomLevel01.ApplyUntilZoomLevel = ApplyUntilZoomLevel.Level20;
            storageLayer.WrappingMode = WrappingMode.AutoWrap;
            storageLayer.WrappingExtent = __wrappingExtent;
            storageLayer.InternalFeatures.Clear();
            storageOverlay.Layers.Add("PAPER_PRODUCT_MANAGEMENT", storageLayer);
            __baseMap.Overlays.Add(ChartOverlay.PAPER_PRODUCT_MANAGEMENT_OVERLAY.ToString(), storageOverlay);
        }

        /// <summary>
        /// Six layers, OVERVIEW through BERTHING. Each later band gets a more opaque fill (alpha 0,
        /// 30, 60, 90, 120 and 150), with the same outline and label halo colours. The layers stay
        /// empty until CreateDigitalFeature copies AVCS features into them.
        /// </summary>
        private void CreateDigitalKENCOverlay()
        {
            var kencOverlay = CreateChartOverlay(ChartOverlay.KENC_OVERLAY.ToString());

            // Overview
            InitMemoryFeatureLayer(kencOverlay, OverlayType.OVERVIEW.ToString(), GeoColor.FromArgb(0, 0, 90, 160), GeoColor.FromArgb(255, 0, 100, 255), GeoColor.FromArgb(255, 0, 0, 255), 9);
            // General
            InitMemoryFeatureLayer(kencOverlay, OverlayType.GENERAL.ToString(), GeoColor.FromArgb(30, 0, 90, 160), GeoColor.FromArgb(255, 0, 100, 255), GeoColor.FromArgb(255, 0, 0, 255), 9);
            // Coastal
            InitMemoryFeatureLayer(kencOverlay, OverlayType.COASTAL.ToString(), GeoColor.FromArgb(60, 0, 90, 160), GeoColor.FromArgb(255, 0, 100, 255), GeoColor.FromArgb(255, 0, 0, 255), 9);
            // Approach
            InitMemoryFeatureLayer(kencOverlay, OverlayType.APPROACH.ToString(), GeoColor.FromArgb(90, 0, 90, 160), GeoColor.FromArgb(255, 0, 100, 255), GeoColor.FromArgb(255, 0, 0, 255), 9);
            // Harbour
            InitMemoryFeatureLayer(kencOverlay, OverlayType.HARBOUR.ToString(), GeoColor.FromArgb(120, 0, 90, 160), GeoColor.FromArgb(255, 0, 100, 255), GeoColor.FromArgb(255, 0, 0, 255), 9);
            // Berthing
            InitMemoryFeatureLayer(kencOverlay, OverlayType.BERTHING.ToString(), GeoColor.FromArgb(150, 0, 90, 160), GeoColor.FromArgb(255, 0, 100, 255), GeoColor.FromArgb(255, 0, 0, 255), 9);

            this.__baseMap.Overlays.Add(ChartOverlay.KENC_OVERLAY.ToString(), kencOverlay);
        }

        /// <summary>
        /// Built with exactly the same six calls as KENC, which CreateDigitalFeature depends on
        /// when it pairs layers by name. CreateFeatureAVCS picks a layer by the key
        /// UIFindClass.FindLayerNameFormScale returns, or OVERVIEW when Usage is empty, so the keys
        /// here must match the names that call returns.
        /// </summary>
        private void CreateDigitalAVCSOverlay()
        {
            var avcsOverlay = CreateChartOverlay(ChartOverlay.AVCS_OVERLAY.ToString());

            // Overview
            InitMemoryFeatureLayer(avcsOverlay, OverlayType.OVERVIEW.ToString(), GeoColor.FromArgb(0, 0, 90, 160), GeoColor.FromArgb(255, 0, 100, 255), GeoColor.FromArgb(255, 0, 0, 255), 9);
            // General
            InitMemoryFeatureLayer(avcsOverlay, OverlayType.GENERAL.ToString(), GeoColor.FromArgb(30, 0, 90, 160), GeoColor.FromArgb(255, 0, 100, 255), GeoColor.FromArgb(255, 0, 0, 255), 9);
            // Coastal
            InitMemoryFeatureLayer(avcsOverlay, OverlayType.COASTAL.ToString(), GeoColor.FromArgb(60, 0, 90, 160), GeoColor.FromArgb(255, 0, 100, 255), GeoColor.FromArgb(255, 0, 0, 255), 9);
            // Approach
            InitMemoryFeatureLayer(avcsOverlay, OverlayType.APPROACH.ToString(), GeoColor.FromArgb(90, 0, 90, 160), GeoColor.FromArgb(255, 0, 100, 255), GeoColor.FromArgb(255, 0, 0, 255), 9);
            // Harbour
            InitMemoryFeatureLayer(avcsOverlay, OverlayType.HARBOUR.ToString(), GeoColor.FromArgb(120, 0, 90, 160), GeoColor.FromArgb(255, 0, 100, 255), GeoColor.FromArgb(255, 0, 0, 255), 9);
            // Berthing
            InitMemoryFeatureLayer(avcsOverlay, OverlayType.BERTHING.ToString(), GeoColor.FromArgb(150, 0, 90, 160), GeoColor.FromArgb(255, 0, 100, 255), GeoColor.FromArgb(255, 0, 0, 255), 9);

            this.__baseMap.Overlays.Add(ChartOverlay.AVCS_OVERLAY.ToString(), avcsOverlay);
        }

        /// <summary>
        /// Adds an OVERVIEW_OVER layer ahead of the six bands, which CreateFeature uses for cells
        /// with no scale. The outline and label halo share one colour, and labels are 10 point.
        /// </summary>
        private void CreateDigitalARCSOverlay()
        {
            var arcsOverlay = CreateChartOverlay(ChartOverlay.ARCS_OVERLAY.ToString());
            // Overview
            InitMemoryFeatureLayer(arcsOverlay, OverlayType.OVERVIEW_OVER.ToString(), GeoColor.FromArgb(0, 0, 90, 160), GeoColor.FromArgb(255, 125, 125, 0), GeoColor.FromArgb(255, 125, 125, 0), 10);
            // Overview
            InitMemoryFeatureLayer(arcsOverlay, OverlayType.OVERVIEW.ToString(), GeoColor.FromArgb(0, 0, 90, 160), GeoColor.FromArgb(255, 125, 125, 0), GeoColor.FromArgb(255, 125, 125, 0), 10);
            // General
            InitMemoryFeatureLayer(arcsOverlay, OverlayType.GENERAL.ToString(), GeoColor.FromArgb(30, 0, 90, 160), GeoColor.FromArgb(255, 125, 125, 0), GeoColor.FromArgb(255, 125, 125, 0), 10);
            // Coastal
            InitMemoryFeatureLayer(arcsOverlay, OverlayType.COASTAL.ToString(), GeoColor.FromArgb(60, 0, 90, 160), GeoColor.FromArgb(255, 125, 125, 0), GeoColor.FromArgb(255, 125, 125, 0), 10);
            // Approach
            InitMemoryFeatureLayer(arcsOverlay, OverlayType.APPROACH.ToString(), GeoColor.FromArgb(90, 0, 90, 160), GeoColor.FromArgb(255, 125, 125, 0), GeoColor.FromArgb(255, 125, 125, 0), 10);
            // Harbour
            InitMemoryFeatureLayer(arcsOverlay, OverlayType.HARBOUR.ToString(), GeoColor.FromArgb(120, 0, 90, 160), GeoColor.FromArgb(255, 125, 125, 0), GeoColor.FromArgb(255, 125, 125, 0), 10);
            // Berthing
            InitMemoryFeatureLayer(arcsOverlay, OverlayType.BERTHING.ToString(), GeoColor.FromArgb(150, 0, 90, 160), GeoColor.FromArgb(255, 125, 125, 0), GeoColor.FromArgb(255, 125, 125, 0), 10);

            this.__baseMap.Overlays.Add(ChartOverlay.ARCS_OVERLAY.ToString(), arcsOverlay);
        }

        /// <summary>
        /// The overview-only electronic types get just the OVERVIEW_OVER layer, the only layer
        /// CreateFeatureOnlyOverView writes into. E_NP labels are 12 point.
        /// </summary>
        private void CreateDigitalE_NPOverlay()
        {
            var e_npOverlay = CreateChartOverlay(ChartOverlay.E_NP_OVERLAY.ToString());

            // Overview
            InitMemoryFeatureLayer(e_npOverlay, OverlayType.OVERVIEW_OVER.ToString(), GeoColor.FromArgb(0, 0, 90, 160), GeoColor.FromArgb(255, 32, 125, 128), GeoColor.FromArgb(255, 32, 125, 128), 12);

            this.__baseMap.Overlays.Add(ChartOverlay.E_NP_OVERLAY.ToString(), e_npOverlay);
        }

        /// <summary>
        /// Same single-layer layout as E_NP, with 16 point labels and its own outline colour.
        /// </summary>
        private void CreateDigitalADP_TTOverlay()
        {
            var adp_ttOverlay = CreateChartOverlay(ChartOverlay.ADP_TT_OVERLAY.ToString());

            // Overview
            InitMemoryFeatureLayer(adp_ttOverlay, OverlayType.OVERVIEW_OVER.ToString(), GeoColor.FromArgb(0, 0, 90, 160), GeoColor.FromArgb(255, 128, 8, 175), GeoColor.FromArgb(255, 128, 8, 175), 16);

            this.__baseMap.Overlays.Add(ChartOverlay.ADP_TT_OVERLAY.ToString(), adp_ttOverlay);
        }

        /// <summary>
        /// Same single-layer layout, with 16 point labels and its own outline colour.
        /// </summary>
        private void CreateDigitalADP_LIGHTSOverlay()
        {
            var adp_lightsOverlay = CreateChartOverlay(ChartOverlay.ADP_LIGHTS_OVERLAY.ToString());

            // Overview
            InitMemoryFeatureLayer(adp_lightsOverlay, OverlayType.OVERVIEW_OVER.ToString(), GeoColor.FromArgb(0, 0, 90, 160), GeoColor.FromArgb(255, 16, 128, 16), GeoColor.FromArgb(255, 16, 128, 16), 16);

            this.__baseMap.Overlays.Add(ChartOverlay.ADP_LIGHTS_OVERLAY.ToString(), adp_lightsOverlay);
        }

        /// <summary>
        /// Same single-layer layout, keyed ADRS1345_OVERLAY so that
        /// CreateFeatureOnlyOverView("ADRS1345") finds it by appending "_OVERLAY".
        /// </summary>
        private void CreateDigitalADRS1345Overlay()
        {
            var adrs1345Overlay = CreateChartOverlay(ChartOverlay.ADRS1345_OVERLAY.ToString());

            // Overview
            InitMemoryFeatureLayer(adrs1345Overlay, OverlayType.OVERVIEW_OVER.ToString(), GeoColor.FromArgb(0, 0, 90, 160), GeoColor.FromArgb(255, 64, 64, 96), GeoColor.FromArgb(255, 64, 64, 96), 16);

            this.__baseMap.Overlays.Add(ChartOverlay.ADRS1345_OVERLAY.ToString(), adrs1345Overlay);
        }

        /// <summary>
        /// Same single-layer layout, keyed ADRS2_OVERLAY for CreateFeatureOnlyOverView("ADRS2").
        /// </summary>
        private void CreateDigitalADRS2Overlay()
        {
            var adrs2Overlay = CreateChartOverlay(ChartOverlay.ADRS2_OVERLAY.ToString());

            // Overview
            InitMemoryFeatureLayer(adrs2Overlay, OverlayType.OVERVIEW_OVER.ToString(), GeoColor.FromArgb(0, 0, 90, 160), GeoColor.FromArgb(255, 176, 176, 176), GeoColor.FromArgb(255, 176, 176, 176), 16);

            this.__baseMap.Overlays.Add(ChartOverlay.ADRS2_OVERLAY.ToString(), adrs2Overlay);
        }

        /// <summary>
        /// Same single-layer layout, keyed ADRS6_OVERLAY for CreateFeatureOnlyOverView("ADRS6").
        /// </summary>
        private void CreateDigitalADRS6Overlay()
        {
            var adrs6Overlay = CreateChartOverlay(ChartOverlay.ADRS6_OVERLAY.ToString());

            // Overview
            InitMemoryFeatureLayer(adrs6Overlay, OverlayType.OVERVIEW_OVER.ToString(), GeoColor.FromArgb(0, 0, 90, 160), GeoColor.FromArgb(255, 128, 128, 128), GeoColor.FromArgb(255, 128, 128, 128), 16);

            this.__baseMap.Overlays.Add(ChartOverlay.ADRS6_OVERLAY.ToString(), adrs6Overlay);
        }

        /// <summary>
        /// All paper overlays share one layout: OVERVIEW_OVER followed by the six scale bands, one
        /// outline and halo colour, and 10 point labels. CreateFeature sends cells without a scale
        /// to OVERVIEW_OVER and the rest to the band that UIFindClass.FindLayerNameFormScale names.
        /// </summary>
        private void CreatePaperKoreaOverlay()
        {
            var koreaOverlay = CreateChartOverlay(ChartOverlay.KOREA_OVERLAY.ToString());

            // Overview Port
            InitMemoryFeatureLayer(koreaOverlay, OverlayType.OVERVIEW_OVER.ToString(), GeoColor.FromArgb(0, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // Overview
            InitMemoryFeatureLayer(koreaOverlay, OverlayType.OVERVIEW.ToString(), GeoColor.FromArgb(0, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // General
            InitMemoryFeatureLayer(koreaOverlay, OverlayType.GENERAL.ToString(), GeoColor.FromArgb(30, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // Coastal
            InitMemoryFeatureLayer(koreaOverlay, OverlayType.COASTAL.ToString(), GeoColor.FromArgb(60, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // Approach
            InitMemoryFeatureLayer(koreaOverlay, OverlayType.APPROACH.ToString(), GeoColor.FromArgb(90, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // Harbour
            InitMemoryFeatureLayer(koreaOverlay, OverlayType.HARBOUR.ToString(), GeoColor.FromArgb(120, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // Berthing
            InitMemoryFeatureLayer(koreaOverlay, OverlayType.BERTHING.ToString(), GeoColor.FromArgb(150, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);

            this.__baseMap.Overlays.Add(ChartOverlay.KOREA_OVERLAY.ToString(), koreaOverlay);
        }

        /// <summary>
        /// Same seven layers and colours as KOREA; only the overlay key differs.
        /// </summary>
        private void CreatePaperAdmiraltyOverlay()
        {
            var admiraltyOverlay = CreateChartOverlay(ChartOverlay.ADMIRALTY_OVERLAY.ToString());

            // Overview Port
            InitMemoryFeatureLayer(admiraltyOverlay, OverlayType.OVERVIEW_OVER.ToString(), GeoColor.FromArgb(0, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // Overview
            InitMemoryFeatureLayer(admiraltyOverlay, OverlayType.OVERVIEW.ToString(), GeoColor.FromArgb(0, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // General
            InitMemoryFeatureLayer(admiraltyOverlay, OverlayType.GENERAL.ToString(), GeoColor.FromArgb(30, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // Coastal
            InitMemoryFeatureLayer(admiraltyOverlay, OverlayType.COASTAL.ToString(), GeoColor.FromArgb(60, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // Approach
            InitMemoryFeatureLayer(admiraltyOverlay, OverlayType.APPROACH.ToString(), GeoColor.FromArgb(90, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // Harbour
            InitMemoryFeatureLayer(admiraltyOverlay, OverlayType.HARBOUR.ToString(), GeoColor.FromArgb(120, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // Berthing
            InitMemoryFeatureLayer(admiraltyOverlay, OverlayType.BERTHING.ToString(), GeoColor.FromArgb(150, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);

            this.__baseMap.Overlays.Add(ChartOverlay.ADMIRALTY_OVERLAY.ToString(), admiraltyOverlay);
        }

        /// <summary>
        /// Same seven layers and colours as KOREA. FilterProduct drops some JAPAN cells before they
        /// reach these layers.
        /// </summary>
        private void CreatePaperJapanOverlay()
        {
            var japanOverlay = CreateChartOverlay(ChartOverlay.JAPAN_OVERLAY.ToString());

            // Overview Port
            InitMemoryFeatureLayer(japanOverlay, OverlayType.OVERVIEW_OVER.ToString(), GeoColor.FromArgb(0, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // Overview
            InitMemoryFeatureLayer(japanOverlay, OverlayType.OVERVIEW.ToString(), GeoColor.FromArgb(0, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // General
            InitMemoryFeatureLayer(japanOverlay, OverlayType.GENERAL.ToString(), GeoColor.FromArgb(30, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // Coastal
            InitMemoryFeatureLayer(japanOverlay, OverlayType.COASTAL.ToString(), GeoColor.FromArgb(60, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // Approach
            InitMemoryFeatureLayer(japanOverlay, OverlayType.APPROACH.ToString(), GeoColor.FromArgb(90, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // Harbour
            InitMemoryFeatureLayer(japanOverlay, OverlayType.HARBOUR.ToString(), GeoColor.FromArgb(120, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // Berthing
            InitMemoryFeatureLayer(japanOverlay, OverlayType.BERTHING.ToString(), GeoColor.FromArgb(150, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);

            this.__baseMap.Overlays.Add(ChartOverlay.JAPAN_OVERLAY.ToString(), japanOverlay);
        }

        /// <summary>
        /// Same seven layers and colours as KOREA. Specific AUS-260 and AUS-152 scales are dropped
        /// by FilterProduct before they reach any layer.
        /// </summary>
        private void CreatePaperAustraliaOverlay()
        {
            var australiaOverlay = CreateChartOverlay(ChartOverlay.AUSTRALIA_OVERLAY.ToString());

            // Overview Port
            InitMemoryFeatureLayer(australiaOverlay, OverlayType.OVERVIEW_OVER.ToString(), GeoColor.FromArgb(0, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // Overview
            InitMemoryFeatureLayer(australiaOverlay, OverlayType.OVERVIEW.ToString(), GeoColor.FromArgb(0, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // General
            InitMemoryFeatureLayer(australiaOverlay, OverlayType.GENERAL.ToString(), GeoColor.FromArgb(30, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // Coastal
            InitMemoryFeatureLayer(australiaOverlay, OverlayType.COASTAL.ToString(), GeoColor.FromArgb(60, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // Approach
            InitMemoryFeatureLayer(australiaOverlay, OverlayType.APPROACH.ToString(), GeoColor.FromArgb(90, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // Harbour
            InitMemoryFeatureLayer(australiaOverlay, OverlayType.HARBOUR.ToString(), GeoColor.FromArgb(120, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // Berthing
            InitMemoryFeatureLayer(australiaOverlay, OverlayType.BERTHING.ToString(), GeoColor.FromArgb(150, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);

            this.__baseMap.Overlays.Add(ChartOverlay.AUSTRALIA_OVERLAY.ToString(), australiaOverlay);
        }

        /// <summary>
        /// Same seven layers and colours as KOREA, keyed US_OVERLAY.
        /// </summary>
        private void CreatePaperUSOverlay()
        {
            var usOverlay = CreateChartOverlay(ChartOverlay.US_OVERLAY.ToString());

            // Overview Port
            InitMemoryFeatureLayer(usOverlay, OverlayType.OVERVIEW_OVER.ToString(), GeoColor.FromArgb(0, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // Overview
            InitMemoryFeatureLayer(usOverlay, OverlayType.OVERVIEW.ToString(), GeoColor.FromArgb(0, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // General
            InitMemoryFeatureLayer(usOverlay, OverlayType.GENERAL.ToString(), GeoColor.FromArgb(30, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // Coastal
            InitMemoryFeatureLayer(usOverlay, OverlayType.COASTAL.ToString(), GeoColor.FromArgb(60, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // Approach
            InitMemoryFeatureLayer(usOverlay, OverlayType.APPROACH.ToString(), GeoColor.FromArgb(90, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // Harbour
            InitMemoryFeatureLayer(usOverlay, OverlayType.HARBOUR.ToString(), GeoColor.FromArgb(120, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // Berthing
            InitMemoryFeatureLayer(usOverlay, OverlayType.BERTHING.ToString(), GeoColor.FromArgb(150, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);

            this.__baseMap.Overlays.Add(ChartOverlay.US_OVERLAY.ToString(), usOverlay);
        }

        /// <summary>
        /// Same seven layers and colours as KOREA, keyed ASD_OVERLAY.
        /// </summary>
        private void CreatePaperASDOverlay()
        {
            var asdOverlay = CreateChartOverlay(ChartOverlay.ASD_OVERLAY.ToString());

            // Overview Port
            InitMemoryFeatureLayer(asdOverlay, OverlayType.OVERVIEW_OVER.ToString(), GeoColor.FromArgb(0, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // Overview
            InitMemoryFeatureLayer(asdOverlay, OverlayType.OVERVIEW.ToString(), GeoColor.FromArgb(0, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // General
            InitMemoryFeatureLayer(asdOverlay, OverlayType.GENERAL.ToString(), GeoColor.FromArgb(30, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // Coastal
            InitMemoryFeatureLayer(asdOverlay, OverlayType.COASTAL.ToString(), GeoColor.FromArgb(60, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // Approach
            InitMemoryFeatureLayer(asdOverlay, OverlayType.APPROACH.ToString(), GeoColor.FromArgb(90, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // Harbour
            InitMemoryFeatureLayer(asdOverlay, OverlayType.HARBOUR.ToString(), GeoColor.FromArgb(120, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // Berthing
            InitMemoryFeatureLayer(asdOverlay, OverlayType.BERTHING.ToString(), GeoColor.FromArgb(150, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);

            this.__baseMap.Overlays.Add(ChartOverlay.ASD_OVERLAY.ToString(), asdOverlay);
        }

        /// <summary>
        /// Same seven layers and colours as KOREA, keyed ATT_OVERLAY.
        /// </summary>
        private void CreatePaperATTOverlay()
        {
            var attOverlay = CreateChartOverlay(ChartOverlay.ATT_OVERLAY.ToString());

            // Overview Port
            InitMemoryFeatureLayer(attOverlay, OverlayType.OVERVIEW_OVER.ToString(), GeoColor.FromArgb(0, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // Overview
            InitMemoryFeatureLayer(attOverlay, OverlayType.OVERVIEW.ToString(), GeoColor.FromArgb(0, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // General
            InitMemoryFeatureLayer(attOverlay, OverlayType.GENERAL.ToString(), GeoColor.FromArgb(30, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // Coastal
            InitMemoryFeatureLayer(attOverlay, OverlayType.COASTAL.ToString(), GeoColor.FromArgb(60, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // Approach
            InitMemoryFeatureLayer(attOverlay, OverlayType.APPROACH.ToString(), GeoColor.FromArgb(90, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // Harbour
            InitMemoryFeatureLayer(attOverlay, OverlayType.HARBOUR.ToString(), GeoColor.FromArgb(120, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // Berthing
            InitMemoryFeatureLayer(attOverlay, OverlayType.BERTHING.ToString(), GeoColor.FromArgb(150, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);

            this.__baseMap.Overlays.Add(ChartOverlay.ATT_OVERLAY.ToString(), attOverlay);
        }

        /// <summary>
        /// Same seven layers and colours as KOREA, keyed ALL_OVERLAY.
        /// </summary>
        private void CreatePaperALLOverlay()
        {
            var alloverlay = CreateChartOverlay(ChartOverlay.ALL_OVERLAY.ToString());

            // Overview Port
            InitMemoryFeatureLayer(alloverlay, OverlayType.OVERVIEW_OVER.ToString(), GeoColor.FromArgb(0, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // Overview
            InitMemoryFeatureLayer(alloverlay, OverlayType.OVERVIEW.ToString(), GeoColor.FromArgb(0, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // General
            InitMemoryFeatureLayer(alloverlay, OverlayType.GENERAL.ToString(), GeoColor.FromArgb(30, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // Coastal
            InitMemoryFeatureLayer(alloverlay, OverlayType.COASTAL.ToString(), GeoColor.FromArgb(60, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // Approach
            InitMemoryFeatureLayer(alloverlay, OverlayType.APPROACH.ToString(), GeoColor.FromArgb(90, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // Harbour
            InitMemoryFeatureLayer(alloverlay, OverlayType.HARBOUR.ToString(), GeoColor.FromArgb(120, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // Berthing
            InitMemoryFeatureLayer(alloverlay, OverlayType.BERTHING.ToString(), GeoColor.FromArgb(150, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);

            this.__baseMap.Overlays.Add(ChartOverlay.ALL_OVERLAY.ToString(), alloverlay);
        }

        /// <summary>
        /// Keyed ALRS_OVERLAY, which CreateFeature finds by appending "_OVERLAY" to the ALRS chart
        /// type name.
        /// </summary>
        private void CreatePaperARDSOverlay()
        {
            var adrsOverlay = CreateChartOverlay(ChartOverlay.ALRS_OVERLAY.ToString());

            // Overview Port
            InitMemoryFeatureLayer(adrsOverlay, OverlayType.OVERVIEW_OVER.ToString(), GeoColor.FromArgb(0, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // Overview
            InitMemoryFeatureLayer(adrsOverlay, OverlayType.OVERVIEW.ToString(), GeoColor.FromArgb(0, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // General
            InitMemoryFeatureLayer(adrsOverlay, OverlayType.GENERAL.ToString(), GeoColor.FromArgb(30, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // Coastal
            InitMemoryFeatureLayer(adrsOverlay, OverlayType.COASTAL.ToString(), GeoColor.FromArgb(60, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // Approach
            InitMemoryFeatureLayer(adrsOverlay, OverlayType.APPROACH.ToString(), GeoColor.FromArgb(90, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // Harbour
            InitMemoryFeatureLayer(adrsOverlay, OverlayType.HARBOUR.ToString(), GeoColor.FromArgb(120, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);
            // Berthing
            InitMemoryFeatureLayer(adrsOverlay, OverlayType.BERTHING.ToString(), GeoColor.FromArgb(150, 0, 90, 160), GeoColor.FromArgb(255, 0, 0, 128), GeoColor.FromArgb(255, 0, 0, 128), 10);

            this.__baseMap.Overlays.Add(ChartOverlay.ALRS_OVERLAY.ToString(), adrsOverlay);
        }

        /// <summary>
        /// Fills the AVCS overlay either from stored binary data or from the AVCS cells. On the
        /// rebuild path, the cell's Usage, not its Scale, chooses the band layer, and the finished
        /// overlay is handed to FileManager so the next call can restore it.
        /// </summary>
        private void CreateFeatureAVCS(string chartType)
        {
            var paperProductOverlay = __baseMap.Overlays[chartType + "_OVERLAY"] as LayerOverlay;
            FileManager fileManager = new FileManager();
            // If FileManager returns a stored overlay, its layers replace the empty ones by
            // position. The stored layers must therefore be in the order CreateDigitalAVCSOverlay
            // built them, and there must be no more of them. On this path the cells are not read
            // and no binary data is written.
            LayerOverlay binOverlay = fileManager.LoadBinaryData(chartType);
            if (binOverlay != null)
            {
                for (int i = 0; i < binOverlay.Layers.Count; i++)
                {
                    paperProductOverlay.Layers[i] = binOverlay.Layers[i];
                }
                binOverlay = null;
                return;
            }

            // Cells are visited in text order of Scale. Usage is parsed as a whole number and
            // passed with "AVCS" to FindLayerNameFormScale to pick the band. The feature key is
            // Name and Usage joined by an underscore, so the same name at two usages gives two
            // separate features.
            foreach (var mapCell in GetMapObject(chartType.ToString()).Cells.OrderBy(e => e.Scale))
            {
                try
                {
                    if (mapCell.Data.Polygons.Count > 0)
                    {
                        if (!mapCell.Usage.Equals(""))
                        {
                            long scale = long.Parse(mapCell.Usage);
                            var layerKey = "";
                            layerKey = UIFindClass.FindLayerNameFormScale("AVCS", scale);

                            // The zero-distance buffer returns a feature built from the polygon
                            // shape. SetFeature is applied to that returned feature, so the
                            // columns and tag end up on the feature that is stored.
                            var feature = CreateFeatureShape(chartType, mapCell).Buffer(0, GeographyUnit.DecimalDegree, DistanceUnit.Meter);
                            feature = SetFeature(chartType, feature, mapCell);
                            (paperProductOverlay.Layers[layerKey] as InMemoryFeatureLayer).InternalFeatures.Add((mapCell.Name + "_" + mapCell.Usage).ToString(), feature);
                        }
                        else
                        {
                            // A cell with an empty Usage goes to the OVERVIEW layer under its Name
                            // followed by a bare underscore.
                            var feature = CreateFeatureShape(chartType, mapCell).Buffer(0, GeographyUnit.DecimalDegree, DistanceUnit.Meter);
                            feature = SetFeature(chartType, feature, mapCell);
                            (paperProductOverlay.Layers[OverlayType.OVERVIEW.ToString()] as InMemoryFeatureLayer).InternalFeatures.Add(mapCell.Name + "_" + mapCell.Usage, feature);
                        }
                    }
                }
                catch
                {
                    // Any failure for a cell, such as a Usage that does not parse or a band key
                    // missing from the overlay, shows a message box naming the cell, and the loop
                    // continues without adding it.
                    System.Windows.Forms.MessageBox.Show(mapCell.Name + " Cell Error occurred, " + mapCell.Name + " Cell was removed.", "ERROR-" + mapCell.Name);
                }
            }

            // Reached only on the rebuild path; the restore path returns earlier, so a restored
            // overlay is not written again.
            fileManager.CreateBinaryData(chartType, paperProductOverlay);
        }

        /// <summary>
        /// Fills one chart overlay from the cells of that chart type, with binary data restore and
        /// save only for ARCS. Cells are filtered by FilterProduct, placed in a band by their
        /// Scale, and keyed by Name and Scale.
        /// </summary>
        private void CreateFeature(string chartType)
        {
            var paperProductOverlay = __baseMap.Overlays[chartType + "_OVERLAY"] as LayerOverlay;
            FileManager fileManager = new FileManager();
            // Only ARCS is restored from or written to binary data; every other chart type passed
            // here is rebuilt from cells on each call.
            if (chartType == "ARCS")
            {
                LayerOverlay binOverlay = fileManager.LoadBinaryData(chartType);
                if (binOverlay != null)
                {
                    for (int i = 0; i < binOverlay.Layers.Count; i++)
                    {
                        paperProductOverlay.Layers[i] = binOverlay.Layers[i];
                    }
                    binOverlay = null;
                    return;
                }
            }

            // Cells are visited in Scale order through OrderBy, which reads the whole collection
            // before yielding the first cell. FilterProduct can therefore remove the current cell
            // from the underlying collection without disturbing this loop.
            foreach (var mapCell in GetMapObject(chartType.ToString()).Cells.OrderBy(e => e.Scale))
            {
                try
                {
                    // A filtered cell is skipped here and, through FilterProduct, also removed
                    // from the stored cell collection, so later calls do not see it.
                    if (FilterProduct(chartType, mapCell)) continue;

                    if (mapCell.Data.Polygons.Count > 0)
                    {
                        if (mapCell.Scale != null && mapCell.Scale != "")
                        {
                            int length = mapCell.Scale.Split(' ').Count();
                            // Any "1:" is stripped, then Scale is parsed as a whole number and
                            // passed with the chart type to FindLayerNameFormScale to pick the
                            // band; for example "50000" gives 50000.
                            long scale = long.Parse(mapCell.Scale.Replace("1:", ""));
                            var layerKey = UIFindClass.FindLayerNameFormScale(chartType, scale);
                            var feature = CreateFeatureShape(chartType, mapCell).Buffer(0, GeographyUnit.DecimalDegree, DistanceUnit.Meter);
                            feature = SetFeature(chartType, feature, mapCell);
                            (paperProductOverlay.Layers[layerKey] as InMemoryFeatureLayer).InternalFeatures.Add(mapCell.Name + "_" + mapCell.Scale, feature);
                        }
                        else
                        {
                            // Cells with a null or empty Scale go to OVERVIEW_OVER under their
                            // Name followed by a bare underscore.
                            var feature = CreateFeatureShape(chartType, mapCell).Buffer(0, GeographyUnit.DecimalDegree, DistanceUnit.Meter);
                            feature = SetFeature(chartType, feature, mapCell);
                            (paperProductOverlay.Layers[OverlayType.OVERVIEW_OVER.ToString()] as InMemoryFeatureLayer).InternalFeatures.Add(mapCell.Name + "_" + mapCell.Scale, feature);
                        }
                    }
                }
                catch (Exception)
                {
                    // Failures skip the cell silently, unlike the message box in
                    // CreateFeatureAVCS.
                    continue;
                }
            }

            // Written only after the whole loop, so the stored ARCS overlay holds every cell that
            // succeeded.
            if (chartType == "ARCS")
            {
                fileManager.CreateBinaryData(chartType, paperProductOverlay);
            }
        }

        /// <summary>
        /// Puts every cell that has polygons into the OVERVIEW_OVER layer, keyed by Name and Scale.
        /// Cells are taken in collection order, with no scale parsing, no filtering and no binary
        /// data. A cell that fails is skipped silently.
        /// </summary>
        private void CreateFeatureOnlyOverView(string chartType)
        {
            var paperProductOverlay = __baseMap.Overlays[chartType + "_OVERLAY"] as LayerOverlay;

            foreach (var mapCell in GetMapObject(chartType.ToString()).Cells)
            {
                try
                {
                    if (mapCell.Data.Polygons.Count > 0)
                    {
                        var feature = CreateFeatureShape(chartType, mapCell).Buffer(0, GeographyUnit.DecimalDegree, DistanceUnit.Meter);
                        feature = SetFeature(chartType, feature, mapCell);
                        (paperProductOverlay.Layers[OverlayType.OVERVIEW_OVER.ToString()] as InMemoryFeatureLayer).InternalFeatures.Add(mapCell.Name + "_" + mapCell.Scale, feature);
                    }
                }
                catch
                {
                    continue;
                }
            }
        }

        /// <summary>
        /// Writes the cell's polygons as WKT text and lets Feature parse it. Each polygon becomes
        /// one ring of "longitude latitude" pairs, longitude first because WKT puts x before y. For
        /// one polygon with positions (126, 37), (127, 37) and (127, 38), the text is
        /// MULTIPOLYGON(((126 37,127 37,127 38))); a second polygon adds ,((...)) before the final
        /// bracket. Returns null when there are no polygons, although the callers shown check the
        /// count first.
        /// </summary>
        private Feature CreateFeatureShape(string chartType, MapCell cell)
        {
            if (cell.Data.Polygons.Count() < 1)
            {
                return null;
            }

            StringBuilder str = new StringBuilder("MULTIPOLYGON(");
            foreach (var polygon in cell.Data.Polygons)
            {
                str.Append("((");
                foreach (var position in polygon.Positions)
                {
                    str.AppendFormat("{0} {1},", position.Longitude, position.Latitude);
                }

                // Removes the comma after the ring's last pair.
                str.Remove(str.Length - 1, 1);

                str.Append(")),");
            }

            // Removes the comma after the last polygon's closing brackets.
            str.Remove(str.Length - 1, 1);

            str.Append(")");
            Feature feature = new Feature(str.ToString());
            return feature;
        }

        /// <summary>
        /// Attaches the columns and tag that later lookups, styles and the KENC copy read. Returns
        /// null when the cell has no polygons. A Scale that does not parse as a whole number throws
        /// out of this method into the caller's catch.
        /// </summary>
        private Feature SetFeature(string chartType, Feature feature, MapCell mc)
        {
            var tagBuilder = new System.Text.StringBuilder();
            tagBuilder.Clear();

            if (mc.Data.Polygons.Count > 0)
            {
                if (feature != null)
                {
                    if (mc.Name.Equals(""))
                        mc.Name.ToString();

                    // UNIT_ID is the label column in every chart layer style, CATALOG_NO and SCALE
                    // form the KENC feature key, and CHART_TYPE is rewritten on KENC copies.
                    feature.ColumnValues.Add("CHART_TYPE", chartType.ToString());
                    feature.ColumnValues.Add("UNIT_ID", mc.UnitId);
                    feature.ColumnValues.Add("CATALOG_NO", mc.Name);

                    // For AVCS the SCALE column holds Usage, matching the Name_Usage key used by
                    // CreateFeatureAVCS. AddStorageFeatureLayer likewise looks up AVCS and KENC
                    // features by Usage and all other types by Scale.
                    if ("AVCS".Equals(chartType))
                        feature.ColumnValues.Add("SCALE", mc.Usage);
                    else
                        feature.ColumnValues.Add("SCALE", mc.Scale);

                    // A null or empty Scale is passed as 0; any other value must be all digits, or
                    // long.Parse throws.
                    string catalogeScale = mc.Scale == null || mc.Scale.Equals("") ? "0" : mc.Scale;
                    feature.ColumnValues.Add("SCALE_TEXT", LayerHandlerClass.GetLayerKeyByCatalogScale(chartType.ToString(), long.Parse(catalogeScale)));

                    // The display scale, for example "50000" becomes "1 : 50000", while an empty
                    // Scale stays empty.
                    catalogeScale = mc.Scale == "" ? "" : string.Format("1 : {0}", mc.Scale);

                    try
                    {
                        // The tag is tab-separated: chart type, name, title, display scale, unit
                        // id, edition and state, then three empty fields, usage, and a final empty
                        // field after the trailing tab. For an ARCS cell named C1 at scale 50000,
                        // the tag starts "ARCS", "C1", its title, then "1 : 50000".
                        feature.Tag = tagBuilder.AppendFormat("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t\t\t\t{7}\t", chartType, mc.Name, mc.Title, catalogeScale, mc.UnitId, mc.Edition, mc.State, mc.Usage).ToString();
                    }
                    catch (Exception ex)
                    {
                        ex.Message.ToString();
                    }
                }
            }
            else
            {
                return null;
            }

            return feature;
        }

        /// <summary>
        /// Every chart overlay starts hidden, with multiple tiles, AutoWrap and the shared wrapping
        /// extent. RestoreVisibleForChart turns on its layers but leaves the overlay's own
        /// IsVisible unchanged.
        /// </summary>
        private LayerOverlay CreateChartOverlay(string overlayName)
        {
            var chartOverlay = new LayerOverlay();
            chartOverlay.Name = overlayName;
            chartOverlay.TileType = TileType.MultipleTile;
            chartOverlay.IsVisible = false;
            chartOverlay.WrappingMode = WrappingMode.AutoWrap;
            chartOverlay.WrappingExtent = __wrappingExtent;

            return chartOverlay;
        }

        /// <summary>
        /// Builds one band layer whose styles start at a zoom level that depends on the band.
        /// OVERVIEW, OVERVIEW_OVER and GENERAL start at level 4, COASTAL at 5, APPROACH at 7,
        /// HARBOUR at 8 and BERTHING at 9, each applying through level 20. ZoomLevel01 gets no
        /// style, and its range is stretched to level 3 for the overview bands and to 4, 5, 7, 8
        /// and 9 for the others. The non-overview bands also set a second style set, which adds the
        /// UNIT_ID label, at levels 6, 8, 10, 12 and 13 respectively. A key matching none of the
        /// bands gets no style at all.
        /// </summary>
        private void InitMemoryFeatureLayer(LayerOverlay overlay, string featureLayerKey, GeoColor fillBrushColor, GeoColor outerPencolor, GeoColor haloPenColor, int fontSize)
        {
            var memFeatureLayer = new InMemoryFeatureLayer();
            // OVERVIEW_OVER and OVERVIEW share one style set, including the label, from level 4,
            // and labels are allowed to overlap.
            if (featureLayerKey.Equals(OverlayType.OVERVIEW_OVER.ToString()) || featureLayerKey.Equals(OverlayType.OVERVIEW.ToString()))
            {
                //Overview
                memFeatureLayer.ZoomLevelSet.ZoomLevel01.ApplyUntilZoomLevel = ApplyUntilZoomLevel.Level03;
                memFeatureLayer.ZoomLevelSet.ZoomLevel04.DefaultAreaStyle.FillSolidBrush.Color = fillBrushColor;
                memFeatureLayer.ZoomLevelSet.ZoomLevel04.DefaultTextStyle = TextStyles.CreateSimpleTextStyle("UNIT_ID", "Arial", fontSize, DrawingFontStyles.Bold, GeoColor.StandardColors.White, haloPenColor, 1, 0, 0);
                memFeatureLayer.ZoomLevelSet.ZoomLevel04.DefaultTextStyle.OverlappingRule = LabelOverlappingRule.AllowOverlapping;
                memFeatureLayer.ZoomLevelSet.ZoomLevel04.DefaultLineStyle.OuterPen.Color = outerPencolor;
                memFeatureLayer.ZoomLevelSet.ZoomLevel04.DefaultAreaStyle.OutlinePen.Color = outerPencolor;
                memFeatureLayer.ZoomLevelSet.ZoomLevel04.ApplyUntilZoomLevel = ApplyUntilZoomLevel.Level20;
            }
            else if (featureLayerKey.Equals(OverlayType.GENERAL.ToString()))
            {
                //general
                memFeatureLayer.ZoomLevelSet.ZoomLevel01.ApplyUntilZoomLevel = ApplyUntilZoomLevel.Level04;
                memFeatureLayer.ZoomLevelSet.ZoomLevel04.DefaultAreaStyle.FillSolidBrush.Color = fillBrushColor;
                memFeatureLayer.ZoomLevelSet.ZoomLevel04.DefaultAreaStyle.OutlinePen.Color = outerPencolor;
                memFeatureLayer.ZoomLevelSet.ZoomLevel04.DefaultLineStyle.OuterPen.Color = outerPencolor;
                memFeatureLayer.ZoomLevelSet.ZoomLevel04.ApplyUntilZoomLevel = ApplyUntilZoomLevel.Level20;
                memFeatureLayer.ZoomLevelSet.ZoomLevel06.DefaultAreaStyle.FillSolidBrush.Color = fillBrushColor;
                memFeatureLayer.ZoomLevelSet.ZoomLevel06.DefaultAreaStyle.OutlinePen.Color = outerPencolor;
                memFeatureLayer.ZoomLevelSet.ZoomLevel06.DefaultLineStyle.OuterPen.Color = outerPencolor;
                memFeatureLayer.ZoomLevelSet.ZoomLevel06.DefaultTextStyle = TextStyles.CreateSimpleTextStyle("UNIT_ID", "Arial", fontSize, DrawingFontStyles.Bold, GeoColor.StandardColors.White, haloPenColor, 1, 0, 0);
                memFeatureLayer.ZoomLevelSet.ZoomLevel06.DefaultTextStyle.OverlappingRule = LabelOverlappingRule.AllowOverlapping;
                memFeatureLayer.ZoomLevelSet.ZoomLevel06.ApplyUntilZoomLevel = ApplyUntilZoomLevel.Level20;
            }
            else if (featureLayerKey.Equals(OverlayType.COASTAL.ToString()))
            {
                //coastal
                memFeatureLayer.ZoomLevelSet.ZoomLevel01.ApplyUntilZoomLevel = ApplyUntilZoomLevel.Level05;
                memFeatureLayer.ZoomLevelSet.ZoomLevel05.DefaultAreaStyle.FillSolidBrush.Color = fillBrushColor;
                memFeatureLayer.ZoomLevelSet.ZoomLevel05.DefaultAreaStyle.OutlinePen.Color = outerPencolor;
                memFeatureLayer.ZoomLevelSet.ZoomLevel05.DefaultLineStyle.OuterPen.Color = outerPencolor;
                memFeatureLayer.ZoomLevelSet.ZoomLevel05.ApplyUntilZoomLevel = ApplyUntilZoomLevel.Level20;
                memFeatureLayer.ZoomLevelSet.ZoomLevel08.DefaultAreaStyle.FillSolidBrush.Color = fillBrushColor;
                memFeatureLayer.ZoomLevelSet.ZoomLevel08.DefaultAreaStyle.OutlinePen.Color = outerPencolor;
                memFeatureLayer.ZoomLevelSet.ZoomLevel08.DefaultLineStyle.OuterPen.Color = outerPencolor;
                memFeatureLayer.ZoomLevelSet.ZoomLevel08.DefaultTextStyle = TextStyles.CreateSimpleTextStyle("UNIT_ID", "Arial", fontSize, DrawingFontStyles.Bold, GeoColor.StandardColors.White, haloPenColor, 1, 0, 0);
                memFeatureLayer.ZoomLevelSet.ZoomLevel08.DefaultTextStyle.OverlappingRule = LabelOverlappingRule.AllowOverlapping;
                memFeatureLayer.ZoomLevelSet.ZoomLevel08.ApplyUntilZoomLevel = ApplyUntilZoomLevel.Level20;
            }
            else if (featureLayerKey.Equals(OverlayType.APPROACH.ToString()))
            {
                //approach
                memFeatureLayer.ZoomLevelSet.ZoomLevel01.ApplyUntilZoomLevel = ApplyUntilZoomLevel.Level07;
                memFeatureLayer.ZoomLevelSet.ZoomLevel07.DefaultAreaStyle.FillSolidBrush.Color = fillBrushColor;
                memFeatureLayer.ZoomLevelSet.ZoomLevel07.DefaultAreaStyle.OutlinePen.Color = outerPencolor;
                memFeatureLayer.ZoomLevelSet.ZoomLevel07.DefaultLineStyle.OuterPen.Color = outerPencolor;
                memFeatureLayer.ZoomLevelSet.ZoomLevel07.ApplyUntilZoomLevel = ApplyUntilZoomLevel.Level20;
                memFeatureLayer.ZoomLevelSet.ZoomLevel10.DefaultAreaStyle.FillSolidBrush.Color = fillBrushColor;
                memFeatureLayer.ZoomLevelSet.ZoomLevel10.DefaultAreaStyle.OutlinePen.Color = outerPencolor;
                memFeatureLayer.ZoomLevelSet.ZoomLevel10.DefaultLineStyle.OuterPen.Color = outerPencolor;
                memFeatureLayer.ZoomLevelSet.ZoomLevel10.DefaultTextStyle = TextStyles.CreateSimpleTextStyle("UNIT_ID", "Arial", fontSize, DrawingFontStyles.Bold, GeoColor.StandardColors.White, haloPenColor, 1, 0, 0);
                memFeatureLayer.ZoomLevelSet.ZoomLevel10.DefaultTextStyle.OverlappingRule = LabelOverlappingRule.AllowOverlapping;
                memFeatureLayer.ZoomLevelSet.ZoomLevel10.ApplyUntilZoomLevel = ApplyUntilZoomLevel.Level20;
            }
            else if (featureLayerKey.Equals(OverlayType.HARBOUR.ToString()))
            {
                //harbour
                memFeatureLayer.ZoomLevelSet.ZoomLevel01.ApplyUntilZoomLevel = ApplyUntilZoomLevel.Level08;
                memFeatureLayer.ZoomLevelSet.ZoomLevel08.DefaultAreaStyle.FillSolidBrush.Color = fillBrushColor;
                memFeatureLayer.ZoomLevelSet.ZoomLevel08.DefaultAreaStyle.OutlinePen.Color = outerPencolor;
                memFeatureLayer.ZoomLevelSet.ZoomLevel08.DefaultLineStyle.OuterPen.Color = outerPencolor;
                memFeatureLayer.ZoomLevelSet.ZoomLevel08.ApplyUntilZoomLevel = ApplyUntilZoomLevel.Level20;
                memFeatureLayer.ZoomLevelSet.ZoomLevel12.DefaultAreaStyle.FillSolidBrush.Color = fillBrushColor;
                memFeatureLayer.ZoomLevelSet.ZoomLevel12.DefaultAreaStyle.OutlinePen.Color = outerPencolor;
                memFeatureLayer.ZoomLevelSet.ZoomLevel12.DefaultLineStyle.OuterPen.Color = outerPencolor;
                memFeatureLayer.ZoomLevelSet.ZoomLevel12.DefaultTextStyle = TextStyles.CreateSimpleTextStyle("UNIT_ID", "Arial", fontSize, DrawingFontStyles.Bold, GeoColor.StandardColors.White, haloPenColor, 1, 0, 0);
                memFeatureLayer.ZoomLevelSet.ZoomLevel12.DefaultTextStyle.OverlappingRule = LabelOverlappingRule.AllowOverlapping;
                memFeatureLayer.ZoomLevelSet.ZoomLevel12.ApplyUntilZoomLevel = ApplyUntilZoomLevel.Level20;
            }
            else if (featureLayerKey.Equals(OverlayType.BERTHING.ToString()))
            {
                //berthing
                memFeatureLayer.ZoomLevelSet.ZoomLevel01.ApplyUntilZoomLevel = ApplyUntilZoomLevel.Level09;
                memFeatureLayer.ZoomLevelSet.ZoomLevel09.DefaultAreaStyle.FillSolidBrush.Color = fillBrushColor;
                memFeatureLayer.ZoomLevelSet.ZoomLevel09.DefaultAreaStyle.OutlinePen.Color = outerPencolor;
                memFeatureLayer.ZoomLevelSet.ZoomLevel09.DefaultLineStyle.OuterPen.Color = outerPencolor;
                memFeatureLayer.ZoomLevelSet.ZoomLevel09.ApplyUntilZoomLevel = ApplyUntilZoomLevel.Level20;
                memFeatureLayer.ZoomLevelSet.ZoomLevel13.DefaultAreaStyle.FillSolidBrush.Color = fillBrushColor;
                memFeatureLayer.ZoomLevelSet.ZoomLevel13.DefaultAreaStyle.OutlinePen.Color = outerPencolor;
                memFeatureLayer.ZoomLevelSet.ZoomLevel13.DefaultLineStyle.OuterPen.Color = outerPencolor;
                memFeatureLayer.ZoomLevelSet.ZoomLevel13.DefaultTextStyle = TextStyles.CreateSimpleTextStyle("UNIT_ID", "Arial", fontSize, DrawingFontStyles.Bold, GeoColor.StandardColors.White, haloPenColor, 1, 0, 0);
                memFeatureLayer.ZoomLevelSet.ZoomLevel13.DefaultTextStyle.OverlappingRule = LabelOverlappingRule.AllowOverlapping;
                memFeatureLayer.ZoomLevelSet.ZoomLevel13.ApplyUntilZoomLevel = ApplyUntilZoomLevel.Level20;
            }

            // The layer's Name equals its key, which CreateDigitalFeature relies on to pair AVCS
            // and KENC layers.
            memFeatureLayer.Name = featureLayerKey;
            memFeatureLayer.WrappingMode = WrappingMode.AutoWrap;
            memFeatureLayer.WrappingExtent = __wrappingExtent;
            // Layers keep the order of these calls, which is the order the by-index copy in
            // CreateFeatureAVCS and CreateFeature depends on.
            overlay.Layers.Add(featureLayerKey, memFeatureLayer);
        }

        /// <summary>
        /// Adds to a storage layer the chart features matching the items of each storage unit, with
        /// a COLOR value that CreateCustomStyle uses. A null or empty collection returns at once
        /// without touching the map.
        /// </summary>
        public void AddStorageFeatureLayer(StorageManager.STORAGE_TYPE storageType, ObservableCollection<StorageItem> storageItems)
        {
            if (storageItems == null || storageItems.Count() == 0)
                return;

            // The overlay is found by the storage type's name followed by "_OVERLAY" and the layer
            // by the name alone, matching the keys the storage overlays were added under.
            var memFeatureLayer = ((LayerOverlay)this.__baseMap.Overlays[storageType + "_OVERLAY"]).Layers[storageType.ToString()] as InMemoryFeatureLayer;

            foreach (var unit in storageItems)
            {
                foreach (var item in unit.UnitItemCollection)
                {
                    // OTHER PRODUCT items have no chart feature and are skipped.
                    if (!item.ProductType.Equals("OTHER PRODUCT"))
                    {
                        var feature = new Feature();
                        // AVCS and KENC features are keyed by usage, so their lookup passes Usage;
                        // other types pass Scale, matching the SCALE column SetFeature writes.
                        if (item.ProductType.Equals(ChartType.AVCS.ToString()) || item.ProductType.Equals(ChartType.KENC.ToString()))
                            feature = LayerHandlerClass.FindeInternalFeatures(item.ProductType, this.__baseMap, item.ProductType, item.ProductNo, item.Usage);
                        else
                            feature = LayerHandlerClass.FindeInternalFeatures(item.ProductType, this.__baseMap, item.ProductType, item.ProductNo, item.Scale);

                        if (feature != null)
                        {
                            // COLOR is removed first because ColumnValues is a dictionary whose
                            // Add throws on an existing key. "2" marks an item whose Edition
                            // differs from its OnboardEdition, and "1" one whose editions match.
                            feature.ColumnValues.Remove(@"COLOR");
                            if (!item.Edition.Equals(item.OnboardEdition))
                                feature.ColumnValues.Add("COLOR", "2");
                            else
                                feature.ColumnValues.Add("COLOR", "1");

                            // A feature that is not found is left out without any message.
                            memFeatureLayer.InternalFeatures.Add(feature);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same as the overload above, but each item comes from a tab-separated tag parsed by
        /// StorageItem. Returns the features added, an empty list for a null list, and null if any
        /// exception occurs. Features added before an exception stay in the layer.
        /// </summary>
        public List<Feature> AddStorageFeatureLayer(InMemoryFeatureLayer memFeatureLayer, List<string> itemList)
        {
            try
            {
                var list = new List<Feature>();

                if (itemList == null)
                    return list;

                foreach (var tag in itemList)
                {
                    // Tags whose first field is empty, such as a tag beginning with a tab, are
                    // skipped.
                    if (!tag.Split('\t')[0].Equals(""))
                    {
                        var item = new StorageItem(tag);
                        // Same choice as in the overload above: Usage for AVCS and KENC, Scale for
                        // the rest.
                        string catalog_scale = item.ProductType.Equals(ChartType.AVCS.ToString()) ||
                                                       item.ProductType.Equals(ChartType.KENC.ToString()) ? item.Usage : item.Scale;
                        var feature = LayerHandlerClass.FindeInternalFeatures(item.ProductType, this.__baseMap, item.ProductType, item.ProductNo, catalog_scale);
                        if (feature != null)
                        {
                            feature.ColumnValues.Remove(@"COLOR");
                            if (item.OnboardEdition.Equals(item.Edition))
                                feature.ColumnValues.Add("COLOR", "1");
                            else
                                feature.ColumnValues.Add("COLOR", "2");

                            memFeatureLayer.InternalFeatures.Add(feature);

                            list.Add(feature);
                        }
                    }
                }

                return list;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns true for a cell that must not appear on the map, and removes that cell from the
        /// stored cell collection of the chart type, so the removal outlasts this call. The checks
        /// run in order and the first match decides.
        /// </summary>
        private bool FilterProduct(string chartType, MapCell mc)
        {
            // For KOREA, only the name T001 is dropped.
            if (chartType.Equals(ChartType.KOREA.ToString()) && mc.Name.Equals("T001"))
            {
                var mapCellList = this.GetMapObject(chartType.ToString()).Cells;
                mapCellList.Remove(mc);
                return true;
            }
            else if (chartType.Equals(ChartType.JAPAN.ToString()) && mc.Name.StartsWith("J-"))
            {
                // For JAPAN, names starting "J-" are dropped unless they start with "J-W" or
                // "J-JP"; for example "J-W5" and "J-JP1" are kept and "J-A1" is dropped.
                if (mc.Name.StartsWith("J-W") || mc.Name.StartsWith("J-JP"))
                {
                    return false;
                }
                else
                {
                    var mapCellList = this.GetMapObject(chartType.ToString()).Cells;
                    mapCellList.Remove(mc);
                    return true;
                }
            }
            else if (chartType.Equals(ChartType.JAPAN.ToString()) && mc.Name.StartsWith("FW"))
            {
                var mapCellList = this.GetMapObject(chartType.ToString()).Cells;
                mapCellList.Remove(mc);
                return true;
            }
            else if (mc.Name.Equals("AUS-260") && mc.Scale.Equals("75000"))
            {
                var mapCellList = this.GetMapObject(chartType.ToString()).Cells;
                mapCellList.Remove(mc);
                return true;
            }
            else if (mc.Name.Equals("AUS-152") && mc.Scale.Equals("7500"))
            {
                var mapCellList = this.GetMapObject(chartType.ToString()).Cells;
                mapCellList.Remove(mc);
                return true;
            }
            else if (mc.Name.Equals("AUS-152") && mc.Scale.Equals("0"))
            {
                var mapCellList = this.GetMapObject(chartType.ToString()).Cells;
                mapCellList.Remove(mc);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true for a cell that LoadOtherProduct must not list: one whose Name is already a
        /// ProductNo in the collection, one whose title contains any of the four listed phrases, or
        /// one whose name starts with "DGT-".
        /// </summary>
        private bool FilterOtherProduct(MapCell mc, ObservableCollection<StorageItem> items)
        {
            if (items.Where(w => w.ProductNo.Equals(mc.Name)).Count() > 0)
            {
                return true;
            }
            else if (mc.Title.Contains("폐간") || mc.Title.Contains("절판") || mc.Title.Contains("절파") || mc.Title.Contains("미판매"))
            {
                return true;
            }
            else if (mc.Name.StartsWith("DGT-"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks every check box in the scale panel that UIFindClass finds for the chart. If no
        /// panel is found, nothing changes.
        /// </summary>
        public void RestoreScaleCheckForChart(string currentChartName, StackPanel StackPannel_LeftMenu)
        {
            var targetPannel = UIFindClass.FindCurrentScalePannel(currentChartName, StackPannel_LeftMenu);

            if (targetPannel != null)
            {
                foreach (System.Windows.UIElement element in targetPannel.Children)
                {
                    // Compares the runtime type's short name, so only direct children whose exact
                    // type is named CheckBox are checked. Subclasses, and check boxes nested
                    // inside further panels, are left unchanged.
                    if (element.GetType().Name.Equals("CheckBox"))
                    {
                        ((CheckBox)element).IsChecked = true;
                    }
                }
            }
        }

        /// <summary>
        /// Makes every layer of the named overlay visible and returns the overlay, leaving its own
        /// IsVisible as it was. Each layer is cast to InMemoryFeatureLayer, the type every chart
        /// overlay layer has here.
        /// </summary>
        public LayerOverlay RestoreVisibleForChart(string overlayName)
        {
            var layerOverlay = (LayerOverlay)__baseMap.Overlays[overlayName];

            foreach (InMemoryFeatureLayer layer in layerOverlay.Layers)
            {
                layer.IsVisible = true;
            }

            return layerOverlay;
        }

        /// <summary>
        /// Maps a chart type name to its category code. A name not listed is returned unchanged,
        /// which lets callers pass a code directly; for example "KENC" gives "999" and "601" gives
        /// "601".
        /// </summary>
        public string Match_CatalogtCode(string chartType)
        {
            //Electronic
            if (chartType == ChartType.AVCS.ToString()) return "101";
            else if (chartType == ChartType.ARCS.ToString()) return "102";
            else if (chartType == ChartType.E_NP.ToString()) return "103";
            else if (chartType == ChartType.ADP_TT.ToString()) return "104";
            else if (chartType == ChartType.ADP_LIGHTS.ToString()) return "105";
            else if (chartType == ChartType.ADRS1345.ToString()) return "107";
            else if (chartType == ChartType.ADRS2.ToString()) return "106";
            else if (chartType == ChartType.ADRS6.ToString()) return "108";

            //Paper
            else if (chartType == ChartType.ATT.ToString()) return "121";
            else if (chartType == ChartType.ALL.ToString()) return "122";
            else if (chartType == ChartType.ALRS.ToString()) return "123";
            else if (chartType == ChartType.ASD.ToString()) return "124";
            else if (chartType == ChartType.ADMIRALTY.ToString()) return "126";
            else if (chartType == ChartType.KOREA.ToString()) return "201";
            else if (chartType == ChartType.JAPAN.ToString()) return "301";
            else if (chartType == ChartType.AUSTRALIA.ToString()) return "401";
            else if (chartType == ChartType.US.ToString()) return "501";

            //Other Product
            else if (chartType == "OTHER PRODUCT") return "601";
            else if (chartType == ChartType.KENC.ToString()) return "999";

            return chartType;
        }

        /// <summary>
        /// The reverse mapping covers only the electronic codes and 999. Paper and other product
        /// codes are returned unchanged; for example "201" gives "201", not KOREA.
        /// </summary>
        public string Match_CatalogtName(string chartCode)
        {
            //Electronic
            if (chartCode == "101") return ChartType.AVCS.ToString();
            else if (chartCode == "102") return ChartType.ARCS.ToString();
            else if (chartCode == "103") return ChartType.E_NP.ToString();
            else if (chartCode == "104") return ChartType.ADP_TT.ToString();
            else if (chartCode == "105") return ChartType.ADP_LIGHTS.ToString();
            else if (chartCode == "107") return ChartType.ADRS1345.ToString();
            else if (chartCode == "106") return ChartType.ADRS2.ToString();
            else if (chartCode == "108") return ChartType.ADRS6.ToString();
            else if (chartCode == "999") return ChartType.KENC.ToString();

            return chartCode;
        }

        /// <summary>
        /// Replaces the map's custom zoom levels with 15 scales running from 80,000,000 down to
        /// 5,000, each about half of the one before it. Level 1 is the most zoomed out. Clearing
        /// first means repeated calls do not stack duplicate levels.
        /// </summary>
        public void SetMapZoomLevel()
        {
            this.__baseMap.ZoomLevelSet.CustomZoomLevels.Clear();
            var zoomLevel = new ZoomLevel(8.00E+07);
            this.__baseMap.ZoomLevelSet.CustomZoomLevels.Add(zoomLevel);
            zoomLevel = new ZoomLevel(4.00E+07);
            this.__baseMap.ZoomLevelSet.CustomZoomLevels.Add(zoomLevel);
            zoomLevel = new ZoomLevel(1.80E+07);
            this.__baseMap.ZoomLevelSet.CustomZoomLevels.Add(zoomLevel);
            zoomLevel = new ZoomLevel(9.00E+06);
            this.__baseMap.ZoomLevelSet.CustomZoomLevels.Add(zoomLevel);
            zoomLevel = new ZoomLevel(4.60E+06);
            this.__baseMap.ZoomLevelSet.CustomZoomLevels.Add(zoomLevel);
            zoomLevel = new ZoomLevel(2.30E+06);
            this.__baseMap.ZoomLevelSet.CustomZoomLevels.Add(zoomLevel);
            zoomLevel = new ZoomLevel(1.00E+06);
            this.__baseMap.ZoomLevelSet.CustomZoomLevels.Add(zoomLevel);
            zoomLevel = new ZoomLevel(5.00E+05);
            this.__baseMap.ZoomLevelSet.CustomZoomLevels.Add(zoomLevel);
            zoomLevel = new ZoomLevel(2.80E+05);
            this.__baseMap.ZoomLevelSet.CustomZoomLevels.Add(zoomLevel);
            zoomLevel = new ZoomLevel(1.40E+05);
            this.__baseMap.ZoomLevelSet.CustomZoomLevels.Add(zoomLevel);
            zoomLevel = new ZoomLevel(7.2E+04);
            this.__baseMap.ZoomLevelSet.CustomZoomLevels.Add(zoomLevel);
            zoomLevel = new ZoomLevel(3.6E+04);
            this.__baseMap.ZoomLevelSet.CustomZoomLevels.Add(zoomLevel);
            zoomLevel = new ZoomLevel(1.8E+04);
            this.__baseMap.ZoomLevelSet.CustomZoomLevels.Add(zoomLevel);
            zoomLevel = new ZoomLevel(9.0E+03);
            this.__baseMap.ZoomLevelSet.CustomZoomLevels.Add(zoomLevel);
            zoomLevel = new ZoomLevel(5.0E+03);
            this.__baseMap.ZoomLevelSet.CustomZoomLevels.Add(zoomLevel);
        }
    }
}
