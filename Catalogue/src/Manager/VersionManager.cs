using System;
using System.Collections.Generic;
using Catalogue;
using Catalogue.Repository;

namespace Catalog.Manager
{
    /// <summary>
    /// An installed version of one update group, as TB_INFO_VERSION and TB_CFG_CODE give it.
    /// </summary>
    public class VersionInfo
    {
        public String Code { get; set; }
        public String Name { get; set; }
        public String Version { get; set; }
        public String DateStamp { get; set; }
    }

    public static class VersionManager
    {
        /// <summary>
        /// Reads the stamps stored in the catalogue database each call; nothing is cached here.
        /// </summary>
        public static List<VersionInfo> ShipVersion()
        {
            return DbHandlerClass.GetChartVersionInfos(Global.CONN_DB);
        }

        /// <summary>
        /// Maps a group code to the row name used in the version list; unknown codes give "".
        /// </summary>
        public static string MatchCodeToUpdateItem(string code)
        {
            switch (code)
            {
                case "101": return "UKHO";
                case "102": return "KOREA";
                case "103": return "JAPAN";
                case "104": return "AUSTRALIA";
                case "105": return "US";
                case "110": return "DOMESTIC PUB";
                case "120": return "FOREIGN PUB";
                case "130": return "UKHO MISC";
                case "140": return "KOREA MISC";
                case "150": return "JCG MISC";
                case "160": return "AUS MISC";
                case "170": return "FAA MISC";
                case "201": return "INVENTORY";
                case "305": return "NOTICE";
                default: return "";
            }
        }
    }
}
