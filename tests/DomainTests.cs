/*
 * Checks the domain layer against throwaway databases. SQLite files carry code-category and code
 * rows that CatalogCodes reads through ClientCodeService into typed wrappers. A
 * SqlServerConnection from SqlServer.Stub is used with DataRepository to insert and read entities.
 * VslOrder is parsed from order XML and then merged and edited. Each database helper makes a new
 * file under the temp folder named by a fresh GUID, so no test sees another's rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Catalog.Client;
using Catalog.Code;
using Catalog.Domain.Owner;
using Catalog.Domain.Service;
using Catalog.Order;
using Feather.Core.Data;
using Galtalix.Common.Utils;
using Galtalix.Data.Definitions;
using Galtalix.Data.Repository;
using SqlServer.Stub;
using Xunit;

namespace Catalog.Tests
{
    public class DomainTests
    {
        /// <summary>
        /// Opens a new SQLite file and runs each statement in turn; with no statements the database
        /// is empty, which the wrapper test relies on.
        /// </summary>
        static SQLiteConnection Open(params string[] sql)
        {
            var conn = new SQLiteConnection("Data Source=" + Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".db"));
            conn.Open();
            foreach (var s in sql)
                using (var cmd = conn.CreateCommand()) { cmd.CommandText = s; cmd.ExecuteNonQuery(); }
            return conn;
        }

        /// <summary>
        /// Schemas of the two code tables. Columns the tests never set stay NULL.
        /// </summary>
        const string CodeTables =
            "CREATE TABLE TB_CFG_CODE_CATEGORY (CAT_CD TEXT, NAME TEXT, DESCRIPTION TEXT, SCHEMA_NAME TEXT, TABLE_NAME TEXT, ORDINAL INTEGER, IN_USE TEXT, IS_VISIBLE TEXT, IS_IMMUTABLE TEXT, IS_DELETED TEXT, TIMESTAMP BLOB, REG_ID TEXT, REG_IP TEXT, REG_DATE DATETIME);" +
            "CREATE TABLE TB_CFG_CODE (CODE TEXT, CAT_CD TEXT, NAME TEXT, DESCRIPTION TEXT, DATA BLOB, VALUE TEXT, ACRONYM TEXT, TAG TEXT, ORDINAL INTEGER, IN_USE TEXT, IS_VISIBLE TEXT, IS_IMMUTABLE TEXT, IS_DELETED TEXT, TIMESTAMP BLOB, REG_ID TEXT, REG_IP TEXT, REG_DATE DATETIME);";

        /// <summary>
        /// The first element names the table and its columns; the rest are the values in that
        /// column order.
        /// </summary>
        static string[] Category(string cat, string name) { return new[] { "TB_CFG_CODE_CATEGORY (CAT_CD, NAME, IS_DELETED)", cat, name, "N" }; }
        /// <summary>
        /// CODE comes before CAT_CD here because that is the column order in the first element.
        /// deleted defaults to "N"; "Y" marks a row the loader leaves out.
        /// </summary>
        static string[] Code(string cat, string code, string name, string value, string deleted = "N") { return new[] { "TB_CFG_CODE (CODE, CAT_CD, NAME, VALUE, IS_DELETED)", code, cat, name, value, deleted }; }

        /// <summary>Creates the code tables and inserts each row: { "TABLE (COLUMNS)", values... }.</summary>
        static SQLiteConnection Codes(params string[][] rows)
        {
            var conn = Open(CodeTables);
            foreach (var row in rows)
                using (var cmd = conn.CreateCommand())
                {
                    // One parameter is made per value. For example, Category("C202", "user")
                    // becomes "INSERT INTO TB_CFG_CODE_CATEGORY (CAT_CD, NAME, IS_DELETED) VALUES
                    // (@p0, @p1, @p2)".
                    cmd.CommandText = "INSERT INTO " + row[0] + " VALUES (" + string.Join(", ", row.Skip(1).Select((v, i) => "@p" + i)) + ")";
                    // Values start at index 1, so value i binds to @p(i-1), which matches the
                    // names built above.
                    for (int i = 1; i < row.Length; i++) cmd.Parameters.AddWithValue("@p" + (i - 1), row[i]);
                    cmd.ExecuteNonQuery();
                }
            return conn;
        }

        [Fact]
        public void CatalogCodesLoadFromCodeRows()
        {
            // Four categories feed four wrappers: C202 user types, C204 scheduler types, C205
            // scheduler status and C901 data state. Nothing is inserted for a map category.
            using (var conn = Codes(
                Category("C202", "user"), Code("C202", "102", "Ship owner", "2"), Code("C202", "104", "Ship", "4"),
                Category("C204", "scheduler"), Code("C204", "101", "JIT", "1"), Code("C204", "103", "Periodic", "3"),
                Category("C205", "status"), Code("C205", "101", "Wait", "1"), Code("C205", "902", "Failed", "9", "Y"),
                Category("C901", "state"), Code("C901", "103", "Removed", "D")))
            using (var service = ClientCodeService.New(conn))
            {
                var codes = CatalogCodes.New(service);

                Assert.True(codes.UserTypes.IsShipOwner("102"));
                Assert.True(codes.UserTypes.IsVessel("104"));
                Assert.False(codes.UserTypes.IsShipOwner("104"));
                Assert.True(codes.SchedulerTypes.IsJIT("101"));
                // Lookups return the code's row data: Name comes from the code row, CategoryName
                // from its category row.
                Assert.Equal("Periodic", codes.SchedulerTypes.Periodic.Name);
                Assert.Equal("scheduler", codes.SchedulerTypes.JIT.CategoryName);
                Assert.True(codes.SchedulerStatusTypes.IsWait("101"));
                Assert.Null(codes.SchedulerStatusTypes.ProcFailed);   // deleted row left out
                Assert.Equal(DataState.Removed, codes.DataStateTypes.State("103"));
                Assert.Empty(codes.MapTypes.Infos);                   // category not in the table
            }
        }

        [Fact]
        public void MapTypesClassifyCodesByValueRange()
        {
            using (var conn = Codes(Category("C101", "map"),
                Code("C101", "101", "AVCS", "0"), Code("C101", "121", "BA", "20"), Code("C101", "201", "KHOA", "30"),
                Code("C101", "130", "UKHO misc", "73"), Code("C101", "199", "Bad", "x")))
            using (var service = ClientCodeService.New(conn))
            {
                var types = CatalogCodes.New(service).MapTypes;

                // The code is matched after surrounding spaces are trimmed. Code 101 has value 0
                // and counts as digital, while 121 with value 20 counts as paper only.
                Assert.True(types.IsUKHODigital(" 101 "));
                Assert.False(types.IsUKHODigital("121"));
                Assert.True(types.IsUKHOPaper("121"));
                Assert.True(types.IsKorea("201"));
                Assert.True(types.IsUKHOMisc("130"));
                // Code 130 (value 73) is both misc and external, while 101 is not external, so a
                // code can fall into more than one class.
                Assert.True(types.IsExternal("130"));
                Assert.False(types.IsExternal("101"));
                Assert.False(types.IsUKHODigital("199"));   // value is no number
                Assert.False(types.IsUKHODigital("999"));   // code not loaded
            }
        }

        [Fact]
        public void CatalogCodesWithoutCodeTablesLeaveTheWrappersUnset()
        {
            using (var conn = Open())
            using (var service = ClientCodeService.New(conn))
            {
                var codes = CatalogCodes.New(service);
                // Without the code tables the wrappers are null, not empty. Compare the test
                // above, where the tables exist but the map category has no rows and Infos is
                // empty.
                Assert.Null(codes.MapTypes);
                Assert.Null(codes.UserTypes);
            }
        }

        static SqlServerConnection Server(params string[] sql)
        {
            // Same pattern as Open, but over the stub SQL Server connection, which accepts
            // IDENTITY and schema-qualified names such as TRD.TB_INFO_STOCK.
            var conn = new SqlServerConnection("Data Source=" + Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".db"));
            conn.Open();
            foreach (var s in sql)
                using (var cmd = conn.CreateCommand()) { cmd.CommandText = s; cmd.ExecuteNonQuery(); }
            return conn;
        }

        [Fact]
        public void EntitiesSavedAndLoadedThroughTheRepository()
        {
            using (var conn = Server("CREATE TABLE TRD.TB_INFO_STOCK (IDX INT IDENTITY(1,1) PRIMARY KEY, PIDX INT, STATUS VARCHAR(10), REG_DATE DATETIME)",
                "CREATE TABLE TB_LOG_DF_INVT (IDX INT IDENTITY(1,1) PRIMARY KEY, VERSION INT, CUST_CD TEXT, CUST_NM TEXT, SHIP_CD TEXT, IMO TEXT, SHIP_NM TEXT, ITEM_CD TEXT, ITEM_NM TEXT, EDITION TEXT, TKN_ID TEXT, AUTOGB TEXT, PROC_STATUS TEXT, REG_DATE DATETIME)"))
            using (var stocks = DataRepository.Create<Stock>(conn))
            using (var inventory = DataRepository.Create<InventoryTx>(conn))
            {
                // Insert returns the entity with its identity filled in; in a fresh table that is
                // 1.
                Assert.Equal(1, stocks.Insert(new Stock { PIdx = 7, Status = "W", RegDate = new DateTime(2020, 1, 2) }).Idx);
                var stock = Assert.Single(stocks.FindAll());
                Assert.Equal(7, stock.PIdx);
                Assert.Equal("W", stock.Status);
                Assert.Equal(new DateTime(2020, 1, 2), stock.RegDate);

                // The columns not set here stay NULL; only Version and ProcState must round-trip.
                inventory.Insert(new InventoryTx { Version = 12, ProcState = "S" });
                var row = Assert.Single(inventory.FindAll());
                Assert.Equal(12, row.Version);
                Assert.Equal("S", row.ProcState);
            }
        }

        /// <summary>
        /// Sample order with two catalogue items, one request, one stock item, a registration and
        /// an order date. The first title is CDATA holding an ampersand.
        /// </summary>
        const string OrderXml =
            "<AOS>" +
            "<VESSEL><IMO>9123456</IMO><VOYAGE>V12</VOYAGE><SHIPNAME>Sea Lark</SHIPNAME>" +
            "<DEPARTURE><PORT>Busan</PORT><ETDT>2020-01-02</ETDT></DEPARTURE><ARRIVAL><PORT>Kobe</PORT></ARRIVAL><LICENSE>12</LICENSE></VESSEL>" +
            "<CATALOG>" +
            "<ITEM><TYPE>101</TYPE><NUMBER>GB100001</NUMBER><TITLE><![CDATA[Approaches & Harbour]]></TITLE><SCALE>25000</SCALE><LICENSE>3</LICENSE></ITEM>" +
            "<ITEM><TYPE>101</TYPE><NUMBER>GB100002</NUMBER><TITLE>Channel</TITLE><SCALE>50000</SCALE><LICENSE>12</LICENSE></ITEM>" +
            "</CATALOG>" +
            "<REQ><ITEM CODE=\"C101\" VERSION=\"41\" /></REQ>" +
            "<STOCK><ITEM CODE=\"KR3F0001\" OE=\"2\" NE=\"3\"><TITLE>Pusan</TITLE></ITEM></STOCK>" +
            "<REGISTRATION><SHIPNAME>Sea Lark</SHIPNAME><IMO>9123456</IMO></REGISTRATION>" +
            "<ORDDATE>2020-01-02T10:00:00</ORDDATE>" +
            "</AOS>";

        [Fact]
        public void OrderXmlIsRead()
        {
            var order = XmlSerializerUtil<VslOrder>.New().FromXml(OrderXml);

            Assert.Equal("9123456", order.Profile.IMO);
            Assert.Equal("Busan", order.Profile.Departure.Port);
            Assert.Equal("Kobe", order.Profile.Arrival.Port);
            Assert.Equal(new[] { "GB100001", "GB100002" }, order.OrderItems.Select(i => i.Number));
            // ItemNo is numbered from 0 in document order.
            Assert.Equal(new[] { 0, 1 }, order.OrderItems.Select(i => i.ItemNo));
            Assert.Equal("Approaches & Harbour", (string)order.OrderItems[0].Title);
            Assert.Equal(3, order.OrderItems[0].License);
            // FindRequest matches "c101" against the stored "C101", so the code lookup ignores
            // case.
            Assert.Equal(41, order.FindRequest("c101").Version);
            // NewEdition comes from the NE attribute.
            Assert.Equal("3", order.StockItems[0].NewEdition);
            Assert.Equal("9123456", (string)order.Registration.IMO);
            Assert.Equal(new DateTime(2020, 1, 2, 10, 0, 0), order.OrderDate);
        }

        [Fact]
        public void OrdersMergeByNumberAndRequestsByCode()
        {
            var order = XmlSerializerUtil<VslOrder>.New().FromXml(OrderXml);
            var more = new VslOrder()
                .AddOrder(new OrderItem("101", "gb100001", "Duplicate", "1", "1"))
                .AddOrder(new OrderItem("101", "GB100003", "Dover", "1", "1"))
                .AddRequest("C101", 42);

            // The merge adds a lowercase duplicate of GB100001 and a request for C101 at version
            // 42. Whatever happens to the duplicate, after RemoveOrder no copy of GB100001
            // remains.
            order.Merge(more).RemoveOrder("GB100001");

            Assert.Equal(new[] { "GB100002", "GB100003" }, order.OrderItems.Select(i => i.Number));
            // After the removal, ItemNo is renumbered from 0.
            Assert.Equal(new[] { 0, 1 }, order.OrderItems.Select(i => i.ItemNo));
            // A request with the same code replaces the old one: 42 is kept and there is still one
            // request.
            Assert.Equal(42, Assert.Single(order.Requests).Version);
        }
    }
}
