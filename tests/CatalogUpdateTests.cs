/*
 * Each test runs the catalogue update steps against a fresh CatalogServerRun. It seeds rows in
 * SCH.TB_INFO_CAT_DIR through Dir, starts the server with StartHere and sends a step's command
 * through ServerTests.Commands. Commands are handled by the server, not inside the call, so each
 * test polls with run.Until for a status, mail, cache or send row before asserting. Each test then
 * calls StopHere. Rows are looked up by IDX 1, 2, 3 in the order Dir inserts them, and the command
 * index is that IDX.
 */
using System;
using System.IO;
using System.Linq;
using Catalog.App.Component;
using Catalog.Domain.Cat;
using Catalog.Domain.Scheduler;
using Catalog.Service;
using Catalog.Service.Component;
using CatalogServer.Tasks;
using Feather.Core;
using Xunit;

namespace Catalog.Tests
{
    /// <summary>
    /// The vendor catalogue update as the server runs it, from the FTP directory to the ships' sends,
    /// each step started by its command (CatalogCommandRequestor) on a catalogue directory row.
    /// </summary>
    [Collection("server")]
    public class CatalogUpdateTests
    {
        /// <summary>The shipped codes: the UKHO catalogue (message type 101) and its map types.</summary>
        static CatalogServerRun Run() { return new CatalogServerRun(); }

        /// <summary>
        /// Every seeded row gets category code '101'. A null version is passed as a null parameter;
        /// the tests seed that for a row that has no version yet, and seed -1 for one that failed.
        /// </summary>
        static void Dir(CatalogServerRun run, string dir, int? version, string status)
        {
            run.Execute("INSERT INTO SCH.TB_INFO_CAT_DIR (CAT_CD, DIR, VERSION, STATUS) VALUES ('101', @p0, @p1, @p2)", dir, version, status);
        }

        /// <summary>
        /// Returns the raw scalar, which the tests compare with strings such as "100". A row that
        /// does not exist gives no value rather than a status.
        /// </summary>
        static object Status(CatalogServerRun run, int idx) { return run.Scalar("SELECT STATUS FROM SCH.TB_INFO_CAT_DIR WHERE IDX = @p0", idx); }

        [Fact]
        public void NewFtpDirectoryIsRegisteredAndDownloaded()
        {
            using (var run = Run())
            {
                var ftp = Path.Combine(run.Dir, "ftp", "XML Catalogues", "AVCS_05_20");
                Directory.CreateDirectory(ftp);
                File.WriteAllText(Path.Combine(ftp, "catalogue.xml"), "<catalogue />");
                // Whitelists the file for category '101'. The name must match the file written
                // above for the download to pick it up.
                run.Execute("INSERT INTO SCH.TB_INFO_CAT_W_LIST (CAT_CD, FILE_NM, USE_YN) VALUES ('101', 'catalogue.xml', 'Y')");
                // The FTP service is disposed only after StopHere, so the server is not left
                // without it while it runs.
                using (LocalService.Ftp(Path.Combine(run.Dir, "ftp")))
                {
                    var context = run.StartHere();
                    // The mail is queued after the row is nominated (100).
                    run.Until(() => "410".Equals(run.Scalar("SELECT MAIL_TYPE FROM SVC.TB_INFO_MAIL_SEND_REQ WHERE REF_ID = '1'")));
                    Assert.Equal("100", Status(run, 1));
                    Assert.Equal("AVCS_05_20", run.Scalar("SELECT DIR FROM SCH.TB_INFO_CAT_DIR"));
                    // True means only that the command was taken. The status change to 200 is
                    // awaited on the next line.
                    Assert.True(ServerTests.Commands(context).DownloadFtpRequest(1));
                    run.Until(() => "200".Equals(Status(run, 1)));
                    run.StopHere();
                }
                // The download lands under repository/catalog/ukho/<directory name>, with the file
                // content unchanged.
                Assert.Equal("<catalogue />", File.ReadAllText(Path.Combine(run.Dir, "repository", "catalog", "ukho", "AVCS_05_20", "catalogue.xml")));
            }
        }

        [Fact]
        public void BatchStepEndsFailedWithItsMailWhereSqlBulkCopyCannotReach()
        {
            using (var run = Run())
            {
                Dir(run, "AVCS_05_20", null, "200");
                // The directory exists but holds no catalogue file. The row sits at status 200,
                // which the download step sets in the test above.
                Directory.CreateDirectory(Path.Combine(run.Dir, "repository", "catalog", "ukho", "AVCS_05_20"));
                var context = run.StartHere();
                Assert.True(ServerTests.Commands(context).SourceMapBatchRequest(1, true));
                // The failure mail is queued after the row is marked failed (999).
                run.Until(() => "440".Equals(run.Scalar("SELECT MAIL_TYPE FROM SVC.TB_INFO_MAIL_SEND_REQ WHERE REF_ID = '1'")));
                Assert.Equal("999", Status(run, 1));
                // The table set of the directory was made; the bulk copy into it is what failed.
                Assert.Equal(4, (int)run.Scalar("SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_SCHEMA = 'CAT' AND TABLE_NAME LIKE '%_20200205'"));
                run.StopHere();
            }
        }

        /// <summary>
        /// A UKHO catalogue file of ENC charts ("name:edition") in the directory, resolved by the
        /// source map step (SourceMapTask.Maps) and put into its table set row by row, as
        /// MapBatchService's SqlBulkCopy cannot reach the stand-in.
        /// </summary>
        static void SourceMap(CatalogServerRun run, ServerContext context, string dir, params string[] charts)
        {
            // Writes the catalogue where the download step puts it. SourceMapTask.Maps then reads
            // it from the same layout.
            var path = Path.Combine(run.Dir, "repository", "catalog", "ukho", dir);
            Directory.CreateDirectory(path);
            // Each chart string is split on ':'. For example, "GB100001:4" becomes ShortName
            // GB100001 with EditionNumber 4; a string with no colon has no c[1] and throws.
            File.WriteAllText(Path.Combine(path, "catalogue.xml"), "<UKHOCatalogueFile SchemaVersion=\"2.0\"><MD_FileIdentifier>" + dir +
                "</MD_FileIdentifier><MD_DateStamp>20200101</MD_DateStamp><Products><Digital>" + string.Concat(charts.Select(c => c.Split(':')).Select(c =>
                "<ENC><ShortName>" + c[0] + "</ShortName><DatasetTitle>Dover</DatasetTitle><EditionNumber>" + c[1] + "</EditionNumber><Scale>50000</Scale></ENC>")) +
                "</Digital></Products></UKHOCatalogueFile>");
            // Only the category and directory are set. GetEdition derives the table suffix from
            // the directory name alone.
            var row = new CatalogDir { CategoryCode = "101", Dir = dir };
            using (var conn = run.Open())
            using (var batch = MapBatchService.New(new EditionIssuer(row), conn)) Assert.True(batch.CreateTableSet().Valid);
            foreach (var map in SourceMapTask.Maps(context, row))
            {
                var m = map.Metadata;
                // The edition is concatenated into the table name, and the values go in as @p0 to
                // @p4 in argument order.
                run.Execute("INSERT INTO CAT.TB_INFO_MAP_" + row.GetEdition() + " (CAT_CD, TYPE, EDITION, DATE_STAMP, HCODE) VALUES (@p0, @p1, @p2, @p3, @p4)", m.CategoryCode, m.TypeCode, m.Edition, m.DateStamp, m.Hash.Value);
                foreach (var c in map.Cells)
                    run.Execute("INSERT INTO CAT.TB_INFO_CELL_" + row.GetEdition() + " (CAT_CD, TYPE, NAME, SCALE, EDITION, HCODE) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)", m.CategoryCode, m.TypeCode, c.Name, c.Scale, c.Edition, c.Hash.Value);
            }
        }

        [Fact]
        public void ChangeSetsCarryTheVendorEditionsAndPassAFailedDirectory()
        {
            using (var run = Run())
            using (LocalService.Smtp(Path.Combine(run.Dir, "mail")))
            {
                // Row 1 has failed, while rows 2 and 3 wait at 300 for the change set step.
                Dir(run, "AVCS_03_20", -1, "999");   // failed before a version was granted (Nominate leaves -1)
                Dir(run, "AVCS_04_20", null, "300");
                Dir(run, "AVCS_05_20", null, "300");
                var context = run.StartHere();
                SourceMap(run, context, "AVCS_04_20", "GB100001:4", "GB100002:1");
                SourceMap(run, context, "AVCS_05_20", "GB100001:5", "GB100003:1");
                var commands = ServerTests.Commands(context);
                // The failed row is refused and left as it is, with no mail.
                Assert.True(commands.ChangeSetUpdateRequest(1) && commands.ChangeSetUpdateRequest(2));
                run.Until(() => "400".Equals(Status(run, 2)));
                Assert.Equal("999", Status(run, 1));
                Assert.Equal(0L, Convert.ToInt64(run.Scalar("SELECT COUNT(*) FROM SVC.TB_INFO_MAIL_SEND_REQ WHERE REF_ID = '1'")));
                // Row 3 is sent only after row 2 reaches 400. The expected states below are those
                // between the AVCS_04_20 and AVCS_05_20 chart lists.
                Assert.True(commands.ChangeSetUpdateRequest(3));
                run.Until(() => "400".Equals(Status(run, 3)));
                var version = Convert.ToInt32(run.Scalar("SELECT VERSION FROM SCH.TB_INFO_CAT_DIR WHERE IDX = 3"));
                // The version the row was given must match the one stored as current in
                // TB_CFG_CAT_VERSION for type and sub-type '101'.
                Assert.Equal(version, Convert.ToInt32(run.Scalar("SELECT VERSION FROM SCH.TB_CFG_CAT_VERSION WHERE TYPE = '101' AND S_TYPE = '101'")));
                Assert.Equal("M", run.Scalar("SELECT STATE FROM dbo.TB_LOG_DF_MAP_CAT WHERE V_MAP = @p0", version));
                // GB100001 goes from edition 4 to 5, giving "M". GB100002 is only in AVCS_04_20,
                // giving "D", and GB100003 is only in AVCS_05_20, giving "A".
                Assert.Equal(new object[] { "M", "D", "A" }, new[] { "GB100001", "GB100002", "GB100003" }.Select(n =>
                    run.Scalar("SELECT STATE FROM dbo.TB_LOG_DF_MAP_CELL WHERE V_MAP = @p0 AND NAME = @p1", version, n)));
                Assert.Equal("5", run.Scalar("SELECT EDITION FROM dbo.TB_LOG_DF_MAP_CELL WHERE V_MAP = @p0 AND NAME = 'GB100001'", version));
                // Its start and end are mailed (420, 430) with the shipped templates.
                run.Until(() => 2L == Convert.ToInt64(run.Scalar("SELECT COUNT(*) FROM SVC.TB_INFO_MAIL_SEND_REQ WHERE REF_ID = '3' AND MAIL_TYPE IN ('420', '430') AND STATUS = '201'")));
                run.StopHere();
            }
        }

        [Fact]
        public void CacheCommandRegistersTheCacheOfTheVersion()
        {
            using (var run = Run())
            {
                Dir(run, "AVCS_04_20", -1, "999");
                Dir(run, "AVCS_05_20", 2, "400");
                // The change set log row for V_MAP 2 is what the cache step reads for version 2 of
                // row 2.
                run.Execute("INSERT INTO dbo.TB_LOG_DF_MAP_CAT (CAT_CD, TYPE, V_MAP, V_SCHEMA, V_MAP_ORD, DATE_STAMP, STATE, HCODE) VALUES ('101', 'P', 2, '1', '1', '20200101', 'A', 11)");
                var context = run.StartHere();
                // A failed row and an index with no row are refused; the next command is still taken.
                foreach (var idx in new[] { 9, 1, 2 }) Assert.True(ServerTests.Commands(context).ChangeSetCacheUpdateRequest(idx));
                run.Until(() => 0L != Convert.ToInt64(run.Scalar("SELECT COUNT(*) FROM dbo.TB_INFO_MAP_CACHE WHERE CAT_CD = '101' AND VERSION = 2")));
                // Exactly one cache row exists, so the refused indices 9 and 1 added none.
                Assert.Equal(1L, Convert.ToInt64(run.Scalar("SELECT COUNT(*) FROM dbo.TB_INFO_MAP_CACHE")));
                using (var conn = run.Open())
                {
                    // Single throws unless the selector returns exactly one map.
                    var map = CacheMapSelector.New(conn, MapMetadataHeaderProvider.New(Catalog.Code.CatalogCodes.New(CodeQueryService.New(conn)))).Select("101", 2, 2).Single();
                    Assert.Equal("101", map.Metadata.CategoryCode);
                }
                run.StopHere();
            }
        }

        [Fact]
        public void SchedulerCommandRegistersTheSendOfAShipBehindTheNewVersion()
        {
            using (var run = Run())
            {
                // A task row named 'deploy' is in use, with its process time set a day after now.
                run.Execute("INSERT INTO SVC.TB_CFG_EXEC_TASK (NAME, DISP_NM, TIME_INTVL, PROC_TIME, PROC_STATUS, IN_USE) VALUES ('deploy', 'deploy', 1440, @p0, 'Y', 'Y')", DateTime.Now.AddDays(1));
                run.Execute("INSERT INTO SCH.TB_CFG_INST_DEPLOY_SETUP (SHIP_CD, SHIP_NM, IMO, EMAIL_ADDR, CUST_CD, CUST_NM, IN_USE) VALUES ('S001', 'Sea Lark', '9123456', 'ship@localhost', 'C001', 'Lark Shipping', 'Y')");
                run.Execute("INSERT INTO SCH.TB_CFG_CAT_VERSION (TYPE, S_TYPE, CUST_CD, VERSION) VALUES ('101', '101', 'TORVELIN', 2)");
                // The ship's IMO is the customer code here. Version 1 was last sent to it, one
                // behind the catalogue's current version 2.
                run.Execute("INSERT INTO SCH.TB_INFO_SENT_VERSION (CUST_CD, TYPE, S_TYPE, VERSION) VALUES ('9123456', '101', '103', 1)");
                Dir(run, "AVCS_05_20", 2, "400");
                var context = run.StartHere();
                Assert.True(ServerTests.Commands(context).SchedulerRequest(9));   // no row: refused
                Assert.True(ServerTests.Commands(context).SchedulerRequest(1));
                run.Until(() => 0L != Convert.ToInt64(run.Scalar("SELECT COUNT(*) FROM SCH.TB_INFO_SEND_REQ")));
                // The send request carries version 2, the value seeded in TB_CFG_CAT_VERSION, for
                // the ship keyed by its IMO.
                Assert.Equal(2L, Convert.ToInt64(run.Scalar("SELECT VERSION FROM SCH.TB_INFO_SEND_REQ_VERSION WHERE TYPE = '101' AND CUST_CD = '9123456'")));
                run.StopHere();
            }
        }
    }
}
