/*
 * Exercises the catalogue application's storage and file formats against temporary files:
 * tab-separated lines parsed into StorageItem, StorageManager grouping items by unit and mirroring
 * changes to files, FileManager's typed basket, inventory and permit files, RouteFileManager's
 * many route formats, XML settings, AOS orders, scale check boxes and a SQLite ship database. Each
 * test instance makes a fresh temp folder, aims the static Global file paths into it and deletes
 * it afterwards, so a StorageManager made inside a test reads only what that test wrote. Shipped
 * files and the SQL schema are found relative to the test binaries.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Catalog.Manager;
using Catalog.Map.Model;
using Catalogue;
using Catalogue.Handler;
using Catalogue.Manager;
using Catalogue.Repository;
using Catalogue.Util;
using ThinkGeo.MapSuite.Core;
using Xunit;

namespace Catalog.Tests
{
    /// <summary>
    /// Catalogue: the Catalogue's storage lines and storages, basket/inventory/permit files, route files,
    /// settings and the ship database. Global's paths are static, so every test sits in this one
    /// class and points them at its own folder.
    /// </summary>
    public class CatalogueTests : IDisposable
    {
        /// <summary>
        /// Eleven tab-separated fields as StorageItem reads them: the first test pins the product
        /// number to field 2, unit id to field 5, expiry to field 8, onboard edition to field 10
        /// and usage to field 11. AvcsLine2 shares unit GB1001 with AvcsLine, so the two group
        /// under one parent; KoreaLine is a unit of its own.
        /// </summary>
        private const string AvcsLine = "AVCS\tGB100001\tDover Strait\t1 : 22000\tGB1001\t5\t0\t20251231\tN\t4\t3";
        private const string AvcsLine2 = "AVCS\tGB100002\tDover West\t1 : 50000\tGB1001\t2\t0\t\t\t\t4";
        private const string KoreaLine = "KOREA\tK201\tBusan Harbour\t1 : 10000\tK201\t7\t0\t\t\t\t0";

        /// <summary>
        /// A new Guid per instance, and xUnit builds a fresh instance for every test, so each test
        /// gets its own folder.
        /// </summary>
        private readonly string __dir = Path.Combine(Path.GetTempPath(), "CatalogueTests_" + Guid.NewGuid().ToString("N"));

        public CatalogueTests()
        {
            Directory.CreateDirectory(__dir);
            // StorageManager reads these paths when it is constructed, so they are set here before
            // any test creates one.
            Global.PATH_BASKET = Path.Combine(__dir, "tempBasket.txt");
            Global.PATH_INVENTORY = Path.Combine(__dir, "tempInventory.txt");
            Global.PATH_PAPERMANGEMENT = Path.Combine(__dir, "tempPaperManager.txt");
            Global.PATH_HIGHLIGHT = Path.Combine(__dir, "highlight.txt");
            // Inventory and paper files exist but are empty, so a plain StorageManager starts with
            // no items; the basket and highlight files stay absent so tests can use File.Exists to
            // show that nothing was saved.
            File.WriteAllText(Global.PATH_INVENTORY, "");
            File.WriteAllText(Global.PATH_PAPERMANGEMENT, "");
        }

        public void Dispose()
        {
            // The recursive delete also removes every file a test saved under a name from PathOf.
            Directory.Delete(__dir, true);
        }

        private string PathOf(string name) => Path.Combine(__dir, name);

        /// <summary>
        /// Walks up from the test binaries until a directory holds a Catalogue folder, then builds
        /// a path under Catalogue/install; used for the shipped config and port list.
        /// </summary>
        private static string InstallFile(params string[] parts)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "Catalogue")))
                dir = Directory.GetParent(dir).FullName;
            return Path.Combine(new[] { dir, "Catalogue", "install" }.Concat(parts).ToArray());
        }

        #region StorageItem line

        [Fact]
        public void StorageItem_Line_ReadsAndWritesTheElevenFields()
        {
            StorageItem item = new StorageItem(AvcsLine);

            Assert.Equal("GB100001", item.ProductNo);
            Assert.Equal("GB1001", item.UnitId);
            Assert.Equal("20251231", item.ExpiryDt);
            Assert.Equal("4", item.OnboardEdition);
            Assert.Equal("3", item.Usage);
            // ScaleForSort is the number after "1 : " in field 4, here 22000.
            Assert.Equal(22000, item.ScaleForSort);
            // Writing back yields the exact input, so no field is reformatted on a round trip.
            Assert.Equal(AvcsLine, item.ToItemBuilder().ToString());
        }

        [Fact]
        public void StorageItem_ShortLine_FallsBackAndIsWrittenWithElevenFields()
        {
            // Eight fields as older files hold them, with a blank unit id.
            StorageItem item = new StorageItem("ARCS\t2675\tEnglish Channel\t\t\t12\t0\t");

            // The blank unit id falls back to the product number, 2675.
            Assert.Equal("2675", item.UnitId);
            Assert.Equal("0", item.Usage);
            // A missing usage reads as "0" and a blank scale sorts as 0.
            Assert.Equal(0, item.ScaleForSort);
            // The written line is padded to eleven fields: the fallback unit id goes into field 5,
            // fields 8 to 10 stay blank and usage becomes 0.
            Assert.Equal("ARCS\t2675\tEnglish Channel\t\t2675\t12\t0\t\t\t\t0", item.ToItemBuilder().ToString());
        }

        [Fact]
        public void StorageItem_FromCell_WritesTheScaleAsTheMapTagsDo()
        {
            // The second cell has no scale, which must give an empty Scale rather than a bare "1 :
            // ".
            MapCell cell = new MapCell("GB100001", "Dover Strait") { Scale = "22000", UnitId = "GB1001", Edition = "5", Usage = "3" };
            MapCell noScale = new MapCell("E_NP1", "Sailing Directions") { UnitId = "NP1" };

            // From a cell, the scale is written as "1 : " plus the cell's Scale, field 7 takes the
            // cell's State, field 8 the expiry passed in, fields 9 and 10 stay blank and field 11
            // takes Usage.
            Assert.Equal("AVCS\tGB100001\tDover Strait\t1 : 22000\tGB1001\t5\t" + cell.State + "\t20251231\t\t\t3",
                new StorageItem("AVCS", cell, "20251231").ToItemBuilder().ToString());
            Assert.Equal("", new StorageItem("E_NP", noScale).Scale);
        }

        #endregion

        #region StorageManager

        [Fact]
        public void StorageManager_Start_LoadsInventoryAndPaperFilesGroupedByUnit()
        {
            // The trailing empty string writes a blank last line, which loading must pass over.
            File.WriteAllLines(Global.PATH_INVENTORY, new[] { AvcsLine, AvcsLine2, "" });
            File.WriteAllLines(Global.PATH_PAPERMANGEMENT, new[] { KoreaLine });

            StorageManager storage = new StorageManager();

            // Both AVCS lines share unit GB1001, so the inventory holds one parent whose ProductNo
            // is the unit id and whose children keep file order.
            StorageItem parent = Assert.Single(storage.InventoryStorage);
            Assert.True(parent.IsParent);
            Assert.True(parent.InInventory);
            Assert.Equal("GB1001", parent.ProductNo);
            Assert.Equal(new[] { "GB100001", "GB100002" }, parent.UnitItemCollection.Select(s => s.ProductNo));
            // Lines from the paper file land in a separate collection flagged as paper-product
            // items; the basket stays empty because no basket file exists.
            Assert.True(Assert.Single(storage.PaperProductStorage).InPaperProductManagerment);
            Assert.Empty(storage.BasketStorage);
            // The layer lookup by type passes over the blank line.
            Assert.Equal(new[] { AvcsLine, AvcsLine2 }, FileHandlerClass.GetItemListForType(Global.PATH_INVENTORY, "AVCS"));
        }

        [Fact]
        public void StorageManager_Add_StoresOnceAndSkipsARepeatedUnit()
        {
            StorageManager storage = new StorageManager();

            storage.Add(StorageManager.STORAGE_TYPE.BASKET, AvcsLine, true);
            storage.Add(StorageManager.STORAGE_TYPE.BASKET, AvcsLine2, true);
            // The repeated AvcsLine is dropped: the parent keeps two children and the file two
            // lines, not three.
            storage.Add(StorageManager.STORAGE_TYPE.BASKET, AvcsLine, true);

            Assert.Equal(2, Assert.Single(storage.BasketStorage).UnitItemCollection.Count);
            Assert.Equal(new[] { AvcsLine, AvcsLine2 }, File.ReadAllLines(Global.PATH_BASKET));
        }

        [Fact]
        public void StorageManager_AddWithoutStore_LeavesTheFile()
        {
            StorageManager storage = new StorageManager();

            // The two-argument overload adds to memory only; the basket file is never created.
            storage.Add(StorageManager.STORAGE_TYPE.BASKET, AvcsLine);

            Assert.Single(storage.BasketStorage);
            Assert.False(File.Exists(Global.PATH_BASKET));
        }

        [Fact]
        public void StorageManager_Remove_TakesTheUnitOutOfMemoryAndFile()
        {
            File.WriteAllLines(Global.PATH_INVENTORY, new[] { AvcsLine, AvcsLine2, KoreaLine });
            StorageManager storage = new StorageManager();
            // Picks the AVCS parent built from the first two lines, leaving the KOREA unit as a
            // second parent.
            StorageItem parent = storage.InventoryStorage.First(w => w.ProductType.Equals("AVCS"));

            // Removing a parent with the save flag takes both its child lines out of memory and
            // rewrites the file with only the remaining unit.
            storage.Remove(StorageManager.STORAGE_TYPE.INVENTORY, parent, true);

            Assert.Equal("KOREA", Assert.Single(storage.InventoryStorage).ProductType);
            Assert.Equal(new[] { KoreaLine }, File.ReadAllLines(Global.PATH_INVENTORY));

            // An item that matches no stored unit removes nothing.
            storage.Remove(StorageManager.STORAGE_TYPE.INVENTORY, new StorageItem(AvcsLine), true);
            Assert.Single(storage.InventoryStorage);
        }

        [Fact]
        public void StorageManager_AddRange_RefusesTheSameUnitAndClearsExpiryOutsideInventory()
        {
            StorageManager storage = new StorageManager();
            // Builder groups the two cells by their shared UnitId into one parent with two
            // children.
            ObservableCollection<StorageItem> found = StorageHandler.Builder("AVCS", new List<MapCell>
            {
                new MapCell("GB100001", "Dover Strait") { Scale = "22000", UnitId = "GB1001" },
                new MapCell("GB100002", "Dover West") { Scale = "22000", UnitId = "GB1001" },
            });
            StorageItem parent = Assert.Single(found);
            // Expiry is set on the parent and a child so the test can show AddRange clears it when
            // the target is not the inventory.
            parent.ExpiryDt = "20251231";
            parent.UnitItemCollection[0].ExpiryDt = "20251231";

            storage.AddRange(StorageManager.STORAGE_TYPE.BASKET, parent, true);
            // A clone of the same unit is refused, so the stored parent stays the original
            // instance.
            storage.AddRange(StorageManager.STORAGE_TYPE.BASKET, parent.Clone(), true);

            Assert.Same(parent, Assert.Single(storage.BasketStorage));
            Assert.Equal("", parent.ExpiryDt);
            // Two lines, one per child, and none for the refused clone.
            Assert.Equal(2, File.ReadAllLines(Global.PATH_BASKET).Length);

            // The list overload without the save flag keeps the file as it is.
            storage.AddRange(StorageManager.STORAGE_TYPE.HIGHLIGHT, new List<StorageItem>(found));
            Assert.Single(storage.HighlightStorage);
            Assert.False(File.Exists(Global.PATH_HIGHLIGHT));
        }

        [Fact]
        public void StorageManager_Find_ReturnsTheStoredItemWithItsFlagsOrTheArgument()
        {
            File.WriteAllLines(Global.PATH_INVENTORY, new[] { KoreaLine });
            StorageManager storage = new StorageManager();
            storage.Add(StorageManager.STORAGE_TYPE.BASKET, KoreaLine);
            // The clone is a different object from anything stored, so Find has to match by
            // content.
            StorageItem asked = storage.BasketStorage[0].Clone();

            StorageItem found = storage.Find(asked);

            // Find returns the inventory's own instance rather than the argument, with InBasket
            // set because the same unit sits in the basket and InHighlight clear because the
            // highlight holds nothing.
            Assert.Same(storage.InventoryStorage[0], found);
            Assert.True(found.InBasket);
            Assert.False(found.InHighlight);

            StorageItem other = new StorageItem(AvcsLine);
            // An item found in no storage comes back as the very object passed in.
            Assert.Same(other, storage.Find(other));
        }

        #endregion

        #region FileManager: basket, inventory and permit files

        /// <summary>
        /// Fills a fresh StorageManager's basket in memory only, so FileManager.Save is the only
        /// writer in these tests.
        /// </summary>
        private StorageManager BasketWith(params string[] lines)
        {
            StorageManager storage = new StorageManager();
            foreach (string line in lines)
                storage.Add(StorageManager.STORAGE_TYPE.BASKET, line);
            return storage;
        }

        [Fact]
        public void FileManager_BasketFile_WithRoute_SavesAndLoads()
        {
            StorageManager storage = BasketWith(AvcsLine, KoreaLine);
            string path = PathOf("basket.txt");

            using (FileManager fm = new FileManager())
            {
                // Save takes the storage by ref, then the file type and a WKT route string.
                fm.Save(path, StorageManager.STORAGE_TYPE.BASKET, ref storage, FileManager.FileType.Basket, "LINESTRING(129 35,130 36)");
                Dictionary<string, List<string>> loaded = fm.Load(FileManager.FileType.Basket, path);

                // The first line names the storage kind, which Load checks against the requested
                // file type.
                Assert.Equal("#TYPE|BASKET", File.ReadLines(path).First());
                // The AVCS entry is the unit-level line: its second field is the unit id GB1001,
                // not a cell number.
                Assert.Equal("GB1001", loaded["AVCS"].Single().Split('\t')[1]);
                Assert.Equal(KoreaLine, loaded["KOREA"].Single());
                // The route comes back under the "#Route" key, and BuilderRouteForCatalog leaves
                // it unchanged because no longitude jumps across the date line.
                Assert.Equal("LINESTRING(129 35,130 36)", loaded["#Route"].Single());
                Assert.Equal("LINESTRING(129 35,130 36)", RouteFileManager.BuilderRouteForCatalog(loaded["#Route"].Single()));
            }
        }

        [Fact]
        public void FileManager_BasketFile_WithoutRoute_HasNoRouteLine()
        {
            StorageManager storage = BasketWith(KoreaLine);
            string path = PathOf("basket.txt");

            using (FileManager fm = new FileManager())
            {
                // The short overload saves with no route.
                fm.Save(path, StorageManager.STORAGE_TYPE.BASKET, ref storage);
                Dictionary<string, List<string>> loaded = fm.Load(FileManager.FileType.Basket, path);

                Assert.Equal(new[] { "#TYPE|BASKET", KoreaLine }, File.ReadAllLines(path));
                // A basket load still has a "#Route" key, here with an empty list.
                Assert.Empty(loaded["#Route"]);
            }
        }

        [Fact]
        public void FileManager_InventoryFile_SavesAndLoadsWithoutRoute()
        {
            File.WriteAllLines(Global.PATH_INVENTORY, new[] { KoreaLine });
            StorageManager storage = new StorageManager();
            string path = PathOf("inventory.txt");

            using (FileManager fm = new FileManager())
            {
                // The inventory is saved with the basket file type and no route, as the main window does.
                fm.Save(path, StorageManager.STORAGE_TYPE.INVENTORY, ref storage, FileManager.FileType.Basket, "");
                Dictionary<string, List<string>> loaded = fm.Load(FileManager.FileType.Inventory, path);

                // The header follows the storage type, INVENTORY, not the FileType.Basket
                // argument.
                Assert.Equal(new[] { "#TYPE|INVENTORY", KoreaLine }, File.ReadAllLines(path));
                Assert.Equal(KoreaLine, loaded["KOREA"].Single());
                Assert.False(loaded.ContainsKey("#Route"));
                // A route line in an inventory file is not taken as a route.
                File.AppendAllText(path, "#Route\tLINESTRING(1 2,3 4)\r\n");
                Assert.False(fm.Load(FileManager.FileType.Inventory, path).ContainsKey("#Route"));
            }
        }

        [Fact]
        public void FileManager_Load_RefusesAFileOfTheOtherKind()
        {
            string path = PathOf("inventory.txt");
            File.WriteAllLines(path, new[] { "#TYPE|INVENTORY", KoreaLine });

            using (FileManager fm = new FileManager())
            {
                // Load returns null when the header names another kind, for both the basket and
                // the permit file types.
                Assert.Null(fm.Load(FileManager.FileType.Basket, path));
                Assert.Null(fm.Load(FileManager.FileType.Permit, path));
            }
        }

        [Fact]
        public void FileManager_Load_ReadsTheProductListExport()
        {
            string path = PathOf("export.txt");
            // A product list export, with a column header row in place of a #TYPE header.
            File.WriteAllLines(path, new[]
            {
                "Product Type\tProduct Number\tProduct Title\tScale\tStatus",
                "ENC Units\tGB1001\tDover\t\tNew",
                "TotalTide\tTT1\tTides\t\tNew",
                "Paper Charts\t2675\tChannel\t1 : 50000\tNew",
                "#ShipName|",
                "ENC Units\tGB9999\tAfter\t\tNew",
            });

            using (FileManager fm = new FileManager())
            {
                Dictionary<string, List<string>> loaded = fm.Load(FileManager.FileType.Basket, path);

                // "ENC Units" in the first field is renamed to AVCS and the rest of the line is
                // kept.
                Assert.Equal("AVCS\tGB1001\tDover\t\tNew", loaded["AVCS"].Single());
                // The other export names map to ADP_TT and PARERCHART; the line after "#ShipName|"
                // is not read into the AVCS list, or the Single check on it would fail.
                Assert.Single(loaded["ADP_TT"]);
                Assert.Single(loaded["PARERCHART"]);
            }
        }

        [Fact]
        public void FileManager_LoadPermit_ReadsCellsAndExpiryDates()
        {
            string path = PathOf("PERMIT.TXT");
            // A permit file carries the :DATE, :VERSION and :ENC header lines; in the expected
            // results each key is the first eight characters of a line and each date the next
            // eight.
            File.WriteAllLines(path, new[] { ":DATE 20250101 00:00", ":VERSION 2", ":ENC", "GB10000120251231ABCDEF0123456789,0,5,GB", "GB10000220260630ABCDEF0123456789,0,5,GB" });
            string notPermit = PathOf("other.txt");
            // Same shape but :ECS in place of :ENC, which the permit reader must refuse.
            File.WriteAllLines(notPermit, new[] { ":DATE", ":VERSION", ":ECS" });

            using (FileManager fm = new FileManager())
            {
                Dictionary<string, string> permits = fm.LoadPermit(FileManager.FileType.Permit, path);

                Assert.Equal("20251231", permits["GB100001"]);
                Assert.Equal("20260630", permits["GB100002"]);
                // Refusal gives null, not an empty dictionary.
                Assert.Null(fm.LoadPermit(FileManager.FileType.Permit, notPermit));
            }
        }

        #endregion

        #region Route files

        /// <summary>
        /// 129.5 E, 35.25 N and 130.75 E, 36.5 N; every route test expects these two points back in
        /// WKT as longitude then latitude.
        /// </summary>
        private static readonly Collection<Vertex> RouteVertices = new Collection<Vertex> { new Vertex(129.5, 35.25), new Vertex(130.75, 36.5) };

        /// <summary>
        /// The same points in degrees and decimal minutes: 15.000 minutes is 15 / 60 = 0.25 degree,
        /// so "35 15.000" N is 35.25.
        /// </summary>
        private static List<TableRoutePosition> RouteTable() => new List<TableRoutePosition>
        {
            new TableRoutePosition { Lat = "35 15.000", LatH = "N", Lon = "129 30.000", LonH = "E" },
            new TableRoutePosition { Lat = "36 30.000", LatH = "N", Lon = "130 45.000", LonH = "E" },
        };

        /// <summary>
        /// Reads a route file with the reader BinderRoute hands its format to. BinderRoute itself
        /// cannot run under Mono: its error path shows a WPF message box.
        /// </summary>
        private static string ReadRoute(string reader, string path)
        {
            // The readers are private static methods taking the path; one renamed or made an
            // instance method makes GetMethod return null and the test fail at Invoke. Exceptions
            // thrown inside reach the test wrapped in TargetInvocationException.
            return (string)typeof(RouteFileManager).GetMethod(reader, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { path });
        }

        [Fact]
        public void Route_CatalogFormat_SavesAndLoads()
        {
            string path = PathOf("leg.route");

            // SaveRouteForCatalog returns true on success, and its reader gives the WKT back
            // unchanged.
            Assert.True(RouteFileManager.SaveRouteForCatalog(path, "LINESTRING(129.5 35.25,130.75 36.5)"));
            Assert.Equal("LINESTRING(129.5 35.25,130.75 36.5)", ReadRoute("LoadRouteForCatalog", path));
        }

        [Fact]
        public void Route_RtzFormats_SaveAndLoad()
        {
            // All three RTZ writers produce files that the single BuilderRouteForRTZ reader
            // accepts.
            Assert.True(RouteFileManager.SaveRouteForRTZ10(PathOf("v10.rtz"), RouteVertices));
            Assert.True(RouteFileManager.SaveRouteForRTZ12(PathOf("v12.rtz"), RouteVertices));
            Assert.True(RouteFileManager.SaveRouteForFURUNORTZ(PathOf("furuno.rtz"), RouteVertices));

            // Latitudes are taken as written ("###.000000"); longitudes go through the date-line check.
            foreach (string name in new[] { "v10.rtz", "v12.rtz", "furuno.rtz" })
                Assert.Equal("LINESTRING(129.5 35.250000,130.75 36.500000)", ReadRoute("BuilderRouteForRTZ", PathOf(name)));
        }

        [Fact]
        public void Route_TextAndCsvFormats_SaveAndLoad()
        {
            // FURUNO text is read back by the FURUNO ECDIS reader and CSV by the JRC reader.
            Assert.True(RouteFileManager.SaveRouteForFURUNO(PathOf("leg.txt"), RouteTable()));
            Assert.True(RouteFileManager.SaveRouteForCSV(PathOf("leg.csv"), RouteTable()));

            Assert.Equal("LINESTRING(129.5 35.25,130.75 36.5)", ReadRoute("BuilderRouteForFURUNOECDIS", PathOf("leg.txt")));
            Assert.Equal("LINESTRING(129.5 35.25,130.75 36.5)", ReadRoute("BuilderRouteForJRC", PathOf("leg.csv")));
        }

        /// <summary>
        /// Formats that are only read here; each row's text is a minimal file in that format
        /// holding the same two waypoints, with "-" lines filling the rows ahead of them. In the
        /// RT3 row the expected coordinates equal the attribute values divided by 60: 2115 / 60 =
        /// 35.25 and 7770 / 60 = 129.5.
        /// </summary>
        [Theory]
        [InlineData("BuilderRouteForFURUNOTXT", "MAX_POWER\tSPEED\tETDWPNO\tETAWPNO\tOPTIMIZED\tBUDGET\n-\n-\n-\n-\n1\t35 15.000 N\t129 30.000 E\n2\t36 30.000 N\t130 45.000 E\n")]
        [InlineData("BuilderRouteForASCII", "NAME\tLAT\tLON\nWP1\t35 15.000 N\t129 30.000 E\nWP2\t36 30.000 N\t130 45.000 E\n")]
        [InlineData("BuilderRouteForYTN", "Marine Electronic Co.\n-\n-\n-\n-\n-\n-\n-\n-\n-\n-\n-\n-\n-\n1\t 35 15.000 N\t 129 30.000 E\n2\t 36 30.000 N\t 130 45.000 E\n")]
        [InlineData("BuilderRouteForTOKIMEC", "Route Name:,LEG\n-\n-\n-\n-\n-\n-\n-\nID,LAT,LON,\n1,35-15.000'N,129-30.000'E\n2,36-30.000'N,130-45.000'E\n")]
        [InlineData("BuilderRouteForRT3", "<Route><WayPoints><WayPoint Lat=\"2115\" Lon=\"7770\"/><WayPoint Lat=\"2190\" Lon=\"7845\"/></WayPoints></Route>")]
        public void Route_ReadOnlyFormats_Load(string reader, string contents)
        {
            string path = PathOf("leg.route");
            // Newlines become CRLF and the file is written as UTF-8.
            File.WriteAllText(path, contents.Replace("\n", "\r\n"), Encoding.UTF8);

            Assert.Equal("LINESTRING(129.5 35.25,130.75 36.5)", ReadRoute(reader, path));
        }

        [Fact]
        public void Route_FileOfAnotherFormat_GivesNoRoute()
        {
            string path = PathOf("notes.txt");
            File.WriteAllText(path, "Some notes here\r\n35 15.000 N\r\n");

            // A file in another format gives an empty string, not null or an exception, from each
            // reader tried.
            Assert.Equal("", ReadRoute("LoadRouteForCatalog", path));
            Assert.Equal("", ReadRoute("BuilderRouteForFURUNOECDIS", path));
            Assert.Equal("", ReadRoute("BuilderRouteForRTZ", path));
        }

        [Fact]
        public void Route_Longitudes_StayContinuousAcrossTheDateLine()
        {
            // The expected values keep every step short: -179 after 179 becomes -179 + 360 = 181,
            // and the following 179.5 needs no shift.
            Assert.Equal("LINESTRING(179 10,181 11,179.5 12)", RouteFileManager.BuilderRouteForCatalog("LINESTRING(179 10,-179 11,179.5 12)"));
            // The other way round, 179 after -179 becomes 179 - 360 = -181.
            Assert.Equal("LINESTRING(-179 10,-181 11)", RouteFileManager.BuilderRouteForCatalog("LINESTRING(-179 10,179 11)"));
            // Degrees plus minutes over 60, negated for S: 35 + 15 / 60 = 35.25, giving -35.25.
            Assert.Equal("-35.25", RouteFileManager.BuildPositionString("35", "15.000", "S"));
        }

        #endregion

        #region Settings

        [Fact]
        public void Settings_ShippedConfig_Loads()
        {
            // LoadConfig returns object, so the result is cast to the type it was asked to read.
            SettingInfo settings = (SettingInfo)new XmlHandlerClass().LoadConfig(InstallFile("Configuration", "catalog_config.xml"), typeof(SettingInfo));

            Assert.NotNull(settings);
            Assert.True(settings.displayLabel);
            Assert.False(settings.UseXTD);
            // The shipped file lists no window states.
            Assert.Empty(settings.windowStatus);
        }

        [Fact]
        public void Settings_SaveAndLoad_RoundTrip()
        {
            string path = PathOf("catalog_config.xml");
            // displayRouteLabel is left at its default so the reload can show it comes back false.
            SettingInfo settings = new SettingInfo { displayLabel = true, addDirectlyBasket = true, updateURL = "http://127.0.0.1/update", UseXTD = true, BufferXTD = 2.5 };
            settings.windowStatus.Add(new WINDOWS { NAME = "BASKET", STATUS = "Normal", WIDTH = 510, HEIGHT = 420 });
            XmlHandlerClass handler = new XmlHandlerClass();

            // Save returns true on success; the reload through LoadConfig then checks each field
            // that was set.
            Assert.True(handler.Save(settings, path));
            SettingInfo loaded = (SettingInfo)handler.LoadConfig(path, typeof(SettingInfo));

            Assert.True(loaded.displayLabel);
            Assert.False(loaded.displayRouteLabel);
            Assert.True(loaded.addDirectlyBasket);
            Assert.Equal("http://127.0.0.1/update", loaded.updateURL);
            Assert.True(loaded.UseXTD);
            Assert.Equal(2.5, loaded.BufferXTD);
            WINDOWS window = Assert.Single(loaded.windowStatus);
            Assert.Equal(420, window.HEIGHT);
        }

        [Fact]
        public void Settings_UnreadableOrUnsupported_GiveNullOrFalse()
        {
            string path = PathOf("catalog_config.xml");
            XmlHandlerClass handler = new XmlHandlerClass();

            // No file at the path gives null.
            Assert.Null(handler.LoadConfig(path, typeof(SettingInfo)));
            // Well-formed XML in another layout also gives null rather than a half-filled object.
            File.WriteAllText(path, "<CATALOG VERSION=\"2\"><DISPLAY_LABEL>true</DISPLAY_LABEL></CATALOG>");
            Assert.Null(handler.LoadConfig(path, typeof(SettingInfo)));
            // Save refuses a type it does not handle, here a StorageItem, by returning false.
            Assert.False(handler.Save(new StorageItem(), path));
        }

        [Fact]
        public void Settings_VesselConfig_SaveKeepsWhatTheLauncherWrote()
        {
            string path = PathOf("Registration_config.xml");
            // The launcher's own VesselConfig type writes the file first, including vessel fields
            // this application never edits.
            eManager.VesselConfig launcher = new eManager.VesselConfig();
            launcher.Vessel.IMO = "9123456";
            launcher.Vessel.VOYAGE = "V-12";
            launcher.Vessel.DEPARTURE.PORT = "BUSAN";
            launcher.Vessel.ROTATION = "LINESTRING(129 35,130 36)";
            launcher.Registration.SHIPNAME = "SEA STAR";
            launcher.Registration.IMO = "9123456";
            Assert.True(new eManager.XmlMangerClass().Save(launcher, path));
            XmlHandlerClass handler = new XmlHandlerClass();

            // This application reads the same file into its own VesselConfig, changes only the
            // ship name and saves over it.
            VesselConfig config = (VesselConfig)handler.LoadConfig(path, typeof(VesselConfig));
            config.Registration.SHIPNAME = "SEA STAR II";
            Assert.True(handler.Save(config, path));
            eManager.VesselConfig loaded = new eManager.XmlMangerClass().LoadConfig(path);

            // Reading back with the launcher's class shows the edit landed and the voyage,
            // departure port and rotation survived the save.
            Assert.Equal("SEA STAR II", loaded.Registration.SHIPNAME);
            Assert.Equal("V-12", loaded.Vessel.VOYAGE);
            Assert.Equal("BUSAN", loaded.Vessel.DEPARTURE.PORT);
            Assert.Equal("LINESTRING(129 35,130 36)", loaded.Vessel.ROTATION);
        }

        [Fact]
        public void Start_ShippedPortList_Reads()
        {
            // Only the first entry of the shipped port list is checked: a non-empty name and a
            // latitude within plus or minus 90.
            Port_Info port = FileHandlerClass.GetPortList(InstallFile("Data", "AppData", "Port", "PORT_INFORMATION.txt")).First();

            Assert.False(string.IsNullOrEmpty(port.PortName));
            Assert.InRange(double.Parse(port.Latitude), -90, 90);
        }

        #endregion

        #region AOS file

        [Fact]
        public void AosFile_GivesOrderedProductsAndRoute()
        {
            string path = PathOf("order.aos");
            File.WriteAllText(path, "<?xml version=\"1.0\" encoding=\"utf-8\"?><AOS><VESSEL><ROTATION><![CDATA[LINESTRING(129 35,130 36)]]></ROTATION></VESSEL>"
                + "<CATALOG><ITEM><TYPE>101</TYPE><NUMBER>GB1001</NUMBER><TITLE><![CDATA[Dover]]></TITLE></ITEM></CATALOG></AOS>");
            List<StorageItem> items = new List<StorageItem>();
            string route = "";

            // Null means success; the list gets one item per ITEM with its TYPE and NUMBER, and
            // the route comes back through the ref parameter from VESSEL/ROTATION.
            Assert.Null(XmlSupportForAOS.GetAOSList_ALDALIN(path, items, ref route));
            StorageItem item = Assert.Single(items);
            Assert.Equal("101", item.ProductType);
            Assert.Equal("GB1001", item.ProductNo);
            Assert.Equal("LINESTRING(129 35,130 36)", route);

            File.WriteAllText(path, "#TYPE|BASKET");
            // A file that is not AOS XML gives a non-null result.
            Assert.NotNull(XmlSupportForAOS.GetAOSList_ALDALIN(path, items, ref route));
        }

        #endregion

        #region Map: scale boxes

        /// <summary>
        /// Each row pairs a check box name with a chart type and a sample scale (a usage band for
        /// AVCS) that the map files in that box's layer.
        /// </summary>
        [Theory]
        [InlineData("CheckBox_Scale_Harbour", "AVCS", 5)]
        [InlineData("CheckBox_KENC_Scale_Overview", "AVCS", 1)]
        [InlineData("CheckBox_Paper_Korea_Scale_22000", "KOREA", 50000)]
        [InlineData("CheckBox_Scale_4000_under", "ARCS", 3000)]
        public void ScaleCheckBox_CarriesTheLayerItsBandIsFiledIn(string checkBox, string chart, long scale)
        {
            // A route or area search reads the ticked boxes' keys as layers of the chart's overlay;
            // the map puts a chart of that scale (AVCS and KENC: usage band) in this layer.
            Assert.Equal(UIFindClass.FindLayerNameFormScale(chart, scale), LayerHandlerClass.GetScaleLayerNameOfCheckBox(checkBox));
        }

        #endregion

        #region Ship database

        private string ShipDatabase()
        {
            string db = PathOf("client_storage.db");
            // The schema script sits beside the test binaries under sql.
            string schema = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sql", "client_storage.sql"));
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + db))
            {
                conn.Open();
                // The whole script runs as one command.
                new SQLiteCommand(schema, conn).ExecuteNonQuery();
                // Code 999 gets a version but no TB_CFG_CODE row, and only code 101 gets a
                // timestamp.
                SQLiteCommand insert = new SQLiteCommand(
                    "INSERT OR REPLACE INTO TB_CFG_CODE (CODE, CAT_CD, NAME, TIMESTAMP) VALUES ('101', 'C201', 'UKHO', @ts), ('102', 'C201', 'KOREA', NULL), ('305', 'C201', 'NOTICE BOARD', NULL);" +
                    "INSERT OR REPLACE INTO TB_INFO_VERSION (CAT_CD, CODE, VERSION) VALUES ('C201', '101', 202501), ('C201', '102', 202502), ('C201', '305', 7), ('C201', '999', 1);", conn);
                // The timestamp is stored as bytes, and GetLastUpdateDate is expected to give back
                // the text "2025-01-06".
                insert.Parameters.AddWithValue("@ts", Encoding.Default.GetBytes("2025-01-06"));
                insert.ExecuteNonQuery();
            }
            return "Data Source=" + db;
        }

        [Fact]
        public void ShipDatabase_VersionsAndLastUpdate_Read()
        {
            string conn = ShipDatabase();

            List<VersionInfo> versions = DbHandlerClass.GetChartVersionInfos(conn);
            string lastUpdate = DbHandlerClass.GetLastUpdateDate(conn);

            Assert.Equal("2025-01-06", lastUpdate);
            // A past date counts as due for update; today's date does not.
            Assert.True(Catalogue.Util.Utility.UpdateDateCheck(lastUpdate));
            Assert.False(Catalogue.Util.Utility.UpdateDateCheck(DateTime.Now.ToString("yyyy-MM-dd")));
            // Fifteen entries are expected although only four version rows are inserted here.
            Assert.Equal(15, versions.Count);
            VersionInfo ukho = versions.Single(v => v.Code.Equals("101"));
            Assert.Equal("UKHO", ukho.Name);
            Assert.Equal("202501", ukho.Version);
            Assert.Equal("2025-01-06", ukho.DateStamp);
            // Fixed names for some codes; a version with no code row has no name and no stamp.
            Assert.Equal("NOTICE", versions.Single(v => v.Code.Equals("305")).Name);
            Assert.Equal("", versions.Single(v => v.Code.Equals("999")).Name);
            Assert.Equal("", versions.Single(v => v.Code.Equals("102")).DateStamp);
        }

        #endregion
    }
}
