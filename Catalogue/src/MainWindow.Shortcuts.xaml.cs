/*
 * Handles the main window's shortcut buttons and left-menu checkboxes, picking the action from the
 * sender's control name. Route shortcuts load, save, clear and reshape the drawn route. Search and
 * basket shortcuts open single owned popups. Area and highlight shortcuts toggle rectangle
 * selection or clear stored highlights. Checkbox handlers show or hide overlays and layers on the
 * ThinkGeo map, or hide single features by adding their ids to a layer's exclusion list.
 * ExcludeFeature and IncludeFeature rebuild those feature ids and layer keys from the
 * tab-separated Tag of each basket or inventory feature, then add or remove the ids.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Drawing;
using ThinkGeo.MapSuite.Core;
using ThinkGeo.MapSuite.WpfDesktopEdition;
using Telerik.Windows.Controls;

using Catalogue.Util;
using Catalogue.Repository;
using Catalogue.Manager;
using Catalogue.ThinkGeoMap;

using Catalogue.CustomControll;
using Style = System.Windows.Style;

namespace Catalogue
{
    public partial class MainWindow : Window
    {
        #region initialize the each tap and auto generated event
        #region button
        /// <summary>
        /// Shared click handler for every shortcut button, dispatched through a chain of
        /// independent name checks. The names are distinct, so one click runs one branch at most.
        /// The sender must be a Button; any other sender makes shortCut null and the first Name
        /// access throws.
        /// </summary>
        private void Click_ShortcutMenuItems(object sender, RoutedEventArgs e)
        {
            Button shortCut = sender as Button;
            if (shortCut.Name.Equals("Btn_Notice"))
            {
                // Hidden rather than Collapsed, so the label keeps its layout space while
                // invisible.
                Lbl_Notice.Visibility = Lbl_Notice.Visibility == Visibility.Visible ?
                    Visibility.Hidden : Visibility.Visible;
            }
            #region shortcut route
            if (shortCut.Name.Equals("Short_Route_Load"))
            {
                // The map is centred only when LoadRoute reports success, so a cancelled or failed
                // load leaves the view where it was.
                if (LoadRoute())
                    baseMap.CenterAt(__routeManager.GetRouteCenter());
            }
            if (shortCut.Name.Equals("Short_Route_Save"))
            {
                // Saving and clearing act only in graphic route mode; otherwise the click does
                // nothing.
                if(__bIsGriphicRouteMode)
                    SaveRoute();
            }
            if (shortCut.Name.Equals("Short_Route_Clear"))
            {
                if(__bIsGriphicRouteMode)
                {
                    // After the route is cleared, the track overlay goes back to line mode so a
                    // new route can be drawn straight away.
                    ClearRoute();
                    __mapManager.BaseMap.TrackOverlay.TrackMode = TrackMode.Line;
                    // If the route table window is open, its copy of the route is cleared too, so
                    // the two views stay in step. The "MainWindow" argument is passed on as given.
                    RouteTableWindow rTableWindow = CheckActiveWindow("RouteWindow") as RouteTableWindow;
                    if( rTableWindow != null )
                        rTableWindow.ClearRoute("MainWindow");
                }
            }
            if (shortCut.Name.Equals("Short_Route_Create"))
            {
                ChangeCreateRouteMode("");
            }
            if (shortCut.Name.Equals("Short_Route_Edit"))
            {
                // Editing is refused outside graphic route mode, and also when the route manager
                // reports that the route cannot be edited.
                if (!__bIsGriphicRouteMode || !__routeManager.CanEdit) return;
                // The button's current style resource doubles as the on/off state of edit mode, so
                // swapping styles is what records the toggle. The track overlay must be a
                // CustomTrackInteractiveOverlay or the casts below throw.
                if (Short_Route_Edit.Style.Equals(Application.Current.Resources["ButtonStyle_Edit_Off"]))
                {
                    Short_Route_Edit.Style = Application.Current.Resources["ButtonStyle_Edit_On"] as Style;
                    ((CustomTrackInteractiveOverlay)baseMap.TrackOverlay).__isEditMode = true;
                    // Turning editing on sets the overlay's edit flag, enables reshaping on the
                    // route manager and puts the tracker in line mode. Turning it off reverses all
                    // three and sets TrackMode.None, so map clicks stop drawing.
                    __routeManager.CanReshape(true, true);
                    __mapManager.BaseMap.TrackOverlay.TrackMode = TrackMode.Line;
                    
                }
                else
                {
                    Short_Route_Edit.Style = Application.Current.Resources["ButtonStyle_Edit_Off"] as Style;
                    ((CustomTrackInteractiveOverlay)(baseMap.TrackOverlay)).__isEditMode = false;
                    __routeManager.CanReshape(false, true);
                    __mapManager.BaseMap.TrackOverlay.TrackMode = TrackMode.None;
                }
            }
            if (shortCut.Name.Equals("Short_Route_RouteToBasket"))
            {
                RouteToBasketWithGraphicMode("");
            }
            #endregion shortcut route
            #region shortcut search
            if (shortCut.Name.Equals("Short_Search"))
            {
                // Search is only offered on the Digital and Paper tabs. A second click while a
                // search popup is active opens no second window.
                if (__currentTabMode == TabMode.Digital || __currentTabMode == TabMode.Paper)
                {
                    if (CheckActiveWindow("SearchPopupWindow") == null)
                    {
                        SearchWindow sWindow = new SearchWindow();
                        // Making the main window the owner keeps the popup above it and closes the
                        // popup along with it.
                        sWindow.Owner = this;
                        sWindow.Show();
                    }
                }
            }
            #endregion shortcut search
            #region shortcut area
            if (shortCut.Name.Equals("Short_Selected_Area"))
            {
                if (__currentTabMode == TabMode.Digital || __currentTabMode == TabMode.Paper)
                {
                    // As with edit mode, the style resource holds the toggle state for area
                    // selection.
                    if (Short_Selected_Area.Style
                        .Equals(Application.Current.Resources["ButtonStyle_SelectedArea_On"]))
                    {
                        Short_Selected_Area.Style = Application.Current.Resources["ButtonStyle_SelectedArea"] as Style;
                        __mapManager.BaseMap.TrackOverlay.TrackMode = TrackMode.None;
                        
                        // Switching area selection off clears the tracker and gives left-drag back
                        // to the extent overlay through the LButton drag key.
                        baseMap.ExtentOverlay.LeftClickDragKey = System.Windows.Forms.Keys.LButton;
                    }
                    else
                    {
                        Short_Selected_Area.Style = Application.Current.Resources["ButtonStyle_SelectedArea_On"] as Style;
                        
                        // Switching it on disables the extent overlay's left-drag and moves its
                        // drag key to F12, so a plain left-drag draws the selection rectangle in
                        // the track overlay instead of panning or zooming. Route edit mode is
                        // dropped so the rectangle is not taken as a route reshape.
                        baseMap.ExtentOverlay.LeftClickDragMode = MapLeftClickDragMode.Disabled;
                        baseMap.ExtentOverlay.LeftClickDragKey = System.Windows.Forms.Keys.F12;
                        __mapManager.BaseMap.TrackOverlay.TrackMode = TrackMode.Rectangle;
                        ((CustomTrackInteractiveOverlay)(baseMap.TrackOverlay)).__isEditMode = false;
                    }
                }
            }
            #endregion shortcut area
            #region shortcut popup
            if (shortCut.Name.Equals("Short_Popup_Basket"))
            {
                if (CheckActiveWindow("ShoppingBasketWindow") == null)
                {
                    // The storage manager is passed by ref, so the basket window works on the same
                    // manager field as this window.
                    ShoppingBasketPopupWindow shopppingBasketWindow = new ShoppingBasketPopupWindow(ref __storageManager);
                    shopppingBasketWindow.Owner = this;
                    shopppingBasketWindow.Show();
                }
            }
            #endregion shortcut popup
            #region shortcut highlight
            if (shortCut.Name.Equals("Short_Remove_Highlight"))
            {
                // Clearing highlights runs under a wait cursor. The in-memory highlight storage is
                // emptied first, then the persisted highlight entries under Global.PATH_HIGHLIGHT.
                // After that the map highlights are removed and the selected-item popup is
                // refreshed, so it reflects the now empty storage.
                using (new WaitCursor())
                {
                    List<string> highlightItem = new List<string>();
                    foreach (StorageItem sItem in __storageManager.HighlightStorage)
                    {
                        highlightItem.AddRange(sItem.UnitItemCollection.Select(s => s.ToItemBuilder().ToString()));
                    }
                    __storageManager.HighlightStorage.Clear();
                    Catalogue.Manager.FileHandlerClass.RemoveItemAll(Global.PATH_HIGHLIGHT);
                    RemoveHighlightItem("");
                    RefreshSelectedItemPopupWindow();
                }
            }
            #endregion shortcut highlight


        }
        #endregion button

        /// <summary>
        /// Shared handler for the left-menu checkboxes. It dispatches on the checkbox name and, for
        /// scale checkboxes, on the name of the parent panel. Each (bool)IsChecked cast assumes a
        /// two-state checkbox, since a null value would throw.
        /// </summary>
        private void Click_LeftMenuCheckbox(object sender, RoutedEventArgs e)
        {
            CheckBox check = sender as CheckBox;
            
            #region tab0
            // japan layer
            if (check.Name.Equals("CheckBox_Japan_W") || check.Name.Equals("CheckBox_Japan_P"))
            {
                // when click it inside, then active all folio
                LayerOverlay overlay = baseMap.Overlays["JAPAN_OVERLAY"] as LayerOverlay;
                // The overlay is opened around the feature queries and closed before the refresh.
                overlay.Open();
                foreach (string LayerKey in LayerHandlerClass.GetScaleLayNameList())
                {
                    InMemoryFeatureLayer layer = overlay.Layers[LayerKey] as InMemoryFeatureLayer;
                    // Selects the features whose Tag starts with the JAPAN field; for example, a
                    // Tag of "JAPAN\t..." splits to "JAPAN" at index 0. The query is lazy and runs
                    // in the loops below. A Tag that is not a string makes the cast throw.
                    var selectedFeatures = layer.InternalFeatures.Where(feature => ((string)feature.Tag).Split('\t')[0].Equals("JAPAN"));
                    // if checked
                    if (check.IsChecked.Value)
                    {
                        foreach (Feature selectedFeature in selectedFeatures)
                        {
                            // Checked removes these ids from the exclusion list so the features
                            // are drawn again; unchecked adds them so they are skipped. The same
                            // is done in every scale layer returned by GetScaleLayNameList.
                            layer.FeatureSource.FeatureIdsToExclude.Remove(selectedFeature.Id);
                        }

                    }
                    // checked off
                    else
                    {
                        foreach (Feature selectedFeature in selectedFeatures)
                        {
                            layer.FeatureSource.FeatureIdsToExclude.Add(selectedFeature.Id);
                        }
                    }
                }
                overlay.Close();
                baseMap.Refresh(overlay);
            }
            #endregion tab0

            #region tab1
            #region overlay
            // inventory
            if (check.Name.Equals("CheckBox_Inventory"))
            {
                LayerOverlay overlay = baseMap.Overlays["INVENTORY_OVERLAY"] as LayerOverlay;
                // While "hide selected products" is on, the overlay's visibility stays off
                // whatever this checkbox says; the checkbox state is still passed to
                // ShowLayer_Aldalin.
                if (CheckBox_HideSelectedProducts.IsChecked == false)
                {
                    overlay.IsVisible = (bool)check.IsChecked;
                }
                this.ShowLayer_Aldalin("Basket", CheckBox_CurrentCatalogOnly.IsChecked, CheckBox_ActiveFolioTypeOnly.IsChecked);
                baseMap.Refresh(overlay);
                // The checkbox state is remembered only on the Digital and Paper tabs, in
                // __isInventoryChecked.
                if (__currentTabMode.Equals(TabMode.Digital) || __currentTabMode.Equals(TabMode.Paper))
                    __isInventoryChecked = (bool)check.IsChecked;
            }

            // basket
            if (check.Name.Equals("CheckBox_Basket"))
            {
                LayerOverlay overlay = baseMap.Overlays["BASKET_OVERLAY"] as LayerOverlay;
                // Same rule as the inventory checkbox: visibility is only applied while hiding is
                // off.
                if (CheckBox_HideSelectedProducts.IsChecked == false)
                {
                    overlay.IsVisible = (bool)check.IsChecked;
                }
                this.ShowLayer_Aldalin("Basket", CheckBox_CurrentCatalogOnly.IsChecked, CheckBox_ActiveFolioTypeOnly.IsChecked);
                baseMap.Refresh(overlay);
                // Remembered in __isBasketChecked, again only on the Digital and Paper tabs.
                if (__currentTabMode.Equals(TabMode.Digital) || __currentTabMode.Equals(TabMode.Paper))
                    __isBasketChecked = (bool)check.IsChecked;
            }

            // active only current tab
            if (check.Name.Equals("CheckBox_CurrentCatalogOnly") && __currentTabMode != TabMode.Inventory && __currentTabMode != TabMode.None)
            {
                // Both storage layers are rebuilt with the current digital and paper filters. On
                // the Inventory tab, or with no tab active, the checkbox has no effect.
                ShowStorageLayer("BASKET", Global.PATH_BASKET, CheckBox_ViewDigitalProducts.IsChecked, CheckBox_ViewPaperProducts.IsChecked);
                ShowStorageLayer("INVENTORY", Global.PATH_INVENTORY, CheckBox_ViewDigitalProducts.IsChecked, CheckBox_ViewPaperProducts.IsChecked);
            }

            // active only current folio
            if (check.Name.Equals("CheckBox_ActiveFolioTypeOnly"))
            {
                if (__currentTabMode == TabMode.Paper)
                {
                    // On the Paper tab, the current scale panel is looked up again before the
                    // storage layers are rebuilt.
                    __currentScaleStackPanel = UIFindClass.FindCurrentScalePannel(__currentViewChart, this.StackPannel_LeftMenu);
                }
                if (__currentTabMode != TabMode.None && __currentTabMode != TabMode.Inventory)
                {
                    ShowStorageLayer("BASKET", Global.PATH_BASKET, CheckBox_ViewDigitalProducts.IsChecked, CheckBox_ViewPaperProducts.IsChecked);
                    ShowStorageLayer("INVENTORY", Global.PATH_INVENTORY, CheckBox_ViewDigitalProducts.IsChecked, CheckBox_ViewPaperProducts.IsChecked);
                }
            }

            // exclude selected layers
            if (check.Name.Equals("CheckBox_HideSelectedProducts"))
            {
                // active all folio
                if (CheckBox_HideSelectedProducts.IsChecked == true)
                {

                    // Builds one id-deduplicated list of the features in the first layer of the
                    // basket overlay and the first layer of the inventory overlay. Both overlays
                    // are then hidden, and each listed feature is excluded from its catalogue
                    // layer by ExcludeFeature.
                    Collection<Feature> selectedfeatureCollection = new Collection<Feature>();
                    LayerOverlay BasketOverlay = baseMap.Overlays["BASKET_OVERLAY"] as LayerOverlay;
                    CheckSelectedAllFeature(BasketOverlay, selectedfeatureCollection);

                    LayerOverlay InventoryOverlay = baseMap.Overlays["INVENTORY_OVERLAY"] as LayerOverlay;
                    CheckSelectedAllFeature(InventoryOverlay, selectedfeatureCollection);


                    if (BasketOverlay.IsVisible) BasketOverlay.IsVisible = false;
                    if (InventoryOverlay.IsVisible) InventoryOverlay.IsVisible = false;
                    if (CheckBox_HideSelectedProducts.IsChecked == true)
                        ExcludeFeature(new List<Feature>(selectedfeatureCollection));
                    // The current chart's overlay is refreshed so the excluded features disappear;
                    // with no current chart, nothing is refreshed.
                    if (__currentViewChart != null)
                    {
                        LayerOverlay currentOverlay =
                            baseMap.Overlays[__currentViewChart + "_OVERLAY"] as LayerOverlay;
                        baseMap.Refresh(currentOverlay);
                    }
                }
                // checked off
                else
                {
                    // Unchecking gathers the same features and takes them off the exclusion lists.
                    // Only the basket or inventory overlays whose own checkbox is checked are made
                    // visible again.
                    Collection<Feature> selectedfeatureCollection = new Collection<Feature>();
                    LayerOverlay BasketOverlay = baseMap.Overlays["BASKET_OVERLAY"] as LayerOverlay;
                    CheckSelectedAllFeature(BasketOverlay, selectedfeatureCollection);

                    LayerOverlay InventoryOverlay = baseMap.Overlays["INVENTORY_OVERLAY"] as LayerOverlay;
                    CheckSelectedAllFeature(InventoryOverlay, selectedfeatureCollection);

                    IncludeFeature(selectedfeatureCollection);
                    if (CheckBox_Basket.IsChecked == true)
                    {
                        BasketOverlay.IsVisible = true;
                        baseMap.Refresh(BasketOverlay);
                    }
                    if (CheckBox_Inventory.IsChecked == true)
                    {
                        InventoryOverlay.IsVisible = true;
                        baseMap.Refresh(InventoryOverlay);
                    }
                    if (__currentViewChart != null)
                    {
                        LayerOverlay currentOverlay =
                            baseMap.Overlays[__currentViewChart + "_OVERLAY"] as LayerOverlay;
                        baseMap.Refresh(currentOverlay);
                    }
                }
            }
            #endregion overlay

            #region sub
            // Either product-type filter rebuilds both storage layers with the current state of
            // both filters.
            if (check.Name.Equals("CheckBox_ViewDigitalProducts"))
            {
                ShowStorageLayer("BASKET", Global.PATH_BASKET, CheckBox_ViewDigitalProducts.IsChecked, CheckBox_ViewPaperProducts.IsChecked);
                ShowStorageLayer("INVENTORY", Global.PATH_INVENTORY, CheckBox_ViewDigitalProducts.IsChecked, CheckBox_ViewPaperProducts.IsChecked);
            }
            if (check.Name.Equals("CheckBox_ViewPaperProducts"))
            {
                ShowStorageLayer("BASKET", Global.PATH_BASKET, CheckBox_ViewDigitalProducts.IsChecked, CheckBox_ViewPaperProducts.IsChecked);
                ShowStorageLayer("INVENTORY", Global.PATH_INVENTORY, CheckBox_ViewDigitalProducts.IsChecked, CheckBox_ViewPaperProducts.IsChecked);
            }
            #endregion sub
            #endregion tab1

            #region tab2
            #region sub
            // ENC LAYERS
            if (check.Name.StartsWith("CheckBox_Scale_") && ((StackPanel)check.Parent).Name.Equals("StackPanel_ENCUnits"))
            {
                // Matches names such as "CheckBox_Scale_Xyz" inside StackPanel_ENCUnits. Index 2
                // of the underscore split, upper-cased, gives the layer key, so "Xyz" becomes
                // "XYZ". The name prefix is tested before the Parent cast, so only scale
                // checkboxes are cast to StackPanel.
                LayerOverlay overlay = baseMap.Overlays["AVCS_OVERLAY"] as LayerOverlay;
                string layerName = check.Name.Split('_')[2]; // {check}_Scale_{layername}
                InMemoryFeatureLayer layer = (overlay.Layers[layerName.ToUpper()]) as InMemoryFeatureLayer;
                layer.IsVisible = (bool)check.IsChecked;
                ShowStorageLayer("BASKET", Global.PATH_BASKET, CheckBox_ViewDigitalProducts.IsChecked, CheckBox_ViewPaperProducts.IsChecked);
                ShowStorageLayer("INVENTORY", Global.PATH_INVENTORY, CheckBox_ViewDigitalProducts.IsChecked, CheckBox_ViewPaperProducts.IsChecked);
                baseMap.Refresh(overlay);
            }
            // KENC LAYERS
            if (check.Name.StartsWith("CheckBox_KENC_Scale_") && ((StackPanel)check.Parent).Name.Equals("StackPanel_KENCUnits"))
            {
                // KENC names carry one more segment, so the layer name sits at index 3:
                // "CheckBox_KENC_Scale_Xyz" gives "Xyz", then "XYZ".
                LayerOverlay overlay = baseMap.Overlays["KENC_OVERLAY"] as LayerOverlay;
                string layerName = check.Name.Split('_')[3]; // {check}_KENC_Scale_{layername}
                InMemoryFeatureLayer layer = (overlay.Layers[layerName.ToUpper()]) as InMemoryFeatureLayer;
                layer.IsVisible = (bool)check.IsChecked;
                ShowStorageLayer("BASKET", Global.PATH_BASKET, CheckBox_ViewDigitalProducts.IsChecked, CheckBox_ViewPaperProducts.IsChecked);
                ShowStorageLayer("INVENTORY", Global.PATH_INVENTORY, CheckBox_ViewDigitalProducts.IsChecked, CheckBox_ViewPaperProducts.IsChecked);
                baseMap.Refresh(overlay);
            }

            // ARCS LAYERS
            if (check.Name.StartsWith("CheckBox_Scale_") && ((StackPanel)check.Parent).Name.Equals("StackPanel_ScaleRange"))
            {
                // Shares the "CheckBox_Scale_" prefix with the ENC branch; the parent
                // StackPanel_ScaleRange tells the two apart. For "CheckBox_Scale_4000_under", the
                // split gives "4000" at index 2.
                string ScaleNumber = check.Name.Split('_')[2];
                string ScaleNumSub = "";
                // A fourth name segment ("under" in CheckBox_Scale_4000_under) marks the band below
                // the scale. If it is missing, the index throws and the empty default is kept.
                try
                {
                    ScaleNumSub = check.Name.Split('_')[3];
                }
                catch
                {
                }
                // The scale and optional band are mapped to the layer key by LayerHandlerClass,
                // and the key is used without upper-casing.
                string layerName = LayerHandlerClass.GetScaleLayerName(ScaleNumber, ScaleNumSub);
                LayerOverlay overlay = baseMap.Overlays["ARCS_OVERLAY"] as LayerOverlay;
                InMemoryFeatureLayer layer = (overlay.Layers[layerName]) as InMemoryFeatureLayer;
                layer.IsVisible = (bool)check.IsChecked;
                ShowStorageLayer("BASKET", Global.PATH_BASKET, CheckBox_ViewDigitalProducts.IsChecked, CheckBox_ViewPaperProducts.IsChecked);
                ShowStorageLayer("INVENTORY", Global.PATH_INVENTORY, CheckBox_ViewDigitalProducts.IsChecked, CheckBox_ViewPaperProducts.IsChecked);
                baseMap.Refresh(overlay);
            }

            // PAPER LAYERS
            if (check.Name.StartsWith("CheckBox_Paper_"))
            {
                // Paper names split as CheckBox, Paper, range, one more segment, scale, and an
                // optional band at index 5. The range, upper-cased with "_OVERLAY" appended, picks
                // the overlay. "CheckBox_PaperProduct_" names do not start with "CheckBox_Paper_",
                // so they never reach this branch.
                string range = check.Name.Split('_')[2];

                LayerOverlay overlay = baseMap.Overlays[range.ToUpper() + "_OVERLAY"] as LayerOverlay;
                string scaleNum = check.Name.Split('_')[4];
                string toScale = "";
                try
                {
                    toScale = check.Name.Split('_')[5];
                }
                catch
                {
                }
                // A missing band leaves toScale empty, as in the ARCS branch, before the layer key
                // is built.
                InMemoryFeatureLayer layer = (overlay.Layers[LayerHandlerClass.GetScaleLayerName(scaleNum, toScale)]) as InMemoryFeatureLayer;
                layer.IsVisible = (bool)check.IsChecked;
                // Unlike the other scale branches, this one redraws basket and inventory through
                // ShowLayer_Aldalin rather than ShowStorageLayer.
                this.ShowLayer_Aldalin("Basket", CheckBox_CurrentCatalogOnly.IsChecked, CheckBox_ActiveFolioTypeOnly.IsChecked);
                this.ShowLayer_Aldalin("Inventory", CheckBox_CurrentCatalogOnly.IsChecked, CheckBox_ActiveFolioTypeOnly.IsChecked);
                baseMap.Refresh(overlay);
            }
            #endregion sub
            #region product google map
            if (check.Name.StartsWith("CheckBox_PaperProduct_"))
            {
                // Product names keep the scale at index 4 and the optional band at index 5, in the
                // same layout as the paper scale checkboxes.
                string ScaleNumber = check.Name.Split('_')[4];
                string ScaleNumSub = "";
                try
                {
                    ScaleNumSub = check.Name.Split('_')[5];
                }
                catch
                {
                }
                
                // An empty scale segment is replaced by "0" before the layer name is built.
                ScaleNumber = ScaleNumber == null || ScaleNumber.Equals("") ? "0" : ScaleNumber;
                Util.UIFindClass.FindChartNameFromComboText(Combo_PaperCharts.SelectedItem.ToString());
                string ToScaleText = LayerHandlerClass.GetScaleLayerName(ScaleNumber, ScaleNumSub);
                // The product management overlay is opened while its features are queried and
                // closed again before the refresh.
                LayerOverlay overlay = baseMap.Overlays["PAPER_PRODUCT_MANAGEMENT_OVERLAY"] as LayerOverlay;
                overlay.Open();
                InMemoryFeatureLayer layer = (overlay.Layers["PAPER_PRODUCT_MANAGEMENT"]) as InMemoryFeatureLayer;
                // Matches features whose SCALE_TEXT column (the band MapManager.SetFeature writes)
                // equals the scale layer name.
                var answer = layer.InternalFeatures.Where(feature => feature.ColumnValues["SCALE_TEXT"].Equals(ToScaleText));
                // Checked takes the matching features off the exclusion list and unchecked puts
                // them on, so only that scale band is shown or hidden.
                foreach (Feature selectedFeature in answer)
                {
                    if (check.IsChecked.Value)
                    {
                        layer.FeatureSource.FeatureIdsToExclude.Remove(selectedFeature.Id);
                    }
                    else
                    {
                        layer.FeatureSource.FeatureIdsToExclude.Add(selectedFeature.Id);
                    }
                }
                overlay.Close();
                baseMap.Refresh(overlay);
            }
            #endregion product google map
            #endregion tab2
        }

        /// <summary>
        /// Appends to features every feature of the overlay's first layer whose Id is not already
        /// in the collection. The collection is an accumulator, so two calls with the same
        /// collection build the union of two overlays. Where ids repeat, the first feature added is
        /// kept.
        /// </summary>
        private void CheckSelectedAllFeature(LayerOverlay overlay, Collection<Feature> features)
        {
            // Only Layers[0] is read, and it must be an InMemoryFeatureLayer.
            var features2 = (from s in (((overlay).Layers[0]) as InMemoryFeatureLayer).InternalFeatures
                             select s);

            foreach (Feature fe in features2)
            {
                bool IsThere = false;
                // Linear scan by Id, so the cost grows with the product of the two collection
                // sizes.
                foreach (Feature fe2 in features)
                {
                    if (fe2.Id.Equals(fe.Id))
                    {
                        IsThere = true;
                        break;
                    }

                }
                if (!IsThere)
                {
                    features.Add(fe);
                }
            }
        }

        /// <summary>
        /// For each basket or inventory feature, finds the matching feature in the catalogue
        /// overlay and adds its id to that layer's exclusion list. The matching is done through the
        /// fields of the tab-separated Tag.
        /// </summary>
        public void ExcludeFeature(List<Feature> selectedFeatures)
        {
            foreach (Feature fe in selectedFeatures)
            {
                // Tag fields: index 0 is the catalogue mode and index 1 the folio name. The scale
                // text is at index 10 for AVCS and KENC and at index 3 for every other mode.
                string tapText = fe.Tag.ToString();
                string tapMode = tapText.Split('\t')[0];
                string FolioName = tapText.Split('\t')[1];
                if (!(tapMode.Equals("AVCS") || tapMode.Equals("KENC"))) tapText = tapText.Split('\t')[3];
                else tapText = tapText.Split('\t')[10];
                // Spaces and the "1:" prefix are stripped, so "1: 50 000" becomes "50000". With
                // folio "ABC", that gives featureId "ABC_50000".
                string ScaleString = tapText.Replace(" ", "").Replace("1:", "").ToString();
                // The 5000001 default is kept only when the scale text is empty; then the id ends
                // in an underscore, as in "ABC_", and the layer is picked by scale 5000001.
                // Non-numeric text makes TryParse write 0, which gives "ABC_0" and the layer for
                // scale 0.
                long ScaleLong = 5000001;
                string featureId = "";
                if (!ScaleString.Equals(""))
                {
                    long.TryParse(ScaleString, out ScaleLong);
                    featureId = String.Format("{0}_{1}", FolioName, ScaleLong);
                }
                else
                {
                    featureId = String.Format("{0}_{1}", FolioName, ScaleString);
                }
                // The mode chooses the overlay ("AVCS" gives "AVCS_OVERLAY"), and the mode
                // together with the parsed scale chooses the layer key inside it.
                string layerName = LayerHandlerClass.GetLayerKeyByCatalogScale(tapMode, ScaleLong);
                InMemoryFeatureLayer layer = ((LayerOverlay)baseMap.Overlays[tapMode + "_OVERLAY"]).Layers[layerName] as InMemoryFeatureLayer;
                Feature feature = layer.InternalFeatures[featureId];
                // The id is added only when it is absent, so hiding the same feature twice does
                // not duplicate it in the list.
                if (!layer.FeatureIdsToExclude.Contains(feature.Id))
                {
                    layer.FeatureIdsToExclude.Add(feature.Id);
                }
                layer.Close();
            }
        }

        /// <summary>
        /// Mirror of ExcludeFeature: it rebuilds the same feature id and layer key from each Tag
        /// and removes the id from the layer's exclusion list, so the catalogue feature is drawn
        /// again.
        /// </summary>
        public void IncludeFeature(Collection<Feature> featureList)
        {
            foreach (Feature fe in featureList)
            {
                string tapText = fe.Tag.ToString();
                string tapMode = tapText.Split('\t')[0];
                string FolioName = tapText.Split('\t')[1];
                if (!(tapMode.Equals("AVCS") || tapMode.Equals("KENC"))) tapText = tapText.Split('\t')[3];
                else tapText = tapText.Split('\t')[10];
                // Same normalisation as ExcludeFeature, so both methods arrive at the same id for
                // a given Tag: for example "1: 50 000" with folio "ABC" gives "ABC_50000".
                string ScaleString = tapText.Replace(" ", "").Replace("1:", "").ToString();
                long ScaleLong = 5000001;
                string featureId = "";
                if (!ScaleString.Equals(""))
                {
                    long.TryParse(ScaleString, out ScaleLong);
                    featureId = String.Format("{0}_{1}", FolioName, ScaleLong);
                }
                else
                {
                    featureId = String.Format("{0}_{1}", FolioName, ScaleString);
                }

                string layerName = LayerHandlerClass.GetLayerKeyByCatalogScale(tapMode, ScaleLong);

                InMemoryFeatureLayer layer = ((LayerOverlay)baseMap.Overlays[tapMode + "_OVERLAY"]).Layers[layerName] as InMemoryFeatureLayer;
                Feature feature = layer.InternalFeatures[featureId];
                // Removal does not check membership first; it relies on the id having been added
                // by an earlier ExcludeFeature or checkbox action.
                layer.FeatureIdsToExclude.Remove(feature.Id);
                layer.Close();
            }
        }
        #endregion
    }
}
