using System;
using System.Data.SQLite;

namespace PaperProductManagement.Handler
{
    /// <summary>The ship database (client_storage.db) as this program reads and changes it.</summary>
    public class DbHandler
    {
        private readonly string __connectionString;
        private SQLiteConnection __connection;

        public DbHandler()
        {
        }

        public DbHandler(string connectionString)
        {
            __connectionString = connectionString;
        }

        /// <summary>Opens the connection given to the constructor; false when it cannot be opened.</summary>
        public bool Open()
        {
            try
            {
                __connection = new SQLiteConnection(__connectionString);
                __connection.Open();
                return true;
            }
            catch (Exception)
            {
                __connection = null;
                return false;
            }
        }

        public void Close()
        {
            if (__connection != null)
            {
                __connection.Close();
                __connection = null;
            }
        }

        /// <summary>Runs the given statement on the open connection; returns the rows changed.</summary>
        public int DeleteBatch(string sql)
        {
            using (SQLiteCommand command = new SQLiteCommand(sql, __connection))
            {
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The catalogue code (CAT_CD) of the product numbered itemCode (TB_INFO_CELL.NAME), or ""
        /// when the product is not in the catalogue.
        /// </summary>
        public string GetCatalogCode(string itemCode, string connectionString)
        {
            using (SQLiteConnection conn = new SQLiteConnection(connectionString))
            {
                conn.Open();
                SQLiteCommand command = new SQLiteCommand("SELECT CAT_CD FROM TB_INFO_CELL WHERE NAME = @name LIMIT 1", conn);
                command.Parameters.AddWithValue("@name", itemCode);
                object code = command.ExecuteScalar();
                return code == null ? "" : code.ToString();
            }
        }
    }
}
