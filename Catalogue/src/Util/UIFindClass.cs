/*
 * Finds and hides the scale-selection panels in the left menu, and turns chart combo-box text and
 * scale values into the short names and layer labels used elsewhere. Panels are found by name
 * among the direct StackPanel children of the menu. The display text is first mapped to a short
 * chart code by FindChartNameFromComboText. That code is then used to find that chart's panel,
 * whose name ends in "_<code>Range" or is one of three fixed panel names. FindLayerNameFormScale
 * uses the same code to choose between the AVCS band numbers and the scale denominator ranges.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Catalogue.Util
{
    public static class UIFindClass
    {
        /// <summary>
        /// Only direct children are scanned, so panels nested deeper keep their visibility.
        /// </summary>
        public static void ScalePannelAllCollapsed(StackPanel StackPannel_LeftMenu)
        {
            foreach (UIElement child in StackPannel_LeftMenu.Children)
            {
                if (child.GetType().Name.Equals("StackPanel"))
                {
                    StackPanel s = (StackPanel)child;
                    // The "RANGE" test ignores case, but the three fixed names must match exactly,
                    // case included.
                    if (s.Name.ToUpper().ToString().EndsWith("RANGE") || s.Name.Equals("StackPanel_ScaleRange") || s.Name.Equals("StackPanel_ENCUnits") || s.Name.Equals("StackPanel_KENCUnits"))
                    {
                        // IsVisible is false when a panel or any ancestor is hidden, and such
                        // panels keep their current Visibility value.
                        if (s.IsVisible != false)
                        {
                            s.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The suffix is compared ignoring case. Example: "US" gives "_USRANGE", which matches a
        /// panel named "StackPanel_USRange". Children are checked in order and the first match
        /// wins, so a panel ending in the suffix can come before one of the fixed names. Returns
        /// null when nothing matches.
        /// </summary>
        public static StackPanel FindCurrentScalePannel(String CurrentChartName, StackPanel StackPannel_LeftMenu)
        {
            String currentScaleStackPannelPostFix = "_" + CurrentChartName + "Range";
            foreach (UIElement child in StackPannel_LeftMenu.Children)
            {
                if (child.GetType().Name.Equals("StackPanel"))
                {
                    StackPanel s = (StackPanel)child;
                    if (s.Name.ToUpper().ToString().EndsWith(currentScaleStackPannelPostFix.ToUpper().ToString()))
                    {
                        return s;
                    }
                    else if (CurrentChartName.Equals("ARCS") && s.Name.Equals("StackPanel_ScaleRange"))
                    {
                        return s;
                    }
                    else if (CurrentChartName.Equals("AVCS") && s.Name.Equals("StackPanel_ENCUnits"))
                    {
                        return s;
                    }
                    else if (CurrentChartName.Equals("KENC") && s.Name.Equals("StackPanel_KENCUnits"))
                    {
                        return s;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Maps the exact display text, case included, to a short chart code; any other text is
        /// returned unchanged. Because Equals is called on the argument, a null argument throws
        /// NullReferenceException.
        /// </summary>
        public static string FindChartNameFromComboText(String comboChartString)
        {
            if (comboChartString.Equals("AVCS(ADMIRALTY Vector Chart Service)"))
            {
                return "AVCS";
            }
            else if (comboChartString.Equals("ARCS(ADMIRALTY Raster Chart Service)"))
            {
                return "ARCS";
            }
            else if (comboChartString.Equals("e-NP(ADMIRALTY Sailing Directions)"))
            {
                return "E_NP";
            }
            else if (comboChartString.Equals("ADP(ADMIRALTY TotalTide)"))
            {
                return "ADP_TT";
            }
            else if (comboChartString.Equals("ADP(ADMIRALTY Digital List of Lights)"))
            {
                return "ADP_LIGHTS";
            }
            else if (comboChartString.Equals("ADP(ADMIRALTY Digital List of Radio Signals Vol 1,3,4,5)"))
            {
                return "ADRS1345";
            }
            else if (comboChartString.Equals("ADP(ADMIRALTY Digital List of Radio Signals Vol 2)"))
            {
                return "ADRS2";
            }
            else if (comboChartString.Equals("ADP(ADMIRALTY Digital List of Radio Signals Vol 6)"))
            {
                return "ADRS6";
            }
            else if (comboChartString.Equals("Korea Chart"))
            {
                return "KOREA";
            }
            else if (comboChartString.Equals("ADMIRALTY Chart"))
            {
                return "ADMIRALTY";
            }
            else if (comboChartString.Equals("Japan Chart"))
            {
                return "JAPAN";
            }
            else if (comboChartString.Equals("Australia Chart"))
            {
                return "AUSTRALIA";
            }
            else if (comboChartString.Equals("U.S Chart"))
            {
                return "US";
            }
            else if (comboChartString.Equals("ADMIRALTY Sailing Directions"))
            {
                return "ASD";
            }
            else if (comboChartString.Equals("ADMIRALTY Tide Tables"))
            {
                return "ATT";
            }
            else if (comboChartString.Equals("ADMIRALTY List of Lights"))
            {
                return "ALL";
            }
            else if (comboChartString.Equals("ADMIRALTY List of Radio Signals"))
            {
                return "ALRS";
            }
            else if (comboChartString.Equals("KENC(KOREA ENC)"))
            {
                return "KENC";
            }
            else
            {
                return comboChartString;
            }
        }

        /// <summary>
        /// For AVCS, checkScale is a band number from 1 to 6, and any other value, 0 included,
        /// gives "OVERVIEW". For other catalogue types, it is a scale denominator. Example: 120000
        /// is at least 90000 and below 350000, so the result is "COASTAL".
        /// </summary>
        public static string FindLayerNameFormScale(String catalogType, long checkScale)
        {
            string rlt_FindLayerName = null;
            if (catalogType.Equals("AVCS"))
            {
                if (checkScale == 1)
                {
                    rlt_FindLayerName = "OVERVIEW";
                }
                else if (checkScale == 2)
                {
                    rlt_FindLayerName = "GENERAL";
                }
                else if (checkScale == 3)
                {
                    rlt_FindLayerName = "COASTAL";
                }
                else if (checkScale == 4)
                {
                    rlt_FindLayerName = "APPROACH";
                }
                else if (checkScale == 5)
                {
                    rlt_FindLayerName = "HARBOUR";
                }
                else if (checkScale == 6)
                {
                    rlt_FindLayerName = "BERTHING";
                }
                else
                {
                    rlt_FindLayerName = "OVERVIEW";
                }
            }
            else
            {
                // Zero is read as having no scale and goes straight to the widest layer.
                if(checkScale == 0)
                {
                    return "OVERVIEW_OVER";
                }

                // The ranges do not overlap, so exactly one of these independent tests assigns a
                // value. Unlike CheckScaleOtherChart, this splits values from 1500000 upward at
                // 5000000 into "OVERVIEW_OVER" and "OVERVIEW".
                if (checkScale >= 5000000)
                {
                    rlt_FindLayerName = "OVERVIEW_OVER";
                }
                if (checkScale >= 1500000 && checkScale < 5000000)
                {
                    rlt_FindLayerName = "OVERVIEW";
                }
                if (checkScale >= 350000 && checkScale < 1500000)
                {
                    rlt_FindLayerName = "GENERAL";
                }
                if (checkScale >= 90000 && checkScale < 350000)
                {
                    rlt_FindLayerName = "COASTAL";
                }
                if (checkScale >= 22000 && checkScale < 90000)
                {
                    rlt_FindLayerName = "APPROACH";
                }
                if (checkScale >= 4000 && checkScale < 22000)
                {
                    rlt_FindLayerName = "HARBOUR";
                }
                // Negative values also land here.
                if (checkScale < 4000)
                {
                    rlt_FindLayerName = "BERTHING";
                }
            }

            return rlt_FindLayerName;
        }
    }
}
