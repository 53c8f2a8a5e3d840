/*
 * Runs the server services against a temporary database file that holds the catalogue server
 * schema. xUnit builds a new instance of the class for each test, so each test gets a new file,
 * runs the schema script into it through one shared connection, and seeds rows with Exec and the
 * Ship, Granted and Sent helpers. Each test then calls a service, such as the scheduler trigger,
 * the map batch or change-set services, or the deploy set-up service. It checks what the service
 * returns, or reads back what it wrote through Scalar. Dispose closes the connection and removes
 * the file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Catalog.Code;
using Catalog.Core;
using Catalog.Domain.Owner;
using Catalog.Domain.Scheduler;
using Catalog.Order;
using Catalog.Service;
using Catalog.Service.Component;
using Feather.Messaging;
using Galtalix.Data.Builder;
using Galtalix.Data.Definitions;
using Galtalix.Data.Repository;
using SqlServer.Stub;
using Xunit;

namespace Catalog.Tests
{
    /// <summary>
    /// The server services on the catalogue database (Catalog.Service.Component/sql/catalog_server.sql),
    /// reached through the SQL Server stand-in.
    /// </summary>
    public sealed class ServerDbTests : IDisposable
    {
        /// <summary>
        /// The GUID name keeps test instances from sharing a database. Dispose deletes by base
        /// name, so every file with this name and any extension goes, not only the .db file.
        /// </summary>
        readonly string __file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".db");
        readonly SqlServerConnection __conn;

        public ServerDbTests()
        {
            __conn = new SqlServerConnection("Data Source=" + __file);
            // The schema script is read from the test output folder, so it has to be copied there
            // by the build. Every table the tests touch comes from it, and this first Exec also
            // opens the connection.
            Exec(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "catalog_server.sql")));
        }

        public void Dispose()
        {
            __conn.Dispose();
            // The connection is disposed first, so nothing still uses the file when it is deleted.
            // The pattern "name.*" catches companion files beside the database as well as the file
            // itself.
            foreach (var f in Directory.GetFiles(Path.GetDirectoryName(__file), Path.GetFileNameWithoutExtension(__file) + ".*"))
                File.Delete(f);
        }

        /// <summary>
        /// Runs one statement with its values bound as @p0, @p1, ...
        /// </summary>
        void Exec(string sql, params object[] values)
        {
            // The constructor only creates the connection. The first call opens it, and every
            // later Exec and Scalar reuses the same open connection.
            if (__conn.State != ConnectionState.Open) __conn.Open();
            using (var cmd = __conn.CreateCommand())
            {
                cmd.CommandText = sql;
                for (int i = 0; i < values.Length; i++)
                {
                    var p = cmd.CreateParameter();
                    p.ParameterName = "@p" + i;
                    // Parameters are named by position, so the SQL must use @p0, @p1 … in the
                    // order the values are passed. A null value goes in as DBNull, because ADO.NET
                    // treats a parameter whose Value is null as unset rather than as SQL NULL.
                    p.Value = values[i] ?? DBNull.Value;
                    cmd.Parameters.Add(p);
                }
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Binds values the same positional way as Exec, but returns the first column of the first
        /// row. It is used for COUNT(*) and for single-value checks. Values are passed as given,
        /// without the DBNull mapping.
        /// </summary>
        object Scalar(string sql, params object[] values)
        {
            if (__conn.State != ConnectionState.Open) __conn.Open();
            using (var cmd = __conn.CreateCommand())
            {
                cmd.CommandText = sql;
                for (int i = 0; i < values.Length; i++)
                {
                    var p = cmd.CreateParameter();
                    p.ParameterName = "@p" + i;
                    p.Value = values[i];
                    cmd.Parameters.Add(p);
                }
                return cmd.ExecuteScalar();
            }
        }

        void Ship(string imo, string custcd, string inUse)
        {
            // The ship code is built as "S" plus the IMO, so IMO 9000001 gets ship code S9000001.
            // The version-table test grants a catalogue to that code.
            Exec("INSERT INTO SCH.TB_CFG_INST_DEPLOY_SETUP (IMO, CUST_CD, SHIP_CD, IN_USE) VALUES (@p0, @p1, @p2, @p3)", imo, custcd, "S" + imo, inUse);
        }

        /// <summary>
        /// S_TYPE says what kind of owner CUST_CD holds. In these tests, 101 goes with the default
        /// owner code, 102 with a customer code, 103 with an IMO and 104 with a ship code.
        /// </summary>
        void Granted(string type, string userType, string owner, int version)
        {
            Exec("INSERT INTO SCH.TB_CFG_CAT_VERSION (TYPE, S_TYPE, CUST_CD, VERSION) VALUES (@p0, @p1, @p2, @p3)", type, userType, owner, version);
        }

        void Sent(string imo, string type, int version)
        {
            // S_TYPE is fixed at 103, so the sent-version row is keyed by the IMO placed in
            // CUST_CD, the same way a 103 grant is.
            Exec("INSERT INTO SCH.TB_INFO_SENT_VERSION (CUST_CD, TYPE, S_TYPE, VERSION) VALUES (@p0, @p1, '103', @p2)", imo, type, version);
        }

        sealed class Issuer : IIssuer
        {
            readonly string __postfix;
            public Issuer(string postfix) { __postfix = postfix; }
            /// <summary>
            /// Returns the given object's text plus "_" plus the postfix. The map batch service
            /// uses this as its table suffix, so postfix "1" gives tables ending in _1.
            /// </summary>
            public string Issue(object obj) { return obj + "_" + __postfix; }
        }

        int Count(string table)
        {
            // The table name is concatenated into the SQL, so only names written in the tests
            // themselves are passed here. The COUNT(*) result is unboxed directly as int.
            return (int)Scalar("SELECT COUNT(*) FROM " + table);
        }

        [Fact]
        public void CatalogCodesLoadThroughTheCodeQueryService()
        {
            // Category C202 gets codes 101, 103 and 104, and 104 is written with IS_DELETED = 'Y'.
            // The null Ship entry below then shows that deleted rows are filtered out.
            Exec("INSERT INTO SVC.TB_CFG_CODE_CATEGORY (CAT_CD, NAME, IN_USE, IS_DELETED) VALUES ('C202', 'User type', 'Y', 'N')");
            foreach (var c in new[] { new[] { "101", "Default", "N" }, new[] { "103", "IMO", "N" }, new[] { "104", "Vessel", "Y" } })
                Exec("INSERT INTO SVC.TB_CFG_CODE (CODE, CAT_CD, NAME, IN_USE, IS_DELETED) VALUES (@p0, 'C202', @p1, 'Y', @p2)", c[0], c[1], c[2]);

            // The service is only used through IDisposable and ICodeService. The cast lets the
            // using block dispose it once the codes are loaded.
            using (var service = (IDisposable)CodeQueryService.New(__conn))
            {
                var codes = CatalogCodes.New((ICodeService)service);

                Assert.Equal("IMO", codes.UserTypes.IMO.Name);
                Assert.Equal("User type", codes.UserTypes.IMO.CategoryName);
                Assert.Equal("101", codes.UserTypes.Torvelin.Code);
                // A deleted code row is not loaded.
                Assert.Null(codes.UserTypes.Ship);
                // A category without rows gives an empty wrapper.
                Assert.Empty(codes.MapTypes.Infos);
            }
        }

        [Fact]
        public void SchedulerTriggerSelectsTheCataloguesAShipLacks()
        {
            // Trace for ship 9000001 of owner OWN1. C1 is granted at 5 and sent at 5, so it is
            // current and left out. C2 is granted to this IMO at 3 and sent at 1, so it lacks. C3
            // is granted at 2 to OWN1 and at 1 to the default owner and never sent; the expected
            // CatalogVer=2 matches the OWN1 grant, with SentVer=0. C4 is granted to another IMO
            // and must not appear.
            Ship("9000001", "OWN1", "Y");
            Granted("C1", "101", "TORVELIN", 5);
            Granted("C2", "103", "9000001", 3);
            Granted("C3", "102", "OWN1", 2);
            Granted("C3", "101", "TORVELIN", 1);
            Granted("C4", "103", "9999999", 7);
            Sent("9000001", "C1", 5);
            Sent("9000001", "C2", 1);

            using (var trigger = SchedulerTriggerService.New(__conn))
            {
                var lacking = trigger.SelectTarget("9000001");

                Assert.Equal("9000001", lacking.Info.IMO);
                // Items print as "code | CatalogVer=n | SentVer=m". The expected array fixes the
                // order by category code.
                Assert.Equal(new[] { "C2 | CatalogVer=3 | SentVer=1", "C3 | CatalogVer=2 | SentVer=0" }, lacking.Items.Select(i => i.ToString()));
            }
        }

        [Fact]
        public void SchedulerTriggerVersionTableListsEveryCatalogueGrantedToTheShip()
        {
            // Unlike SelectTarget, the version table keeps up-to-date catalogues: C1, granted at 5
            // and sent at 5, is listed. C2 is granted under type 104 to ship code S9000001, which
            // Ship derived from the IMO. It was never sent, so it shows SentVer=0.
            Ship("9000001", "OWN1", "Y");
            Granted("C1", "101", "TORVELIN", 5);
            Granted("C2", "104", "S9000001", 4);
            Sent("9000001", "C1", 5);

            using (var trigger = SchedulerTriggerService.New(__conn))
            {
                var table = trigger.SelectVersionTable("9000001");

                Assert.Equal(new[] { "C1 | CatalogVer=5 | SentVer=5", "C2 | CatalogVer=4 | SentVer=0" }, table.Items.Select(i => i.ToString()));
            }
        }

        [Fact]
        public void SchedulerTriggerTakesOnlyShipsInUse()
        {
            // Ship 9000002 has IN_USE 'N'. SelectTargets skips it, and asking for it by IMO
            // returns an empty result with null Info and no items instead of throwing.
            Ship("9000001", "OWN1", "Y");
            Ship("9000002", "OWN1", "N");
            Granted("C1", "101", "TORVELIN", 5);

            using (var trigger = SchedulerTriggerService.New(__conn))
            {
                var targets = trigger.SelectTargets().ToList();
                var notInUse = trigger.SelectTarget("9000002");

                Assert.Equal("9000001", Assert.Single(targets).IMO);
                Assert.Equal("C1", Assert.Single(targets[0].Items).CategoryCode);
                Assert.Null(notInUse.Info);
                Assert.False(notInUse.HasItems);
            }
        }

        [Fact]
        public void MapBatchServiceCreatesItsTableSetFromTheDdlTemplates()
        {
            using (var batch = MapBatchService.New(new Issuer("20200102"), __conn))
            {
                // The issuer suffix names the table set. CreateTableSet is expected to make four
                // CAT tables with that suffix. The position table's columns, in order, and SEQ_NO
                // as short come from the DDL templates.
                Assert.True(batch.CreateTableSet().Valid);

                Assert.Equal(4, (int)Scalar("SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_SCHEMA = 'CAT' AND TABLE_NAME LIKE '%_20200102'"));
                var pos = (DataTable)batch.Table.Position.MapTo;
                Assert.Equal(new[] { "CAT_CD", "TYPE", "NAME", "SCALE", "GRP_ID", "SEQ_NO", "LATITUDE", "LONGITUDE", "HCODE" }, pos.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
                Assert.Equal(typeof(short), pos.Columns["SEQ_NO"].DataType);
            }
        }

        [Fact]
        public void MapTableSetIsKeptWhenItExistsAndCanBeEmptiedAndDropped()
        {
            using (var batch = MapBatchService.New(new Issuer("20200102"), __conn))
            {
                // This first call creates the set. The second call below finds it existing and
                // keeps it, which the row count still being 1 shows.
                batch.CreateTableSet();
                Exec("INSERT INTO CAT.TB_INFO_MAP_20200102 (CAT_CD, TYPE, HCODE) VALUES ('C1', 'T1', 1)");

                Assert.True(batch.CreateTableSet().Valid);
                Assert.Equal(1, Count("CAT.TB_INFO_MAP_20200102"));

                Assert.True(batch.TruncateTableSet().Valid);
                Assert.Equal(0, Count("CAT.TB_INFO_MAP_20200102"));

                Assert.True(batch.DropTableSet().Valid);
                // The fresh database holds no other CAT tables, so a count of 0 shows DropTableSet
                // removed every table of the set.
                Assert.Equal(0, (int)Scalar("SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_SCHEMA = 'CAT'"));
            }
        }

        /// <summary>The table sets "1" and "2" (CAT.TB_INFO_*_1, _2).</summary>
        void TableSets(out MapTableSet previous, out MapTableSet next)
        {
            // Two services with suffixes 1 and 2 each create their set and expose its table
            // description. The services are disposed at once, but the tables stay in the database
            // and the descriptions are used afterwards.
            using (var a = MapBatchService.New(new Issuer("1"), __conn))
            using (var b = MapBatchService.New(new Issuer("2"), __conn))
            {
                a.CreateTableSet();
                b.CreateTableSet();
                previous = a.Table;
                next = b.Table;
            }
        }

        [Fact]
        public void ChangeSetsBetweenTwoTableSetsHoldAddedRemovedAndChangedRows()
        {
            // Set 1 holds C1=10, C2=20 and C3=30; set 2 holds C2=21, C3=30 and C4=40, with HCODE
            // as the hash. Comparing them by category code gives C1 removed (10 to empty), C2
            // changed (20 to 21) and C4 added (empty to 40). C3 is the same in both sets and drops
            // out.
            TableSets(out MapTableSet previous, out MapTableSet next);
            foreach (var row in new[] { "1:C1:10", "1:C2:20", "1:C3:30", "2:C2:21", "2:C3:30", "2:C4:40" })
            {
                var v = row.Split(':');
                Exec("INSERT INTO CAT.TB_INFO_MAP_" + v[0] + " (CAT_CD, TYPE, EDITION, HCODE) VALUES (@p0, 'T', 'E', @p1)", v[1], int.Parse(v[2]));
            }
            // Only set 2 has a position row, so exactly one position change comes back. Its SEQ_NO
            // is read as short and its latitude as stored.
            Exec("INSERT INTO CAT.TB_INFO_POS_2 (CAT_CD, TYPE, NAME, SCALE, GRP_ID, SEQ_NO, LATITUDE, LONGITUDE, HCODE) VALUES ('C4', 'T', 'N', '1', 1, 2, 35000000, 129000000, 9)");

            var bundle = ChangeSetBundleService.New(__conn).GetChangeSet(previous, next);
            // With no previous set, every row of set 2 counts as added, so C3 appears here even
            // though it is unchanged between the sets.
            var first = ChangeSetBundleService.New(__conn).GetChangeSet(null, next);

            Assert.Equal(new[] { "C1:10:", "C2:20:21", "C4::40" },
                bundle.Maps.Select(m => m.CategoryCode + ":" + m.PreviousHash + ":" + m.NextHash).OrderBy(s => s));
            var pos = Assert.Single(bundle.Positions);
            Assert.Equal((short)2, pos.SeqNo);
            Assert.Equal(35000000, pos.Latitude);
            Assert.Equal(new[] { "C2::21", "C3::30", "C4::40" },
                first.Maps.Select(m => m.CategoryCode + ":" + m.PreviousHash + ":" + m.NextHash).OrderBy(s => s));
        }

        [Fact]
        public void MapServiceMovesAPositionAndUnregistersOneGroup()
        {
            TableSets(out MapTableSet previous, out MapTableSet next);
            // Both sets get C1 positions in groups 1 and 2 with the same coordinates and HCODE =
            // latitude XOR longitude, so before the updates the sets compare equal.
            foreach (var set in new[] { "1", "2" })
                foreach (var group in new[] { 1, 2 })
                    Exec("INSERT INTO CAT.TB_INFO_POS_" + set + " (CAT_CD, TYPE, NAME, SCALE, GRP_ID, SEQ_NO, LATITUDE, LONGITUDE, HCODE) VALUES ('C1', 'T', 'N', '1', @p0, 1, 35000000, 129000000, @p1)", group, 35000000 ^ 129000000);

            using (var map = MapService.New(next, __conn))
            {
                // Only set 2 is changed. Group 1 moves to latitude 35100000, and the expected next
                // hash 35100000 XOR 129000000 shows that Update recomputes HCODE the same way.
                // UnregisterGroup takes group 2 out, so group 2 shows up with its old latitude and
                // an empty next hash.
                Assert.True(map.Update(new Catalog.Domain.Cat.MapPosT { CategoryCode = "C1", TypeCode = "T", Name = "N", Scale = "1", GroupId = 1, SegNo = 1, Latitude = 35100000, Longitude = 129000000 }).Valid);
                Assert.True(map.UnregisterGroup(new Catalog.Domain.Cat.MapPosT { CategoryCode = "C1", TypeCode = "T", Name = "N", Scale = "1", GroupId = 2 }).Valid);
            }

            Assert.Equal(new[] { "1:35100000:" + (35100000 ^ 129000000), "2:35000000:" },
                ChangeSetBundleService.New(__conn).GetChangeSet(previous, next).Positions.Select(p => p.GroupId + ":" + p.Latitude + ":" + p.NextHash).OrderBy(s => s));
        }

        [Fact]
        public void StoredCellsKeepTheirEdition()
        {
            // One cell is stored through the map transaction service with edition 5. Another is
            // stored through the change-set service with edition 6 and unit U2. Both land in the
            // same log table, so reading each by name shows that each path keeps its own edition.
            var cell = new Catalog.Map.Model.MapCell("N1", "Approaches") { Edition = "5" };
            var maps = new[] { new Catalog.Map.Model.MapObject(new Catalog.Map.Model.MapMetadata { CategoryCode = "C1", TypeCode = "T", Version = 1 }, new Catalog.Map.Model.MapCellCollection { cell }, new Catalog.Map.Model.UnitOfSaleCollection()) };
            var bundle = new Catalog.Map.Model.TX.ChangeSetBundle(2);
            bundle.Cells.Add(new Catalog.Map.Model.TX.CellChangeSet { CategoryCode = "C1", TypeCode = "T", Name = "N2", Scale = "1", Edition = "6", UnitId = "U2" });

            Assert.True(MapTxService.New(__conn, null).Update(maps).Valid);
            Assert.True(MapChangeSetService.New(2, __conn).Update(bundle).Valid);

            Assert.Equal("5", Scalar("SELECT EDITION FROM dbo.TB_LOG_DF_MAP_CELL WHERE NAME = 'N1'"));
            Assert.Equal("6", Scalar("SELECT EDITION FROM dbo.TB_LOG_DF_MAP_CELL WHERE NAME = 'N2'"));
            Assert.Equal("U2", Scalar("SELECT U_ID FROM dbo.TB_LOG_DF_MAP_CELL WHERE NAME = 'N2'"));
        }

        [Fact]
        public void RegisteredSendGivesItsVersionsByTheirOwnIndexWithTheirCatalogueCode()
        {
            // The codes script is loaded on top of the schema, so the CatalogCodes handed to the
            // scheduler service through Use has code rows to resolve requests 101 and 102.
            Exec(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "catalog_codes.sql")));
            using (var codes = (IDisposable)CodeQueryService.New(__conn))
            using (var service = SchedulerService.New(__conn).Use(CatalogCodes.New((ICodeService)codes)))
            {
                var target = new SchedulerTarget("OWN1", "9000001", "ship@example.org");
                var requests = new IVersionData[] { new DataRequest("101", 5), new DataRequest("102", 6) };
                var scheduler = Scheduler.New(-1, SchedulerArg.AsJIT()).Target(target).Catalog(requests).Schedule(target, requests).Complete();
                Assert.True(service.Register(scheduler, new Holder("admin", "127.0.0.1")).Valid);
                var other = new SchedulerTarget("OWN2", "9000002", "other@example.org");
                // A second schedule with the same two requests is registered for a different ship,
                // so the lookups below must pick this schedule's rows and leave out the other's.
                Assert.True(service.Register(Scheduler.New(-1, SchedulerArg.AsJIT()).Target(other).Catalog(requests).Schedule(other, requests).Complete(), new Holder("admin", "127.0.0.1")).Valid);

                // RefId is read from the target after Register and converted to int to key the
                // version lookup.
                Assert.Equal(new[] { "101", "102" }, service.SelectSchedulerVersion(Convert.ToInt32(target.RefId)).Select(v => v.Request.Code).OrderBy(c => c));
                using (var query = service.Query())
                {
                    // The highest version index of this request is looked up on its own. A single
                    // hit with the same Idx shows the lookup by index returns just that row. The
                    // process block for the request then holds one item whose RequestId is the
                    // request index.
                    var second = query.SelectReqVersionByReqIdx(scheduler.ReqIdx).Select(v => v.Idx).Max();
                    Assert.Equal(second, Assert.Single(query.SelectReqVersionByIdx(second)).Idx);
                    Assert.Equal(scheduler.ReqIdx, Assert.Single(query.SelectReqProcByBlock(scheduler.ReqIdx).Items).RequestId);
                }
            }
        }

        [Fact]
        public void NoticeFilesAreSelectedForTheShipAndVersionOfTheirNotice()
        {
            // Two notices, each with one file (index 10 plus the notice index) and a relation to a
            // different ship at version 3. The criteria for ship 9000001 and version 3 must return
            // only file 11.
            foreach (var n in new[] { new { Idx = 1, Token = Guid.NewGuid(), Imo = "9000001" }, new { Idx = 2, Token = Guid.NewGuid(), Imo = "9000002" } })
            {
                Exec("INSERT INTO dbo.TB_LOG_DF_NOTICE (TKN_ID, IDX, SUBJECT) VALUES (@p0, @p1, 'Notice')", n.Token, n.Idx);
                Exec("INSERT INTO dbo.TB_LOG_DF_NOTICE_FILE (IDX, PIDX, TKN_ID, FILE_NM) VALUES (@p0, @p1, @p2, 'list.txt')", 10 + n.Idx, n.Idx, n.Token);
                Exec("INSERT INTO dbo.TB_REL_DF_NOTICE (TKN_ID, CUST_CD, IMO, VERSION) VALUES (@p0, 'OWN1', @p1, 3)", n.Token, n.Imo);
            }

            using (var files = DataRepository.Create<TxNoticeFile>(__conn, sqlProviderName: "System.Data.SqlClient"))
                Assert.Equal(11, Assert.Single(files.Find(new NoticeFileTxVersionCriteria("9000001", 3, 3))).Idx);
        }

        [Fact]
        public void AllDeploySetUpsAreListed()
        {
            // The second ship has IN_USE 'N', yet SelectSetUpAll still lists it, unlike the
            // scheduler trigger.
            Ship("9000001", "OWN1", "Y");
            Ship("9000002", "OWN1", "N");

            using (var service = DeploySetUpService.New(__conn))
            {
                Assert.Equal(new[] { "9000001", "9000002" }, service.SelectSetUpAll().Select(s => s.IMO).OrderBy(s => s));
            }
        }

        [Fact]
        public void InventoryBatchTableIsCreatedAndDroppedFromItsTemplates()
        {
            // The schema comes from the InventoryObject type and is pointed at TRD.TB_BATCH_INVT,
            // and TableExists checks it on the connection. A second Drop, with the table already
            // gone, still reports Valid.
            var schema = TableSchema.New(typeof(InventoryObject), false);
            schema.Source = "TB_BATCH_INVT";
            schema.Schema = "TRD";

            using (var batch = InventoryBatchUpdate.New(schema, __conn))
            {
                Assert.True(batch.Create().Valid);
                Assert.True(schema.TableExists(__conn));

                Assert.True(batch.Drop().Valid);
                Assert.False(schema.TableExists(__conn));
                Assert.True(batch.Drop().Valid);
            }
        }

        [Fact]
        public void RegisteredSetUpGetsItsIdentityAndSetUpsArePagedNewestFirst()
        {
            using (var service = DeploySetUpService.New(__conn))
            {
                var idx = new List<int>();
                for (int i = 0; i < 5; i++)
                {
                    // IMOs 9000000 to 9000004 get registration dates on consecutive days. The
                    // identity each one is given comes back in the result's Tag, and the
                    // identities are expected to run 1 to 5.
                    var result = service.RegisterSetUp(new DeploySetUp { IMO = "900000" + i, CustCode = "OWN1", InUse = "Y", RegDate = new DateTime(2020, 1, 1 + i) });
                    Assert.True(result.Valid);
                    idx.Add(((DeploySetUp)result.Tag).Idx);
                }
                service.RegisterSetUp(new DeploySetUp { IMO = "9100000", CustCode = "OWN2", InUse = "Y", RegDate = new DateTime(2020, 2, 1) });

                // Newest first, pages of two are 9000004 and 9000003, then 9000002 and 9000001,
                // then 9000000. The expected rows match a zero-based page number in the second
                // argument and a page size in the third. The OWN2 row is not counted in
                // TotalCount.
                var page = service.SelectSetUpByCust("OWN1", 1, 2, 1);

                Assert.Equal(new[] { 1, 2, 3, 4, 5 }, idx);
                Assert.Equal(5, page.TotalCount);
                Assert.Equal(new[] { "9000002", "9000001" }, page.Items.Select(s => s.IMO));
                Assert.Single(service.SelectSetUpByCust("OWN1", 2, 2, 1).Items);
            }
        }
    }
}
