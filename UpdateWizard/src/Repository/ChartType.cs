/*
 * Defines chart and product type names as string constants: digital type names, paper chart and
 * publication names, and one catalog name.
 */
namespace UpdateWizard.Repository
{
    public static class ChartType
    {
        /// <summary>
        /// Digital values carry no prefix, so DIGITAL_AVCS compares as plain "AVCS".
        /// </summary>
        public const string DIGITAL_AVCS    = "AVCS";
        public const string DIGITAL_ARCS    = "ARCS";
        public const string DIGITAL_E_NP    = "E_NP";
        public const string DIGITAL_ADP_TT  = "ADP_TT";
        public const string DIGITAL_ADP_LIGHTS  = "ADP_LIGHTS";
        public const string DIGITAL_ADRS1345    = "ADRS1345";
        public const string DIGITAL_ADRS2       = "ADRS2";
        public const string DIGITAL_ADRS6       = "ADRS6";

        public const string PAPER_KOREA_CHART       = "KOREA";
        public const string PAPER_ADMIRALTY_CHART   = "ADMIRALTY";
        public const string PAPER_JAPAN_CHART       = "JAPAN";
        public const string PAPER_AUSTRALIA_CHART   = "AUSTRALIA";
        public const string PAPER_US_CHART          = "US";
        public const string PAPER_ASD_CHART         = "ASD";
        public const string PAPER_ATT               = "ATT";
        public const string PAPER_ALL               = "ALL";
        public const string PAPER_ALRS              = "ALRS";

        public const string CATALOG = "OTHER PRODUCT";
    }
}
