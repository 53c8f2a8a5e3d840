/*
 * Decides whether a map polygon's scale falls in a band the user has ticked, by scanning the
 * CheckBox children of a scale panel. Chart services that use named usage bands go through the
 * string check, which compares the band label. Other charts go through the numeric check, which
 * turns a scale denominator into one of six ranges. Each check matches a box by the suffix of its
 * name and returns true at the first checked box for the right band.
 */
using System.Windows;
using System.Windows.Controls;

namespace Catalogue.Util
{
    public static class ScaleFinderClass
    {
        /// <summary>
        /// Only direct children whose runtime type name is exactly "CheckBox" are looked at, so
        /// other controls and CheckBox subclasses are skipped. Each box's IsChecked must be true or
        /// false, because IsChecked.Value throws when it is null. Example: with checkPolygonScale
        /// "GENERAL" and a checked box named "X_General", the result is true; if that box is
        /// unchecked and no other box matches, the result is false. The labels compared here are
        /// the same ones FindLayerNameFormScale returns for AVCS.
        /// </summary>
        public static bool CheckScaleAVCSChart(string checkPolygonScale, StackPanel currentScaleStackPannel)
        {
            foreach (UIElement child in currentScaleStackPannel.Children)
            {
                if (child.GetType().Name.Equals("CheckBox"))
                {
                    CheckBox check = (CheckBox)child;


                    // Each suffix test is independent, so a box is compared against every band
                    // label; at most one can match, because the suffixes differ.
                    if (check.Name.ToString().EndsWith("_Overview"))
                    {
                        if (check.IsChecked.Value && checkPolygonScale.Equals("OVERVIEW"))
                        {
                            return true;
                        }
                    }

                    if (check.Name.ToString().EndsWith("_General"))
                    {
                        if (check.IsChecked.Value && checkPolygonScale.Equals("GENERAL"))
                        {
                            return true;
                        }
                    }

                    if (check.Name.ToString().EndsWith("_Coastal"))
                    {
                        if (check.IsChecked.Value && checkPolygonScale.Equals("COASTAL"))
                        {
                            return true;
                        }
                    }

                    if (check.Name.ToString().EndsWith("_Approach"))
                    {
                        if (check.IsChecked.Value && checkPolygonScale.Equals("APPROACH"))
                        {
                            return true;
                        }
                    }

                    if (check.Name.ToString().EndsWith("_Harbour"))
                    {
                        if (check.IsChecked.Value && checkPolygonScale.Equals("HARBOUR"))
                        {
                            return true;
                        }
                    }

                    if (check.Name.ToString().EndsWith("_Berthing"))
                    {
                        if (check.IsChecked.Value && checkPolygonScale.Equals("BERTHING"))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The scale is treated as a chart scale denominator, and each checkbox suffix stands for a
        /// half-open range. Example: 120000 is at least 90000 and below 350000, so only a checked
        /// box whose name ends in "_350000" gives true. Any value from 1500000 upward belongs to
        /// the "_5000000" box.
        /// </summary>
        public static bool CheckScaleOtherChart(long checkPolygonScale, StackPanel currentScaleStackPannel)
        {
            // Zero is read as having no scale, so the panel is not scanned at all and the result
            // is false.
            if (checkPolygonScale == 0)
            {
                return false;
            }

            foreach (UIElement child in currentScaleStackPannel.Children)
            {
                if (child.GetType().Name.Equals("CheckBox"))
                {
                    CheckBox check = (CheckBox)child;

                    // This band has no upper limit, so every denominator of 1500000 or more is
                    // covered.
                    if (check.Name.ToString().EndsWith("_5000000") && checkPolygonScale >= 1500000)
                    {
                        if (check.IsChecked.Value)
                        {
                            return true;
                        }
                    }

                    if (check.Name.ToString().EndsWith("_1500000") && checkPolygonScale >= 350000 && checkPolygonScale < 1500000)
                    {
                        if (check.IsChecked.Value)
                        {
                            return true;
                        }
                    }

                    if (check.Name.ToString().EndsWith("_350000") && checkPolygonScale >= 90000 && checkPolygonScale < 350000)
                    {
                        if (check.IsChecked.Value)
                        {
                            return true;
                        }
                    }

                    if (check.Name.ToString().EndsWith("_90000") && checkPolygonScale >= 22000 && checkPolygonScale < 90000)
                    {
                        if (check.IsChecked.Value)
                        {
                            return true;
                        }
                    }

                    if (check.Name.ToString().EndsWith("_22000") && checkPolygonScale >= 4000 && checkPolygonScale < 22000)
                    {
                        if (check.IsChecked.Value)
                        {
                            return true;
                        }
                    }

                    // This band has no lower limit, so every value below 4000, negative values
                    // included, falls here.
                    if (check.Name.ToString().EndsWith("_4000") && checkPolygonScale < 4000)
                    {
                        if (check.IsChecked.Value)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }
    }
}
