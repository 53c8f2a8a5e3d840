/*
 * Wraps one SQLite connection that callers must Open before running statements. Every failure
 * comes back as false rather than an exception.
 */
using System;
using System.Data.SQLite;

namespace UpdateWizard.Utility
{
    /// <summary>
    /// Runs statements on the ship database; the connection stays open until Close.
    /// </summary>
    public class DbHandler
    {
        private readonly SQLiteConnection __conn;

        public DbHandler(string conn)
        {
            __conn = new SQLiteConnection(conn);
        }

        /// <summary>
        /// Any exception, such as an unreachable file, becomes false, and its detail is discarded.
        /// </summary>
        public bool Open()
        {
            try
            {
                __conn.Open();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Needs a successful Open first; each statement runs in its own disposed command, and a
        /// failure returns false.
        /// </summary>
        public bool ExecuteNonQuery(string query)
        {
            try
            {
                using (var cmd = new SQLiteCommand(query, __conn))
                {
                    cmd.ExecuteNonQuery();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

    }
}
