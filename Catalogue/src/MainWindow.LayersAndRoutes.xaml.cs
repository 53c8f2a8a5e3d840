/*
 * Partial MainWindow logic that redraws the catalogue's in-memory map layers from stored item
 * lists, filters them by the scale check boxes in the left menu, and drives the route workflow:
 * drawing, loading, saving, clearing, and turning a route into basket items. Layer methods clear
 * an overlay's InMemoryFeatureLayer, fetch tab-separated item records through FileHandlerClass,
 * hand them to __mapManager and refresh only that overlay. Route methods share
 * __bIsGriphicRouteMode, the track overlay's TrackMode and the Short_Route_* button styles, so
 * each path that changes the route resets these together and notifies an open RouteTableWindow.
 * Basket files round-trip both the basket contents of __storageManager and the current route as
 * well-known text.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Ink;
using Catalog;
using Catalogue.Manager;
using Catalogue.ThinkGeoMap;
using Catalogue.Repository;
using ThinkGeo.MapSuite.Core;
using System.Data;
using System.Threading.Tasks;
using Catalogue.Util;
using Catalogue.CustomControll;
using Style = System.Windows.Style;

namespace Catalogue
{
    public partial class MainWindow : Window
    {
        #region ShowLayer

        /// <summary>
        /// Rebuilds one layer from the file at filePath and returns the records it drew. The
        /// overlay is looked up as the upper-cased layerType plus "_OVERLAY" and the layer under
        /// the upper-cased name itself, so "paper_product_management" and
        /// "PAPER_PRODUCT_MANAGEMENT" reach the same layer. For other layers the two flags choose
        /// the records: digital only, paper only, or all when both are true; when both are false or
        /// either is null the list stays empty and the layer is redrawn with no features.
        /// </summary>
        public List<string> ShowLayer_Aldalin2(string layerType, string filePath, bool? bIsShowDigitalProducts, bool? bIsShowPaperProducts)
        {
            // Upper-casing first also makes the PAPER_PRODUCT_MANAGEMENT comparison below
            // case-insensitive.
            layerType = layerType.ToUpper();

            LayerOverlay ovlLayer = null;
            InMemoryFeatureLayer inMemory = null;

            // 레이어 갱신을 위하여 기존 데이터 삭제
            ovlLayer = baseMap.Overlays[layerType + "_OVERLAY"] as LayerOverlay;
            inMemory = ovlLayer.Layers[layerType] as InMemoryFeatureLayer;

            // Clearing first means the layer ends up holding only what is added below, not the
            // previous call's features as well.
            inMemory.InternalFeatures.Clear();

            List<string> FeatureList = new List<string>();

            // The paper management layer ignores both flags and always shows every record from the
            // file.
            if (layerType.Equals("PAPER_PRODUCT_MANAGEMENT"))
            {
                FeatureList = FileHandlerClass.GetItemAllList(filePath);
            }
            else
            {
                if (bIsShowDigitalProducts == true && bIsShowPaperProducts == false)
                {
                    FeatureList = FileHandlerClass.GetItemListForProducts(filePath, "DIGITAL");
                }
                else if (bIsShowDigitalProducts == false && bIsShowPaperProducts == true)
                {
                    FeatureList = FileHandlerClass.GetItemListForProducts(filePath, "PAPER");
                }
                else if (bIsShowDigitalProducts == true && bIsShowPaperProducts == true)
                {
                    FeatureList = FileHandlerClass.GetItemAllList(filePath);
                }
            }

            // Only this one overlay is refreshed; other overlays on baseMap are not redrawn.
            __mapManager.AddStorageFeatureLayer(inMemory, FeatureList);
            baseMap.Refresh(ovlLayer);

            return FeatureList;
        }

        /// <summary>
        /// Rebuilds the Inventory, Basket or paper management layer from its storage path and
        /// returns the records read, before any folio filtering. The overlay name comes from
        /// LayerHandlerClass.GetOverLayerName and the layer key is the upper-cased LayerType, but
        /// the path choice below compares LayerType case-sensitively, so "inventory" finds the
        /// layer yet leaves pathType empty. With checkActiveFolioTypeOnly true and a known chart,
        /// only records passing the scale check boxes are drawn, while the returned list still
        /// holds all records.
        /// </summary>
        public List<string> ShowLayer_Aldalin(string LayerType, bool? checkCurrentCatalogOnly, bool? checkActiveFolioTypeOnly)
        {
            LayerOverlay ovlLayer = null;
            InMemoryFeatureLayer inMemory = null;
            // Selected PathType
            string pathType = "";

            // 레이어 갱신을 위하여 기존 데이터 삭제
            ovlLayer = baseMap.Overlays[LayerHandlerClass.GetOverLayerName(LayerType.ToUpper())] as LayerOverlay;
            inMemory = ovlLayer.Layers[LayerType.ToUpper()] as InMemoryFeatureLayer;

            // Exact-case matches only; any other LayerType keeps pathType as the empty string that
            // is passed on to FileHandlerClass.
            if (LayerType.Equals("Inventory"))
            {
                pathType = Catalogue.Repository.Global.PATH_INVENTORY;
            }
            else if (LayerType.Equals("Basket"))
            {
                pathType = Catalogue.Repository.Global.PATH_BASKET;
            }
            else if (LayerType.Equals("PAPER_PRODUCT_MANAGEMENT"))
            {
                pathType = Catalogue.Repository.Global.PATH_PAPERMANGEMENT;
            }

            // To Clear Data
            inMemory.InternalFeatures.Clear();

            #region ---------- Digital mode only.  ----------

            // Get catalog information
            // If checkCurrentViewCatalog -> CurrentType catalog
            // if current Is NULL or False -> All Catalog
            List<string> itemInfo = new List<string>();
            // True limits the records to the chart type in __currentViewChart; false or null reads
            // every record under pathType.
            if (checkCurrentCatalogOnly == true)
            {
                itemInfo = FileHandlerClass.GetItemListForType(pathType, this.__currentViewChart);
            }
            else
            {
                itemInfo = FileHandlerClass.GetItemAllList(pathType);
            }

            // Get features for draw on map
            List<Feature> features = new List<Feature>();

            // A null read leaves the layer empty, since its features were already cleared above;
            // every overlay but Inventory is redrawn to show that, and the caller gets an empty
            // list rather than null.
            if (itemInfo == null)
            {
                if (!(LayerType.Equals("Inventory")))
                    baseMap.Refresh(ovlLayer);

                return new List<string>();
            }

            // if Folio : (AVCS / KENC / KOREA / ...)
            if (checkActiveFolioTypeOnly == true)
            {
                // Only these chart names get folio filtering; for any other current chart the else
                // branch below draws every record unfiltered.
                if (this.__currentViewChart.Equals("KENC") 
                    || this.__currentViewChart.Equals("AVCS") 
                    || this.__currentViewChart.Equals("ARCS") 
                    || this.__currentViewChart.Equals("KOREA") 
                    || this.__currentViewChart.Equals("ADMIRALTY") 
                    || this.__currentViewChart.Equals("JAPAN") 
                    || this.__currentViewChart.Equals("AUSTRALIA") 
                    || this.__currentViewChart.Equals("US") 
                    || this.__currentViewChart.Equals("ATT") 
                    || this.__currentViewChart.Equals("ALL") 
                    || this.__currentViewChart.Equals("ALRS") 
                   )
                {
                    List<string> activeFolioItemInfo = new List<string>();
                    foreach (string temp in itemInfo)
                    {
                        // Records are tab-separated; the fourth field (index 3) decides the path a
                        // record takes. An empty field sends it through the check-box tests below,
                        // otherwise a field is parsed as a scale.
                        string temp_activeFolio = temp.Split(Convert.ToChar("\t"))[3];

                        if (temp_activeFolio == null || temp_activeFolio == "")
                        {
                            // AVCS and KENC records with an empty field are shown only when the
                            // overview scale check box is ticked; each other chart uses its own
                            // 5000000 check box below. At most one of these ifs matches, since
                            // __currentViewChart holds a single name.
                            if (this.__currentViewChart.Equals("AVCS") || this.__currentViewChart.Equals("KENC"))
                            {
                                if (this.CheckBox_Scale_Overview.IsChecked == true)
                                {
                                    activeFolioItemInfo.Add(temp);
                                }
                            }

                            if (this.__currentViewChart.Equals("ARCS"))
                            {
                                if (this.CheckBox_Scale_5000000.IsChecked == true)
                                {
                                    activeFolioItemInfo.Add(temp);
                                }
                            }

                            if (this.__currentViewChart.Equals("KOREA"))
                            {
                                if (this.CheckBox_Paper_Korea_Scale_5000000.IsChecked == true)
                                {
                                    activeFolioItemInfo.Add(temp);
                                }
                            }

                            if (this.__currentViewChart.Equals("ADMIRALTY"))
                            {
                                if (this.CheckBox_Paper_Admiralty_Scale_5000000.IsChecked == true)
                                {
                                    activeFolioItemInfo.Add(temp);
                                }
                            }

                            if (this.__currentViewChart.Equals("JAPAN"))
                            {
                                if (this.CheckBox_Paper_Japan_Scale_5000000.IsChecked == true)
                                {
                                    activeFolioItemInfo.Add(temp);
                                }
                            }

                            if (this.__currentViewChart.Equals("AUSTRALIA"))
                            {
                                if (this.CheckBox_Paper_Australia_Scale_5000000.IsChecked == true)
                                {
                                    activeFolioItemInfo.Add(temp);
                                }
                            }

                            if (this.__currentViewChart.Equals("US"))
                            {
                                if (this.CheckBox_Paper_US_Scale_5000000.IsChecked == true)
                                {
                                    activeFolioItemInfo.Add(temp);
                                }
                            }

                            if (this.__currentViewChart.Equals("ATT"))
                            {
                                if (this.CheckBox_Paper_ATT_Scale_5000000.IsChecked == true)
                                {
                                    activeFolioItemInfo.Add(temp);
                                }
                            }

                            if (this.__currentViewChart.Equals("ALL"))
                            {
                                if (this.CheckBox_Paper_ALL_Scale_5000000.IsChecked == true)
                                {
                                    activeFolioItemInfo.Add(temp);
                                }
                            }

                            if (this.__currentViewChart.Equals("ALRS"))
                            {
                                if (this.CheckBox_Paper_ALRS_Scale_5000000.IsChecked == true)
                                {
                                    activeFolioItemInfo.Add(temp);
                                }
                            }
                        }
                        else
                        {
                            // The first field names the chart type and selects which scale test
                            // CheckActiveFolioScaleView applies.
                            string layerKey = temp.Split(Convert.ToChar("\t"))[0];

                            if (layerKey.Equals("AVCS") || layerKey.Equals("KENC"))
                            {
                                // For AVCS and KENC the scale is read from field index 10 instead;
                                // index 3 only had to be non-empty to reach this branch.
                                temp_activeFolio = temp.Split(Convert.ToChar("\t"))[10];
                            }

                            // Spaces and the "1:" prefix are stripped before parsing, so "1: 50
                            // 000" becomes "1:50000", then "50000", and is tested as 50000; the
                            // record is drawn only when the check returns true.
                            if (this.CheckActiveFolioScaleView(layerKey, long.Parse(temp_activeFolio.Replace(" ", "").Replace("1:",""))))
                            {
                                activeFolioItemInfo.Add(temp);
                            }
                        }
                    }

                    // Only the filtered subset reaches the map, although itemInfo is what the
                    // method returns.
                    __mapManager.AddStorageFeatureLayer(inMemory, activeFolioItemInfo);
                }
                else
                {
                    __mapManager.AddStorageFeatureLayer(inMemory, itemInfo);
                }
            }
            else
            {
                __mapManager.AddStorageFeatureLayer(inMemory, itemInfo);
            }

            // Reset...
            baseMap.Refresh(ovlLayer);

            // The full itemInfo is returned, so callers see records that the folio filter may have
            // kept off the map.
            return itemInfo;

            #endregion
        }

        /// <summary>
        /// Decides whether a record at scale checkPolygonScale passes the scale check boxes of
        /// __currentScaleStackPanel. AVCS and KENC first map the scale to a layer key through
        /// LayerHandlerClass using __currentViewChart, then test that key; the other listed chart
        /// types test the raw scale number. Any unlisted chartType returns false, so its records
        /// are never drawn while folio filtering is on.
        /// </summary>
        public bool CheckActiveFolioScaleView(string chartType, long checkPolygonScale)
        {
            bool checkPolygon = false;

            if(chartType.Equals("AVCS") || chartType.Equals("KENC"))
            {
                checkPolygon = ScaleFinderClass.CheckScaleAVCSChart(LayerHandlerClass.GetLayerKeyByCatalogScale(this.__currentViewChart, checkPolygonScale), __currentScaleStackPanel);
            }
            else if (chartType.Equals("ARCS") ||
                chartType.Equals("KOREA") ||
                chartType.Equals("ADMIRALTY") ||
                chartType.Equals("JAPAN") ||
                chartType.Equals("AUSTRALIA") ||
                chartType.Equals("US") ||
                chartType.Equals("ATT") ||
                chartType.Equals("ALL") ||
                chartType.Equals("ALRS"))
            {
                checkPolygon = ScaleFinderClass.CheckScaleOtherChart(checkPolygonScale, this.__currentScaleStackPanel);
            }

            return checkPolygon;
        }

        /// <summary>
        /// Toggles graphic route mode using __bIsGriphicRouteMode. Turning it on switches the track
        /// overlay to line drawing and lights the route buttons; turning it off clears the route,
        /// dims the buttons, disables editing, locks reshaping and clears an open route table
        /// window too. Either way the track overlay's edit flag ends up false.
        /// </summary>
        public void ChangeCreateRouteMode(string caller = "")
        {
            if (!this.__bIsGriphicRouteMode)
            {
                // Geometry change to Polyline...
                this.__mapManager.BaseMap.TrackOverlay.TrackMode = TrackMode.Line;
                // Button Change...
                this.Short_Route_Load.Style = Application.Current.Resources["ButtonStyle_Load_On"] as Style;
                this.Short_Route_Save.Style = Application.Current.Resources["ButtonStyle_Save_On"] as Style;
                this.Short_Route_Clear.Style = Application.Current.Resources["ButtonStyle_Clear_On"] as Style;
                this.Short_Route_Create.Style = Application.Current.Resources["ButtonStyle_Create_On"] as Style;
                this.Short_Route_RouteToBasket.Style = Application.Current.Resources["ButtonStyle_RouteToBasket_On"] as Style;
                this.Short_Selected_Area.Style = Application.Current.Resources["ButtonStyle_SelectedArea"] as Style;

                // When the route table window is the caller, drawing is switched straight back off
                // and the edit button shows Off, so the mode flag turns on without the map
                // capturing clicks for a new line.
                if (caller.Equals("RouteWindow"))
                {
                    this.__mapManager.BaseMap.TrackOverlay.TrackMode = TrackMode.None;
                    this.Short_Route_Edit.Style = Application.Current.Resources["ButtonStyle_Edit_Off"] as Style;
                    ((CustomTrackInteractiveOverlay)baseMap.TrackOverlay).__isEditMode = false;
                }
                else
                {
                    ((CustomTrackInteractiveOverlay)baseMap.TrackOverlay).__isEditMode = false;
                }

                // Set after the styles, so the next call takes the off branch.
                this.__bIsGriphicRouteMode = true;
            }
            else
            {
                // Geometry change to none...
                this.ClearRoute();
                // Button Change...
                this.Short_Route_Save.Style = Application.Current.Resources["ButtonStyle_Save_Off"] as Style;
                this.Short_Route_Clear.Style = Application.Current.Resources["ButtonStyle_Clear_Off"] as Style;
                this.Short_Route_Create.Style = Application.Current.Resources["ButtonStyle_Create_Off"] as Style;
                this.Short_Route_RouteToBasket.Style = Application.Current.Resources["ButtonStyle_RouteToBasket_Off"] as Style;
                this.Short_Route_Edit.Style = Application.Current.Resources["ButtonStyle_Edit_Disable"] as Style;

                this.__bIsGriphicRouteMode = false;
                // MainWindow에서는 경로를 수정할 수 없도록 설정...
                this.__routeManager.CanReshape(false, true);

                // An open route table window is cleared as well, passing "MainWindow" as the
                // caller; with no such window open nothing more happens.
                RouteTableWindow tableWindow = CheckActiveWindow("RouteWindow") as RouteTableWindow;
                if (tableWindow != null)
                {
                    tableWindow.ClearRoute("MainWindow");
                }
            }
        }

        /// <summary>
        /// Searches the current route against the catalogue layers and adds every touched product
        /// to the basket, returning false only when there is nothing to search or the product
        /// dialog is declined. A non-empty wellKnownText skips the check that the edit layer holds
        /// a shape; the route searched always comes from __routeManager.GetWellKnownText. Returns
        /// true even when no product is found.
        /// </summary>
        public bool RouteToBasketWithGraphicMode(string wellKnownText = "")
        {
            if (wellKnownText.Equals("") && baseMap.EditOverlay.EditShapesLayer.InternalFeatures.Count() < 1)
            {
                return false;
            }

            // Start on ProductsSelectWindow
            List<string> textCollect_Current = new List<string>();
            // Mode(0) Digital
            // Mode(1) Paper
            if ((this.__currentTabMode.Equals(TabMode.Digital) || this.__currentTabMode.Equals(TabMode.Paper))
                && !__currentViewChart.Equals("ARCS") && !__currentViewChart.Equals("KENC"))
            {
                // Select Type...
                Catalog.ProductsSelectWindow selectTypeWindow = new Catalog.ProductsSelectWindow();
                // The dialog is given the current tab and chart before it opens modally; a false
                // result cancels the whole operation, otherwise its SelectedProducts become the
                // chart names searched below.
                selectTypeWindow.CurrentTabMode = __currentTabMode;
                selectTypeWindow.CurrentChart = __currentViewChart;
                bool? result = selectTypeWindow.ShowDialog();
                if (result == false)
                {
                    return false;
                }
                else
                {
                    textCollect_Current = selectTypeWindow.SelectedProducts;
                }
            }
            else
            {
                // ARCS, KENC and tabs other than Digital and Paper search only the chart now on
                // view.
                textCollect_Current = new List<string>() { __currentViewChart };
            }

            // Chart
            // Digital(AVCS / KENC / ARCS)
            // Paper(KOREA / Admiralty)
            // Open WaitIndicator
            using (new WaitCursor())
            {
                // __currentViewChart is overwritten for each product type below because
                // CheckTheSelectCatalogWithRoute reads it to pick the overlay and scale panel; the
                // saved value is put back after the loop.
                string currentChartSaver = __currentViewChart;

                // Temporary Route Save...
                this.__mapManager.BaseMap.TrackOverlay.TrackMode = TrackMode.None;
                // Drawing is stopped first, and the route is captured once as a Feature from its
                // well-known text, so every product type is searched against the same geometry.
                var BasketRoute_Current = new Feature(this.__routeManager.GetWellKnownText());

                // foreach Type
                foreach (var text in textCollect_Current)
                {
                    // With KOREA and JAPAN selected, the first pass searches KOREA_OVERLAY and the
                    // second JAPAN_OVERLAY.
                    this.__currentViewChart = text;

                    // Find Catalogs...
                    var itemInfos = new List<string>();
                    ObservableCollection<StorageItem> searchedItems = this.CheckTheSelectCatalogWithRoute(BasketRoute_Current.GetShape());

                    if (searchedItems != null)
                    {
                        // Check active mode...
                        foreach (var item in searchedItems)
                        {
                            // Each found item is flagged InBasket and stored in basket storage
                            // before its builder string is collected; AddBasketItem then receives
                            // the whole batch for this product type at once.
                            item.InBasket = true;
                            this.__storageManager.AddRange(StorageManager.STORAGE_TYPE.BASKET, item, true);
                            itemInfos.Add(item.ToItemBuilder().ToString());
                        }

                        this.AddBasketItem(itemInfos);
                        this.RefreshSelectedItemPopupWindow();
                    }
                    else
                    {
                        // The message appears once for each product type whose search gives null,
                        // so several selected types can raise several messages.
                        MessageBox.Show("The route does not touch any products.\r\nPlease select the correct product category and try again.", "No Products Found");
                    }
                }

                // Restored inside the wait cursor scope, after every product type has been
                // processed.
                this.__currentViewChart = currentChartSaver;

            } // close -> using _GIF

            return true;
        }

        // 경로에 포함된 카탈로그를 검색하는 함수
        private ObservableCollection<StorageItem> CheckTheSelectCatalogWithRoute(BaseShape routeInfo)
        {
            // Returns null when no chart is on view; RouteToBasketWithGraphicMode treats that null
            // as no products found.
            if (this.__currentViewChart == null)
            {
                return null;
            }

            // 검색한 정보를 담아 return할 collector
            List<Feature> selectedFeatures = new List<Feature>();

            LayerOverlay layer = null;

            // The overlay is found by the chart name plus "_OVERLAY", for example AVCS_OVERLAY,
            // the same naming ShowLayer_Aldalin2 uses.
            layer = (LayerOverlay)baseMap.Overlays[__currentViewChart + "_OVERLAY"];

            // 스테이션 검색을 위해 멀티태스킹 수행
            List<Task> taskList = new List<Task>();

            // 이동경로 포인트 리스트
            List<Feature> basketRoutes = this.__routeManager.BuildSearchFeature(routeInfo);

            // The left menu's scale panel for the current chart decides which scale keys are
            // searched; a chart with no panel falls back to one search under the OVERVIEW_OVER
            // key.
            StackPanel stackPanel = UIFindClass.FindCurrentScalePannel(this.__currentViewChart, StackPannel_LeftMenu);

            if (stackPanel != null)
            {
                foreach (var child in stackPanel.Children)
                {
                    // Only CheckBox children count; other controls in the panel are skipped by
                    // their type name.
                    if (child.GetType().Name.Equals("CheckBox"))
                    {
                        CheckBox currentCheck = (CheckBox) child;
                        
                        // if check-box is True.
                        if (currentCheck.IsChecked.Value)
                        {
                            // 카탈로그 스캔의 Key 값(OverView, 1000000 등등)
                            string key = currentCheck.Tag.ToString();
                            // Each ticked check box's Tag is written to the console and used as
                            // the scale key for one background search.
                            System.Console.WriteLine(currentCheck.Tag.ToString());
                            // task 정의
                            var task = Task.Factory.StartNew(() => this.__routeManager.FindBasketFeature(layer, key, selectedFeatures, basketRoutes));

                            // taskList에 추가
                            taskList.Add(task);
                        }
                    }
                }

                // 작업이 종료될 때까지 대기
                foreach (var task in taskList)
                {
                    // Every task receives the same selectedFeatures list, and that list is read
                    // only after all tasks have finished.
                    task.Wait();
                }
            }
            else
            {
                // Without a scale panel a single search runs on this thread under the
                // OVERVIEW_OVER key.
                this.__routeManager.FindBasketFeature(layer, "OVERVIEW_OVER", selectedFeatures, basketRoutes);
            }

            // The found features are turned into StorageItems; __mapManager is passed by ref.
            ObservableCollection<StorageItem> collector = StorageHandler.Builder(selectedFeatures, ref this.__mapManager);

            // Route Handler Section...
            if (this.CheckBox_HideSelectedProducts.IsChecked.Value && this.__settingInfo.addDirectlyBasket)
            {

                // When selected products are hidden and the settings add them straight to the
                // basket, the found features are excluded from the layer and only this chart's
                // overlay is redrawn.
                this.ExcludeFeature(selectedFeatures);
                baseMap.Refresh(layer);
            }

            return collector;
        }

        /// <summary>
        /// Shows search results in one shared popup: an existing popup just receives the new items,
        /// while the first call creates it over __storageManager, makes MainWindow its owner and
        /// opens it modeless.
        /// </summary>
        public void Show_SelectedPopupWindow(ObservableCollection<Catalogue.Repository.StorageItem> ItemInfo, bool isShow = true)
        {
            // 카탈로그 검색결과 팝업 생성
            if (this.__selectedItemPopup != null)
            {
                // 이미 있으면 데이터만 추가
                this.__selectedItemPopup.ViewSelectedItems(ItemInfo);
            }
            else
            {
                // 팝업이 없으면 새로 생성
                this.__selectedItemPopup = new SelectedItemsPopupWindow(ref this.__storageManager);
                this.__selectedItemPopup.Owner = this;
                this.__selectedItemPopup.ViewSelectedItems(ItemInfo);
                this.__selectedItemPopup.Show();
            }
        }

        // 경로 설정 (route position 값 이용)
        public bool SetRouteControll(string routePosition)
        {
            // Remove feature, clear list and clear layer.
            this.__routeManager.ClearRoute(false);

            // Load route and show to map.
            this.__routeManager.SetRoute(routePosition, false);

            // Render route in map.
            this.__routeManager.RoutePathChange(true);

            // 수정이 불가능하도록...
            this.__routeManager.CanReshape(false, true);

            // Clearing, loading, rendering and locking above run in that order, so the old route
            // is gone before the new one is set and drawn. Track mode None keeps map clicks from
            // starting a new line.
            this.__mapManager.BaseMap.TrackOverlay.TrackMode = TrackMode.None;
            // Button Change For Grapic mode...
            this.Short_Route_Load.Style = Application.Current.Resources["ButtonStyle_Load_On"] as Style;
            this.Short_Route_Save.Style = Application.Current.Resources["ButtonStyle_Save_On"] as Style;
            this.Short_Route_Clear.Style = Application.Current.Resources["ButtonStyle_Clear_On"] as Style;
            this.Short_Route_Create.Style = Application.Current.Resources["ButtonStyle_Create_On"] as Style;
            this.Short_Route_RouteToBasket.Style = Application.Current.Resources["ButtonStyle_RouteToBasket_On"] as Style;
            this.Short_Route_Edit.Style = Application.Current.Resources["ButtonStyle_Edit_Off"] as Style;

            // With the flag set, the next ChangeCreateRouteMode call takes its off branch and
            // clears this route.
            this.__bIsGriphicRouteMode = true;

            // An open route table window reloads its rows from the newly set route.
            RouteTableWindow tableWindow = CheckActiveWindow("RouteWindow") as RouteTableWindow;
            if (tableWindow != null)
            {
                tableWindow.LoadData();
            }

            // Always returns true; LoadRoute passes this back to its own caller.
            return true;
        }

        // 경로 설정 삭제
        public void ClearRoute()
        {
            // Reset for current route...
            this.__routeManager.ClearRoute(true);
            // ClearRoute(true) above resets the route; editing is then disabled in both the button
            // and the track overlay's edit flag.
            this.Short_Route_Edit.Style = Application.Current.Resources["ButtonStyle_Edit_Disable"] as Style;
            ((CustomTrackInteractiveOverlay)baseMap.TrackOverlay).__isEditMode = false;
        }

        #endregion

        #region ----- AVCSMenuCtrl Class Section -----

        /// <summary>
        /// Lets the user pick a route file and loads it through RouteFileManager.BinderRoute, keyed
        /// by the file's extension. Returns false when the dialog is cancelled and otherwise the
        /// result of SetRouteControll.
        /// </summary>
        public bool LoadRoute()
        {
            // Load Route...
            Microsoft.Win32.OpenFileDialog openFileDlg = new Microsoft.Win32.OpenFileDialog();
            openFileDlg.DefaultExt = ".txt";
            openFileDlg.Filter = "All Files|*.*|Route Files (*.route)|*.route|CSV Files (*.csv)|*.csv|RTZ Files (*.rtz)|*.rtz|RT3 Files (*.rt3)|*.rt3|Text Files|*.txt";
            bool? result = openFileDlg.ShowDialog();

            if(result == true)
            {
                string temp = openFileDlg.SafeFileName.ToString();
                // The extension is the text after the last dot: the name is reversed, split on
                // '.', and the first piece reversed back, so "leg.v2.rtz" gives "ztr" and then
                // "rtz"; a name with no dot yields the whole name.
                string temp_ext = new string(temp.ToArray().Reverse().ToArray());

                string extension = new string(temp_ext.Split(Convert.ToChar("."))[0].ToArray().Reverse().ToArray());

                // BinderRoute gets the extension and full path; a result of 12 characters or fewer
                // is treated as no route.
                string routePath = RouteFileManager.BinderRoute(extension, openFileDlg.FileName);

                if (routePath.Length > 12)
                {
                    return SetRouteControll(routePath);
                }
                else
                {
                    MessageBox.Show("Route information not saved in the specified format. Please select another file.");
                    // On a rejected file the dialog opens again by recursion, and that retry's
                    // value, including false on cancel, is returned.
                    return LoadRoute();
                }
            }

            return false;
        }

        /// <summary>
        /// Saves the current route after a confirmation, in the format chosen by the dialog filter
        /// and extension. It does nothing while the track overlay is still drawing, and warns when
        /// no route feature exists.
        /// </summary>
        public void SaveRoute()
        {
            if (this.__mapManager.BaseMap.TrackOverlay.TrackMode != TrackMode.None)
            {
                return;
            }

            if (this.__routeManager.RouteOriginalFeature == null)
            {
                MessageBox.Show("More than two coordinates must be entered.", "- Catalog -", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            if (MessageBox.Show("Are you sure to save route?", "- Catalog -", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            {
                return;
            }

            // An empty well-known text skips the dialog, but graphic mode and the edit button are
            // still reset at the end.
            if (this.__routeManager.GetWellKnownText().Length != 0)
            {
                // 경로 저장
                Microsoft.Win32.SaveFileDialog SaveFileDlg = new Microsoft.Win32.SaveFileDialog();
                SaveFileDlg.DefaultExt = ".txt";
                SaveFileDlg.Filter = "Text Files (*.txt)|*.txt|RTZ (Furuno) Files (*.rtz)|*.rtz|RTZ (Ver1.2) Files (*.rtz)|*.rtz|RTZ (Ver1.0) Files (*.rtz)|*.rtz|CSV (Comma delimited) Files (*.csv)|*.csv|Route Files (*.route)|*.route";
                bool? result = SaveFileDlg.ShowDialog();

                if(result == true)
                {
                    string temp = SaveFileDlg.FileName.ToString();
                    string temp_ext = new string(temp.ToArray().Reverse().ToArray());

                    // Derived from the full path the same way as in LoadRoute, so a path ending in
                    // route.csv gives csv.
                    string extension = new string(temp_ext.Split(Convert.ToChar("."))[0].ToArray().Reverse().ToArray());

                    // The converted route feeds the vertex-based and catalogue writers; the txt
                    // and csv branches instead use the route table rows.
                    Feature transform = this.__mapManager.__proj4Projection.ConvertToInternalProjection(this.__routeManager.RouteOriginalFeature);
                    bool reSave = false;

                    // FilterIndex is 1-based; index 2 is the Furuno RTZ filter and is tested
                    // before the extension, so it wins even though its files also end in rtz.
                    if (SaveFileDlg.FilterIndex == 2)
                    {
                        reSave = RouteFileManager.SaveRouteForFURUNORTZ(SaveFileDlg.FileName, (transform.GetShape() as LineShape).Vertices);
                    }
                    else if (extension.Equals("txt"))
                    {
                        // Text Save Start
                        List<TableRoutePosition> saveEntry = this.__routeManager.LoadForRouteTable();
                        reSave = RouteFileManager.SaveRouteForFURUNO(SaveFileDlg.FileName, saveEntry);
                        // Text Save Finish
                    }
                    else if (extension.Equals("csv"))
                    {
                        List<TableRoutePosition> saveEntry = this.__routeManager.LoadForRouteTable();
                        reSave = RouteFileManager.SaveRouteForCSV(SaveFileDlg.FileName, saveEntry);
                    }
                    else if (extension.Equals("rtz")) 
                    {
                        // Within rtz, index 3 writes version 1.2; index 4, or an rtz name typed
                        // under another filter, writes version 1.0.
                        if (SaveFileDlg.FilterIndex == 3)
                        {
                            reSave = RouteFileManager.SaveRouteForRTZ12(SaveFileDlg.FileName, (transform.GetShape() as LineShape).Vertices);
                        }
                        else
                        { 
                            reSave = RouteFileManager.SaveRouteForRTZ10(SaveFileDlg.FileName, (transform.GetShape() as LineShape).Vertices);
                        }
                    }
                    else 
                    {
                        // Any other extension, such as route, is written as the converted route's
                        // well-known text.
                        reSave = RouteFileManager.SaveRouteForCatalog(SaveFileDlg.FileName, transform.GetWellKnownText().ToString());
                    }

                    // reSave holds the writer's result and only selects which message appears.
                    if (reSave)
                    {
                        MessageBox.Show("Saved successfully.", "Save File");
                    }
                    else
                    {
                        MessageBox.Show("Failed to save.", "Save File");
                    }

                }
            }

            // These run whenever the user confirmed, even if the save dialog was cancelled,
            // leaving graphic mode on and drawing off.
            this.__bIsGriphicRouteMode = true;
            this.__mapManager.BaseMap.TrackOverlay.TrackMode = TrackMode.None;
            this.Short_Route_Edit.Style = Application.Current.Resources["ButtonStyle_Edit_Off"] as Style;
        }

        /// <summary>
        /// Shows msg in a modeless NotFoundWindow owned by MainWindow.
        /// </summary>
        public void OpenNotFoundWindow(string msg)
        {
            Catalog.NotFoundWindow nfWindow = new NotFoundWindow();
            nfWindow.Owner = this;
            nfWindow.NotFoundString = msg.ToString();
            nfWindow.Show();
        }

        /// <summary>
        /// Loads a basket file: reads its sections, matches them to catalogue items, stores the
        /// matches in the basket, syncs InBasket flags on __CatalogInfo, shows the basket, restores
        /// any saved route and finally lists products that could not be found. A null load result
        /// stops with an error message before anything changes.
        /// </summary>
        public void OpenBasketFile()
        {
            Microsoft.Win32.OpenFileDialog openFileDlg = new Microsoft.Win32.OpenFileDialog();
            openFileDlg.DefaultExt = ".txt";
            openFileDlg.Filter = "Load Basket File (*.txt)|*.txt";
            bool? result = openFileDlg.ShowDialog();

            if (result == true)
            {
                using (FileManager fm = new FileManager())
                {
                    string nodata_list = "";
                    // Sections come back keyed by name; the #Route entry is read for the route and
                    // the remaining entries go to MatchLoadData.
                    Dictionary<string, List<string>> loaded = fm.Load(FileManager.FileType.Basket, openFileDlg.FileName);

                    if (loaded == null)
                    {
                        MessageBox.Show("Could not read file!\r\nFile is not a Basket file!", "Read Error");
                        return;
                    }

                    // 바스켓 파일에서 경로 정보 가져옴...
                    string routePath = loaded.Where(w => w.Key.Equals("#Route")).FirstOrDefault().Value.FirstOrDefault();

                    // #Route를 배열리스트에서 제거해야 값이 오염되지 않음...
                    loaded.Remove("#Route");

                    // MatchLoadData receives only product sections and fills nodata_list through
                    // ref with the entries it could not match.
                    List<StorageItem> matchedItems = fm.MatchLoadData(StorageManager.STORAGE_TYPE.BASKET, loaded, ref __mapManager, ref nodata_list);

                    // Receive matchedItems Keyword
                    List<StorageItem> receivedItems = fm.StoreLoadData(StorageManager.STORAGE_TYPE.BASKET, matchedItems, ref __storageManager);
                    this.RefreshSelectedItemPopupWindow(); // 이것을 해 주면 바스켓 fm.loadData 이후에 무조건 하나 날라가는 문제 해결

                    // Inventory에서 지워줌
                    foreach (StorageItem item in __CatalogInfo)
                    {
                        // An inventory item counts as in the basket only when a matched item has
                        // the same ProductType, ProductNo and ScaleForSort; every other item is
                        // set false, so flags from an earlier basket are dropped.
                        if (matchedItems.Where(w => w.ProductType.Equals(item.ProductType) && w.ProductNo.Equals(item.ProductNo) && w.ScaleForSort.Equals(item.ScaleForSort)).FirstOrDefault() != null)
                        {
                            item.InBasket = true;
                        }
                        else
                        {
                            item.InBasket = false;
                        }
                    }

                    // 바스켓 로드
                    AddBasketItemWithList_ALDALIN(receivedItems);

                    // routePath 가 있으면 SetRoutecontrol 실행시킴...
                    routePath = RouteFileManager.BuilderRouteForCatalog(routePath);
                    // The stored text is converted by BuilderRouteForCatalog, and only a non-null
                    // result longer than 12 characters replaces the current route through
                    // SetRouteControll.
                    if (routePath != null && routePath.Length > 12)
                    {
                        this.SetRouteControll(routePath);
                    }

                    // 바스켓 파일 내 누락된 품목 확인
                    if (nodata_list != "")
                    {
                        this.OpenNotFoundWindow(nodata_list.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Writes the basket contents of __storageManager to the chosen file together with the
        /// route, stored as the well-known text of the route converted by
        /// ConvertToInternalProjection. Cancelling the dialog writes nothing.
        /// </summary>
        public void SaveBasketFile()
        {
            Microsoft.Win32.SaveFileDialog SaveFileDlg = new Microsoft.Win32.SaveFileDialog();
            SaveFileDlg.DefaultExt = ".txt";
            SaveFileDlg.Filter = "Save Basket File (*.txt)|*.txt";
            bool? result = SaveFileDlg.ShowDialog();


            if (result == true)
            {
                string routePath = string.Empty;
                
                // With no route feature, routePath stays an empty string and the basket is saved
                // without a route.
                if (this.__routeManager.RouteOriginalFeature != null)
                {
                    Feature transform = this.__mapManager.__proj4Projection.ConvertToInternalProjection(this.__routeManager.RouteOriginalFeature);
            
                    routePath = transform.GetShape().GetWellKnownText();
                }

                using (FileManager fm = new FileManager())
                {
                    fm.Save(SaveFileDlg.FileName, StorageManager.STORAGE_TYPE.BASKET, ref __storageManager, FileManager.FileType.Basket, routePath);
                }
            }
        }

        #endregion
    }
}
