/*
 * Round-trips catalogue data through the map, inventory, notice and package layers. NewMap builds
 * a map with one cell, two polygons and a unit of sale in mixed states. WriteMaps builds maps into
 * a binary file with the builder header from TestHeaders, and ReadMaps reads them back through a
 * resolver that applies the matching header resolver. Other tests feed vendor text and in-memory
 * Excel sheets through the same resolver factory, split a polygon that crosses the date line,
 * round-trip inventories and notices, and save and reload a package manifest. File-based tests
 * work in GUID-named temporary directories, so runs do not share files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Catalog.Inventory.New;
using Catalog.Map;
using Catalog.Map.Model;
using Catalog.Map.Resolver;
using Catalog.Map.Resolver.Impl;
using Catalog.Notice;
using Catalog.Package;
using Feather.Core;
using Feather.Core.Data;
using Feather.Core.Net;
using Galtalix.Common.Utils;
using Xunit;

namespace Catalog.Tests
{
    using Inventory = Catalog.Inventory.New.Inventory;
    using InventoryBundle = Catalog.Inventory.New.InventoryBundle;
    using Notice = Catalog.Notice.Notice;

    /// <summary>
    /// Header codes as the code tables give them: a category code travels as its byte value, a type
    /// code as its character; other vendors' headers pass unchanged.
    /// </summary>
    sealed class TestHeaders : IMapMetadataHeaderProvider
    {
        /// <summary>
        /// Adapts a function to IMapMetadataHeader, so each provider method can pass a lambda that
        /// edits the header and returns it.
        /// </summary>
        sealed class Header : IMapMetadataHeader
        {
            readonly Func<MapMetadataHeader, MapMetadataHeader> __f;
            public Header(Func<MapMetadataHeader, MapMetadataHeader> f) { __f = f; }
            public MapMetadataHeader SetHeader(MapMetadataHeader h) => __f(h);
        }

        /// <summary>
        /// Used for every vendor: "101" parses to CategoryVal 101, and TypeCode "P" gives the byte
        /// value of 'P'. A non-numeric code or one above 255 makes byte.Parse throw, and an empty
        /// TypeCode fails on the index.
        /// </summary>
        public IMapMetadataHeader GetBuilder(Vendor vendor) => new Header(h =>
        {
            h.CategoryVal = byte.Parse(h.Data.CategoryCode);
            h.TypeVal = (byte)h.Data.TypeCode[0];
            return h;
        });

        /// <summary>
        /// This undoes the builder's work for Internal only: CategoryVal 101 becomes "101", and
        /// TypeVal turns back into its character. Headers from other vendors come back unchanged.
        /// </summary>
        public IMapMetadataHeader GetResolver(Vendor vendor, ResolverInput input) => new Header(h =>
        {
            if (vendor != Vendor.Internal) return h;
            h.Data.CategoryCode = h.CategoryVal.ToString();
            h.Data.TypeCode = ((char)h.TypeVal).ToString();
            return h;
        });
    }

    public class MapPackageTests
    {
        static string TempDir()
        {
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// The cell is always Modified and the unit of sale Removed, whatever state the map gets,
        /// so the round trip carries several states at once.
        /// </summary>
        static MapObject NewMap(string name, DataState state)
        {
            var map = new MapObject();
            map.Metadata.CategoryCode = "101";
            map.Metadata.TypeCode = "P";
            map.Metadata.Edition = "E-17";
            map.Metadata.DateStamp = "2017-05-01";
            map.Metadata.Version = 7;
            map.Metadata.State = state;

            var cell = new MapCell(name, "Approaches to " + name)
            {
                Scale = "50000", Usage = "2", Edition = "4", UnitId = "U-" + name, State = DataState.Modified
            };
            // The first polygon closes on its starting position. The second is open and uses
            // negative and fractional coordinates, so signs and decimals must survive the binary
            // format.
            cell.AddPolygon(new Polygon().AddPosition(35.5m, 129.25m).AddPosition(35.75m, 129.5m).AddPosition(35.5m, 129.25m));
            cell.AddPolygon(new Polygon().AddPosition(-10.125m, -170.5m).AddPosition(-11m, -171m));
            // Marking one position Added checks that state is kept per position and not only per
            // polygon.
            cell.Data.Polygons[1].Positions[1].State = DataState.Added;
            map.AddCell(cell);
            map.AddUnitOfSale(new UnitOfSale("U-" + name, "Unit " + name, "C-1", "2", "ENC") { State = DataState.Removed });
            return map.Reorder();
        }

        static IEnumerable<MapObject> ReadMaps(string path, ResolverInput input)
        {
            using (var resolver = CatalogResolverFactory.New(new TestHeaders()).New(Vendor.Internal, input))
                return resolver.Resolve(TransferSource.ReadOnly(path));
        }

        static string WriteMaps(string dir, params MapObject[] maps)
        {
            var path = Path.Combine(dir, "F0001.bin");
            // The result of Build is disposed at once, before the builder, and the file is read
            // only after both blocks end.
            using (var builder = CatalogBuilder.New(maps, new TestHeaders().GetBuilder(Vendor.Internal)))
            using (builder.Build(TransferSource.Writable(path))) { }
            return path;
        }

        [Fact]
        public void MapsBuiltToBinaryStreamResolveBackEqual()
        {
            var second = NewMap("KR102", DataState.Modified);
            // A polygon number of 300 must come back unchanged, not be renumbered.
            second.Cells[0].Data.Polygons[1].No = 300;
            // Both maps go into the single F0001.bin file.
            var path = WriteMaps(TempDir(), NewMap("KR101", DataState.Added), second);
            // The header's length byte counts the 25 fixed bytes after it plus Edition and DateStamp.
            Assert.Equal(25 + "E-17".Length + "2017-05-01".Length, File.ReadAllBytes(path)[0]);

            // The maps are materialized so they can be indexed and counted after the resolver is
            // disposed.
            var maps = ReadMaps(path, ResolverInput.RESOLVER_PRODUCT_MAP_FULL).ToList();

            Assert.Equal(2, maps.Count);
            var m = maps[0].Metadata;
            Assert.Equal(("101", "P", "E-17", "2017-05-01", 7, DataState.Added),
                (m.CategoryCode, m.TypeCode, m.Edition, m.DateStamp, m.Version, m.State));
            Assert.Equal(DataState.Modified, maps[1].Metadata.State);

            var cell = Assert.Single(maps[1].Cells);
            Assert.Equal(("KR102", "Approaches to KR102", "50000", "2", "4", "U-KR102", DataState.Modified),
                (cell.Name, cell.Title, cell.Scale, cell.Usage, cell.Edition, cell.UnitId, cell.State));
            // Expected values come from the map built in memory, so the comparison covers every
            // polygon number, coordinate and position state.
            var expected = second.Cells[0].Data.Polygons;
            Assert.Equal(2, cell.Data.Polygons.Count);
            for (int i = 0; i < 2; i++)
            {
                Assert.Equal(expected[i].No, cell.Data.Polygons[i].No);
                Assert.Equal(
                    expected[i].Positions.Select(p => (p.No, p.Latitude, p.Longitude, p.State)),
                    cell.Data.Polygons[i].Positions.Select(p => (p.No, p.Latitude, p.Longitude, p.State)));
            }

            var uos = Assert.Single(maps[1].UnitOfSales);
            Assert.Equal(("U-KR102", "Unit KR102", "C-1", "2", "ENC", DataState.Removed),
                (uos.Id, uos.Title, uos.CatalogueNumber, uos.Usage, uos.UnitType, uos.State));
        }

        [Fact]
        public void IndexGivesTheUnitOfAnIndexedCellAndNoneForAnother()
        {
            var map = NewMap("KR101", DataState.Added);
            var index = MapObjectIndex.New(new[] { map }).Indexing();

            // The indexed cell finds the unit whose Id matches its UnitId, and a cell never
            // indexed gets null.
            Assert.Equal("U-KR101", index.UnitOfSales(map.Cells[0]).Id);
            Assert.Null(index.UnitOfSales(new MapCell("KR999", "Not indexed")));
        }

        [Fact]
        public void ClonedCellKeepsItsOwnPanels()
        {
            var cell = NewMap("KR101", DataState.Added).Cells[0];
            (cell.Clone() as MapCell).Data.AddPanel(new Panel("P1", "A", "Inset", "10000"));

            Assert.Empty(cell.Data.Panels);
        }

        [Fact]
        public void InternalStreamIsReadOnlyThroughByteInputNames()
        {
            var path = WriteMaps(TempDir(), NewMap("KR101", DataState.Added));

            // ALL and InternalStreamReader both accept the internal binary stream, while Xml
            // yields no maps from it.
            Assert.Single(ReadMaps(path, ResolverInput.ALL));
            Assert.Single(ReadMaps(path, ResolverInput.InternalStreamReader));
            Assert.Empty(ReadMaps(path, ResolverInput.Xml));
        }

        [Fact]
        public void TruncatedMapStreamResolvesToNull()
        {
            var path = WriteMaps(TempDir(), NewMap("KR101", DataState.Added));
            var bytes = File.ReadAllBytes(path);
            // Cutting the last 20 bytes makes Resolve return null rather than an empty sequence.
            File.WriteAllBytes(path, bytes.Take(bytes.Length - 20).ToArray());

            Assert.Null(ReadMaps(path, ResolverInput.Byte));
        }

        [Fact]
        public void VendorTextCatalogueResolvesIntoMapsByProductKey()
        {
            // Fields are split on "||". Going by the asserts, the first field is the chart code,
            // the seventh the edition and the eighth the scale. A scale of "n/a" becomes "0", "A "
            // groups with "A", "B" starts a second map, and the row after the blank line yields no
            // chart.
            var text = string.Join("\n",
                "KR201||Busan Harbour||x||x||A||x||3||25000",
                "KR202||Ulsan Harbour||x||x||A ||x||1||n/a",
                "KR301||Jeju Strait||x||x||B||x||2||150000",
                "",
                "KR999||After the blank line||x||x||A||x||1||1000");

            IEnumerable<MapObject> maps;
            using (var resolver = CatalogResolverFactory.New(new TestHeaders()).New(Vendor.Domestic, ResolverInput.Text))
                maps = resolver.Resolve(TransferSource.String("domestic.txt", text, Encoding.UTF8)).ToList();

            Assert.Equal(2, maps.Count());
            var a = maps.First();
            Assert.Equal(("Domestic", "Paper"), (a.Metadata.Category, a.Metadata.Type));
            Assert.Equal(new[] { ("KR201", "25000", "3"), ("KR202", "0", "1") },
                a.Cells.Select(c => (c.Name, c.Scale, c.Edition)));
            Assert.Equal(new[] { "KR201", "KR202" }, a.UnitOfSales.Select(u => u.Id));
            Assert.Equal("KR301", Assert.Single(maps.Last().Cells).Name);
        }

        [Fact]
        public void VendorExcelCatalogueResolvesChartsFromTheFirstSheet()
        {
            var stream = new MemoryStream();
            // Row 3 fills every column. Row 4 has only a polygon and the code F402, and the
            // asserts show it yields no cell.
            using (var wb = new ClosedXML.Excel.XLWorkbook())
            {
                var ws = wb.AddWorksheet("charts");
                // The polygon text lists longitude before latitude, and the asserted positions
                // come back as latitude and longitude, so the resolver swaps each pair.
                ws.Cell(3, 1).Value = "Polygon ((126.5 37.1, 127 37.1, 127 37.5))";
                ws.Cell(3, 2).Value = "Incheon";
                ws.Cell(3, 3).Value = "KR401";
                // "1:50,000" must become the scale "50000", and the date in column 5 becomes the
                // edition "2017-05-01".
                ws.Cell(3, 4).Value = "1:50,000";
                ws.Cell(3, 5).Value = new DateTime(2017, 5, 1);
                ws.Cell(4, 1).Value = "Polygon ((126 37, 127 37))";
                ws.Cell(4, 3).Value = "F402";
                wb.SaveAs(stream);
            }

            IEnumerable<MapObject> maps;
            using (var resolver = CatalogResolverFactory.New(new TestHeaders()).New(Vendor.Korea, ResolverInput.Excel))
                maps = resolver.Resolve(TransferSource.Bytes("korea.xlsx", stream.ToArray()));

            var cell = Assert.Single(Assert.Single(maps).Cells);
            Assert.Equal(("KR401", "Incheon", "50000", "2017-05-01"), (cell.Name, cell.Title, cell.Scale, cell.Edition));
            Assert.Equal(new[] { (37.1m, 126.5m), (37.1m, 127m), (37.5m, 127m) },
                Assert.Single(cell.Data.Polygons).Positions.Select(p => (p.Latitude, p.Longitude)));
        }

        [Fact]
        public void AustralianSheetKeepsItsLastChart()
        {
            var stream = new MemoryStream();
            using (var wb = new ClosedXML.Excel.XLWorkbook())
            {
                var ws = wb.AddWorksheet("charts");
                // Both rows share the same scale and coordinate text, and the assert needs the
                // last row kept alongside the first in one map. Names are sorted before comparing,
                // so row order does not matter.
                foreach (var (r, code) in new[] { (3, "AUS100"), (4, "AUS200") })
                {
                    ws.Cell(r, 1).Value = code; ws.Cell(r, 2).Value = "Title " + code; ws.Cell(r, 3).Value = "1:50,000"; ws.Cell(r, 4).Value = "2";
                    ws.Cell(r, 5).Value = "10 30 S"; ws.Cell(r, 6).Value = "11 00 S"; ws.Cell(r, 7).Value = "150 00 E"; ws.Cell(r, 8).Value = "149 30 E";
                }
                wb.SaveAs(stream);
            }

            IEnumerable<MapObject> maps;
            using (var resolver = CatalogResolverFactory.New(new TestHeaders()).New(Vendor.Australia, ResolverInput.Excel))
                maps = resolver.Resolve(TransferSource.Bytes("aus.xlsx", stream.ToArray()));

            Assert.Equal(new[] { "AUS100", "AUS200" }, Assert.Single(maps).Cells.Select(c => c.Name).OrderBy(n => n));
        }

        [Fact]
        public void PolygonAcrossTheDateLineIsSplitInTwo()
        {
            var spliter = PolygonSpliter.New();
            // The ring runs from longitude 170 across 180 to -170 and back. The split must give
            // one part entirely within 170 to 180 and one entirely within -180 to -170.
            var across = new Polygon().AddPosition(10, 170).AddPosition(10, -170).AddPosition(20, -170)
                .AddPosition(20, 170).AddPosition(10, 170);

            var parts = spliter.GetPolygons(across).ToList();

            Assert.Equal(2, parts.Count);
            Assert.Contains(parts, p => p.Positions.All(x => x.Longitude >= 170 && x.Longitude <= 180));
            Assert.Contains(parts, p => p.Positions.All(x => x.Longitude >= -180 && x.Longitude <= -170));

            var east = new Polygon().AddPosition(10, 120).AddPosition(10, 130).AddPosition(20, 130).AddPosition(10, 120);
            // A polygon that does not cross the date line comes back as the same instance, not a
            // copy.
            Assert.Same(east, Assert.Single(spliter.GetPolygons(east)));
        }

        static InventoryBundle NewInventories()
        {
            var a = new Inventory { Version = 3, CustCode = "C01", CustName = "Owner", ShipCode = "S01", ShipName = "Ship One", IMO = "9000001" };
            a.Add(new InventoryItem("KR101", "Busan") { Edition = "4", AutoGB = "Y", State = DataState.Added });
            a.Add(new InventoryItem("KR102", "Ulsan") { Edition = "1", AutoGB = "N", State = DataState.Removed });
            // The second inventory has no items and an empty CustName, so empty content is part of
            // the round trip.
            var b = new Inventory { Version = 1, CustCode = "C02", CustName = "", ShipCode = "S02", ShipName = "Ship Two", IMO = "9000002" };
            return new InventoryBundle(new[] { a, b });
        }

        [Fact]
        public void InventoryBundleRoundTripsThroughItsBinaryFile()
        {
            var path = Path.Combine(TempDir(), "F0002.bin");
            // Disposing the stream from GetStream right away leaves the file complete before it is
            // read back.
            using (TransferSource.Extension.Inventory(NewInventories(), TransferSource.Writable(path)).GetStream()) { }

            var back = new InventoryResolver().Resolve(TransferSource.ReadOnly(path)).Items.ToList();

            // Inventories and their items must come back in the order written.
            Assert.Equal(new[] { ("C01", "S01", "Ship One", "9000001", 3), ("C02", "S02", "Ship Two", "9000002", 1) },
                back.Select(i => (i.CustCode, i.ShipCode, i.ShipName, i.IMO, i.Version)));
            Assert.Equal(new[] { ("KR101", "Busan", "4", "Y", DataState.Added), ("KR102", "Ulsan", "1", "N", DataState.Removed) },
                back[0].Items.Select(i => (i.ItemCode, i.ItemName, i.Edition, i.AutoGB, i.State)));
            Assert.Empty(back[1].Items);
        }

        [Fact]
        public void InventoryFileOutOfStepOrMissingIsRejected()
        {
            var path = Path.Combine(TempDir(), "F0002.bin");
            using (TransferSource.Extension.Inventory(NewInventories(), TransferSource.Writable(path)).GetStream()) { }
            var bytes = File.ReadAllBytes(path);
            // Overwriting the last byte with 13 makes Resolve throw InvalidDataException, while a
            // path that does not exist gives an empty bundle without throwing.
            bytes[bytes.Length - 1] = 13;
            File.WriteAllBytes(path, bytes);

            Assert.Throws<InvalidDataException>(() => new InventoryResolver().Resolve(TransferSource.ReadOnly(path)));
            Assert.Empty(new InventoryResolver().Resolve(TransferSource.ReadOnly(path + ".missing")).Items);
        }

        [Fact]
        public void NoticeBundleRoundTripsThroughItsXml()
        {
            // The body holds markup and an ampersand, so it must survive XML escaping unchanged.
            var notice = new Notice(12, new NoticeContent { TypeCode = "N1", CustCode = "C01", Subject = "Chart update", Body = "<b>Read</b> & apply", State = DataState.Added });
            notice.AddFile(new NoticeFile { Idx = 1, RefId = "F0003", Name = "nm.pdf", FileName = "nm.pdf", MimeType = "application/pdf", FileSize = 2048, State = DataState.Modified });
            var bundle = new NoticeBundle().AddNotice(notice);
            bundle.Version = 2;

            var stream = XmlSerializerUtil<NoticeBundle>.New().ToStream(bundle, new MemoryStream());
            var back = XmlSerializerUtil<NoticeBundle>.New().FromStream(stream);

            Assert.Equal(2, back.Version);
            var n = back.FindNotice(12);
            Assert.Equal(("N1", "C01", "Chart update", "<b>Read</b> & apply", DataState.Added),
                (n.Content.TypeCode, n.Content.CustCode, (string)n.Content.Subject, (string)n.Content.Body, n.Content.State));
            var f = n.FindFile(1);
            Assert.Equal(("F0003", "nm.pdf", "application/pdf", 2048, DataState.Modified),
                (f.RefId, f.FileName, f.MimeType, f.FileSize, f.State));
        }

        /// <summary>
        /// Returns the file collection the base resolver hands it, which exposes the files gathered
        /// for a sequence.
        /// </summary>
        sealed class FilesOfSequence : PackageResolver<PackageFileCollection>
        {
            public FilesOfSequence(DataPackage package) : base(package) { }
            protected override PackageFileCollection Resolve(Sequence input, DataPackage package, PackageFileCollection files, ILogger logger = null) => files;
            protected override void Dispose(bool disposing) { }
        }

        [Fact]
        public void ManifestSavedAndLoadedKeepsEntriesFilesSequencesAndInvokers()
        {
            var dir = TempDir();
            var context = PackageContext.New();
            // Input, output and probing share one directory, so the manifest and F0001.bin are
            // found where they were written.
            context.InputPath = context.OutputPath = context.ProbingPath = dir;
            File.WriteAllBytes(Path.Combine(dir, "F0001.bin"), new byte[] { 1, 2, 3 });

            var package = DataPackage.New(context);
            package.AddFileSource(PackageFileSource.New("F0001", "F0001.bin", TransferSource.ReadOnly(Path.Combine(dir, "F0001.bin"))));
            var designer = package.GetManifestDesigner();
            // E0001 carries file F0001 and sequence S0001. E0002 has no file, and its sequence is
            // begun with -1, yet the loaded ordinals read 0 and 1.
            designer.BeginEntry("E0001").AddPackageFile(package.GetFile("F0001"))
                .Sequence().BeginSequence("S0001").Invoker(new PackageInvoker("INKR0001", 3, 1)).EndSequence().EndEntry();
            designer.BeginEntry("E0002").Sequence().BeginSequence("S0002", -1).Invoker(new PackageInvoker("INKR0002", 1, 0)).EndSequence().EndEntry();
            Assert.True(designer.Save(TransferSource.Writable(Path.Combine(dir, "manifest.xml"))));

            var loaded = DataPackage.Load(TransferSource.ReadOnly(Path.Combine(dir, "manifest.xml")), context);

            Assert.Equal(new[] { ("S0001", 0, "INKR0001", "E0001"), ("S0002", 1, "INKR0002", "E0002") },
                loaded.Manifest.Sequences.Select(s => (s.Id, s.Ordinal, s.Invoker.Id, s.Entry.Id)));
            // SIN and MIN must keep the 3 and 1 given to the PackageInvoker constructor.
            Assert.Equal((3, 1), (loaded.GetInvoker("INKR0001").SIN, loaded.GetInvoker("INKR0001").MIN));
            var file = Assert.Single(loaded.Manifest.Files);
            // The size matches the three bytes written, and the hash must equal the one the
            // original package computed.
            Assert.Equal(("F0001.bin", 3), (file.Name, file.Size));
            Assert.Equal(package.GetFile("F0001").Hash, file.Hash);
            Assert.NotNull(loaded.GetSource("F0001"));
            using (var files = new FilesOfSequence(loaded))
            {
                // S0001 resolves to its one file, and S0002, whose entry has no file, resolves to
                // none.
                Assert.Equal("F0001", Assert.Single(files.Resolve(loaded.Manifest.Sequences[0])).Id);
                Assert.Empty(files.Resolve(loaded.Manifest.Sequences[1]));
            }
        }

        [Fact]
        public void ManifestFilesOutsideTheProbingPathOrMissingGetNoSource()
        {
            var root = TempDir();
            var dir = Path.Combine(root, "pkg");
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(root, "outside.bin"), "x");
            var manifest = new Manifest();
            // The "..", path reaches outside the probing directory, and absent.bin does not exist;
            // both stay listed in the manifest, but neither becomes a package file.
            manifest.Files.Add(new PackageFile("F0001", Path.Combine("..", "outside.bin")));
            manifest.Files.Add(new PackageFile("F0002", "absent.bin"));
            var context = PackageContext.New();
            context.ProbingPath = dir;

            var package = DataPackage.Load(manifest, context);

            Assert.Equal(2, package.Manifest.Files.Count);
            Assert.Empty(package.Files);
        }

        [Fact]
        public void ManifestThatIsNotXmlDoesNotLoad()
        {
            var path = Path.Combine(TempDir(), "manifest.xml");
            File.WriteAllText(path, "not a manifest");

            // A file that is not XML loads as null instead of throwing.
            Assert.Null(Catalog.Package.Designer.Impl.ManifestDesigner.Load(TransferSource.ReadOnly(path)));
        }
    }
}
