/*
 * Runs the ship-side package update end to end against throwaway SQLite databases: helpers build
 * maps, inventory and notices into a zipped package the shore way, PackageManager unzips it into a
 * per-test folder and either previews it or writes it into a ship database, and the tests count
 * rows and read back through the SQL services. Further tests cover repeated and changed packages,
 * withdrawn charts, unknown invokers, missing parts and OrderManager's order and request XML.
 * Every helper makes fresh temp folders and database files, so tests share no state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Catalog.App.Component;
using Catalog.Client;
using Catalog.Code;
using PackageManager = Catalog.Client.PackageManager;
using Catalog.Inventory.New;
using Catalog.Map.Model;
using Catalog.Notice;
using Catalog.Package;
using Catalog.Package.Zip;
using Feather.Core.Data;
using Feather.Core.Net;
using Galtalix.Core;
using Xunit;

namespace Catalog.Tests
{
    /// <summary>
    /// A ship database made from Catalog.Client's schema file (sql/client_storage.sql), which carries the code
    /// rows the package job reads (map types C101, media types C102, message types C201).
    /// </summary>
    public static class ShipDatabase
    {
        /// <summary>
        /// Walks up from the test binaries until a folder holds
        /// Catalog.Client/sql/client_storage.sql, so the schema is read from the project folder
        /// found above them.
        /// </summary>
        public static string SchemaFile
        {
            get
            {
                var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                while (dir != null && !File.Exists(Path.Combine(dir.FullName, "Catalog.Client", "sql", "client_storage.sql")))
                    dir = dir.Parent;
                return Path.Combine(dir.FullName, "Catalog.Client", "sql", "client_storage.sql");
            }
        }

        /// <summary>
        /// Each call makes a new database file with a random name in the temp folder, runs the
        /// schema on it and hands the connection back closed; Scalar opens it itself when asked.
        /// </summary>
        public static SQLiteConnection Create()
        {
            var conn = new SQLiteConnection("Data Source=" + Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".db"));
            conn.Open();
            Exec(conn, File.ReadAllText(SchemaFile));
            conn.Close();
            return conn;
        }

        /// <summary>
        /// Unlike Scalar, Exec does not open the connection, so it must already be open, as it is
        /// inside Create.
        /// </summary>
        public static void Exec(IDbConnection conn, string sql, params object[] args)
        {
            using (var cmd = (SQLiteCommand)conn.CreateCommand())
            {
                cmd.CommandText = sql;
                // Arguments bind in order to @p0, @p1 and so on in the SQL.
                for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("@p" + i, args[i]);
                cmd.ExecuteNonQuery();
            }
        }

        public static object Scalar(IDbConnection conn, string sql, params object[] args)
        {
            // Opens only if closed and closes in finally, so the connection is left closed after
            // every query.
            if (ConnectionState.Open != conn.State) conn.Open();
            try
            {
                using (var cmd = (SQLiteCommand)conn.CreateCommand())
                {
                    cmd.CommandText = sql;
                    for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("@p" + i, args[i]);
                    return cmd.ExecuteScalar();
                }
            }
            finally { conn.Close(); }
        }
    }

    public class ClientTests
    {
        /// <summary>
        /// One map with one cell, a two-point polygon and one unit of sale, every object marked
        /// with the same state so a package can add, modify or remove them; version becomes the map
        /// metadata version, later read back under code 101.
        /// </summary>
        internal static MapObject Map(string edition, DataState state = DataState.Added, int version = 7)
        {
            var cell = new MapCell("GB100001", "Approaches") { Scale = "25000", Usage = "5", Edition = edition, UnitId = "U1", State = state };
            var poly = new Polygon(1, new PositionCollection()) { State = state };
            poly.AddPosition(new Position(51.507351M, -0.127758M) { No = 1, State = state });
            poly.AddPosition(new Position(51.6M, -0.2M) { No = 2, State = state });
            cell.AddPolygon(poly);
            var map = new MapObject { Metadata = new MapMetadata { CategoryCode = "101", TypeCode = "102", Edition = edition, Version = version, State = state } };
            map.AddCell(cell);
            map.AddUnitOfSale(new UnitOfSale("U1", "Unit title", "CAT1", "5", "P") { State = state });
            return map;
        }

        /// <summary>Two ships of one customer holding the same item.</summary>
        internal static InventoryBundle Inventory(string edition)
        {
            // Two ships of one customer each hold GB100001 at the given edition, which is why two
            // inventory rows are expected; the version 4 set here is later expected under code
            // 201.
            return new InventoryBundle(new[] { "S01", "S02" }.Select(ship =>
                new Catalog.Inventory.New.Inventory { CustCode = "C01", CustName = "Owner", ShipCode = ship, ShipName = "Sea " + ship, IMO = "9123456", Version = 4 }
                    .Add(new InventoryItem("GB100001", "Approaches") { Edition = edition, AutoGB = "A" })));
        }

        internal static NoticeBundle Notices(string subject)
        {
            // Notice 3 with one attached file, chartlist.bin; bundle version 9 is the value later
            // expected under code 305.
            var bundle = new NoticeBundle { Version = 9 };
            bundle.AddNotice(new Catalog.Notice.Notice(3, new NoticeContent { CustCode = "C01", Subject = new CData(subject), Body = new CData("Body"), RegId = new CData("admin"), RegIP = "127.0.0.1" })
                .AddFile(new NoticeFile { Idx = 11, Name = "Chart list", FileName = "chartlist.bin", MimeType = "text/plain" }));
            return bundle;
        }

        /// <summary>
        /// Builds maps, inventory and notices into one package zip (update.zip in the returned
        /// folder) the way the shore side does: the Catalog.App.Component builders, the manifest saved beside the
        /// parts, then IonicPackageZipHandler.
        /// </summary>
        internal static string BuildPackage(string root, string edition, string subject, Action<DataPackage> change = null, int segmentSize = 0, string list = "GB100001", DataState state = DataState.Added, int version = 7)
        {
            // Everything is built inside root/build, where update.zip also ends up; that folder is
            // returned as the zip source.
            var build = Directory.CreateDirectory(Path.Combine(root, "build")).FullName;
            // The notice's attached file must exist in the build folder; its text is the list
            // argument, later read back from the ship side's temp folder.
            File.WriteAllText(Path.Combine(build, "chartlist.bin"), list);
            var context = PackageContext.New();
            context.InputPath = context.OutputPath = context.ProbingPath = build;
            var package = DataPackage.New(context);
            var conn = ShipDatabase.Create();
            // A separate fresh ship database serves only the code lookups the map metadata headers
            // need.
            var factory = PackageFactory.New(MapMetadataHeaderProvider.New(CatalogCodes.New(ClientCodeService.New(conn))));
            factory.MapBuilder(package).Build(new[] { Map(edition, state, version) });
            factory.InventoryBuilder(package).Build(new[] { Inventory(edition) });
            factory.NoticeBuilder(package).Build(Notices(subject));
            // The hook runs after the builders and before the manifest is saved, so edits to
            // manifest invokers reach the zipped manifest.
            if (change != null) change(package);
            package.GetManifestDesigner().Save(TransferSource.Writable(context.GetProbingPath("manifest.xml")));

            var setting = PackageZipSetting.New();
            setting.InputPath = setting.OutputPath = build;
            setting.SegmentSize = segmentSize;
            // Any segment size above zero turns file segmentation on; zero keeps a single zip.
            setting.UseFileSegment = 0 < segmentSize;
            using (var zip = new IonicPackageZipHandler(setting))
                Assert.NotNull(zip.Compress("update.zip", package));
            return build;
        }

        /// <summary>
        /// A new random folder under temp for one package or one import.
        /// </summary>
        internal static string Root() { return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName; }

        /// <summary>Unzips into root/target and loads the package, as UpdateWizard's UpdatePackageManager does.</summary>
        static DataPackage Import(PackageManager manager, string zipDir, string root)
        {
            // Unzips from zipDir into root/target, the folder Manager points its input and probing
            // paths at; the missing-manifest test shows Import returns null when no package can be
            // loaded.
            var setting = PackageZipSetting.New();
            setting.InputPath = zipDir;
            setting.OutputPath = Directory.CreateDirectory(Path.Combine(root, "target")).FullName;
            return manager.Import("update.zip", setting);
        }

        static PackageManager Manager(IDbConnection conn, string root)
        {
            var context = PackageContext.New();
            // The target folder is created by Import, not here; notice files go to root/temp,
            // where the first test finds chartlist.bin.
            context.InputPath = context.ProbingPath = Path.Combine(root, "target");
            context.OutputPath = Directory.CreateDirectory(Path.Combine(root, "temp")).FullName;
            return PackageManager.New(context, conn);
        }

        /// <summary>
        /// Valid reports whether Update applied the package; the manager is disposed after each
        /// run.
        /// </summary>
        static void ImportAndUpdate(IDbConnection conn, string zipDir, string root, bool valid = true)
        {
            using (var manager = Manager(conn, root))
                Assert.Equal(valid, manager.Update(Import(manager, zipDir, root)).Valid);
        }

        /// <summary>
        /// COUNT(*) comes back from SQLite as a 64-bit integer, hence the cast to long.
        /// </summary>
        static long Count(IDbConnection conn, string table) { return (long)ShipDatabase.Scalar(conn, "SELECT COUNT(*) FROM " + table); }

        [Fact]
        public void PackageWithMapsInventoryAndNoticesIsImported()
        {
            var root = Root();
            var conn = ShipDatabase.Create();
            ImportAndUpdate(conn, BuildPackage(root, "3", "Hello"), root);

            var map = Assert.Single(SqlMapService.New(conn).SelectAll());
            Assert.Equal("3", map.Metadata.Edition);
            var cell = Assert.Single(map.Cells);
            Assert.Equal(new[] { "GB100001", "Approaches", "25000", "U1" }, new[] { cell.Name, cell.Title, cell.Scale, cell.UnitId });
            // Decimal coordinates come back exactly, all six places included.
            Assert.Equal(new[] { 51.507351M, 51.6M }, cell.Data.Polygons.Single().Positions.Select(p => p.Latitude));
            Assert.Equal(new[] { -0.127758M, -0.2M }, cell.Data.Polygons.Single().Positions.Select(p => p.Longitude));
            var sale = Assert.Single(map.UnitOfSales);
            Assert.Equal(new[] { "Unit title", "CAT1", "5" }, new[] { sale.Title, sale.CatalogueNumber, sale.Usage });

            var items = SqlInventoryService.New(conn).SelectAll().OrderBy(i => i.ShipCode).ToArray();
            Assert.Equal(new[] { "S01", "S02" }, items.Select(i => i.ShipCode));
            // Both ships' rows carry the item code, edition and AutoGB from the bundle.
            Assert.All(items, i => Assert.Equal("GB100001|3|A", i.ItemCode + "|" + i.Edition + "|" + i.AutoGB));
            // A search for GB1 at edition 3 finds both rows; at edition 2 it finds none.
            Assert.Equal(2, SqlInventoryService.New(conn).Select(new ShipInventoryCriteria("GB1", edition: "3")).Count());
            Assert.Empty(SqlInventoryService.New(conn).Select(new ShipInventoryCriteria("GB1", edition: "2")));

            var notice = SqlNoticeService.New(conn).Select(3, true);
            Assert.Equal("Hello", notice.Content.Subject.ToString());
            Assert.Equal("chartlist.bin", Assert.Single(notice.Files).FileName);
            Assert.Equal("GB100001", File.ReadAllText(Path.Combine(root, "temp", "chartlist.bin")));

            // Each applied part records its bundle version: 4 from the inventory under 201 and 9
            // from the notices under 305.
            Assert.Equal(4L, ShipDatabase.Scalar(conn, "SELECT VERSION FROM TB_INFO_VERSION WHERE CAT_CD = 'C201' AND CODE = '201'"));
            Assert.Equal(9L, ShipDatabase.Scalar(conn, "SELECT VERSION FROM TB_INFO_VERSION WHERE CAT_CD = 'C201' AND CODE = '305'"));
        }

        [Fact]
        public void PackagePreviewReadsWithoutWriting()
        {
            var root = Root();
            var zipDir = BuildPackage(root, "3", "Hello");
            var conn = ShipDatabase.Create();
            using (var manager = Manager(conn, root))
            {
                var package = Import(manager, zipDir, root);
                Assert.Equal("GB100001", Assert.Single(manager.GetMaps(package)).Cells.Single().Name);
                Assert.Equal(2, manager.GetInventoryBundles(package).SelectMany(b => b.Items).Count());
                Assert.Equal("Hello", manager.GetNoticeBundle(package).Notices.Single().Content.Subject.ToString());
            }
            // GetMaps, GetInventoryBundles and GetNoticeBundle read the unzipped package only: no
            // data table gets a row and no version rises above zero.
            foreach (var table in new[] { "TB_INFO_MAP", "TB_INFO_CELL", "TB_INFO_INVT", "TB_INFO_NOTICE" })
                Assert.Equal(0L, Count(conn, table));
            Assert.Equal(0L, ShipDatabase.Scalar(conn, "SELECT MAX(VERSION) FROM TB_INFO_VERSION"));
        }

        [Fact]
        public void SecondImportUpdatesInsteadOfDuplicating()
        {
            var root = Root();
            var conn = ShipDatabase.Create();
            var first = BuildPackage(root, "3", "Hello");
            ImportAndUpdate(conn, first, root);
            // Each later package adds its map again; that sequence is rolled back and the update
            // reports it.
            ImportAndUpdate(conn, first, root, false);

            // After the rejected second run the tables still hold a single copy: one map, cell and
            // unit of sale, two positions, two inventory rows, one notice and one notice file, and
            // 14 version rows.
            var counts = new[] { "TB_INFO_MAP", "TB_INFO_CELL", "TB_INFO_POS", "TB_INFO_UOS", "TB_INFO_INVT", "TB_INFO_NOTICE", "TB_INFO_NOTICE_FILE", "TB_INFO_VERSION" };
            Assert.Equal(new[] { 1L, 1, 2, 1, 2, 1, 1, 14 }, counts.Select(t => Count(conn, t)));

            var next = Root();
            // A changed package is also reported invalid, yet the counts stay put while inventory
            // editions and the notice subject take the new values: only the map sequence is rolled
            // back, the other parts are applied.
            ImportAndUpdate(conn, BuildPackage(next, "4", "Changed"), next, false);
            Assert.Equal(new[] { 1L, 1, 2, 1, 2, 1, 1, 14 }, counts.Select(t => Count(conn, t)));
            Assert.All(SqlInventoryService.New(conn).SelectAll(), i => Assert.Equal("4", i.Edition));
            Assert.Equal("Changed", SqlNoticeService.New(conn).Select(3, false).Content.Subject.ToString());
        }

        [Fact]
        public void MapSequenceOfModelZeroIsWrittenByState()
        {
            // Sets MIN to 0 on the invoker with SIN 1, the one whose parts are the maps in the
            // missing-part test.
            Action<DataPackage> min0 = p => p.Manifest.Invokers.Single(i => i.SIN == 1).MIN = 0;
            var root = Root();
            var conn = ShipDatabase.Create();
            ImportAndUpdate(conn, BuildPackage(root, "3", "Hello", min0), root);
            var next = Root();
            // With MIN 0 and every object marked Modified, the second package is valid and moves
            // the map from edition 3 to 4 instead of adding a second map.
            ImportAndUpdate(conn, BuildPackage(next, "4", "Hello", min0, state: DataState.Modified), next);

            var map = Assert.Single(SqlMapService.New(conn).SelectAll());
            Assert.Equal("4", map.Metadata.Edition);
            Assert.Equal("4", Assert.Single(map.Cells).Edition);
            // Positions are updated in place, not doubled.
            Assert.Equal(2L, Count(conn, "TB_INFO_POS"));
            // Version 7 is Map's default metadata version.
            Assert.Equal(7L, ShipDatabase.Scalar(conn, "SELECT VERSION FROM TB_INFO_VERSION WHERE CAT_CD = 'C201' AND CODE = '101'"));
        }

        /// <summary>A week that withdraws the chart on board (state D) is applied, not rolled back.</summary>
        [Fact]
        public void WeekThatWithdrawsAChartIsApplied()
        {
            var root = Root();
            var conn = ShipDatabase.Create();
            ImportAndUpdate(conn, BuildPackage(root, "3", "Hello", version: 1), root);
            var next = Root();
            // Version 2 with every object in state Removed deletes the map along with its cells,
            // positions and units of sale.
            ImportAndUpdate(conn, BuildPackage(next, "3", "Hello", state: DataState.Removed, version: 2), next);

            Assert.Empty(SqlMapService.New(conn).SelectAll());
            Assert.Equal(new[] { 0L, 0, 0 }, new[] { "TB_INFO_CELL", "TB_INFO_POS", "TB_INFO_UOS" }.Select(t => Count(conn, t)));
            Assert.Equal(2L, ShipDatabase.Scalar(conn, "SELECT VERSION FROM TB_INFO_VERSION WHERE CAT_CD = 'C201' AND CODE = '101'"));
        }

        [Fact]
        public void SequenceOfUnknownInvokerIsSkipped()
        {
            var root = Root();
            var conn = ShipDatabase.Create();
            // Changes SIN 2 to 9, a number no invoker handles; SIN 2 carries the inventory, as the
            // empty inventory preview shows.
            var zipDir = BuildPackage(root, "3", "Hello", p => p.Manifest.Invokers.Single(i => i.SIN == 2).SIN = 9);
            using (var manager = Manager(conn, root))
            {
                var package = Import(manager, zipDir, root);
                Assert.Empty(manager.GetInventoryBundles(package));
                // The unknown sequence is skipped without making the update invalid.
                Assert.True(manager.Update(package).Valid);
            }
            Assert.Equal(0L, Count(conn, "TB_INFO_INVT"));
            Assert.Equal(1L, Count(conn, "TB_INFO_MAP"));
            Assert.Equal(1L, Count(conn, "TB_INFO_NOTICE"));
        }

        /// <summary>Zips the folder's files again, leaving out the named ones (update.zip itself always).</summary>
        static void Rezip(string dir, params string[] leaveOut)
        {
            var zip = Path.Combine(dir, "update.zip");
            // The old update.zip is deleted before the folder is listed, so it never goes into the
            // new one.
            File.Delete(zip);
            using (var z = new Ionic.Zip.ZipFile())
            {
                // Files go in flat at the archive root, without their folder path.
                z.AddFiles(Directory.GetFiles(dir).Where(f => !leaveOut.Contains(Path.GetFileName(f))), false, string.Empty);
                z.Save(zip);
            }
        }

        /// <summary>Names of the files the manifest lists for the sequences of one invoker SIN.</summary>
        static string[] Parts(string dir, int sin)
        {
            // Follows the manifest: sequences whose invoker has this SIN give entry ids, those
            // entries give file ids, and the manifest's file list turns them into names.
            var m = Catalog.Package.Designer.Impl.ManifestDesigner.Load(TransferSource.ReadOnly(Path.Combine(dir, "manifest.xml"))).Manifest;
            var entries = m.Sequences.Where(q => m.Invokers.Single(i => i.Id == q.Invoker.Id).SIN == sin).Select(q => q.Entry.Id).ToArray();
            var ids = m.Entries.Where(e => entries.Contains(e.Id)).SelectMany(e => e.Files).Select(f => f.Id).ToArray();
            return m.Files.Where(f => ids.Contains(f.Id)).Select(f => f.Name).ToArray();
        }

        [Fact]
        public void PackageWithAMissingPart()
        {
            var root = Root();
            var zipDir = BuildPackage(root, "3", "Hello");
            var conn = ShipDatabase.Create();

            // Without its map part the package still loads: no maps, the other parts are stored.
            Rezip(zipDir, Parts(zipDir, 1));
            ImportAndUpdate(conn, zipDir, root);
            Assert.Equal(0L, Count(conn, "TB_INFO_MAP"));
            Assert.Equal(2L, Count(conn, "TB_INFO_INVT"));
            Assert.Equal(1L, Count(conn, "TB_INFO_NOTICE"));

            // Without its manifest there is no package, and Update refuses it.
            Rezip(zipDir, "manifest.xml");
            // Only the manifest is left out this time, so the map parts still in the folder are
            // zipped again; a new root gives the import a clean target folder without the first
            // import's files.
            var other = Root();
            using (var manager = Manager(conn, other))
            {
                var package = Import(manager, zipDir, other);
                Assert.Null(package);
                // Update takes the null package and reports it invalid instead of throwing.
                Assert.False(manager.Update(package).Valid);
            }
        }

        /// <summary>
        /// An order with three items of types 101, "ENC Units" and 121, a request for C101 at
        /// version 41, one stock item and a registration; the tests check which sections each
        /// output keeps.
        /// </summary>
        const string OrderXml =
            "<AOS>" +
            "<VESSEL><IMO>9123456</IMO><SHIPNAME>Sea Lark</SHIPNAME></VESSEL>" +
            "<CATALOG>" +
            "<ITEM><TYPE>101</TYPE><NUMBER>GB100001</NUMBER><TITLE>Approaches</TITLE><SCALE>25000</SCALE><LICENSE>3</LICENSE></ITEM>" +
            "<ITEM><TYPE>ENC Units</TYPE><NUMBER>GB100002</NUMBER><TITLE>Channel</TITLE><SCALE>50000</SCALE><LICENSE>12</LICENSE></ITEM>" +
            "<ITEM><TYPE>121</TYPE><NUMBER>2182</NUMBER><TITLE>Paper chart</TITLE><SCALE>50000</SCALE><LICENSE>0</LICENSE></ITEM>" +
            "</CATALOG>" +
            "<REQ><ITEM CODE=\"C101\" VERSION=\"41\" /></REQ>" +
            "<STOCK><ITEM CODE=\"KR3F0001\" OE=\"2\" NE=\"3\"><TITLE>Pusan</TITLE></ITEM></STOCK>" +
            "<REGISTRATION><SHIPNAME>Sea Lark</SHIPNAME><IMO>9123456</IMO></REGISTRATION>" +
            "</AOS>";

        /// <summary>
        /// Item type codes are looked up in a fresh ship database.
        /// </summary>
        static OrderManager Orders()
        {
            return OrderManager.New(OrderManager.FromXml(OrderXml), CatalogCodes.New(ClientCodeService.New(ShipDatabase.Create())));
        }

        [Fact]
        public void OrderAndUpdateRequestXmlCarryTheirOwnSections()
        {
            var orders = Orders();
            // The order XML keeps only the catalogue items, in their original order.
            var order = OrderManager.FromXml(orders.ToOrderXml());
            Assert.Equal(new[] { "GB100001", "GB100002", "2182" }, order.OrderItems.Select(i => i.Number));
            Assert.Empty(order.Requests);
            Assert.Empty(order.StockItems);

            // The request XML keeps the request and the registration, but no items and no stock.
            var request = OrderManager.FromXml(orders.ToRequestXml());
            Assert.Empty(request.OrderItems);
            Assert.Empty(request.StockItems);
            Assert.Equal(41, request.FindRequest("C101").Version);
            Assert.Equal("9123456", (string)request.Registration.IMO);

            // The written form is the same XML, UTF-8 encoded.
            var file = Path.Combine(Root(), "request.xml");
            // The writable overload reports the write through Valid, and the file is then read
            // back as UTF-8.
            Assert.True(orders.ToRequestXml(TransferSource.Writable(file)).Valid);
            Assert.Equal(41, OrderManager.FromXml(File.ReadAllText(file, System.Text.Encoding.UTF8)).FindRequest("C101").Version);
        }

        [Fact]
        public void AosAndNonAosSplitByMapTypeCode()
        {
            var orders = Orders();
            // Types 101 and "ENC Units" go to the AOS XML; type 121 goes to the other.
            Assert.Equal(new[] { "GB100001", "GB100002" }, OrderManager.FromXml(orders.ToAosXml()).OrderItems.Select(i => i.Number));
            var nonAos = OrderManager.FromXml(orders.ToNonAosXml());
            // The non-AOS XML carries no registration.
            Assert.Equal(new[] { "2182" }, nonAos.OrderItems.Select(i => i.Number));
            Assert.Null(nonAos.Registration);
            // Unfinished XML gives null rather than an exception.
            Assert.Null(OrderManager.FromXml("<AOS><CATALOG>"));
        }
    }
}
