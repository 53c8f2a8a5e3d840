/*
 * Tests drive the update wizard's package manager and database helpers against throwaway SQLite
 * ship databases built from the shipped schema SQL. NewShipDb makes a bare database with a chosen
 * UKHO version, and NewInstall builds a full install root. Check reaches the manager's private
 * version check by reflection and copies the ref message back out. WizardGlobal is static and
 * shared, so tests that reach the wizard set CONN_DB, and for installs the data paths, before
 * calling it.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Linq;
using Catalog.Client;
using Catalog.Code;
using Catalog.Map.Model;
using Feather.Core.Data;
using UpdateWizard;
using UpdateWizard.Manager;
using Xunit;
using WizardGlobal = UpdateWizard.Repository.Global;
using WeekRules = UpdateWizard.Utility.Utility;

namespace Catalog.Tests
{
    public class WizardTests
    {
        /// <summary>A ship database made from Catalog.Client's schema file, with the given UKHO version installed.</summary>
        private static string NewShipDb(string installedUkho)
        {
            // Walks up from the test binaries until a folder holding
            // Catalog.Client/sql/client_storage.sql is found; past the filesystem root
            // GetDirectoryName returns null and Path.Combine throws.
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Catalog.Client", "sql", "client_storage.sql"))) dir = Path.GetDirectoryName(dir);
            // A new GUID file per call keeps each check on its own database; SQLite creates the
            // file when the connection opens.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".db");
            var conn = "Data Source=" + path;
            using (var c = new SQLiteConnection(conn))
            {
                c.Open();
                using (var cmd = c.CreateCommand())
                {
                    // Schema and version update run as one batch, so the row for CAT_CD C201 and
                    // CODE 101 holds the installed UKHO version; Map packages use the same
                    // category code 101.
                    cmd.CommandText = File.ReadAllText(Path.Combine(dir, "Catalog.Client", "sql", "client_storage.sql"))
                        + "UPDATE TB_INFO_VERSION SET VERSION = @v WHERE CAT_CD = 'C201' AND CODE = '101';";
                    cmd.Parameters.AddWithValue("@v", installedUkho);
                    cmd.ExecuteNonQuery();
                }
            }
            return conn;
        }

        private static MapObject Map(int version)
        {
            // Only the version matters to the check; DateStamp is empty and the other two
            // constructor arguments are null.
            return new MapObject(new MapMetadata { CategoryCode = "101", Category = "AVCS", Version = version, DateStamp = "" }, null, null);
        }

        /// <summary>Runs the package manager's version-sequence check as UpdatePackageFromDisk does.</summary>
        private static bool Check(string installed, ref string message, params int[] versions)
        {
            // Replacing the global connection on every call lets each assertion start from its own
            // installed version.
            WizardGlobal.CONN_DB = NewShipDb(installed);
            return Check(ref message, versions);
        }

        /// <summary>The same check against the database the wizard's paths point at.</summary>
        private static bool Check(ref string message, params int[] versions)
        {
            var manager = new UpdatePackageManager();
            var type = typeof(UpdatePackageManager);
            using (var conn = new SQLiteConnection(WizardGlobal.CONN_DB))
            {
                // The check is a private instance method, so the manager's private fields are
                // filled by reflection; a renamed field makes GetField return null and SetValue
                // throw.
                type.GetField("__codes", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(manager, CatalogCodes.New(ClientCodeService.New(conn)));
            }
            type.GetField("__vesselVersions", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(manager, DbHandlerClass.GetChartVersionInfos(WizardGlobal.CONN_DB));
            var args = new object[] { versions.Select(Map).ToList(), DbHandlerClass.GetChartVersionInfos(WizardGlobal.CONN_DB), message };
            var ok = (bool)type.GetMethod("CheckUpdateVersion", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(manager, args);
            message = (string)args[2];
            return ok;
        }

        [Fact]
        public void VersionCheckAcceptsOnlyTheNextWeek()
        {
            string message = "";
            // 2351 then 2352 is the next week; 2350 takes 2351 and 2352 in sequence; 2352 wraps to
            // 2401 as week 1 of the next year.
            Assert.True(Check("2351", ref message, 2352));
            Assert.True(Check("2350", ref message, 2351, 2352));
            Assert.True(Check("2352", ref message, 2401));
            // 2020 has 53 weeks, so 2052 is followed by 2053, and 2053 by 2101.
            Assert.True(Check("2052", ref message, 2053));
            Assert.True(Check("2053", ref message, 2101));

            // Going from 2350 straight to 2352 skips 2351, so the check fails and names the gap.
            Assert.False(Check("2350", ref message, 2352));
            Assert.Contains("missing", message);
            // Cleared so the next Contains sees only the new message.
            message = "";
            Assert.False(Check("2352", ref message, 2352));
            Assert.Contains("same as or older", message);
        }

        /// <summary>
        /// An install root laid out as the README says (Catalogue's and UpdateWizard's install folders, the ship
        /// database made from the shipped SQL), with the wizard's paths pointing into it.
        /// </summary>
        private static string NewInstall()
        {
            var root = ClientTests.Root();
            // Three directory steps up from the schema file give the repository root holding
            // Catalogue and UpdateWizard.
            var repo = Path.GetDirectoryName(Path.GetDirectoryName(Path.GetDirectoryName(ShipDatabase.SchemaFile)));
            foreach (var install in new[] { Path.Combine(repo, "Catalogue", "install"), Path.Combine(repo, "UpdateWizard", "install") })
                foreach (var file in Directory.GetFiles(install, "*", SearchOption.AllDirectories))
                {
                    // Stripping the install folder and its separator leaves the file's relative
                    // path, which is rebuilt under the test root.
                    var to = Path.Combine(root, file.Substring(install.Length + 1));
                    Directory.CreateDirectory(Path.GetDirectoryName(to));
                    File.Copy(file, to);
                }
            // The database sits in the install root; opening it below creates the file before the
            // schema runs.
            WizardGlobal.CONN_DB = "Data Source=" + Path.Combine(root, "client_storage.db");
            using (var conn = new SQLiteConnection(WizardGlobal.CONN_DB))
            {
                conn.Open();
                ShipDatabase.Exec(conn, File.ReadAllText(ShipDatabase.SchemaFile));
            }
            WizardGlobal.PATH_DATA = Path.Combine(root, "Data");
            WizardGlobal.PATH_UPDATE = Path.Combine(root, "Data", "Update");
            WizardGlobal.PATH_PAPERMANGEMENT = Path.Combine(root, "Data", "AppData", "SaveData", "tempPaperManager.txt");
            return root;
        }

        /// <summary>
        /// Two weekly packages for one catalogue on a fresh install, as UpdatePackageFromDisk takes
        /// them (its progress bar is WPF): the sequence check, then the load it shares with the
        /// online path.
        /// </summary>
        [Fact]
        public void FreshInstallTakesTwoWeeklyPackages()
        {
            var root = NewInstall();
            string message = "";
            // Each tuple is the package version, the edition, and the data state: week 1 adds the
            // map at edition 3, and week 2 modifies it to edition 4.
            foreach (var week in new[] { (1, "3", DataState.Added), (2, "4", DataState.Modified) })
            {
                // The check reads the database's current UKHO version, so week 2 passes only after
                // week 1's load has advanced it.
                Assert.True(Check(ref message, week.Item1), message);
                // BuildPackage returns a folder that contains update.zip.
                var build = ClientTests.BuildPackage(ClientTests.Root(), week.Item2, "Week " + week.Item1, state: week.Item3, version: week.Item1);
                Assert.True(new UpdatePackageManager().UpdatePackageFromOnline(build, "update.zip", ref message), message);
            }

            using (var conn = new SQLiteConnection(WizardGlobal.CONN_DB))
            {
                var map = Assert.Single(SqlMapService.New(conn).SelectAll());
                // The map's metadata and its single cell must both end on week 2's edition.
                Assert.Equal(new[] { "4", "4" }, new[] { map.Metadata.Edition, Assert.Single(map.Cells).Edition });
                var notice = SqlNoticeService.New(conn).Select(3, true);
                Assert.Equal("Week 2", notice.Content.Subject.ToString());
                Assert.Equal("chartlist.bin", Assert.Single(notice.Files).FileName);
            }
            var versions = DbHandlerClass.GetChartVersionInfos(WizardGlobal.CONN_DB).ToDictionary(v => v.Name, v => v.Version);
            // UKHO 2 matches the last week loaded.
            Assert.Equal(new[] { "2", "4", "9" }, new[] { versions["UKHO"], versions["INVENTORY"], versions["NOTICE"] });
            Assert.Equal("GB100001", File.ReadAllText(Path.Combine(root, "Data", "Attatchment", "chartlist.bin")));
        }

        /// <summary>
        /// The online update fetches the package from the update address (a local HTTP server) and
        /// loads it; an address that does not answer is reported as the other actions' errors are.
        /// </summary>
        [Fact]
        public void OnlineUpdateFetchesThePackageFromTheUpdateAddress()
        {
            NewInstall();
            var zip = Path.Combine(ClientTests.BuildPackage(ClientTests.Root(), "3", "Hello", version: 1), "update.zip");
            // Port 0 lets the OS pick a free port; the listener stops again, so at first nothing
            // answers at that address and the fetch fails with a WebException.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var url = string.Format("http://127.0.0.1:{0}/", ((IPEndPoint)free.LocalEndpoint).Port);
            free.Stop();

            string message = "";
            Assert.False(new UpdatePackageManager().UpdatePackageFromUrl(url + "update.zip", ref message));
            Assert.Contains("WebException", message);

            using (var server = new HttpListener())
            {
                server.Prefixes.Add(url);
                server.Start();
                // The one request is served on a background task because UpdatePackageFromUrl
                // blocks the test thread; Wait below surfaces any error from that task.
                var serve = Task.Run(() =>
                {
                    var context = server.GetContext();
                    var bytes = File.ReadAllBytes(zip);
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                });
                Assert.True(new UpdatePackageManager().UpdatePackageFromUrl(url + "update.zip", ref message), message);
                serve.Wait();
            }
            using (var conn = new SQLiteConnection(WizardGlobal.CONN_DB))
                Assert.Equal("3", Assert.Single(SqlMapService.New(conn).SelectAll()).Metadata.Edition);
        }

        [Fact]
        public void WeekRulesFollowFourDayWeeks()
        {
            // 2020 has 53 weeks and 2021 has 52.
            Assert.Equal(53, WeekRules.GetMaxWeeks(2020));
            Assert.Equal(52, WeekRules.GetMaxWeeks(2021));
            Assert.Equal(53, WeekRules.GetMaxWeeks(26));
            // For a date the call gives the week it falls in: 2 January 2021 is a Saturday, still
            // in week 53 of 2020, and Monday 4 January starts week 1.
            Assert.Equal(53, WeekRules.GetMaxWeeks(new DateTime(2021, 1, 2)));
            Assert.Equal(1, WeekRules.GetMaxWeeks(new DateTime(2021, 1, 4)));
            // True only for early-January dates that belong to the previous year's last week; 31
            // December 2021 is in week 52 of 2021, so it gives false.
            Assert.True(WeekRules.IsNotJanNextYearWeek(new DateTime(2021, 1, 2)));
            Assert.False(WeekRules.IsNotJanNextYearWeek(new DateTime(2021, 1, 4)));
            Assert.False(WeekRules.IsNotJanNextYearWeek(new DateTime(2021, 12, 31)));
        }

        [Fact]
        public void DbHandlerClassReadsVersionsAndSavesStamps()
        {
            var conn = NewShipDb("2352");
            var versions = DbHandlerClass.GetChartVersionInfos(conn);
            var ukho = versions.Single(v => v.Code == "101");
            Assert.Equal("UKHO", ukho.Name);
            Assert.Equal("2352", ukho.Version);

            // The stamp is changed on the list in memory, saved, then read back to prove it
            // reached the database.
            ukho.DateStamp = "2024-01-08";
            Assert.True(DbHandlerClass.SaveChartTimeStamp(conn, versions));
            Assert.Equal("2024-01-08", DbHandlerClass.GetChartVersionInfos(conn).Single(v => v.Code == "101").DateStamp);

            var down = new UpdateWizard.Utility.DbHandler(conn);
            Assert.True(down.Open());
            Assert.True(down.ExecuteNonQuery("Update TB_INFO_VERSION SET VERSION = '202107' Where CODE < 200 "));
            Assert.False(down.ExecuteNonQuery("Update NO_SUCH_TABLE SET X = 1"));
            Assert.Equal("202107", DbHandlerClass.GetChartVersionInfos(conn).Single(v => v.Code == "101").Version);
        }

        [Fact]
        public void UpdateRequestXmlListsTheShipAndItsVersions()
        {
            WizardGlobal.CONN_DB = NewShipDb("2352");
            // XDocument.Parse fails the test if the request string is not well-formed XML; the
            // ship number and the installed version must both appear in it.
            var xml = XDocument.Parse(new VslOrderManager().GetUpdateString("9876543"));
            Assert.Contains("9876543", xml.ToString());
            Assert.Contains("2352", xml.ToString());
        }
    }
}
