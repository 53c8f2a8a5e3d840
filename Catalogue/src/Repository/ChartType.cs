namespace Catalogue.Repository
{
    /// <summary>
    /// Product families; the names are the first field of every item line and feature tag.
    /// </summary>
    public enum ChartType
    {
        AVCS, ARCS, E_NP, ADP_TT, ADP_LIGHTS, ADRS1345, ADRS2, ADRS6, KENC,
        KOREA, ADMIRALTY, JAPAN, AUSTRALIA, US, ASD, ATT, ALL, ALRS
    }

    /// <summary>
    /// Map overlay names: one per product family plus the base map, ports and the storages.
    /// </summary>
    public enum ChartOverlay
    {
        BASEMAP_OVERLAY, PORT_OVERLAY,
        AVCS_OVERLAY, ARCS_OVERLAY, E_NP_OVERLAY, ADP_TT_OVERLAY, ADP_LIGHTS_OVERLAY,
        ADRS1345_OVERLAY, ADRS2_OVERLAY, ADRS6_OVERLAY, KENC_OVERLAY,
        KOREA_OVERLAY, ADMIRALTY_OVERLAY, JAPAN_OVERLAY, AUSTRALIA_OVERLAY, US_OVERLAY,
        ASD_OVERLAY, ATT_OVERLAY, ALL_OVERLAY, ALRS_OVERLAY,
        BASKET_OVERLAY, INVENTORY_OVERLAY, HIGHLIGHT_OVERLAY, PAPER_PRODUCT_MANAGEMENT_OVERLAY
    }

    /// <summary>
    /// Scale band layers inside a chart overlay, smallest scale first.
    /// </summary>
    public enum OverlayType
    {
        OVERVIEW_OVER, OVERVIEW, GENERAL, COASTAL, APPROACH, HARBOUR, BERTHING
    }
}
