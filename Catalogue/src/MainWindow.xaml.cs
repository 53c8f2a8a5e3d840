/*
 * Code-behind for the catalogue main window. It loads settings, storage lists and map layers in a
 * staged sequence while a loading window reports progress, and it binds the tab captions to the
 * storage counts. It also exchanges WM_COPYDATA messages with a separate PaperProductManagement
 * process. When a "PAPER_PRODUCT" or "BASKET" message arrives, the matching storage list is
 * rebuilt from its file and the membership flag on every catalogue item is recomputed. The
 * managers created during loading are shared fields used by the message handler and the map
 * handlers, so messages that arrive before loading finishes find them unset.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ThinkGeo.MapSuite.Core;
using ThinkGeo.MapSuite.WpfDesktopEdition;
using Catalogue.Repository;
using System.Collections.ObjectModel;
using Catalogue.Manager;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.ComponentModel;
using System.Windows.Interop;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Reflection;
using Telerik.Windows.Controls.GridView;
using Catalogue.CustomControll;
using System.Windows.Threading;

namespace Catalogue
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Progress window whose LoadingMessage is updated step by step inside Thread_LoadData.
        /// </summary>
        StartLoadingWindow __startLoadingWindow = new StartLoadingWindow();
        BackgroundWorker __startLoadingthread = new BackgroundWorker();

        public SelectedItemsPopupWindow __selectedItemPopup;
        public StackPanel __currentScaleStackPanel;
        public SettingInfo __settingInfo;
        public Catalogue.ThinkGeoMap.MapManager __mapManager;
        public StorageManager __storageManager;
        public RouteManager __routeManager;

        bool __isInventoryChecked = true;
        bool __isBasketChecked = true;
        public TabMode __currentTabMode = TabMode.Basket;
        public string __currentViewChart;
        public bool __bIsGriphicRouteMode = false;

        /// <summary>
        /// Backing list for every catalogue item. It is exposed read-only through
        /// CatalogItemCollection for binding and is passed by ref to LoadOtherProduct, which fills
        /// it.
        /// </summary>
        ObservableCollection<StorageItem> __CatalogInfo = new ObservableCollection<StorageItem>();
        public ObservableCollection<StorageItem> CatalogItemCollection { get { return __CatalogInfo; } }

        /// <summary>
        /// Metres in one international nautical mile.
        /// </summary>
        public double __nauticalMile = 1852;

        public MainWindow()
        {
            InitializeComponent();
        }

        #region // WndProc & Message Send

        /// <summary>
        /// Win32 imports used to pass a COPYDATASTRUCT to another process's window. Only
        /// SendMessage is called here.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern bool PostMessage(IntPtr hWnd, uint Msg, uint wParam, ref COPYDATASTRUCT lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, uint wParam, ref COPYDATASTRUCT lParam);

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // The HWND exists only once the source is initialized, so the hook cannot be attached
            // in the constructor.
            HwndSource hwndSource = PresentationSource.FromVisual(this) as HwndSource;

            hwndSource.AddHook(WndProc);
        }

        const int WM_COPYDATA = 0x004A;
        /// <summary>
        /// Handles only WM_COPYDATA and ignores every other message. It returns zero without
        /// setting handled, so other hooks still see the message.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case WM_COPYDATA:
                    // Copies the sender's structure out of lParam; lpData is compared as a string
                    // to choose which list to reload.
                    COPYDATASTRUCT cs = (COPYDATASTRUCT)Marshal.PtrToStructure(lParam, typeof(COPYDATASTRUCT));

                    if (cs.lpData.Equals("PAPER_PRODUCT"))
                    {
                        // Clears the in-memory list before reloading, so items deleted from the
                        // file by the other process disappear instead of lingering.
                        __storageManager.RemoveAll(StorageManager.STORAGE_TYPE.PAPER_PRODUCT_MANAGEMENT,false);
                        List<string> inventoryList = FileHandlerClass.GetItemAllList(Global.PATH_INVENTORY);
                        List<string> papermanagementList = FileHandlerClass.GetItemAllList(Global.PATH_PAPERMANGEMENT);

                        foreach (string item in papermanagementList)
                        {
                            __storageManager.Add(StorageManager.STORAGE_TYPE.PAPER_PRODUCT_MANAGEMENT, item, false);
                        }
                        this.AddPaperProductManagementItem(papermanagementList);
                        
                        List<StorageItem> papers = __storageManager.GetStorage(StorageManager.STORAGE_TYPE.PAPER_PRODUCT_MANAGEMENT).ToList();
                           
                        // Recomputes the flag for every catalogue item, setting it to false as
                        // well as true. An item matches only when ProductType, ProductNo and Scale
                        // are all equal to a paper entry; for example, the same product at a
                        // different Scale stays false.
                        foreach (StorageItem item in __CatalogInfo)
                        {
                            if (papers.Where(w => w.ProductType.Equals(item.ProductType) && w.ProductNo.Equals(item.ProductNo) && w.Scale.Equals(item.Scale)).FirstOrDefault() != null)
                            {
                                item.InPaperProductManagerment = true;
                            }
                            else
                            {
                                item.InPaperProductManagerment = false;
                            }
                        }
                    }
                    else if (cs.lpData.Equals("BASKET"))
                    {
                        // Inventory Item
                        __storageManager.RemoveAll(StorageManager.STORAGE_TYPE.BASKET, false);
                        // Same reload as the paper branch, but for the basket file and storage.
                        List<string> inventoryList = FileHandlerClass.GetItemAllList(Global.PATH_INVENTORY);

                        // Basket Item
                        List<string> BasketList = FileHandlerClass.GetItemAllList(Global.PATH_BASKET);
                        foreach (string item in BasketList)
                        {
                            __storageManager.Add(StorageManager.STORAGE_TYPE.BASKET, item, false);
                        }

                        this.AddBasketItem(BasketList);

                        List<StorageItem> baskets = __storageManager.GetStorage(StorageManager.STORAGE_TYPE.BASKET).ToList();

                        foreach (StorageItem item in __CatalogInfo)
                        {
                            // Basket matching compares ScaleForSort instead of Scale; ProductType
                            // and ProductNo must also match.
                            if (baskets.Where(w => 
                                                (w.ProductType.Equals(item.ProductType)) 
                                                && (w.ProductNo.Equals(item.ProductNo)) 
                                                && (w.ScaleForSort.Equals(item.ScaleForSort))
                                               ).FirstOrDefault() != null)
                            {
                                item.InBasket = true;
                            }
                            else
                            {
                                item.InBasket = false;
                            }

                        }
                    }
                    break;
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Sends the text "CATALOG" to the first running process named PaperProductManagement. If
        /// no such process is running, nothing is sent.
        /// </summary>
        public void MessageSend()
        {
            string receievString = "CATALOG";

            Process[] processArray = Process.GetProcessesByName("PaperProductManagement");

            if (processArray.Length != 0)
            {
                // The byte array is used only for its length: cbData is that length plus one,
                // leaving room for a terminating null.
                byte[] sarr = System.Text.Encoding.Default.GetBytes(receievString);

                COPYDATASTRUCT cds = default(COPYDATASTRUCT);
                cds.dwData = (IntPtr)0;
                cds.cbData = sarr.Length + 1;
                cds.lpData = receievString;

                // SendMessage is synchronous, so this call blocks until the receiving window has
                // processed the message.
                SendMessage(processArray[0].MainWindowHandle, WM_COPYDATA, 0, ref cds);
            }
        }
        
        #endregion

        #region // Initialize

        #region // Binding Class Methods
        
        /// <summary>
        /// Marshals onto the UI thread itself, so Thread_LoadData can call it from the worker. It
        /// must run after __storageManager exists, because the bindings read its three storage
        /// lists.
        /// </summary>
        public void InitializeBinding()
        {
            this.Dispatcher.Invoke((System.Windows.Forms.MethodInvoker)(() =>
            {
                System.Windows.Data.Binding InventoryCountBinding = new System.Windows.Data.Binding();
                // Binds the tab caption to the list's Count through the format string; for
                // example, 3 items shows "Inventory(3)".
                InventoryCountBinding.Source = __storageManager.InventoryStorage;
                InventoryCountBinding.Path = new PropertyPath("Count");
                InventoryCountBinding.StringFormat = "Inventory({0})";
                TabButton_Inventory_Text.SetBinding(TextBlock.TextProperty, InventoryCountBinding);

                System.Windows.Data.Binding BasketCountBinding = new System.Windows.Data.Binding();
                BasketCountBinding.Source = __storageManager.BasketStorage;
                BasketCountBinding.Path = new PropertyPath("Count");
                BasketCountBinding.StringFormat = "Basket({0})";
                TabButton_Basket_Text.SetBinding(TextBlock.TextProperty, BasketCountBinding);

                System.Windows.Data.Binding PaperProductCountBinding = new System.Windows.Data.Binding();
                PaperProductCountBinding.Source = __storageManager.PaperProductStorage;
                PaperProductCountBinding.Path = new PropertyPath("Count");
                PaperProductCountBinding.StringFormat = "Paper Product Management({0})";
                TabButton_PaperProductManagement_Text.SetBinding(TextBlock.TextProperty, PaperProductCountBinding);

                // The port combo both shows and returns the PORT_NAME member of its items.
                Combo_GotoHarbour.DisplayMemberPath = "PORT_NAME";
                Combo_GotoHarbour.SelectedValuePath = "PORT_NAME";
            }));
        }

        #endregion

        #region // Initialize BaseMap

        /// <summary>
        /// Attaches the track, edit and extent handlers, disables left-drag extent selection and
        /// hides the logo. It then sets the starting scale before centring, so the map opens at
        /// that zoom around the given point.
        /// </summary>
        private void InitializeBaseMap()
        {


            this.baseMap.MapTools.PanZoomBar.GlobeButtonClick += new EventHandler<GlobeButtonClickPanZoomBarMapToolEventArgs>(PanZoomBar_GlobeButtonClick);
            this.baseMap.TrackOverlay.TrackEnded += new EventHandler<TrackEndedTrackInteractiveOverlayEventArgs>(TrackOverlay_TrackEnded);
            this.baseMap.TrackOverlay.VertexAdded += new EventHandler<VertexAddedTrackInteractiveOverlayEventArgs>(TrackOverlay_VertexAdded);
            this.baseMap.EditOverlay.MapMouseDoubleClick += new EventHandler<MapMouseDoubleClickInteractiveOverlayEventArgs>(EditOverlay_MapMouseDoubleClick);
            this.baseMap.EditOverlay.FeatureEdited += new EventHandler<FeatureEditedEditInteractiveOverlayEventArgs>(EditOverlay_FeatureEdited);
            this.baseMap.EditOverlay.VertexMoving += new EventHandler<VertexMovingEditInteractiveOverlayEventArgs>(EditOverlay_VertexMoving);
            this.baseMap.EditOverlay.VertexAdded += new EventHandler<VertexAddedEditInteractiveOverlayEventArgs>(EditOverlay_VertexAdded);
            baseMap.EditOverlay.VertexRemoved += new EventHandler<VertexRemovedEditInteractiveOverlayEventArgs>(EditOverlay_VertexRemoved);
            this.baseMap.CurrentExtentChanged += new EventHandler<CurrentExtentChangedWpfMapEventArgs>(BaseMap_CurrentExtentChanged);

            this.baseMap.ExtentOverlay.LeftClickDragMode = MapLeftClickDragMode.Disabled;
            this.baseMap.ExtentOverlay.LeftClickDragKey = System.Windows.Forms.Keys.LButton;
            this.baseMap.MapTools.Logo.IsEnabled = false;
            this.baseMap.ExtentOverlay.PanMode = MapPanMode.Default;

            baseMap.CurrentScale = 40000000;
            baseMap.CenterAt(new PointShape(14248894.8215388, 4439106.78725058));
        }

        #endregion

        #region // Initialize Thread
        /// <summary>
        /// Loading sequence with a fixed order. Global paths must be set first because PATH_CURRENT
        /// and PATH_SETTING are read next, and settings must load before RouteManager receives
        /// them. The map data must load before the overlays and features are built. Steps that
        /// touch the map run on the UI thread through Dispatcher.Invoke, which waits for each step
        /// to finish.
        /// </summary>
        private void Thread_LoadData(object sender, DoWorkEventArgs e)
        {
            __startLoadingWindow.LoadingMessage = "Loading setting data...";
            Global.SetGlobalPath();
            SqlServerTypes.Utilities.LoadNativeAssemblies(Global.PATH_CURRENT + "\\References\\");

            __storageManager = new StorageManager();
            XmlHandlerClass xmlHandler = new XmlHandlerClass();
            this.__settingInfo = (SettingInfo)xmlHandler.LoadConfig(Global.PATH_SETTING, typeof(SettingInfo));
            __routeManager = new RouteManager(ref this.baseMap, ref this.__settingInfo);

            __startLoadingWindow.LoadingMessage = "Loading cell data...";

            __mapManager = new Catalogue.ThinkGeoMap.MapManager(ref this.baseMap);
            __mapManager.LoadData();

            __startLoadingWindow.LoadingMessage = "Initial binding...";
                InitializeBinding();


            __startLoadingWindow.LoadingMessage = "Creating overLays...";
            // A short pause follows each message update, before the next dispatched step.
            System.Threading.Thread.Sleep(10);
            this.Dispatcher.Invoke(DispatcherPriority.Normal, (System.Windows.Forms.MethodInvoker)(() => {
                __mapManager.CreateOverlay();
            }));

            __startLoadingWindow.LoadingMessage = "Creating port feature...";
            System.Threading.Thread.Sleep(10);
            this.Dispatcher.Invoke((System.Windows.Forms.MethodInvoker)(() => {
                __mapManager.CreatePortFeature();
            }));


            __startLoadingWindow.LoadingMessage = "Creating digital feature...";
            System.Threading.Thread.Sleep(10);
            this.Dispatcher.Invoke((System.Windows.Forms.MethodInvoker)(() => {

                __mapManager.CreateDigitalFeature();

            }));

            __startLoadingWindow.LoadingMessage = "Creating paper feature...";
            System.Threading.Thread.Sleep(10);
            this.Dispatcher.Invoke((System.Windows.Forms.MethodInvoker)(() => {

                __mapManager.CreatePaperFeature();

            }));

            __startLoadingWindow.LoadingMessage = "Creating other product...";
            System.Threading.Thread.Sleep(10);
            
            // BeginInvoke does not wait. The next Invoke at the same Normal priority is queued
            // behind this call, so LoadOtherProduct still runs before the storage layers are
            // added.
            this.Dispatcher.BeginInvoke((System.Windows.Forms.MethodInvoker)(() => {
                __mapManager.LoadOtherProduct(ref __CatalogInfo);

            }));

            __startLoadingWindow.LoadingMessage = "Creating other feature...";

        
            System.Threading.Thread.Sleep(10);
            this.Dispatcher.Invoke((System.Windows.Forms.MethodInvoker)(() => {
                
                // Adds one feature layer for each storage type (basket, inventory and paper
                // product management) from the lists filled by StorageManager.
                __mapManager.AddStorageFeatureLayer(StorageManager.STORAGE_TYPE.BASKET, this.__storageManager.BasketStorage);
                __mapManager.AddStorageFeatureLayer(StorageManager.STORAGE_TYPE.INVENTORY, this.__storageManager.InventoryStorage);
                __mapManager.AddStorageFeatureLayer(StorageManager.STORAGE_TYPE.PAPER_PRODUCT_MANAGEMENT, this.__storageManager.PaperProductStorage);

            }));


        }

        private void Thread_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {

        }
        #endregion
        #endregion

        private ThinkGeo.MapSuite.WpfDesktopEdition.MapMouseDoubleClickInteractiveOverlayEventArgs __e;

    }
}
