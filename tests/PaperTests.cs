/*
 * Tests the paper product tool's on-board list file and its ship database access. Each ManageItem
 * reads and writes one tab-separated line of the list file. FileHandlerClass adds, removes and
 * reads those lines, matching entries by type, number and scale. DbHandler runs lookups and batch
 * deletes on a small SQLite database built per test. Global derives the database and list-file
 * paths from the program folder.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using PaperProductManagement;
using PaperProductManagement.Handler;
using PaperProductManagement.Repository;
using Xunit;

namespace Catalog.Tests
{
    /// <summary>PaperProductManagement: the on-board list file and the ship database queries.</summary>
    public class PaperTests : IDisposable
    {
        /// <summary>
        /// Unique per test instance; Dispose deletes it.
        /// </summary>
        private readonly string __dir = Path.Combine(Path.GetTempPath(), "PaperTests_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The list file is only named here; it does not exist until a test writes it.
        /// </summary>
        private readonly string __file;

        public PaperTests()
        {
            Directory.CreateDirectory(__dir);
            __file = Path.Combine(__dir, "tempPaperManager.txt");
        }

        public void Dispose()
        {
            // Pooled SQLite connections can keep the database file open, so the pools are cleared
            // before the folder is deleted.
            SQLiteConnection.ClearAllPools();
            Directory.Delete(__dir, true);
        }

        private static ManageItem Item(string type, string no, string edition, string onboardEdition, string autoGB = "N", string unitId = "")
        {
            // Builds the ten tab-separated fields in order: type, number, title, scale, unit id,
            // edition, two blanks, auto flag and on-board edition. The scale is always "1 :
            // 50000", so items differ only by type and number when matched.
            return new ManageItem(string.Join("\t", type, no, "Title " + no, "1 : 50000", unitId, edition, "", "", autoGB, onboardEdition));
        }

        private string CreateDatabase()
        {
            string path = Path.Combine(__dir, "client_storage.db");
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + path))
            {
                conn.Open();
                // The cell rows link item K101 to catalogue code 201 and 2182A to 126. The third
                // inventory row has a quote doubled in SQL, so its item code holds one apostrophe.
                new SQLiteCommand(
                    "CREATE TABLE TB_INFO_CELL (CAT_CD TEXT NOT NULL, TYPE TEXT NOT NULL, NAME TEXT NOT NULL, SCALE TEXT NOT NULL, USAGE TEXT, TITLE TEXT, EDITION TEXT, U_ID TEXT, HCODE INTEGER, PRIMARY KEY (CAT_CD, TYPE, NAME, SCALE));" +
                    "CREATE TABLE TB_INFO_INVT (CUST_CD TEXT NOT NULL, SHIP_CD TEXT NOT NULL, ITEM_CD TEXT NOT NULL, ITEM_NM TEXT, EDITION TEXT, PRIMARY KEY (CUST_CD, SHIP_CD, ITEM_CD));" +
                    "INSERT INTO TB_INFO_CELL VALUES ('201', '103', 'K101', '50000', '3', 'Busan Harbour', '12', 'K101', 0);" +
                    "INSERT INTO TB_INFO_CELL VALUES ('126', '103', '2182A', '350000', '2', 'North Sea', '5', '2182A', 0);" +
                    "INSERT INTO TB_INFO_INVT VALUES ('C1', 'S1', 'K101', 'Busan Harbour', '12');" +
                    "INSERT INTO TB_INFO_INVT VALUES ('C1', 'S1', '2182A', 'North Sea', '5');" +
                    "INSERT INTO TB_INFO_INVT VALUES ('C1', 'S1', 'O''NEIL', 'Quoted', '1');", conn).ExecuteNonQuery();
            }
            // Returns a connection string, not a path; DbHandler takes it in that form.
            return "Data Source=" + path;
        }

        [Fact]
        public void OnBoardList_WrittenThenRead_KeepsItems()
        {
            List<ManageItem> shipList = new List<ManageItem> { Item("KOREA", "K101", "12", "11", "Y"), Item("ADMIRALTY", "2182A", "5", "5") };

            FileHandlerClass.UpdateItems(__file, shipList.Select(s => s.ToItemBuilder().ToString()));
            List<ManageItem> read = FileHandlerClass.GetItemAllList(__file).Select(line => new ManageItem(line)).ToList();

            Assert.Equal(new[] { "K101", "2182A" }, read.Select(r => r.ProductNo));
            Assert.Equal("KOREA", read[0].ProductType);
            Assert.Equal("Title K101", read[0].Title);
            Assert.Equal("Y", read[0].AutoGB);
            Assert.Equal("11", read[0].OnboardEdition);
            // IsDiff is true for K101 because its edition 12 differs from on-board edition 11;
            // 2182A has 5 and 5.
            Assert.True(read[0].IsDiff);
            Assert.False(read[1].IsDiff);
        }

        [Fact]
        public void ManageItem_ShortOrBlankFields_FallBack()
        {
            // A blank unit id is the product number; lines without the auto and on-board
            // edition fields read as "N" and "".
            ManageItem item = new ManageItem("KOREA\tK101\tBusan\t\t\t12\t\t");

            Assert.Equal("K101", item.UnitId);
            Assert.Equal("N", item.AutoGB);
            Assert.Equal("", item.OnboardEdition);
            // Edition 12 against the empty on-board edition also counts as a difference.
            Assert.True(item.IsDiff);
        }

        [Fact]
        public void OnBoardFile_AddRemoveAndApply_MatchTypeNumberAndScale()
        {
            // A missing file gives null, not an empty list.
            Assert.Null(FileHandlerClass.GetItemAllList(__file));

            ManageItem korea = Item("KOREA", "K101", "12", "12");
            FileHandlerClass.AddItem(__file, korea.ToItemBuilder().ToString());
            FileHandlerClass.AddItem(__file, Item("ADMIRALTY", "2182A", "5", "5").ToItemBuilder().ToString());
            // The same type, number and scale is not added twice, whatever the other fields.
            FileHandlerClass.AddItem(__file, Item("KOREA", "K101", "13", "12", "Y").ToItemBuilder().ToString());
            Assert.Equal(2, FileHandlerClass.GetItemAllList(__file).Count);

            // Apply: the line is deleted and written again with the new auto value.
            korea.AutoGB = "Y";
            // The remove is done with the new auto value already set; it still finds the old "N"
            // line, because matching uses type, number and scale only.
            FileHandlerClass.RemoveItem(__file, korea.ToItemBuilder().ToString());
            FileHandlerClass.AddItem(__file, korea.ToItemBuilder().ToString());
            List<string> lines = FileHandlerClass.GetItemAllList(__file);
            Assert.Equal(2, lines.Count);
            Assert.Equal("Y", new ManageItem(lines.Single(l => l.StartsWith("KOREA"))).AutoGB);

            // Blank editions still match the stored 2182A line.
            FileHandlerClass.RemoveItem(__file, Item("ADMIRALTY", "2182A", "", "").ToItemBuilder().ToString());
            Assert.Equal(new[] { "K101" }, FileHandlerClass.GetItemAllList(__file).Select(l => new ManageItem(l).ProductNo));
        }

        [Fact]
        public void DbHandler_CatalogCode_NamesTheProductType()
        {
            string conn = CreateDatabase();
            DbHandler dbHandler = new DbHandler();

            // ChartName maps catalogue code 201 to KOREA and 126 to ADMIRALTY, the codes in the
            // cell table.
            Assert.Equal("KOREA", ChartType.ChartName(dbHandler.GetCatalogCode("K101", conn)));
            Assert.Equal("ADMIRALTY", ChartType.ChartName(dbHandler.GetCatalogCode("2182A", conn)));
            // An item with no cell row gives an empty string, not null.
            Assert.Equal("", dbHandler.GetCatalogCode("NOPE", conn));
        }

        [Fact]
        public void DbHandler_DeleteBatch_RemovesTheSelectedInventory()
        {
            string conn = CreateDatabase();
            DbHandler dbHandler = new DbHandler(conn);

            Assert.True(dbHandler.Open());
            // The statement as the window builds it for K101 and O'NEIL.
            int deleted = dbHandler.DeleteBatch("DELETE FROM TB_INFO_INVT WHERE ITEM_CD='TORVELIN9999'  OR ITEM_CD ='K101' OR ITEM_CD ='O''NEIL'");
            dbHandler.Close();

            // DeleteBatch returns the number of rows deleted.
            Assert.Equal(2, deleted);
            using (SQLiteConnection check = new SQLiteConnection(conn))
            {
                check.Open();
                Assert.Equal("2182A", new SQLiteCommand("SELECT group_concat(ITEM_CD) FROM TB_INFO_INVT", check).ExecuteScalar());
            }
        }

        [Fact]
        public void DbHandler_OpenFails_ReturnsFalseAndCloses()
        {
            // FailIfMissing=True makes opening a file in a folder that does not exist fail instead
            // of creating the file.
            DbHandler dbHandler = new DbHandler("Data Source=" + Path.Combine(__dir, "missing", "client_storage.db") + ";FailIfMissing=True");

            Assert.False(dbHandler.Open());
            // Close after a failed Open must not throw.
            dbHandler.Close();
        }

        [Fact]
        public void Global_Paths_AreUnderTheFolderAboveTheProgram()
        {
            Global.SetGlobalPath();
            string root = Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).Parent.FullName;

            // The expected strings are joined with backslashes, so the test assumes Windows paths.
            Assert.Equal("Data Source=" + root + "\\client_storage.db", Global.CONN_DB);
            Assert.Equal(root + "\\Data\\AppData\\SaveData\\tempPaperManager.txt", Global.PATH_PAPERMANGEMENT);
            Assert.Equal(root, Global.PATH_PARENT);
        }
    }
}
