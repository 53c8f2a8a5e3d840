/*
 * Holds application file paths, setting values and the SQLite connection string as static fields.
 * Data paths are relative to the working directory.
 */
using System.IO;

namespace UpdateWizard.Repository
{
    public static class Global
    {
        public static string PATH_DATA          = ".\\Data";
        public static string PATH_CONFIG        = ".\\Config\\Config.xml";
        /// <summary>
        /// Initialisers run in textual order, so PATH_DATA must stay above the paths built from it;
        /// those paths are computed once, so later changes to PATH_DATA do not carry over.
        /// </summary>
        public static string PATH_UPDATE        = PATH_DATA + "\\Update";
        public static string PATH_UPDATE_HISTORY = PATH_UPDATE + "\\UpdateHistory.txt";
        public static string PATH_UPDATE_CELLINFO = PATH_UPDATE + "\\UpdateCellInfo";

        public static string PATH_RESOURCE      = Directory.GetCurrentDirectory() + "\\Resources";
        public static string PATH_EXE           = Directory.GetCurrentDirectory() + "\\ECDIS_UpdateWizard.exe";
        public static string PATH_PAPERMANGEMENT= PATH_DATA   + "\\PaperProduct";

        public static string SET_VALUE_MEDIUM       = "Medium";
        public static string SET_VALUE_2ND_SET      = "2nd_set_of_media";
        public static string SET_VALUE_PRIMARY      = "MAIN_SYSTEM_PRIMARY";
        public static string SET_VALUE_SECONDARY    = "MAIN_SYSTEM_SECONDARY";

        public static string CONN_DB = "Data Source=.\\Data\\DB\\Catalog.db;Pooling=true;";
    }
}
