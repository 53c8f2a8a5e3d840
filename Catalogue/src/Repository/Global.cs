/*
 * Holds the program's file and database locations as public static strings that any code may read
 * or reassign. The values become real paths only once SetGlobalPath has run. Code that touches
 * them earlier sees the literal "{0}", which FileHandlerClass.RemoveItemAll tests for.
 */
using System;

namespace Catalogue.Repository
{
    /// <summary>
    /// Path templates with a "{0}" slot that SetGlobalPath fills once at start-up with the install
    /// folder, the folder one level above the executable's folder; until then each value still
    /// holds the literal "{0}".
    /// </summary>
    public static class Global
    {
        public static string CONN_DB = "Data Source={0}\\client_storage.db";
        public static string PATH_CURRENT = "{0}";
        public static string PATH_PARENT = "{0}";
        public static string PATH_BASKET = "{0}\\Data\\AppData\\SaveData\\tempBasket.txt";
        public static string PATH_INVENTORY = "{0}\\Data\\AppData\\SaveData\\tempInventory.txt";
        public static string PATH_PAPERMANGEMENT = "{0}\\Data\\AppData\\SaveData\\tempPaperManager.txt";
        public static string PATH_HIGHLIGHT = "{0}\\Data\\AppData\\SaveData\\highlight.txt";
        public static string PATH_ADCBASKET = "{0}\\Data\\AppData\\SaveData\\tempADCBasket.txt";
        public static string PATH_SETTING = "{0}\\Configuration\\catalog_config.xml";
        public static string PATH_REGISTRATION = "{0}\\Configuration\\Registration_config.xml";
        public static string PATH_UPDATE_HISTORY = "{0}\\Data\\Update\\History\\updateHistory.txt";
        public static string PATH_UPDATE_CELLINFO = "{0}\\Data\\Update\\History\\CellInfo";
        public static string PATH_PORT = "{0}\\Data\\AppData\\Port\\PORT_INFORMATION.txt";
        public static string PATH_BASE_MAP = "{0}\\Data\\AppData\\BaseMap";
        public static string PATH_BINARY = "{0}\\Data\\AppData\\BinaryData";
        public static string PATH_DATA = "{0}\\Data";
        public static string PATH_UPDATE = "{0}\\Data\\Update";
        public static string PATH_HELP = "{0}\\Data\\Help";

        /// <summary>
        /// PATH_CURRENT becomes the executable's folder without its trailing separator; every
        /// other template is filled with the install folder. A second call finds no "{0}" left and
        /// changes nothing.
        /// </summary>
        public static void SetGlobalPath()
        {
            // BaseDirectory ends with a separator, for example "C:\App\bin\".
            string current = AppDomain.CurrentDomain.BaseDirectory;
            // Directory.GetParent on a path with a trailing separator returns that same folder,
            // "C:\App\bin". The extra .Parent is needed to reach "C:\App", the install folder.
            string parent = System.IO.Directory.GetParent(current).Parent.FullName;

            // Dropping the last character removes the trailing separator, so "C:\App\bin\" becomes
            // "C:\App\bin".
            PATH_CURRENT = current.Substring(0, current.Length - 1);
            // With the install folder "C:\App" this gives "Data Source=C:\App\client_storage.db".
            CONN_DB = string.Format(CONN_DB, parent);
            PATH_PARENT = string.Format(PATH_PARENT, parent);
            // PATH_BASKET becomes "C:\App\Data\AppData\SaveData\tempBasket.txt". The templates
            // hold no other braces, so Format only fills the slot.
            PATH_BASKET = string.Format(PATH_BASKET, parent);
            PATH_INVENTORY = string.Format(PATH_INVENTORY, parent);
            PATH_PAPERMANGEMENT = string.Format(PATH_PAPERMANGEMENT, parent);
            PATH_HIGHLIGHT = string.Format(PATH_HIGHLIGHT, parent);
            PATH_ADCBASKET = string.Format(PATH_ADCBASKET, parent);
            PATH_SETTING = string.Format(PATH_SETTING, parent);
            PATH_REGISTRATION = string.Format(PATH_REGISTRATION, parent);
            PATH_UPDATE_HISTORY = string.Format(PATH_UPDATE_HISTORY, parent);
            PATH_UPDATE_CELLINFO = string.Format(PATH_UPDATE_CELLINFO, parent);
            PATH_PORT = string.Format(PATH_PORT, parent);
            PATH_BASE_MAP = string.Format(PATH_BASE_MAP, parent);
            PATH_BINARY = string.Format(PATH_BINARY, parent);
            PATH_DATA = string.Format(PATH_DATA, parent);
            PATH_UPDATE = string.Format(PATH_UPDATE, parent);
            PATH_HELP = string.Format(PATH_HELP, parent);
        }
    }
}
