/*
 * Static lookups that link catalogue product types and chart scales to the map's overlay and layer
 * keys, find the features behind stored catalogue lines, and format AVCS cells as tab-separated
 * lines. A line's type picks an overlay through GetOverLayerName, and its scale picks a band
 * layer, OVERVIEW_OVER down to BERTHING, through GetLayerKeyByCatalogScale. The feature is then
 * matched on its CATALOG_NO and SCALE columns. GetScaleLayerName and GetScaleLayerNameOfCheckBox
 * give the same band names from scale strings and check box names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;

using ThinkGeo.MapSuite.Core;
using ThinkGeo.MapSuite.WpfDesktopEdition;

using Catalog.Map.Model;


namespace Catalogue.Manager
{
    public static class LayerHandlerClass
    {
        /// <summary>
        /// Each item is a tab-separated catalogue line. Items whose feature is not found are
        /// skipped, so the result can be shorter than items.
        /// </summary>
        public static List<Feature> FindeInternalFeatures(WpfMap baseMap, List<String> items)
        {
            List<Feature> features = new List<Feature>();

            foreach (String item in items)
            {
                String type = "";
                string catalogNum = "";
                string viewScale = "";

                type = item.Split('\t')[0];
                catalogNum = item.Split('\t')[1];


                // AVCS and KENC lines hold their scale band in field 10 and other types hold the
                // scale in field 3. A line with fewer fields makes the index throw
                // IndexOutOfRangeException, which this method does not catch.
                if (type.Equals("AVCS") || type.Equals("KENC"))
                {
                    viewScale = item.Split('\t')[10];
                }
                else
                {
                    viewScale = item.Split('\t')[3];
                }

                Feature findFeature = FindeInternalFeatures(type, baseMap, type, catalogNum, viewScale);

                if (findFeature != null) features.Add(findFeature);
            }
            return features;
        }


        /// <summary>
        /// chartType chooses the overlay and catalogType the scale rule; the list overload passes
        /// the same type for both. A missing overlay, a non-numeric scale or a missing layer is
        /// caught and returns null, as does 'OTHER PRODUCT'.
        /// </summary>
        public static Feature FindeInternalFeatures(String chartType, WpfMap baseMap, String catalogType, String catalogNum, String viewScale)
        {
            try
            {

                if (chartType.ToUpper().Equals("OTHER PRODUCT")) return null;
                LayerOverlay layerOverlay = baseMap.Overlays[GetOverLayerName(chartType)] as LayerOverlay;
                InMemoryFeatureLayer InMemoryFeatureLayer = new InMemoryFeatureLayer();

                // Normalises, for example, '1 : 50000' to '50000' by removing spaces and then the
                // '1:' prefix. This normalised text is also what the SCALE column must equal
                // below.
                viewScale = viewScale.Replace(" ", "").Replace("1:", "");

                if (viewScale != "")
                {
                    // Int64.Parse throws on any non-digit left over, and the catch turns that into
                    // null.
                    Int64 checkScale = Int64.Parse(viewScale);
                    InMemoryFeatureLayer = layerOverlay.Layers[GetLayerKeyByCatalogScale(catalogType, checkScale)] as InMemoryFeatureLayer;
                }
                else
                {
                    // A line with no scale searches the OVERVIEW_OVER layer.
                    InMemoryFeatureLayer = layerOverlay.Layers["OVERVIEW_OVER"] as InMemoryFeatureLayer;
                }

                return InMemoryFeatureLayer.InternalFeatures.Where(w => w.ColumnValues["CATALOG_NO"].Equals(catalogNum) && w.ColumnValues["SCALE"].Equals(viewScale)).FirstOrDefault();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// For AVCS and KENC the value is a band number, 1 for OVERVIEW through 6 for BERTHING.
        /// Other types use the chart scale denominator with inclusive lower bounds: 50000 lies in
        /// 22000–89999 and gives APPROACH. Zero or 5000000 and above gives OVERVIEW_OVER, and
        /// anything below 4000 gives BERTHING.
        /// </summary>
        public static String GetLayerKeyByCatalogScale(String catalogType, Int64 checkScale)
        {
            string key = null;

            if (catalogType.Equals("AVCS") || catalogType.Equals("KENC"))
            {
                if (checkScale == 1)
                {
                    return key = "OVERVIEW";
                }
                else if (checkScale == 2)
                {
                    return key = "GENERAL";
                }
                else if (checkScale == 3)
                {
                    return key = "COASTAL";
                }
                else if (checkScale == 4)
                {
                    return key = "APPROACH";
                }
                else if (checkScale == 5)
                {
                    return key = "HARBOUR";
                }
                else if (checkScale == 6)
                {
                    return key = "BERTHING";
                }

            }
            else
            {

                if (checkScale >= 5000000 || checkScale == 0)
                {
                    return key = "OVERVIEW_OVER";
                }
                else if (checkScale >= 1500000 && checkScale < 5000000)
                {
                    return key = "OVERVIEW";
                }
                else if (checkScale >= 350000 && checkScale < 1500000)
                {
                    return key = "GENERAL";
                }
                else if (checkScale >= 90000 && checkScale < 350000)
                {
                    return key = "COASTAL";
                }
                else if (checkScale >= 22000 && checkScale < 90000)
                {
                    return key = "APPROACH";
                }
                else if (checkScale >= 4000 && checkScale < 22000)
                {
                    return key = "HARBOUR";
                }
                else if (checkScale < 4000)
                {
                    return key = "BERTHING";
                }
            }

            // Reached only for AVCS or KENC outside 1–6, because the other chain covers every
            // Int64, so key is still null here.
            return key;
        }

        /// <summary>
        /// catalogType here is a scale string matched exactly, not a product type. Each listed
        /// denominator names the band it starts, so '90000' gives COASTAL. '4000' gives HARBOUR, or
        /// BERTHING when under is non-empty, and any other string falls back to OVERVIEW_OVER.
        /// </summary>
        public static String GetScaleLayerName(String catalogType, String under)
        {
            if (catalogType.Equals("5000000"))
            {
                return "OVERVIEW_OVER";
            }
            else if (catalogType.Equals("1500000"))
            {
                return "OVERVIEW";
            }
            else if (catalogType.Equals("350000"))
            {
                return "GENERAL";
            }
            else if (catalogType.Equals("90000"))
            {
                return "COASTAL";
            }
            else if (catalogType.Equals("22000"))
            {
                return "APPROACH";
            }
            else if (catalogType.Equals("4000") && under.Equals(""))
            {
                return "HARBOUR";
            }

            else if (catalogType.Equals("4000") && !under.Equals(""))
            {
                return "BERTHING";
            }

            return "OVERVIEW_OVER";
        }

        /// <summary>
        /// The layer key of a left-menu scale check box, from its name after "_Scale_": a band
        /// (Overview ... Berthing) or a scale, "_under" marking the band below it
        /// ("CheckBox_Paper_Korea_Scale_4000_under" gives BERTHING).
        /// </summary>
        public static String GetScaleLayerNameOfCheckBox(String checkBoxName)
        {
            // If the name lacks '_Scale_', IndexOf gives -1 and the substring starts at index 6
            // (-1 + 7).
            string[] scale = checkBoxName.Substring(checkBoxName.IndexOf("_Scale_") + "_Scale_".Length).Split('_');
            return Char.IsDigit(scale[0][0]) ? GetScaleLayerName(scale[0], scale.Length > 1 ? scale[1] : "") : scale[0].ToUpper();
        }

        /// <summary>
        /// Names of the product and storage overlays in a fixed order. A new list is built on every
        /// call, so callers may change it.
        /// </summary>
        public static List<String> GetOverLayNameList()
        {
            List<String> overlayNameList = new List<string>();

            overlayNameList = new List<string>() { "AVCS_OVERLAY",
                                                   "ARCS_OVERLAY",
                                                   "E_NP_OVERLAY",
                                                   "ADP_TT_OVERLAY",
                                                   "ADP_LIGHTS_OVERLAY",
                                                   "ADRS1345_OVERLAY",
                                                   "ADRS2_OVERLAY",
                                                   "ADRS6_OVERLAY",

                                                   "KOREA_OVERLAY",
                                                   "ADMIRALTY_OVERLAY",
                                                   "ADMIRALTY_OVERLAY",
                                                   "JAPAN_OVERLAY",
                                                   "AUSTRALIA_OVERLAY",
                                                   "US_OVERLAY",
                                                   "ATT_OVERLAY",
                                                   "ALL_OVERLAY",
                                                   "ALRS_OVERLAY",
                                                   "INVENTORY_OVERLAY",
                                                   "BASKET_OVERLAY",
                                                   "PAPER_PRODUCT_MANAGEMENT_OVERLAY",
                                                   "KENC_OVERLAY"};

            return overlayNameList;

        }

        /// <summary>
        /// The seven band layer keys, from OVERVIEW_OVER, the band of the largest denominators,
        /// down to BERTHING. These are the same keys GetLayerKeyByCatalogScale returns.
        /// </summary>
        public static List<String> GetScaleLayNameList()
        {
            List<String> overlayNameList = null;


            overlayNameList = new List<string>() { "OVERVIEW_OVER",
                                                   "OVERVIEW",
                                                   "GENERAL",
                                                   "COASTAL",
                                                   "APPROACH",
                                                   "HARBOUR",
                                                   "BERTHING" };

            return overlayNameList;

        }


        /// <summary>
        /// Appends '_OVERLAY' to known types. Unknown types fall back to AVCS_OVERLAY, so a wrong
        /// type searches the AVCS overlay instead of failing.
        /// </summary>
        public static String GetOverLayerName(String catalogType)
        {
            if (catalogType.Equals("AVCS")) { return "AVCS_OVERLAY"; }
            if (catalogType.Equals("ARCS")) { return "ARCS_OVERLAY"; }
            if (catalogType.Equals("E_NP")) { return "E_NP_OVERLAY"; }
            if (catalogType.Equals("ADP_TT")) { return "ADP_TT_OVERLAY"; }
            if (catalogType.Equals("ADP_LIGHTS")) { return "ADP_LIGHTS_OVERLAY"; }
            if (catalogType.Equals("ADRS1345")) { return "ADRS1345_OVERLAY"; }
            if (catalogType.Equals("ADRS2")) { return "ADRS2_OVERLAY"; }
            if (catalogType.Equals("ADRS6")) { return "ADRS6_OVERLAY"; }
            if (catalogType.Equals("KOREA")) { return "KOREA_OVERLAY"; }
            if (catalogType.Equals("ADMIRALTY")) { return "ADMIRALTY_OVERLAY"; }
            if (catalogType.Equals("JAPAN")) { return "JAPAN_OVERLAY"; }
            if (catalogType.Equals("AUSTRALIA")) { return "AUSTRALIA_OVERLAY"; }
            if (catalogType.Equals("US")) { return "US_OVERLAY"; }
            if (catalogType.Equals("ASD")) { return "ASD_OVERLAY"; }
            if (catalogType.Equals("ATT")) { return "ATT_OVERLAY"; }
            if (catalogType.Equals("ALL")) { return "ALL_OVERLAY"; }
            if (catalogType.Equals("ALRS")) { return "ALRS_OVERLAY"; }
            if (catalogType.Equals("INVENTORY")) { return "INVENTORY_OVERLAY"; }
            if (catalogType.Equals("BASKET")) { return "BASKET_OVERLAY"; }
            if (catalogType.Equals("PAPER_PRODUCT_MANAGEMENT")) { return "PAPER_PRODUCT_MANAGEMENT_OVERLAY"; }
            if (catalogType.Equals("KENC")) { return "KENC_OVERLAY"; }
            return "AVCS_OVERLAY";

        }

        /// <summary>
        /// Builds eight fields, 'AVCS&lt;TAB&gt;name&lt;TAB&gt;title&lt;TAB&gt;1 :
        /// scale&lt;TAB&gt;unit id&lt;TAB&gt;edition&lt;TAB&gt;state&lt;TAB&gt;expiry'. For
        /// example, scale 22000 is written as '1 : 22000', which FindeInternalFeatures normalises
        /// back to '22000'.
        /// </summary>
        public static String BuildFeatureString(MapCell MapCell, String expiry)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("AVCS");
            sb.Append("\t");
            sb.Append(MapCell.Name);
            sb.Append("\t");
            sb.Append(MapCell.Title);
            sb.Append("\t");
            sb.Append("1 : " + MapCell.Scale);
            sb.Append("\t");
            sb.Append(MapCell.UnitId);
            sb.Append("\t");
            sb.Append(MapCell.Edition);
            sb.Append("\t");
            sb.Append(MapCell.State);
            sb.Append("\t");
            sb.Append(expiry);

            return sb.ToString();
        }


    }
}
