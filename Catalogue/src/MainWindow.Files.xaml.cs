/*
 * Handles the main window's file and dialog work: loading inventory, permit and AOS route files,
 * saving inventory and basket data, launching an external program, plus helpers for catalogue
 * search, map centring and tab-dependent check box and combo box states. Each loader follows the
 * same path: a file dialog, a FileManager read, MatchLoadData against the map data in
 * __mapManager, StoreLoadData into __storageManager, then the UI list update. Unmatched entries
 * are gathered in a string passed by ref, and when it is non-empty a not-found window opens.
 * Storage, map and catalogue state are shared fields of the window, so every loader changes the
 * same collections the tabs and popups display.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telerik.Windows.Controls;
using ThinkGeo.MapSuite.Core;
using Catalogue.Manager;
using Catalogue.Repository;
using Microsoft.Win32;
using System.Windows.Media.Animation;
using Catalogue.Handler;

namespace Catalogue
{
    /// <summary>
    /// MainWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary> Inventory 정보 Open </summary>
        public void OpenInventoryFile()
        {
            // Cancelling the dialog does nothing, since ShowDialog returns a nullable bool and
            // only true continues.
            OpenFileDialog loadFileDialog = new OpenFileDialog();
            loadFileDialog.DefaultExt = ".txt";
            loadFileDialog.Filter = "Load Inventory File (*.txt)|*.txt";
            if (loadFileDialog.ShowDialog() == true)
            {
                using (Manager.FileManager readData = new Manager.FileManager())
                {
                    // Starts empty and is filled through the ref argument of MatchLoadData; if it
                    // is still empty afterwards, no not-found window is shown.
                    String missingItems = "";
                    // A null result means the file was not read as an inventory file, which leads
                    // to the error message in the else branch.
                    Dictionary<String, List<String>> allReadLine = readData.Load(Manager.FileManager.FileType.Inventory, loadFileDialog.FileName);
                    if (allReadLine != null)
                    {
                        // The two steps must run in this order: MatchLoadData returns the entries
                        // found in the map data, and StoreLoadData then puts those into
                        // __storageManager and returns the items it stored, which may be fewer.
                        List<StorageItem> tempItems = readData.MatchLoadData(StorageManager.STORAGE_TYPE.INVENTORY, allReadLine, ref __mapManager, ref missingItems);      //Load된 정보와 data.xml 비교잡값 진행
                        List<StorageItem> matchedItems = readData.StoreLoadData(StorageManager.STORAGE_TYPE.INVENTORY, tempItems, ref __storageManager);                    //Load된 정보 중 유효한 정보를 Storagemanager에 저장             
                        
                        /* 카탈로그 Inventory 반영 */
                        foreach (StorageItem cItem in __CatalogInfo)
                        {
                            // The flags are rebuilt for every catalogue item from tempItems, so
                            // items absent from the new file lose their flag. All three fields
                            // must be equal: a loaded item with the same type and number but scale
                            // 25000 does not mark a catalogue item of scale 50000.
                            if (tempItems.Where(w => w.ProductType.Equals(cItem.ProductType) && (w.ProductNo.Equals(cItem.ProductNo) && w.Scale.Equals(cItem.Scale))).FirstOrDefault() != null)
                            {
                                cItem.InInventory = true;
                            }
                            else
                            {
                                cItem.InInventory = false;
                            }   
                        }

                        // Only the items StoreLoadData returned reach the inventory list, not
                        // every matched entry.
                        AddInventoryItemWithList_ALDALIN(matchedItems);

                        // Runs after storage has changed so the open popup shows the new inventory
                        // state.
                        RefreshSelectedItemPopupWindow();                                                                                                               // SelectedItemPopup창 리프래쉬    
                        if (missingItems != "")
                        {
                            OpenNotFoundWindow(missingItems.ToString());                                                                                // NotFound창을 오픈   
                        }                        
                    }
                    else
                    {
                        MessageBox.Show("Could not read file!\r\nFile is not a Inventory file!", "Read Error");                                          // 읽어 드릴 수 없는 파일일때    
                    }
                }
            }
        }

        /// <summary> Inventory 정보 Save </summary>
        public void SaveInventoryFile()
        {
            // Writes the inventory part of __storageManager to the chosen path; the last argument
            // is empty here, while SaveAOSFile passes route text in that place.
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.DefaultExt = ".txt";
            saveFileDialog.Filter = "Save Inventory File (*.txt)|*.txt";
            if (saveFileDialog.ShowDialog() == true)
            {
                using (Manager.FileManager writeData = new FileManager())
                {
                    writeData.Save(saveFileDialog.FileName, Manager.StorageManager.STORAGE_TYPE.INVENTORY, ref __storageManager, FileManager.FileType.Basket, "");
                }
            }
        }

        /// <summary> Notice Chart 가져오기 </summary>
        public void ImportChartList()
        {
            // If a window with this name is already open, CheckActiveWindow restores and activates
            // it instead, so the popup is built only when none is found.
            if (CheckActiveWindow("ImportChartWindow") == null)
            {
                // The popup is given the same storage manager by ref, so its imports work on the
                // window's own storage.
                ImportChartPopupWindow importChartListPopupWindow = new ImportChartPopupWindow(ref this.__storageManager);        // 창 객체 선언
                // An owned window stays above its owner and minimises with it.
                importChartListPopupWindow.Owner = this;                                                                          // 팝업창의 주인을 지정
                importChartListPopupWindow.Show();                                                                                // 팝업창 띄우기
            }
        }

        /// <summary> Encryption Permit Load</summary>
        public void ImportEncPermit()
        {
            // Same flow as OpenInventoryFile, but the file is read as permits, and the catalogue
            // InInventory flags are not recomputed here.
            OpenFileDialog loadFileDialog = new OpenFileDialog();
            loadFileDialog.DefaultExt = ".txt";
            loadFileDialog.Filter = "Load Permit File (*.txt)|*.txt";
            if (loadFileDialog.ShowDialog() == true)
            {
                using (Manager.FileManager readData = new Manager.FileManager())
                {
                    String missingItems = "";
                    // Null means the file was not read as a permit file; the else branch reports
                    // it.
                    Dictionary<String, String> allReadPermit = readData.LoadPermit(Manager.FileManager.FileType.Permit, loadFileDialog.FileName);
                    if (allReadPermit != null)
                    {
                        // Permit entries are matched against the map data and stored as inventory,
                        // not as basket items.
                        List<StorageItem> tempItems = readData.MatchLoadPermitData(Manager.StorageManager.STORAGE_TYPE.INVENTORY, allReadPermit, ref __mapManager, ref missingItems);      //Load된 정보와 data.xml 비교잡값 진행
                        List<StorageItem> matchedItems = readData.StoreLoadData(Manager.StorageManager.STORAGE_TYPE.INVENTORY, tempItems, ref __storageManager);                    //Load된 정보 중 유효한 정보를 Storagemanager에 저장             

                        AddInventoryItemWithList_ALDALIN(matchedItems);

                        RefreshSelectedItemPopupWindow();                                                                                                               // SelectedItemPopup창 리프래쉬    
                        if (missingItems != "")
                        {
                            OpenNotFoundWindow(missingItems.ToString());                                                                                // NotFound창을 오픈   
                        }
                    }
                    else
                    {
                        MessageBox.Show("Could not read file!\r\nFile is not a Permit file!", "Read Error");                                          // 읽어 드릴 수 없는 파일일때
                    }
                }
            }

        }

        /// <summary> AOS Route 정보 Open </summary>  
        public void OpenAOSFile()
        {
            OpenFileDialog loadFileDialog = new OpenFileDialog();
            loadFileDialog.DefaultExt = ".aos";
            loadFileDialog.Filter = "Load AOS File (*.aos)|*.aos";
            if (loadFileDialog.ShowDialog() == true)
            {
                using (Manager.FileManager readData = new Manager.FileManager())
                {
                    String missingItems = string.Empty;                    
                    // Filled by GetAOSList_ALDALIN; starts empty so the reader can add to it.
                    List<StorageItem> allReadLine = new List<StorageItem>();
                    // A non-null return is a message: it is shown and the method returns before
                    // anything is stored. The ref string receives text that is later used to build
                    // the route.
                    string xmlContents = Handler.XmlSupportForAOS.GetAOSList_ALDALIN(loadFileDialog.FileName, allReadLine, ref missingItems); //AOS 정보읽기
                    if (xmlContents != null)
                    {
                        MessageBox.Show(xmlContents);
                        return;
                    }

                    // Kept apart from missingItems: this one collects the entries not found in the
                    // map data, while missingItems holds the route text from the AOS reader.
                    String newmissingItems = "";
                    if (new Dictionary<String, List<String>>() != null)
                    {
                         // AOS entries go to basket storage, unlike the two inventory loaders.
                         List<StorageItem> tempItems = readData.MatchLoadData(Manager.StorageManager.STORAGE_TYPE.BASKET, allReadLine, ref __mapManager, ref newmissingItems);//Load된 정보와 data.xml 비교잡값 진행
                        List<StorageItem> matchedItems = readData.StoreLoadData(Manager.StorageManager.STORAGE_TYPE.BASKET, tempItems, ref __storageManager);                    //Load된 정보 중 유효한 정보를 Storagemanager에 저장

                        AddBasketItemWithList_ALDALIN(matchedItems); 

                        // The route text is rebuilt first, and SetRouteControll runs only when the
                        // result is longer than 12 characters; shorter results leave the route
                        // controls unchanged.
                        missingItems = RouteFileManager.BuilderRouteForCatalog(missingItems);
                        if (missingItems.Length > 12)
                        {
                            SetRouteControll(missingItems);                                                                 // 새로이 로드데이터에 따라 라우트 컨트롤
                        }
                        
                        // The not-found window lists only map-matching misses, not the route text.
                        if (newmissingItems != "")
                        {
                            OpenNotFoundWindow(newmissingItems.ToString());                                                                            // NotFound팝업 표시                
                        }
                    }
                    else
                    {
                        MessageBox.Show("Could not read file!\r\nFile is not a Inventory file!", "Read Error");                                          //Save할 수있는 파일이 아닐 경우
                    }
                }
            }
        }

        /// <summary> Basket 정보 Save </summary>
        public void SaveAOSFile()
        {
            // No dialog is shown: the basket is always written to Global.PATH_ADCBASKET, and that
            // file is then handed to the external program.
            using (Manager.FileManager writeData = new FileManager())
            {
                String clostAddress = string.Empty;
                // Route geometry is included only when a route exists, otherwise an empty string
                // is written. The feature is converted to the internal projection and must be a
                // LineShape, since the as cast otherwise gives null before GetWellKnownText.
                if (__routeManager.RouteOriginalFeature != null)
                {
                    clostAddress = (__mapManager.__proj4Projection.ConvertToInternalProjection(__routeManager.RouteOriginalFeature).GetShape() as LineShape).GetWellKnownText();
                }
                writeData.Save(Repository.Global.PATH_ADCBASKET, Manager.StorageManager.STORAGE_TYPE.BASKET, ref __storageManager, FileManager.FileType.Basket, clostAddress);


            }
            // Runs after the using block, so the FileManager is disposed before the external
            // program starts.
            RunProcess("AOS Vessel.exe", Repository.Global.PATH_ADCBASKET);
        }

        /// <summary>
        /// Starts the named executable from Global.PATH_CURRENT with that folder as its working
        /// directory. Any exception from setting up or starting the process is caught and shown in
        /// a message box titled "Read Error" instead of being raised.
        /// </summary>
        private void RunProcess(String processName, String argumentsPath)
        {
            try
            {
                Process aosProcess = new Process();
                aosProcess.StartInfo.WorkingDirectory = Global.PATH_CURRENT;
                aosProcess.StartInfo.FileName = Global.PATH_CURRENT + "\\" + processName;
                aosProcess.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                // Arguments are set only for a non-empty path; otherwise the program starts
                // without any.
                if (!String.IsNullOrEmpty(argumentsPath))
                {
                    aosProcess.StartInfo.Arguments = "\"" + argumentsPath;
                }
                aosProcess.Start();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message.ToString(), "Read Error");
            }
        }

        /// <summary> 해당 창이 Active인지 확인 </summary>
        /// <param name="windowName"> </param>
        /// <returns>찾으면 해당 Active한 해당 윈도우, 못찾으면 NULL값</returns>
        private Window CheckActiveWindow(String windowName)
        {
            // Searches every window of the application by its Name and takes the first match. A
            // minimised or maximised match is set back to Normal and activated; null is returned
            // when nothing matches.
            Window activatedWindow = Application.Current.Windows.OfType<Window>().Where(x => x.Name.Equals(windowName)).FirstOrDefault();  // Find Windows ImportChartWindow                
            if (activatedWindow != null)                                                                                                      // Found  Windows ImportChartWindow    
            {
                activatedWindow.WindowState = System.Windows.WindowState.Normal;                                                              // Activate the window
                activatedWindow.Activate();
                return activatedWindow;
            }
            return null;
        }

        /// <summary> 분류별 SelectedItem에서 선택시 해당 Feature로 이동 </summary>
        /// <param name="productType"></param>
        /// <param name="name"></param>
        /// <param name="scale"></param>
        public void MoveMapCellCenterAt(String productType, String name, String scale)
        {
            // This new object is replaced at once by the FindCell result, which may be null.
            Catalog.Map.Model.MapCell mapCell = new Catalog.Map.Model.MapCell(); // MapObject 객체 가져옴
            // The scale text is normalised before the lookup: "1:50 000" loses the space to give
            // "1:50000", then the "1:" prefix to give "50000".
            mapCell = __mapManager.GetMapObject(productType).FindCell(name, scale.Replace(" ", "").Replace("1:", ""));
            if (mapCell != null)                                                 // Map Object 존재
            {
                // The centre is the plain average of each polygon's vertex longitudes and
                // latitudes. Each pass overwrites X and Y, so with several polygons the last one
                // decides, and with none the point keeps its default values.
                Catalog.Map.Model.PolygonCollection polygons = mapCell.Data.Polygons;                                                           // PolygonCollection Fetch all polygons.
                PointShape pointShape = new PointShape();
                foreach (Catalog.Map.Model.Polygon polygon in polygons)
                {
                    pointShape.X = (double)polygon.Positions.Average(s => s.Longitude);
                    pointShape.Y = (double)polygon.Positions.Average(s => s.Latitude);
                }
                // Zooms to five times the cell's scale, for example "50000" gives 250000; an empty
                // or "0" scale keeps the current zoom, and non-numeric text makes int.Parse throw.
                if (mapCell.Scale != "" && mapCell.Scale != "0")
                    baseMap.CurrentScale = (int.Parse(mapCell.Scale)) * (5);
                // The point is built in the internal projection and converted to the external one
                // before centring.
                baseMap.CenterAt(((Projection)(__mapManager.__proj4Projection)).ConvertToExternalProjection(pointShape) as PointShape);
            }
        }

        /// <summary> 카탈로그 아이템 트리에 필터 설정 </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private bool CatalogFilter(object item)
        {
            // Acts as a view filter predicate: an empty keyword shows every item. Matching is a
            // case-insensitive substring test through ToLower, so keyword "ab" matches ProductNo
            // "XAB1".
            if (String.IsNullOrEmpty(this.TextBox_CatalogSearchKeyWord.Text))
                return true;
            // The combo text chooses the field; any text other than the three names tested,
            // including a title choice, falls through to the Title check.
            if (this.ComboBox_SearchType.Text.Equals("All"))
            {
                return (item as StorageItem).ProductType.ToLower().Contains(this.TextBox_CatalogSearchKeyWord.Text.ToLower())                           // ProductType에 있거나     
                    || (item as StorageItem).ProductNo.ToLower().Contains(this.TextBox_CatalogSearchKeyWord.Text.ToLower())
                    || (item as StorageItem).Title.ToLower().Contains(this.TextBox_CatalogSearchKeyWord.Text.ToLower());                       // title에 있어도 보여주기
            }
            else if (this.ComboBox_SearchType.Text.Equals("Product Type"))
            {
                return (item as StorageItem).ProductType.ToLower().Contains(this.TextBox_CatalogSearchKeyWord.Text.ToLower());
            }
            else if (this.ComboBox_SearchType.Text.Equals("Product Number"))
            {
                return (item as StorageItem).ProductNo.ToLower().Contains(this.TextBox_CatalogSearchKeyWord.Text.ToLower());
            }
            else
            {
                return (item as StorageItem).Title.ToLower().Contains(this.TextBox_CatalogSearchKeyWord.Text.ToLower());
            }
        }

        /// <summary> SelectedItem팝업창을 리프레쉬 </summary>
        public void RefreshSelectedItemPopupWindow() //Refresh
        {
            // Does nothing when no popup is open; otherwise the popup's items are looked up again
            // in storage and shown again.
            if (__selectedItemPopup != null)
            {
                Show_SelectedPopupWindow(__storageManager.Find(__selectedItemPopup.CatalogItemCollection), true);
            }
        }

        /// <summary> ItemControl에 따라 CheckBox교체 </summary>
        private void CheckBoxChangeStatus(TabMode tabMode)
        {
            // Hidden for every tab mode; modes not handled below, such as Catalog, change nothing
            // else.
            StackPanel_Japan.Visibility = System.Windows.Visibility.Hidden;
            // In these two tabs both product kind boxes are enabled and checked, and only the box
            // and overlay of the current tab are enabled and shown.
            if (tabMode.Equals(TabMode.Inventory) || tabMode.Equals(TabMode.Basket))                // Inventory, Basket 탭에서 Checkbox 교체
            {
                CheckBox_CurrentCatalogOnly.IsEnabled = true;
                CheckBox_ActiveFolioTypeOnly.IsEnabled = true;
                CheckBox_HideSelectedProducts.IsEnabled = true;
                CheckBox_ViewDigitalProducts.IsEnabled = true;
                CheckBox_ViewPaperProducts.IsEnabled = true;
                CheckBox_ViewDigitalProducts.IsChecked = true;
                CheckBox_ViewPaperProducts.IsChecked = true;
                if (tabMode.Equals(TabMode.Inventory))
                {
                    CheckBox_Inventory.IsEnabled = true;
                    CheckBox_Inventory.IsChecked = true;
                    CheckBox_Basket.IsEnabled = false;
                    CheckBox_Basket.IsChecked = false;
                    this.baseMap.Overlays["BASKET_OVERLAY"].IsVisible = false;
                    this.baseMap.Overlays["INVENTORY_OVERLAY"].IsVisible = true;
                }
                else
                {
                    CheckBox_Basket.IsEnabled = true;
                    CheckBox_Basket.IsChecked = true;
                    CheckBox_Inventory.IsEnabled = false;
                    CheckBox_Inventory.IsChecked = false;
                    this.baseMap.Overlays["BASKET_OVERLAY"].IsVisible = true;
                    this.baseMap.Overlays["INVENTORY_OVERLAY"].IsVisible = false;
                }
            }
            else if (tabMode.Equals(TabMode.Digital))                                               // Digital Charts 탭에서 Checkbox 교체
            {
                // Saved check states are restored unless __currentTabMode is Paper; in that case
                // the states already on screen carry over between the two chart tabs.
                CheckBox_Inventory.IsEnabled = true;
                CheckBox_Basket.IsEnabled = true;
                if (!__currentTabMode.Equals(TabMode.Paper)){
                    CheckBox_Inventory.IsChecked =__isInventoryChecked;
                    CheckBox_Basket.IsChecked = __isBasketChecked;
                }
                CheckBox_CurrentCatalogOnly.IsEnabled = true;
                CheckBox_ActiveFolioTypeOnly.IsEnabled = true;
                CheckBox_HideSelectedProducts.IsEnabled = true;
                CheckBox_ViewDigitalProducts.IsEnabled = true;
                CheckBox_ViewPaperProducts.IsEnabled = false;
                CheckBox_ViewDigitalProducts.IsChecked = true;
                CheckBox_ViewPaperProducts.IsChecked = false;
                // Overlays follow the check boxes, and the bool cast needs IsChecked to be true or
                // false, not null.
                this.baseMap.Overlays["BASKET_OVERLAY"].IsVisible = (bool)CheckBox_Basket.IsChecked;
                this.baseMap.Overlays["INVENTORY_OVERLAY"].IsVisible = (bool)CheckBox_Inventory.IsChecked;
            }
            else if (tabMode.Equals(TabMode.Paper))                                                 // Paper Charts 탭에서 Checkbox교체
            {
                CheckBox_Inventory.IsEnabled = true;
                CheckBox_Basket.IsEnabled = true;
                // Mirror of the Digital case: coming from Digital keeps the current states.
                if (!__currentTabMode.Equals(TabMode.Digital))
                {
                    CheckBox_Inventory.IsChecked = __isInventoryChecked;
                    CheckBox_Basket.IsChecked = __isBasketChecked;
                }
                CheckBox_CurrentCatalogOnly.IsEnabled = true;
                CheckBox_ActiveFolioTypeOnly.IsEnabled = true;
                CheckBox_HideSelectedProducts.IsEnabled = true;
                CheckBox_ViewDigitalProducts.IsEnabled = false;
                CheckBox_ViewPaperProducts.IsEnabled = true;
                CheckBox_ViewDigitalProducts.IsChecked = false;
                CheckBox_ViewPaperProducts.IsChecked = true;
                this.baseMap.Overlays["BASKET_OVERLAY"].IsVisible = (bool)CheckBox_Basket.IsChecked;
                this.baseMap.Overlays["INVENTORY_OVERLAY"].IsVisible = (bool)CheckBox_Inventory.IsChecked;
            }
            else if (tabMode.Equals(TabMode.PaperProductManagement))                                     // Product Planning 탭에서 Checkbox 교체
            {
                // Both boxes are checked, yet both overlays are hidden in this tab whatever the
                // boxes show.
                CheckBox_Inventory.IsEnabled = true;
                CheckBox_Inventory.IsChecked = true;
                CheckBox_Basket.IsEnabled = true;
                CheckBox_Basket.IsChecked = true;
                CheckBox_CurrentCatalogOnly.IsEnabled = false;
                CheckBox_ActiveFolioTypeOnly.IsEnabled = false;
                CheckBox_HideSelectedProducts.IsEnabled = false;
                CheckBox_ViewDigitalProducts.IsEnabled = false;
                CheckBox_ViewPaperProducts.IsEnabled = true;
                this.baseMap.Overlays["INVENTORY_OVERLAY"].IsVisible = false;
                this.baseMap.Overlays["BASKET_OVERLAY"].IsVisible = false;
            }
        }

        /// <summary> ItemControl에 따라 Combobox교체 </summary>
        private void ComboBoxChangeStatus(TabMode tabMode)
        {
            // At most one of the three chart combo boxes is visible, and in these pages none are.
            if (tabMode.Equals(TabMode.Inventory) || tabMode.Equals(TabMode.Basket) || tabMode.Equals(TabMode.Catalog))             // Inventory, Basket, Catalog Page에서 ComboBox교체
            {
                this.Combo_SelectedDigitalCharts.Visibility = System.Windows.Visibility.Hidden;
                this.Combo_SelectedPaperCharts.Visibility = System.Windows.Visibility.Hidden;
                this.Combo_PaperCharts.Visibility = System.Windows.Visibility.Hidden;
            }
            else if (tabMode.Equals(TabMode.Digital))                                                                  // Digital Charts Page에서 ComboBox교체
            {
                int combo_digitalChartsIdex = Combo_SelectedDigitalCharts.SelectedIndex;
                // With no selection the first entry is chosen. Otherwise the index is set to -1
                // and back, because assigning the same index again raises no SelectionChanged; the
                // round trip makes selection handlers run again for the same entry.
                if (combo_digitalChartsIdex == -1)
                {
                    Combo_SelectedDigitalCharts.SelectedIndex = 0;
                }
                else
                {
                    Combo_SelectedDigitalCharts.SelectedIndex = -1;
                    Combo_SelectedDigitalCharts.SelectedIndex = combo_digitalChartsIdex;
                }
                this.Combo_SelectedDigitalCharts.Visibility = System.Windows.Visibility.Visible;
                this.Combo_SelectedPaperCharts.Visibility = System.Windows.Visibility.Hidden;
                this.Combo_PaperCharts.Visibility = System.Windows.Visibility.Hidden;
            }
            else if (tabMode.Equals(TabMode.Paper))                  // Paperr Charts Page에서 ComboBox교체
            {
                // Same selection refresh as the Digital case, applied to the paper combo box.
                int combo_paperChartsIdex = Combo_SelectedPaperCharts.SelectedIndex;
                if (combo_paperChartsIdex == -1)
                {
                    Combo_SelectedPaperCharts.SelectedIndex = 0;
                }
                else
                {
                    Combo_SelectedPaperCharts.SelectedIndex = -1;
                    Combo_SelectedPaperCharts.SelectedIndex = combo_paperChartsIdex;
                }
                this.Combo_SelectedDigitalCharts.Visibility = System.Windows.Visibility.Hidden;
                this.Combo_SelectedPaperCharts.Visibility = System.Windows.Visibility.Visible;
                this.Combo_PaperCharts.Visibility = System.Windows.Visibility.Hidden;
            }
            else if (tabMode.Equals(TabMode.PaperProductManagement))                  // Product Planning Page에서 ComboBox교체
            {
                // Same refresh again, on the combo box used by the product planning page.
                int combo_paperChartsIdex = Combo_PaperCharts.SelectedIndex;
                if (combo_paperChartsIdex == -1)
                {
                    Combo_PaperCharts.SelectedIndex = 0;
                }
                else
                {
                    Combo_PaperCharts.SelectedIndex = -1;
                    Combo_PaperCharts.SelectedIndex = combo_paperChartsIdex;
                }
                this.Combo_SelectedDigitalCharts.Visibility = System.Windows.Visibility.Hidden;
                this.Combo_SelectedPaperCharts.Visibility = System.Windows.Visibility.Hidden;
                this.Combo_PaperCharts.Visibility = System.Windows.Visibility.Visible;
            }
        }

    }
}
