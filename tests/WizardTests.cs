using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Catalog.Client;
using Catalog.Code;
using Catalog.Map.Model;
using UpdateWizard;
using UpdateWizard.Manager;
using Xunit;
using WizardGlobal = UpdateWizard.Repository.Global;
using WeekRules = UpdateWizard.Utility.Utility;

namespace Catalog.Tests
{
    public class WizardTests
    {
        /// <summary>A ship database made from 008's schema file, with the given UKHO version installed.</summary>
        private static string NewShipDb(string installedUkho)
        {
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "008_CatalogClient", "sql", "client_storage.sql"))) dir = Path.GetDirectoryName(dir);
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".db");
            var conn = "Data Source=" + path;
            using (var c = new SQLiteConnection(conn))
            {
                c.Open();
                using (var cmd = c.CreateCommand())
                {
                    cmd.CommandText = File.ReadAllText(Path.Combine(dir, "008_CatalogClient", "sql", "client_storage.sql"))
                        + "UPDATE TB_INFO_VERSION SET VERSION = @v WHERE CAT_CD = 'C201' AND CODE = '101';";
                    cmd.Parameters.AddWithValue("@v", installedUkho);
                    cmd.ExecuteNonQuery();
                }
            }
            return conn;
        }

        private static MapObject Map(int version)
        {
            return new MapObject(new MapMetadata { CategoryCode = "101", Category = "AVCS", Version = version, DateStamp = "" }, null, null);
        }

        /// <summary>Runs the package manager's version-sequence check as UpdatePackageFromDisk does.</summary>
        private static bool Check(string installed, ref string message, params int[] versions)
        {
            WizardGlobal.CONN_DB = NewShipDb(installed);
            var manager = new UpdatePackageManager();
            var type = typeof(UpdatePackageManager);
            using (var conn = new SQLiteConnection(WizardGlobal.CONN_DB))
            {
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
            Assert.True(Check("2351", ref message, 2352));
            Assert.True(Check("2350", ref message, 2351, 2352));
            Assert.True(Check("2352", ref message, 2401));
            Assert.True(Check("2052", ref message, 2053));
            Assert.True(Check("2053", ref message, 2101));

            Assert.False(Check("2350", ref message, 2352));
            Assert.Contains("missing", message);
            message = "";
            Assert.False(Check("2352", ref message, 2352));
            Assert.Contains("same as or older", message);
        }

        [Fact]
        public void WeekRulesFollowFourDayWeeks()
        {
            Assert.Equal(53, WeekRules.GetMaxWeeks(2020));
            Assert.Equal(52, WeekRules.GetMaxWeeks(2021));
            Assert.Equal(53, WeekRules.GetMaxWeeks(26));
            Assert.Equal(53, WeekRules.GetMaxWeeks(new DateTime(2021, 1, 2)));
            Assert.Equal(1, WeekRules.GetMaxWeeks(new DateTime(2021, 1, 4)));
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
            var xml = XDocument.Parse(new VslOrderManager().GetUpdateString("9876543"));
            Assert.Contains("9876543", xml.ToString());
            Assert.Contains("2352", xml.ToString());
        }
    }
}
