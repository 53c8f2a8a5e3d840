namespace PaperProductManagement.Repository
{
    /// <summary>
    /// Product names of the catalogue codes (TB_INFO_CELL.CAT_CD), as the catalogue program pairs
    /// them (Catalogue MapManager.Match_CatalogtCode); the names are those of UpdateWizard's ChartType.
    /// </summary>
    public static class ChartType
    {
        /// <summary>An unknown code is returned unchanged.</summary>
        public static string ChartName(string code)
        {
            switch (code)
            {
                case "101": return "AVCS";
                case "102": return "ARCS";
                case "103": return "E_NP";
                case "104": return "ADP_TT";
                case "105": return "ADP_LIGHTS";
                case "106": return "ADRS2";
                case "107": return "ADRS1345";
                case "108": return "ADRS6";
                case "121": return "ATT";
                case "122": return "ALL";
                case "123": return "ALRS";
                case "124": return "ASD";
                case "126": return "ADMIRALTY";
                case "201": return "KOREA";
                case "301": return "JAPAN";
                case "401": return "AUSTRALIA";
                case "501": return "US";
                case "601": return "OTHER PRODUCT";
                case "999": return "KENC";
                default: return code;
            }
        }
    }
}
