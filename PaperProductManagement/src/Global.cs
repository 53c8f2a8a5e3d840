using System;
using System.Text;

namespace PaperProductManagement
{
    /// <summary>
    /// The install paths this program uses, in the layout of the other programs (UpdateWizard and Catalogue
    /// Repository.Global): path templates with a "{0}" slot that SetGlobalPath fills once at
    /// startup with the folder one level above the executable's folder.
    /// </summary>
    public static class Global
    {
        public static string CONN_DB = "Data Source={0}\\client_storage.db";
        public static string PATH_BASKET = "{0}\\Data\\AppData\\SaveData\\tempBasket.txt";
        public static string PATH_PAPERMANGEMENT = "{0}\\Data\\AppData\\SaveData\\tempPaperManager.txt";
        public static string PATH_PARENT = "{0}";

        public static void SetGlobalPath()
        {
            string _currentPath = AppDomain.CurrentDomain.BaseDirectory;
            // BaseDirectory ends with a separator, so its parent is the executable's own folder
            // and the parent of that is the install root.
            string _parentPath = System.IO.Directory.GetParent(_currentPath).Parent.FullName;
            StringBuilder _sb = new StringBuilder();

            CONN_DB = _sb.AppendFormat(CONN_DB, _parentPath).ToString();
            _sb.Clear();
            PATH_BASKET = _sb.AppendFormat(PATH_BASKET, _parentPath).ToString();
            _sb.Clear();
            PATH_PAPERMANGEMENT = _sb.AppendFormat(PATH_PAPERMANGEMENT, _parentPath).ToString();
            _sb.Clear();
            PATH_PARENT = _sb.AppendFormat(PATH_PARENT, _parentPath).ToString();
            _sb.Clear();
        }
    }
}
