/*
 * Reads catalogue version, timestamp, edition, code and port data from a SQLite database and
 * deletes basket rows. Each public static method opens its own connection from the passed
 * connection string, runs one statement, and closes the connection before returning, so no state
 * is shared and calls need no particular order. The single-value lookups keep the value from the
 * last row read and return an empty string when no row matches. Timestamp columns hold bytes that
 * are decoded into text with the system's default encoding.
 */
using System;
using System.Data;
using System.Text;
using System.Windows;
using System.Data.SQLite;
using System.Collections.Generic;

using Catalog.Manager;
using Catalogue.Repository;

namespace Catalogue {
    public class DbHandlerClass {
        /// <summary>
        /// 마지막 업데이트 시각 조회
        /// </summary>
        public static string GetLastUpdateDate(string dbConn) {
            // Stays empty if the query returns no row, so callers get an empty string rather than
            // null.
            string tsVal = string.Empty;

            using (SQLiteConnection dbConnSqlite = new SQLiteConnection(dbConn)) {
                dbConnSqlite.Open();

                SQLiteDataReader reader = new SQLiteCommand("SELECT TIMESTAMP FROM TB_CFG_CODE WHERE CAT_CD = 'C201' AND CODE = '101'", dbConnSqlite).ExecuteReader();
                // If several rows match, each pass overwrites tsVal, so the last row read wins.
                while (reader.Read()) {
                    //null체크&timestamp:array=>string
                    tsVal = ("" != reader["TIMESTAMP"].ToString()) ? Encoding.Default.GetString((byte[])reader["TIMESTAMP"]) : "";
                }
                reader.Close();

                dbConnSqlite.Close();
            }

            return tsVal;
        }
        /// <summary>
        /// 활성화된 항목 조회
        /// </summary>
        public static List<VersionInfo> GetChartVersionInfos(string dbConn) {
            List<VersionInfo> infoList = new List<VersionInfo>();

            using (SQLiteConnection dbConnSqlite = new SQLiteConnection(dbConn)) {
                dbConnSqlite.Open();

                // The LEFT JOIN keeps every version row even when no matching code row exists;
                // such rows give an empty NAME and TIMESTAMP.
                SQLiteDataReader reader = new SQLiteCommand("SELECT C.NAME, V.CODE, V.VERSION, C.TIMESTAMP FROM TB_INFO_VERSION V LEFT JOIN TB_CFG_CODE C ON C.CAT_CD = V.CAT_CD AND C.CODE = V.CODE", dbConnSqlite).ExecuteReader();
                while (reader.Read()) {
                    VersionInfo info = new VersionInfo();

                    // Four fixed codes get fixed display names whatever the joined NAME holds; for
                    // example code "305" always becomes "NOTICE". Any other code uses NAME, which
                    // is empty when the join found nothing.
                    switch (reader["CODE"].ToString()) {
                        case "201": {
                                info.Name = "INVENTORY";
                            }
                            break;
                        case "305": {
                                info.Name = "NOTICE";
                            }
                            break;
                        case "110": {
                                info.Name = "DOMESTIC PUB";
                            }
                            break;
                        case "120": {
                                info.Name = "FOREIGN PUB";
                            }
                            break;
                        default:
                            info.Name = reader["NAME"].ToString();
                            break;
                    }

                    info.Code = reader["CODE"].ToString();
                    info.Version = reader["VERSION"].ToString();
                    // A DBNull timestamp turns into an empty string through ToString, so only
                    // non-empty values are cast to byte[] and decoded.
                    info.DateStamp = ("" != reader["TIMESTAMP"].ToString()) ? Encoding.Default.GetString((byte[])reader["TIMESTAMP"]) : "";

                    infoList.Add(info);
                }
                reader.Close();

                dbConnSqlite.Close();
            }

            return infoList;
        }
        /// <summary>
        /// 저장된 항목 조회
        /// </summary>
        public static List<VersionInfo> GetTypeVersionInfos(string dbConn) {
            List<VersionInfo> infoList = new List<VersionInfo>();

            using (SQLiteConnection dbConnSqlite = new SQLiteConnection(dbConn)) {
                dbConnSqlite.Open();

                SQLiteDataReader reader = new SQLiteCommand("SELECT  * FROM TB_INFO_VERSION", dbConnSqlite).ExecuteReader();
                while (reader.Read()) {
                    VersionInfo info = new VersionInfo();
                    // Only Name and Version are filled here; Code and DateStamp stay at whatever
                    // VersionInfo sets by default.
                    info.Name = VersionManager.MatchCodeToUpdateItem(reader["CODE"].ToString());
                    info.Version = reader["VERSION"].ToString();

                    infoList.Add(info);
                }
                reader.Close();

                dbConnSqlite.Close();
            }

            return infoList;
        }
        /// <summary>
        /// 에디션코드 조회 : MSIS, NOTICE
        /// </summary>
        public static string GetUpdateVersionCode(string dbConn, string itemName) {
            string tsVal = "";

            using (SQLiteConnection dbConnSqlite = new SQLiteConnection(dbConn)) {
                dbConnSqlite.Open();

                // The name is matched as a substring through LIKE, and only rows in category C201
                // are searched.
                SQLiteCommand command = new SQLiteCommand("select CODE from TB_CFG_CODE WHERE Name like '%' || @itemName || '%' and CAT_CD='C201'", dbConnSqlite);
                // A null name becomes an empty string, which makes the pattern '%%' and matches
                // every C201 row.
                command.Parameters.AddWithValue("@itemName", itemName ?? "");

                SQLiteDataReader reader = command.ExecuteReader();
                // With several matches the code from the last row read is returned; the query has
                // no ORDER BY, so that row is not fixed.
                while (reader.Read()) {
                    tsVal = reader["CODE"].ToString();
                }
                reader.Close();

                dbConnSqlite.Close();
            }

            return tsVal;
        }
        /// <summary>
        /// 에디션조회 : INVD
        /// </summary>
        public static string GetOnBoardEdition(string dbConn, string itemName) {
            string tsVal = "";

            using (SQLiteConnection dbConnSqlite = new SQLiteConnection(dbConn)) {
                dbConnSqlite.Open();

                // Unlike the substring match above, ITEM_CD must equal the argument exactly.
                SQLiteCommand command = new SQLiteCommand("SELECT EDITION FROM TB_INFO_INVT WHERE ITEM_CD = @itemName", dbConnSqlite);
                command.Parameters.AddWithValue("@itemName", itemName ?? "");

                SQLiteDataReader reader = command.ExecuteReader();
                while (reader.Read()) {
                    tsVal = reader["EDITION"].ToString();
                }
                reader.Close();

                dbConnSqlite.Close();
            }

            return tsVal;
        }
        /// <summary>
        /// Shared by write operations: runs one statement on a fresh connection and discards the
        /// affected-row count.
        /// </summary>
        private static void ExecuteNonQuery(string dbConn, string query, params SQLiteParameter[] parameters) {
            using (SQLiteConnection dbConnSqlite = new SQLiteConnection(dbConn)) {
                dbConnSqlite.Open();

                SQLiteCommand command = new SQLiteCommand(query.ToString(), dbConnSqlite);
                // A params array is null only when a caller passes null explicitly; this check
                // lets such a call run with no parameters.
                if (parameters != null) {
                    command.Parameters.AddRange(parameters);
                }
                command.ExecuteNonQuery();

                dbConnSqlite.Close();
            }
        }
        /// <summary>
        /// 항만 조회
        /// </summary>
        public static List<Port_Info> GetPortList(string dbConn) {
            List<Port_Info> portInfo = new List<Port_Info>();

            using (SQLiteConnection dbConnSqlite = new SQLiteConnection(dbConn)) {
                dbConnSqlite.Open();

                SQLiteDataReader reader = new SQLiteCommand("SELECT * FROM PORT_INFO", dbConnSqlite).ExecuteReader();
                // Every column, latitude and longitude included, is read as text through ToString,
                // and any parse into numbers is left to the caller.
                while (reader.Read()) {
                    Port_Info info = new Port_Info();
                    info.Country = reader["COUNTRY"].ToString();
                    info.PortName = reader["PORT_NAME"].ToString();
                    info.Latitude = reader["LATITUDE"].ToString();
                    info.Longitude = reader["LONGITUDE"].ToString();

                    portInfo.Add(info);
                }
                reader.Close();

                dbConnSqlite.Close();
            }

            return portInfo;
        }
        /// <summary>
        /// 장바구니 단일 항목의 삭제
        /// </summary>
        public static void DeleteBasketItem(string dbConn, string productType, string productNo) {
            StringBuilder query = new StringBuilder();
            query.Append("DELETE FROM TB_BASKET WHERE TYPE=@productType");
            query.Append(" and CATALOG_NO=@productNo;");

            // Null arguments are sent as empty strings, so they only match rows whose TYPE or
            // CATALOG_NO is an empty string, never NULL columns. Both conditions must hold, so
            // only rows matching the pair are deleted.
            ExecuteNonQuery(dbConn, query.ToString(),
                new SQLiteParameter("@productType", productType ?? ""),
                new SQLiteParameter("@productNo", productNo ?? ""));
        }
    }
}
