/*
 * Holds the application's file locations and database connection string as process-wide static
 * strings. Each one starts as a template in which "{0}" marks the root folder. SetGlobalPath
 * replaces the templates with real paths, so it must run before any path is used; until then
 * callers get the raw templates. The root is the folder that contains the application base
 * directory, and only PATH_CURRENT is set to the base directory itself.
 */
using System;
using System.Text;

namespace UpdateWizard.Repository
{
    public static class Global
    {
        #region 주소 변수
        /// <summary>
        /// CONN_DB is an SQLite connection string rather than a bare path; after SetGlobalPath it
        /// reads "Data Source=&lt;root&gt;\client_storage.db".
        /// </summary>
        public static string CONN_DB = "Data Source={0}\\client_storage.db";
        public static string CONN_CAT = "{0}\\catalog_work.cat";
        /// <summary>
        /// This "{0}" is never formatted; SetGlobalPath overwrites PATH_CURRENT directly.
        /// </summary>
        public static string PATH_CURRENT = "{0}";
        public static string PATH_BASKET = "{0}\\Data\\AppData\\SaveData\\tempBasket.txt";
        public static string PATH_INVENTORY = "{0}\\Data\\AppData\\SaveData\\tempInventory.txt";
        public static string PATH_PAPERMANGEMENT = "{0}\\Data\\AppData\\SaveData\\tempPaperManager.txt";
        public static string PATH_HIGHLIGHT = "{0}\\Data\\AppData\\SaveData\\highlight.txt";
        public static string PATH_SETTING = "{0}\\Configuration\\catalog_config.xml";
        public static string PATH_ADCBASKET = "{0}\\Data\\AppData\\SaveData\\tempADCBasket.txt";
        public static string PATH_UPDATE_HISTORY = "{0}\\Data\\Update\\History\\updateHistory.txt";
        public static string PATH_UPDATE_CELLINFO = "{0}\\Data\\Update\\History\\CellInfo";
        public static string PATH_PORT = "{0}\\Data\\AppData\\Port\\PORT_INFORMATION.txt";
        public static string PATH_BASE_MAP = "{0}\\Data\\AppData\\BaseMap";
        public static string PATH_DATA = "{0}\\Data";
        public static string PATH_UPDATE = "{0}\\Data\\Update";
        public static string PATH_HELP = "{0}\\Data\\Help";
        public static string PATH_PARENT = "{0}";
        public static string PATH_REGISTRATION = "{0}\\Configuration\\Registration_config.xml";
        public static string PATH_ERROR_LOG = "{0}\\Data\\ErrorLog";
        #endregion

        /// <summary>
        /// A second call is harmless: templates without "{0}" pass through AppendFormat unchanged,
        /// so only PATH_CURRENT is recomputed.
        /// </summary>
        public static void SetGlobalPath()
        {
            // Example: a base directory of X:\Root\App\ gives PATH_CURRENT X:\Root\App once the
            // trailing separator is cut. GetParent of a path ending in a separator returns that
            // same folder, so the extra .Parent is needed to reach the root X:\Root.
            string _currentPath = "";
            string _parentPath = "";
            // One builder is reused for every path, so it is cleared after each assignment.
            StringBuilder _sb = new StringBuilder();
            //현재 경로 - ProductManagerImFree
            _currentPath = AppDomain.CurrentDomain.BaseDirectory;
            //상위 경로 - Catalog
            _parentPath = System.IO.Directory.GetParent(_currentPath).Parent.FullName;
            //현재폴더
            PATH_CURRENT = _currentPath.Substring(0, _currentPath.Length - 1);
            //DB
            CONN_DB = _sb.AppendFormat(CONN_DB, _parentPath).ToString();
            // Without this Clear, the next AppendFormat would add to the database string, and
            // CONN_CAT would begin with the connection string.
            _sb.Clear();
            //CAT
            CONN_CAT = _sb.AppendFormat(CONN_CAT, _parentPath).ToString();
            _sb.Clear();
            //장바구니
            PATH_BASKET = _sb.AppendFormat(PATH_BASKET, _parentPath).ToString();
            _sb.Clear();
            //선박보유정보
            PATH_INVENTORY = _sb.AppendFormat(PATH_INVENTORY, _parentPath).ToString();
            _sb.Clear();
            //종이해도관리
            PATH_PAPERMANGEMENT = _sb.AppendFormat(PATH_PAPERMANGEMENT, _parentPath).ToString();
            _sb.Clear();
            //강조표시
            PATH_HIGHLIGHT = _sb.AppendFormat(PATH_HIGHLIGHT, _parentPath).ToString();
            _sb.Clear();
            //ADC장바구니
            PATH_ADCBASKET = _sb.AppendFormat(PATH_ADCBASKET, _parentPath).ToString();
            _sb.Clear();
            //업데이트 히스토리
            PATH_UPDATE_HISTORY = _sb.AppendFormat(PATH_UPDATE_HISTORY, _parentPath).ToString();
            _sb.Clear();
            //업데이트 데이터 경로
            PATH_UPDATE_CELLINFO = _sb.AppendFormat(PATH_UPDATE_CELLINFO, _parentPath).ToString();
            _sb.Clear();
            //항구정보
            PATH_PORT = _sb.AppendFormat(PATH_PORT, _parentPath).ToString();
            _sb.Clear();
            // 지도 기본 파일들
            PATH_BASE_MAP = _sb.AppendFormat(PATH_BASE_MAP, _parentPath).ToString();
            _sb.Clear();
            //환경설정 파일
            PATH_SETTING = _sb.AppendFormat(PATH_SETTING, _parentPath).ToString();
            _sb.Clear();
            //데이터
            PATH_DATA = _sb.AppendFormat(PATH_DATA, _parentPath).ToString();
            _sb.Clear();
            //업데이트
            PATH_UPDATE = _sb.AppendFormat(PATH_UPDATE, _parentPath).ToString();
            _sb.Clear();
            //도움말
            PATH_HELP = _sb.AppendFormat(PATH_HELP, _parentPath).ToString();
            _sb.Clear();
            //상위 경로
            PATH_PARENT = _sb.AppendFormat(PATH_PARENT, _parentPath).ToString();
            // PATH_PARENT ends up equal to the root itself because its template is only "{0}".
            _sb.Clear();
            //선박등록 경로
            PATH_REGISTRATION = _sb.AppendFormat(PATH_REGISTRATION, _parentPath).ToString();
            _sb.Clear();
            //에러 로그
            PATH_ERROR_LOG = _sb.AppendFormat(PATH_ERROR_LOG, _parentPath).ToString();
            _sb.Clear();
        }
    }
}
