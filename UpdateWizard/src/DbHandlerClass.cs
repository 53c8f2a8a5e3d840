/*
 * Wraps the SQLite queries the update program runs against its version, code and inventory tables,
 * with each method opening and closing its own connection from the connection string passed in.
 * Version rows from TB_INFO_VERSION are read into VersionInfo lists, while timestamps, code
 * lookups and onboard editions go through TB_CFG_CODE and TB_INFO_INVT. ProcessHandler, in the
 * same file, starts an executable and brings an already running process's window to the front
 * through two user32 calls.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using UpdateWizard.Manager;
using UpdateWizard.Repository;

namespace UpdateWizard
{
    public class DbHandlerClass
    {

        /// <summary>
        /// Writes each VersionInfo's DateStamp into the C201 TIMESTAMP of the code row with the
        /// same Code, using one UPDATE per item on a single connection. A null DateStamp or Code is
        /// sent as an empty string. The method returns true whenever no exception is thrown.
        /// </summary>
        public static bool SaveChartTimeStamp(String dbConn, List<VersionInfo> updateVersions)
        {
            List<VersionInfo> info = new List<VersionInfo>();

            using (SQLiteConnection conn = new SQLiteConnection(dbConn))
            {
                conn.Open();

                foreach (VersionInfo uptVersion in updateVersions)
                {

                    string query = "UPDATE TB_CFG_CODE SET TIMESTAMP = @timestamp WHERE CAT_CD = 'C201' AND CODE = @code";

                    SQLiteCommand cmd = new SQLiteCommand(query, conn);
                    cmd.Parameters.AddWithValue("@timestamp", uptVersion.DateStamp ?? "");
                    cmd.Parameters.AddWithValue("@code", uptVersion.Code ?? "");
                    cmd.ExecuteNonQuery();


                }

                conn.Close();
            }

            return true;
        }

        /// <summary>
        /// 현재 버전 정보를 가져온다
        /// </summary>
        /// <param name="dbConn"></param>
        /// <returns></returns>
        public static List<VersionInfo> GetChartVersionInfos(String dbConn)
        {
            List<VersionInfo> info = new List<VersionInfo>();

            using (SQLiteConnection conn = new SQLiteConnection(dbConn))
            {
                conn.Open();

                // The LEFT JOIN keeps version rows that have no matching code row; their NAME and
                // TIMESTAMP read as empty strings.
                string query = "SELECT C.NAME, V.CODE, V.VERSION, C.TIMESTAMP FROM TB_INFO_VERSION V LEFT JOIN TB_CFG_CODE C ON C.CAT_CD = V.CAT_CD AND C.CODE = V.CODE";

                SQLiteCommand cmd = new SQLiteCommand(query, conn);
                SQLiteDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    VersionInfo vinfo = new VersionInfo();

                    // Codes 201, 305, 110 and 120 get fixed display names; any other code uses the
                    // NAME from the code table.
                    if (reader["CODE"].ToString().Equals("201"))
                        vinfo.Name = "INVENTORY";
                    else if (reader["CODE"].ToString().Equals("305"))
                        vinfo.Name = "NOTICE";
                    else if (reader["CODE"].ToString().Equals("110"))
                        vinfo.Name = "DOMESTIC PUB";
                    else if (reader["CODE"].ToString().Equals("120"))
                        vinfo.Name = "FOREIGN PUB";
                    else
                        vinfo.Name = reader["NAME"].ToString();

                    vinfo.Code = reader["CODE"].ToString();
                    vinfo.Version = reader["VERSION"].ToString();
                    // An empty or null TIMESTAMP gives an empty DateStamp; otherwise the stored
                    // bytes are decoded as text with the system default encoding.
                    vinfo.DateStamp = "".Equals(reader["TIMESTAMP"].ToString()) ? "" : System.Text.Encoding.Default.GetString((byte[])reader["TIMESTAMP"]);

                    info.Add(vinfo);
                }
                reader.Close();
                conn.Close();
            }

            return info;
        }

        /// <summary>
        /// 현재 버전 정보를 가져온다
        /// </summary>
        /// <param name="dbConn"></param>
        /// <returns></returns>
        public static List<VersionInfo> GetTypeVersionInfos(String dbConn)
        {
            List<VersionInfo> info = new List<VersionInfo>();

            using (SQLiteConnection conn = new SQLiteConnection(dbConn))
            {
                conn.Open();

                string query = "SELECT  * FROM TB_INFO_VERSION";

                SQLiteCommand cmd = new SQLiteCommand(query, conn);
                SQLiteDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    VersionInfo vinfo = new VersionInfo();

                    // Only Name, mapped from CODE by VersionManager.MatchCodeToUpdateItem, and
                    // Version are filled; Code and DateStamp stay unset.
                    vinfo.Name = VersionManager.MatchCodeToUpdateItem(reader["CODE"].ToString());
                    vinfo.Version = reader["VERSION"].ToString();

                    info.Add(vinfo);

                }
                reader.Close();
                conn.Close();
            }

            return info;
        }

        /// <summary>
        /// 서버에서 받은 압축파일 중 패키지와 매칭되는 코드 번호를 가져옵니다.
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="itemName"></param>
        /// <returns></returns>
        public static string GetUpdateVersionCode(String dbConn, string itemName)
        {
            string result = "";
            using (SQLiteConnection conn = new SQLiteConnection(dbConn))
            {
                conn.Open();
                // Matches any C201 code row whose name contains itemName anywhere.
                string query = "select CODE from TB_CFG_CODE WHERE Name like '%' || @itemName || '%' and CAT_CD='C201'";

                SQLiteCommand cmd = new SQLiteCommand(query, conn);
                cmd.Parameters.AddWithValue("@itemName", itemName ?? "");
                SQLiteDataReader reader = cmd.ExecuteReader();
                // When several rows match, the loop keeps the code of the last row read; when none
                // match, the result stays empty.
                while (reader.Read())
                {
                    result = reader["CODE"].ToString();
                }
                reader.Close();
                conn.Close();
            }
            return result;
        }

        /// <summary>
        /// 선박에 존재하는 해도 에디션을 가져온다.
        /// </summary>
        /// <param name="dbConn"></param>
        /// <returns></returns>
        public static string GetOnBoardEdition(String dbConn, string itemName)
        {
            string result = "";
            using (SQLiteConnection conn = new SQLiteConnection(dbConn))
            {
                conn.Open();
                string query = "SELECT EDITION FROM TB_INFO_INVT WHERE ITEM_CD = @itemName";

                SQLiteCommand cmd = new SQLiteCommand(query, conn);
                cmd.Parameters.AddWithValue("@itemName", itemName ?? "");
                SQLiteDataReader reader = cmd.ExecuteReader();
                // Keeps the edition of the last row read for this item code, or an empty string if
                // the item is not in TB_INFO_INVT.
                while (reader.Read())
                {
                    result = reader["EDITION"].ToString();
                }
                reader.Close();
                conn.Close();
            }
            return result;
        }

        /// <summary>
        /// Opens a separate connection for each call, so each statement runs on its own connection.
        /// </summary>
        private static void ExecuteNonQuery(string dbConn, string query)
        {
            using (SQLiteConnection conn = new SQLiteConnection(dbConn))
            {
                conn.Open();

                SQLiteCommand cmd = new SQLiteCommand(query.ToString(), conn);
                cmd.ExecuteNonQuery();
                conn.Close();
            }
        }
    }

    public static class ProcessHandler
    {

        [System.Runtime.InteropServices.DllImport("User32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, Int32 nCmdShow);


        /// <summary>
        /// Starts the executable at workingDirectory\executeFileName with that folder as its
        /// working directory; a failed start is shown in a message box rather than thrown.
        /// </summary>
        public static void ProcessStart(string workingDirectory, string executeFileName)
        {
            // EXE 프로세스 실행
            System.Diagnostics.Process process = new System.Diagnostics.Process();
            process.StartInfo.WorkingDirectory = workingDirectory;
            process.StartInfo.FileName = workingDirectory + @"\" + executeFileName;
            process.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
            try
            {
                process.Start();
            }
            catch (Exception e)
            {
                System.Windows.MessageBox.Show(e.Message.ToString(), "Error");
            }
        }

        /// <summary>
        /// 프로세서에 해당하는 윈도우 창을 보여준다.
        /// </summary>
        /// <param name="processName"></param>
        public static void ShowExistingWindow(string processName, int nCmdShow)
        {
            // Shows the first process of that name that has a main window and brings it forward.
            // Processes without a main window are skipped, and the loop stops after the first
            // match.
            Array foundProcesses = System.Diagnostics.Process.GetProcessesByName(processName);

            foreach (System.Diagnostics.Process p in foundProcesses)
            {
                if (p.MainWindowHandle != IntPtr.Zero)
                {
                    ShowWindow(p.MainWindowHandle, nCmdShow);
                    SetForegroundWindow(p.MainWindowHandle);
                    break;
                }
            }

        }

    }
}
