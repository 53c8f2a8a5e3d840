/*
 * A window that shows two tree lists backed by the shared StorageManager, a basket and an
 * inventory, and lets the user move items between them, delete them, highlight them, zoom the map
 * to them and filter the basket against the inventory. Each add or delete first sets the InBasket
 * or InInventory flag on the matching catalog item in the owner through CheckOtherProduct. It then
 * changes the storage collections, rewrites the matching list file through FileHandlerClass and
 * asks the owner to update its map items. Owner must be a MainWindow, because nearly every handler
 * casts it. The constructor hides the window, Loaded restores the saved size and state and shows
 * it, and Closed writes the size and state back to the settings file.
 */
using Catalogue.CustomControll;
using Catalogue.Manager;
using Catalogue.Repository;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Catalogue
{
    public partial class ShoppingBasketPopupWindow : Window
    {
        /// <summary>
        /// Shared manager passed in by the constructor; its BasketStorage, InventoryStorage and
        /// HighlightStorage collections back both lists and the highlight set, so changes made here
        /// are the same collections the owner works with.
        /// </summary>
        private StorageManager __storageManager;
        private int __basketItemCount;

        #region :: Property Constructor

        public int BasketItemCount
        {
            get { return __basketItemCount; }
            set { __basketItemCount = value; }
        }

        /// <summary>
        /// Reads the manager's basket collection on every get instead of caching it, so a binding
        /// always sees the manager's current instance.
        /// </summary>
        public ObservableCollection<StorageItem> BasketItemCollection
        {
            get { return __storageManager.BasketStorage; }
        }

        public ObservableCollection<StorageItem> InventoryItemCollection
        {
            get { return __storageManager.InventoryStorage; }
        }

        #endregion

        #region :: Initialize
        
        /// <summary>
        /// The window is hidden first so it is not seen before LoadWindowConfig sizes it. The ref
        /// parameter's value is copied into the field, so reassigning the caller's variable later
        /// does not affect this window.
        /// </summary>
        public ShoppingBasketPopupWindow(ref StorageManager storageManager)
        {
            Hide();

            __storageManager = storageManager;

            // Must come before Initialize_ShoppingBasket, which uses the list controls and their
            // columns that InitializeComponent creates.
            InitializeComponent();

            Initialize_ShoppingBasket();
        }

        /// <summary>
        /// Looks up the "BASKET" entry in the owner's settings, so it can only run once Owner is
        /// set; it is called from the Loaded handler. The widths 510 and 1084 are the two widths
        /// Change_StatusInventory switches between, so a saved width above 510 means the inventory
        /// panel was open.
        /// </summary>
        private void LoadWindowConfig()
        {
            WINDOWS ws = (from w in ((MainWindow)this.Owner).__settingInfo.windowStatus where w.NAME.Equals("BASKET") select w).FirstOrDefault();
            if (ws != null)
            {
                // Both sides are upper-cased, so a saved status of "normal" or "NORMAL" also
                // matches.
                if (ws.STATUS.ToUpper().Equals("Normal".ToUpper()))
                {
                    // Example: a saved width of 900 raises MaxWidth to 1084 and toggles the panel,
                    // which sets Width to 1084; lines below then set Width back to 900. A saved
                    // width of 510 or less keeps the narrow layout.
                    if (ws.WIDTH > 510)
                    {
                        this.MaxWidth = 1084;
                        Change_StatusInventory();
                    }
                    // Applied after the toggle so that the saved height and width override the
                    // 1084 width set by Change_StatusInventory.
                    this.Height = ws.HEIGHT;
                    this.Width = ws.WIDTH;
                }

                // In the maximized case only the width cap and panel are restored; the saved width
                // and height are not applied, since the window fills the screen.
                if (ws.STATUS.ToUpper().Equals("Maximized".ToUpper()))
                {
                    if (ws.WIDTH > 510)
                    {
                        this.MaxWidth = 1084;
                        Change_StatusInventory();
                    }
                    string windowStatus = WindowState.ToString();
                    // Compares the enum names as strings, so the state is only set when the window
                    // is not already maximized.
                    if (!windowStatus.Equals(System.Windows.WindowState.Maximized.ToString()))
                    {
                        this.WindowState = System.Windows.WindowState.Maximized;
                    }
                }
            }

            // Called on every path, including when no saved "BASKET" entry exists, so the Hide in
            // the constructor is always undone.
            Show();
        }
        #endregion //Initialize

        #region :: Event

        private void ShoppingBasketWindow_Loaded(object sender, RoutedEventArgs e)
        {
            LoadWindowConfig();
        }

        /// <summary>
        /// One handler for all buttons, chosen by the button's Name; names are distinct, so one
        /// click runs at most one branch. Most branches that change the lists reset
        /// ComboBox_SearchType to its first entry, which, when the index actually changes, runs
        /// ComboBox_SearchType_SelectionChanged and reapplies that filter.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;

            // A null selection is passed through and ignored inside Change_MapLayerCenter.
            if ((sender as Button).Name.Equals("Button_ZoomIn_Inventory"))
            {// Zoom
                Change_MapLayerCenter(ListView_InventoryItem.SelectedItem as StorageItem);
            }

            if (btn.Name.Equals("Button_ZoomIn_Basket"))
            {// Zoom
                Change_MapLayerCenter(ListView_BasketItem.SelectedItem as StorageItem);
            }

            if (btn.Name.Equals("Button_Delete_Basket"))
            { // Single Delete
                // Catalog flags are cleared while SelectedItems still holds the items;
                // DeleteBatch_Basket then removes them from storage, which also empties the
                // selection.
                CheckOtherProduct(StorageManager.STORAGE_TYPE.BASKET, false, ListView_BasketItem.SelectedItems);
                DeleteBatch_Basket(ListView_BasketItem.SelectedItems);
                this.ComboBox_SearchType.SelectedIndex = 0;
                ((MainWindow)this.Owner).RefreshSelectedItemPopupWindow();
            }

            if (btn.Name.Equals("Button_Basket_DeleteAll"))
            {// ALL Delete
                ObservableCollection<object> oc = new ObservableCollection<object>(ListView_BasketItem.Items.Cast<object>());
                // Builds a new collection from every row in Items, so the delete walks its own
                // copy rather than the list being emptied by the removals.
                CheckOtherProduct(StorageManager.STORAGE_TYPE.BASKET, false, new ObservableCollection<object>(ListView_BasketItem.Items.Cast<object>()));
                DeleteBatch_Basket(new ObservableCollection<object>(ListView_BasketItem.Items.Cast<object>()));
                this.ComboBox_SearchType.SelectedIndex = 0;
                ((MainWindow)this.Owner).RefreshSelectedItemPopupWindow();
            }

            if (btn.Name.Equals("Button_Load_Basket"))
            {// Load
                ((MainWindow)this.Owner).OpenBasketFile();
                this.ComboBox_SearchType.SelectedIndex = 0;
            }

            if (btn.Name.Equals("Button_Save_Basket"))
            {// Save
                ((MainWindow)this.Owner).SaveBasketFile();
            }

            if (btn.Name.Equals("Button_Close"))
            {// Close (Window_Closed then keeps the window's size and state)
                Close();
            }

            if (btn.Name.Equals("Button_Import_ChartList"))
            {// Import ChartList
                ((MainWindow)this.Owner).ImportChartList();
                this.ComboBox_SearchType.SelectedIndex = 0;
            }

            // The highlight set is replaced by the current inventory selection; an empty selection
            // leaves no highlight at all.
            if (btn.Name.Equals("Button_Highlight_Inventory"))
            {
                __storageManager.HighlightStorage.Clear();
                IEnumerable<object> selectedItems = ListView_InventoryItem.SelectedItems;
                Change_Highlight(selectedItems);

                ((MainWindow)this.Owner).RefreshSelectedItemPopupWindow();
            }   

            if (btn.Name.Equals("Button_Basket_Highlight"))
            {
                __storageManager.HighlightStorage.Clear();
                IEnumerable<object> selectedItems = ListView_BasketItem.SelectedItems;
                Change_Highlight(selectedItems);

                ((MainWindow)this.Owner).RefreshSelectedItemPopupWindow();
            }

            // InBasket is set on the catalog item for every selected inventory item, including
            // ones AddBatch_Basket skips because the same type and number are already in the
            // basket.
            if (btn.Name.Equals("Short_Add_Basket"))
            {// Add Basket
                CheckOtherProduct(StorageManager.STORAGE_TYPE.BASKET, true, ListView_InventoryItem.SelectedItems);
                AddBatch_Basket();
                this.ComboBox_SearchType.SelectedIndex = 0;
                ((MainWindow)this.Owner).RefreshSelectedItemPopupWindow();
            }

            // Move from basket to inventory: the items are copied into the inventory first, then
            // the catalog items lose InBasket and gain InInventory, and only then are they deleted
            // from the basket, because the delete clears the selection the earlier steps read.
            if (btn.Name.Equals("Short_Add_Inventory"))
            {// Add Inventory
                AddBatch_Inventory();
                CheckOtherProduct(StorageManager.STORAGE_TYPE.BASKET, false, ListView_BasketItem.SelectedItems);
                CheckOtherProduct(StorageManager.STORAGE_TYPE.INVENTORY, true, ListView_BasketItem.SelectedItems);
                DeleteBatch_Basket(ListView_BasketItem.SelectedItems);
                this.ComboBox_SearchType.SelectedIndex = 0;
                ((MainWindow)this.Owner).RefreshSelectedItemPopupWindow();
            }
            
            // Toggles the inventory panel and the window width between 510 and 1084.
            if (btn.Name.Equals("Button_StatusInventory"))
            {
                Change_StatusInventory();
            }

            if (btn.Name.Equals("Button_Load_Permit"))
            {// Import Permit
                ((MainWindow)this.Owner).ImportEncPermit();
                this.ComboBox_SearchType.SelectedIndex = 0;
            }
            
            if (btn.Name.Equals("Button_Load_Inventory"))
            {// Load Inventory
                ((MainWindow)this.Owner).OpenInventoryFile();
                this.ComboBox_SearchType.SelectedIndex = 0;
            }
            
            if (btn.Name.Equals("Button_Save_Inventory"))
            {// Save Inventory
                ((MainWindow)this.Owner).SaveInventoryFile();
            }
            
            if (btn.Name.Equals("Button_Delete_Inventory"))
            { // Single Delete
                CheckOtherProduct(StorageManager.STORAGE_TYPE.INVENTORY, false, ListView_InventoryItem.SelectedItems);
                DeleteBatch_Inventory(ListView_InventoryItem.SelectedItems);
                this.ComboBox_SearchType.SelectedIndex = 0;
                ((MainWindow)this.Owner).RefreshSelectedItemPopupWindow();
            }
            
            // Deletes every row of the inventory list, working on a copy of its Items for the same
            // reason as the basket delete-all.
            if (btn.Name.Equals("Button_DeleteAll_Inventory"))
            {// ALL Delete
                ObservableCollection<object> oc = new ObservableCollection<object>(ListView_BasketItem.Items.Cast<object>());
                CheckOtherProduct(StorageManager.STORAGE_TYPE.INVENTORY, false, new ObservableCollection<object>(ListView_InventoryItem.Items.Cast<object>()));
                DeleteBatch_Inventory(new ObservableCollection<object>(ListView_InventoryItem.Items.Cast<object>()));
                this.ComboBox_SearchType.SelectedIndex = 0;
                ((MainWindow)this.Owner).RefreshSelectedItemPopupWindow();
            }
        }
        #endregion

        #region :: Closed
        /// <summary>
        /// Finds or creates the "BASKET" settings entry, stores the current state name and rendered
        /// size, saves all settings to Global.PATH_SETTING and reactivates the owner;
        /// LoadWindowConfig reads this entry the next time the window opens.
        /// </summary>
        private void Window_Closed( object sender, System.EventArgs e )
        {
            WINDOWS ws = (from w in ((MainWindow)this.Owner).__settingInfo.windowStatus where w.NAME.Equals("BASKET") select w).FirstOrDefault();

            if(ws == null)
            {
                ws = new WINDOWS();
                ((MainWindow)this.Owner).__settingInfo.windowStatus.Add(ws);
            }

            ws.NAME = "BASKET";
            // Stored as the enum name, for example "Maximized", which is the text LoadWindowConfig
            // compares against.
            ws.STATUS = this.WindowState.ToString();
            // ActualWidth is the rendered size and is truncated by the cast, so 900.6 is saved as
            // 900.
            ws.WIDTH = (int)this.ActualWidth;
            ws.HEIGHT = (int)this.ActualHeight;

            XmlHandlerClass xmlHandler = new XmlHandlerClass();
            xmlHandler.Save(((MainWindow)this.Owner).__settingInfo, Global.PATH_SETTING);

            ((MainWindow)this.Owner).Activate();
        }
        #endregion

        #region :: ListView Event

        /// <summary>
        /// Double-click centres the map on the item and makes it the only highlighted item, then
        /// refreshes the owner's selected-item popup.
        /// </summary>
        private void ListView_InventoryItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            StorageItem selectedItem = ListView_InventoryItem.SelectedItem as StorageItem;

            if (selectedItem != null)
            {
                Change_MapLayerCenter(selectedItem);

                // Wrapped in a one-element list because Change_Highlight takes a sequence of
                // items.
                List<StorageItem> selectedItems = new System.Collections.Generic.List<StorageItem>(new StorageItem[] { selectedItem as StorageItem });
                Change_Highlight(selectedItems);

                ((MainWindow)this.Owner).RefreshSelectedItemPopupWindow();
            }
        }

        private void ListView_BasketItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            StorageItem selectedItem = ListView_BasketItem.SelectedItem as StorageItem;

            if (selectedItem != null)
            {
                Change_MapLayerCenter(selectedItem);

                List<StorageItem> selectedItems = new System.Collections.Generic.List<StorageItem>(new StorageItem[] { selectedItem as StorageItem });
                Change_Highlight(selectedItems);

                ((MainWindow)this.Owner).RefreshSelectedItemPopupWindow();
            }
        }

        /// <summary>
        /// Sorting is done by hand: the column Name with every "_B" removed is used as the column
        /// key, for example "ScaleForSort_B" becomes "ScaleForSort", and Item_Sorting installs the
        /// new sort descriptor.
        /// </summary>
        private void ListView_InventoryItem_Sorting(object sender, GridViewSortingEventArgs e)
        {
            if(__storageManager.InventoryStorage != null)
            {
                string propertyName = ((System.Windows.FrameworkContentElement)e.Column).Name.Replace("_B", "");
                Item_Sorting(e.OldSortingState, propertyName, ListView_InventoryItem);
            }
            
            // Cancelled in every case so the grid's own sort never runs; when the storage is null
            // no sort happens at all.
            e.Cancel = true;
        }

        private void ListView_BasketItem_Sorting(object sender, GridViewSortingEventArgs e)
        {
            if (__storageManager.BasketStorage != null)
            {
                string propertyName = ((System.Windows.FrameworkContentElement)e.Column).Name.Replace("_B", "");
                Item_Sorting(e.OldSortingState, propertyName, ListView_BasketItem);
            }
            
            e.Cancel = true;
        }

        /// <summary>
        /// Delete key on the basket grid: does the same as Button_Delete_Basket except refreshing
        /// the owner's selected-item popup, and marks the event handled after removing the items
        /// through the storage manager.
        /// </summary>
        private void ListView_BasketItem_Deleting(object sender, GridViewDeletingEventArgs e)
        {
            CheckOtherProduct(StorageManager.STORAGE_TYPE.BASKET, false, ListView_BasketItem.SelectedItems);
            DeleteBatch_Basket(ListView_BasketItem.SelectedItems);
            this.ComboBox_SearchType.SelectedIndex = 0;

            e.Handled = true;
        }

        /// <summary>
        /// Same as the basket delete-key handler but for the inventory list and its flags.
        /// </summary>
        private void ListView_InventoryItem_Deleting(object sender, GridViewDeletingEventArgs e)
        {
            CheckOtherProduct(StorageManager.STORAGE_TYPE.INVENTORY, false, ListView_InventoryItem.SelectedItems);
            DeleteBatch_Inventory(ListView_InventoryItem.SelectedItems);
            this.ComboBox_SearchType.SelectedIndex = 0;

            e.Handled = true;
        }
        #endregion //ListView Event

        #region :: Excute Method

        /// <summary>
        /// Called from the constructor. Item_Sorting treats its first argument as the previous
        /// state, so passing Descending falls into its last branch and sorts each non-empty list
        /// ascending by ScaleForSort.
        /// </summary>
        public void Initialize_ShoppingBasket()
        {
            //Sorting  ScaleForSort
            if (__storageManager.BasketStorage.Count() > 0)
            {
                Item_Sorting(SortingState.Descending,  "ScaleForSort", ListView_BasketItem);
            }
            if (__storageManager.InventoryStorage.Count() > 0)
            {
                Item_Sorting(SortingState.Descending, "ScaleForSort", ListView_InventoryItem);
            }
        }

        /// <summary>
        /// Builds a filter that keeps rows whose boolean Visible property equals true; the value is
        /// given as the text "True" with MemberType bool. The search-type handler sets Visible on
        /// each item before adding this filter.
        /// </summary>
        private FilterDescriptor FilterDescriptor()
        {
            FilterDescriptor fd = new FilterDescriptor();
            fd.Member = "Visible";
            fd.Operator = FilterOperator.IsEqualTo;
            fd.Value = "True";
            fd.IsCaseSensitive = true;
            fd.MemberType = typeof(bool);

            return fd;
        }

        /// <summary>
        /// Cycles from the previous state: None gives Ascending, Ascending gives Descending,
        /// Descending gives Ascending, so a column never returns to unsorted. Existing descriptors
        /// are cleared first, so only one column sorts at a time.
        /// </summary>
        private void Item_Sorting(SortingState oldSortingState, string propertyName, RadTreeListView TreeListView)
        {
            using (new WaitCursor())
            {
                ColumnSortDescriptor sortD = new ColumnSortDescriptor();
                // The tree list is cast to GridViewDataControl to reach Columns and
                // SortDescriptors; propertyName has to match a column key for the descriptor to
                // have a column.
                sortD.Column = ((GridViewDataControl)TreeListView).Columns[propertyName];

                if (oldSortingState == SortingState.None)
                {
                    sortD.SortDirection = ListSortDirection.Ascending;
                }
                else if (oldSortingState == SortingState.Ascending)
                {
                    sortD.SortDirection = ListSortDirection.Descending;
                }
                else
                {
                    sortD.SortDirection = ListSortDirection.Ascending;
                }

                ((GridViewDataControl)TreeListView).SortDescriptors.Clear();
                ((GridViewDataControl)TreeListView).SortDescriptors.Add(sortD);
            }
        }

        /// <summary>
        /// Toggles the inventory area (Grid_Temporary and Grid_Arrow), the window's width and width
        /// cap between 510 and 1084, and the toggle button's caption, choosing the direction from
        /// whether Grid_Temporary is visible.
        /// </summary>
        private void Change_StatusInventory()
        {
            if (this.Grid_Temporary.IsVisible)
            {
                this.Grid_Temporary.Visibility = System.Windows.Visibility.Collapsed;
                this.Grid_Arrow.Visibility = System.Windows.Visibility.Collapsed;

                this.MaxWidth = 510;
                this.Width = 510;
                // While maximized, the window is hidden, set to Normal and back to Maximized, then
                // shown, so it is laid out again against the new MaxWidth.
                if (this.WindowState == System.Windows.WindowState.Maximized)
                {
                    this.Hide();
                    this.WindowState = System.Windows.WindowState.Normal;
                    this.WindowState = System.Windows.WindowState.Maximized;
                    this.Show();
                }
                else
                {
                    // Otherwise the state is set to Normal, which also restores a minimized
                    // window.
                    this.WindowState = System.Windows.WindowState.Normal;
                }
                this.Button_StatusInventory.Content = "▷▷ Show Inventory";
            }
            else
            {
                this.Grid_Temporary.Visibility = System.Windows.Visibility.Visible;
                this.Grid_Arrow.Visibility = System.Windows.Visibility.Visible;

                this.MaxWidth = 1084;
                this.Width = 1084;
                if (this.WindowState == System.Windows.WindowState.Maximized)
                {
                    this.Hide();
                    this.WindowState = System.Windows.WindowState.Normal;
                    this.WindowState = System.Windows.WindowState.Maximized;
                    this.Show();
                }
                else
                {
                    this.WindowState = System.Windows.WindowState.Normal;
                }
                this.Button_StatusInventory.Content = "◁◁ Hide Inventory";
            }
        }

        /// <summary>
        /// Ignores null items and items whose ProductType is "Catalog". For an item with a unit
        /// collection, the map is centred on its first unit's type, number and scale; otherwise on
        /// the item itself.
        /// </summary>
        private void Change_MapLayerCenter(StorageItem selectedItem)
        {
            if(selectedItem != null)
            {
                if (!selectedItem.ProductType.Equals("Catalog"))
                {
                    StorageItem si = (selectedItem.UnitItemCollection != null) ? selectedItem.UnitItemCollection.FirstOrDefault() : selectedItem;

                    ((MainWindow)this.Owner).MoveMapCellCenterAt(si.ProductType, si.ProductNo, si.Scale);
                }
            }
        }

        /// <summary>
        /// For each item, finds the first catalog item in the owner with the same ProductType,
        /// ProductNo and ScaleForSort and sets its InInventory flag for INVENTORY, or its InBasket
        /// flag for any other storage type, to InStorage. Items with no catalog match are skipped;
        /// every element is cast to StorageItem.
        /// </summary>
        private void CheckOtherProduct(StorageManager.STORAGE_TYPE storageType, bool InStorage, ObservableCollection<object> items)
        {
            foreach (StorageItem selectedItem in items)
            {
                StorageItem ci = ((MainWindow)this.Owner).CatalogItemCollection.Where(w => w.ProductType.Equals(selectedItem.ProductType)
                                    && w.ProductNo.Equals(selectedItem.ProductNo)
                                    && w.ScaleForSort.Equals(selectedItem.ScaleForSort)).FirstOrDefault();

                if (ci != null)
                {
                    if(storageType.Equals(StorageManager.STORAGE_TYPE.INVENTORY))
                    {
                        ci.InInventory = InStorage;
                    }
                    else
                    {
                        ci.InBasket = InStorage;
                    }
                }
            }
        }

        /// <summary>
        /// Removes the given items from basket and highlight storage, clears InBasket on matching
        /// inventory items, then rewrites both files from what remains and tells the owner which
        /// unit strings to take off the map.
        /// </summary>
        private void DeleteBatch_Basket(ObservableCollection<object> items)
        {
            using (new WaitCursor())
            {
                List<string> branUnitBuilderList = new System.Collections.Generic.List<string>();

                // Enumerable.Reverse buffers the whole source before yielding, so the loop keeps
                // working when the source is the live SelectedItems collection that shrinks as
                // items are removed.
                foreach (StorageItem selectedItem in items.Reverse())
                {
                    // Items without a unit collection are skipped entirely and stay in the basket.
                    if (selectedItem.UnitItemCollection != null)
                    {
                        selectedItem.InBasket = false;
                        selectedItem.InHighlight = false;

                        // Basket and Highlight
                        __storageManager.Remove(StorageManager.STORAGE_TYPE.BASKET, selectedItem, false);
                        __storageManager.Remove(StorageManager.STORAGE_TYPE.HIGHLIGHT, selectedItem, false);

                        //Inventory - Basket reset
                        StorageItem invetory = __storageManager.InventoryStorage.Where(w => w.ProductNo.Equals(selectedItem.ProductNo) && w.Scale.Equals(selectedItem.Scale)).FirstOrDefault();
                        if (invetory != null)
                        {
                            invetory.InBasket = false;
                        }

                        //Inventory 에 등록되지 않고 Paper Product 가 아니면 지도에서 제거
                        if (!selectedItem.InInventory && !selectedItem.InPaperProductManagerment)
                        {
                            // Each unit of the removed item contributes one builder string to the
                            // list passed to RemoveBasketItem.
                            foreach (StorageItem si in selectedItem.UnitItemCollection)
                            {
                                branUnitBuilderList.Add(si.ToItemBuilder().ToString());
                            }
                        }
                    }
                }


                // Both files are rewritten in full from the storage contents after the removals,
                // with one builder string per unit of each remaining cell.
                List<string> basketList = new List<string>();
                List<string> highlightList = new List<string>();

                foreach (StorageItem cell in __storageManager.BasketStorage)
                {
                    basketList.AddRange(cell.UnitItemCollection.Select(s => s.ToItemBuilder().ToString()));
                }

                foreach (StorageItem cell in __storageManager.HighlightStorage)
                {
                    highlightList.AddRange(cell.UnitItemCollection.Select(s => s.ToItemBuilder().ToString()));
                }

                FileHandlerClass.UpdateItems(Global.PATH_BASKET, basketList);
                FileHandlerClass.UpdateItems(Global.PATH_HIGHLIGHT, highlightList);

                ((MainWindow)this.Owner).RemoveHighlightItem("");
                ((MainWindow)this.Owner).RemoveBasketItem(branUnitBuilderList);
                basketList.Clear();
                highlightList.Clear();

                basketList = null;
                highlightList = null;
            }
        }

        /// <summary>
        /// Mirror of DeleteBatch_Basket for the inventory: removes items from inventory and
        /// highlight storage, clears InInventory on basket items with the same ProductNo and Scale,
        /// rewrites the inventory and highlight files and tells the owner which unit strings to
        /// remove.
        /// </summary>
        private void DeleteBatch_Inventory(ObservableCollection<object> items)
        {
            using (new WaitCursor())
            {

                List<string> branUnitBuilderList = new System.Collections.Generic.List<string>();

                foreach (StorageItem selectedItem in items.Reverse())
                {
                    if (selectedItem.UnitItemCollection != null)
                    {
                        //Inventory - Basket reset
                        selectedItem.InInventory = false;
                        selectedItem.InHighlight = false;

                        // Inventory and Highlight
                        __storageManager.Remove(StorageManager.STORAGE_TYPE.INVENTORY, selectedItem, false);
                        __storageManager.Remove(StorageManager.STORAGE_TYPE.HIGHLIGHT, selectedItem, false);

                        //Inventory - Basket reset
                        StorageItem basket = __storageManager.BasketStorage.Where(w => w.ProductNo.Equals(selectedItem.ProductNo) && w.Scale.Equals(selectedItem.Scale)).FirstOrDefault();
                        if (basket != null)
                        {
                            basket.InInventory = false;
                        }

                        //Basket 에 등록되지 않고 Paper Product 가 아니면 지도에서 제거
                        if (!selectedItem.InBasket && !selectedItem.InPaperProductManagerment)
                        {
                            // Units are collected only when the item is in neither the basket nor
                            // paper-product management, so an item still in use elsewhere keeps
                            // its map entries.
                            foreach (StorageItem si in selectedItem.UnitItemCollection)
                            {
                                branUnitBuilderList.Add(si.ToItemBuilder().ToString());
                            }
                        }
                    }
                }

                List<string> inventoryList = new List<string>();
                List<string> highlightList = new List<string>();

                foreach (StorageItem cell in __storageManager.InventoryStorage)
                {
                    inventoryList.AddRange(cell.UnitItemCollection.Select(s => s.ToItemBuilder().ToString()));
                }

                foreach (StorageItem cell in __storageManager.HighlightStorage)
                {
                    highlightList.AddRange(cell.UnitItemCollection.Select(s => s.ToItemBuilder().ToString()));
                }

                FileHandlerClass.UpdateItems(Global.PATH_INVENTORY, inventoryList);
                FileHandlerClass.UpdateItems(Global.PATH_HIGHLIGHT, highlightList);

                ((MainWindow)this.Owner).RemoveHighlightItem("");
                ((MainWindow)this.Owner).RemoveInventoryItem(branUnitBuilderList);
                inventoryList.Clear();
                highlightList.Clear();

                inventoryList = null;
                highlightList = null;
            }
        }

        /// <summary>
        /// Adds each selected inventory item that has units to the basket, unless the basket
        /// already holds an item with the same ProductType and ProductNo; a duplicate is skipped
        /// and its InBasket flag is left unchanged.
        /// </summary>
        private void AddBatch_Basket()
        {
            using (new WaitCursor())
            {
                foreach (StorageItem selectedItem in (ObservableCollection<object>)ListView_InventoryItem.SelectedItems)
                {
                    if (selectedItem.UnitItemCollection != null)
                    {
                        if (__storageManager.BasketStorage.Where(w => w.ProductType.Equals(selectedItem.ProductType) && w.ProductNo.Equals(selectedItem.ProductNo)).Count() == 0)
                        {
                            selectedItem.InBasket = true;

                            __storageManager.AddRange(StorageManager.STORAGE_TYPE.BASKET, selectedItem, false);
                        }
                    }
                }

                // The basket file is rebuilt from the whole basket, not just the new items, then
                // the owner is told to refresh its basket items, with an empty list passed.
                List<string> basketList = new List<string>();
                foreach (StorageItem cell in __storageManager.BasketStorage)
                {
                    basketList.AddRange(cell.UnitItemCollection.Select(s => s.ToItemBuilder().ToString()));
                }
                
                FileHandlerClass.UpdateItems(Global.PATH_BASKET, basketList);
                
                ((MainWindow)this.Owner).AddBasketItem(new List<string>());
                basketList.Clear();

                basketList = null;
            }
        }

        /// <summary>
        /// Copies the selected basket items into the inventory, setting InInventory and clearing
        /// InBasket on each added item; the caller deletes them from the basket afterwards.
        /// </summary>
        private void AddBatch_Inventory()
        {
            using (new WaitCursor())
            {
                foreach (StorageItem selectedItem in ((ObservableCollection<object>)ListView_BasketItem.SelectedItems).Reverse())
                {
                    if (selectedItem == null)
                    {
                        // Shown once for each null entry in the selection; other entries are still
                        // processed.
                        MessageBox.Show("선택 된 Basket 아이템이 없습니다.");
                    }
                    else if (selectedItem.UnitItemCollection != null)
                    {
                        bool isAdd = false;

                        //선택한 항목이 등록되어 있는지 확인
                        foreach (StorageItem inventory in __storageManager.InventoryStorage)
                        {
                            // Compares with == against each inventory entry; the first match stops
                            // the scan and the item is not added again.
                            if (inventory == selectedItem)
                            {
                                isAdd = true;
                                break;
                            }
                        }

                        if (!isAdd)
                        {
                            selectedItem.InBasket = false;
                            selectedItem.InInventory = true;
                            __storageManager.AddRange(StorageManager.STORAGE_TYPE.INVENTORY, selectedItem, true);
                        }
                    }
                }

                List<string> inventoryList = new List<string>();
                foreach (StorageItem cell in __storageManager.InventoryStorage)
                {
                    inventoryList.AddRange(cell.UnitItemCollection.Select(s => s.ToItemBuilder().ToString()));
                }

                // Rewrites the inventory file from the whole inventory and then asks the owner to
                // refresh its inventory items.
                FileHandlerClass.UpdateItems(Global.PATH_INVENTORY, inventoryList);

                ((MainWindow)this.Owner).AddInventoryItem(new List<string>());
                inventoryList.Clear();
                inventoryList = null;
            }
        }

        /// <summary>
        /// Replaces the highlight set with the given items: clears highlight storage, the highlight
        /// file and the owner's highlight items, adds each item (AddRange for items with units, Add
        /// otherwise), rewrites the file and refreshes the owner. An empty sequence leaves no
        /// highlight.
        /// </summary>
        public void Change_Highlight(IEnumerable<object> selectedItems)
        {
            using (new WaitCursor())
            {
                __storageManager.HighlightStorage.Clear();

                //Highlight Remove
                FileHandlerClass.RemoveItemAll(Global.PATH_HIGHLIGHT);
                ((MainWindow)this.Owner).RemoveHighlightItemAll();

                foreach (StorageItem selectedItem in selectedItems)
                {
                    if (selectedItem.UnitItemCollection != null)
                    {
                        selectedItem.InHighlight = true;

                        __storageManager.AddRange(StorageManager.STORAGE_TYPE.HIGHLIGHT, selectedItem, false);
                    }
                    else
                    {
                        selectedItem.InHighlight = true;
                        __storageManager.Add(StorageManager.STORAGE_TYPE.HIGHLIGHT, selectedItem, false);
                    }
                }

                // Items with units contribute one builder string per unit; items without units
                // contribute their own single builder string.
                List<string> highlightList = new List<string>();

                //Add highlight
                foreach (StorageItem cell in __storageManager.HighlightStorage)
                {
                    if (cell.UnitItemCollection != null)
                    {
                        highlightList.AddRange(cell.UnitItemCollection.Select(s => s.ToItemBuilder().ToString()));
                    }
                    else
                    {
                        highlightList.Add(cell.ToItemBuilder().ToString());
                    }
                }
                
                FileHandlerClass.AddItemAll(Global.PATH_HIGHLIGHT, highlightList);

                ((MainWindow)this.Owner).AddHighlightItem("");
            }
        }

        #endregion //Excute Method

        /// <summary>
        /// Filters the basket list by the chosen search type by setting Visible on each basket item
        /// and its units and then applying the Visible filter. The first check returns when the
        /// handler fires before the basket list exists.
        /// </summary>
        private void ComboBox_SearchType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if ((object)ListView_BasketItem == null)
            {
                return;
            }

            ComboBox cb = (ComboBox)sender;
            ComboBoxItem cbi = (ComboBoxItem)cb.SelectedItem;

            if (cb.SelectedItem == null)
            {
                return;
            }

            // "All" marks every basket item and all its units visible and removes every filter, so
            // all rows show again.
            if (cbi.Content.Equals("All"))
            {
                foreach (StorageItem item in __storageManager.BasketStorage)
                {
                    item.Visible = true;
                    foreach (StorageItem sItem in item.UnitItemCollection)
                    {
                        sItem.Visible = true;
                    }
                }

                if ((object)ListView_BasketItem != null)
                {
                    ListView_BasketItem.FilterDescriptors.Clear();
                }
            }
            else if (cbi.Content.Equals("Match"))
            {
                // "Match" keeps a basket item visible only when the inventory holds an item with
                // the same UnitId and ProductType; its units take the same flag, and the Visible
                // filter replaces any earlier filter.
                foreach (StorageItem item in __storageManager.BasketStorage)
                {
                    if (__storageManager.InventoryStorage.Where(w => w.UnitId.Equals(item.UnitId) && w.ProductType.Equals(item.ProductType)).FirstOrDefault() != null)
                    {
                        item.Visible = true;
                        foreach (StorageItem sItem in item.UnitItemCollection)
                        {
                            sItem.Visible = true;
                        }
                    }
                    else
                    {
                        item.Visible = false;
                        foreach (StorageItem sItem in item.UnitItemCollection)
                        {
                            sItem.Visible = false;
                        } 
                    }
                }

                if ((object)ListView_BasketItem != null)
                {
                    ListView_BasketItem.FilterDescriptors.Clear();
                    ListView_BasketItem.FilterDescriptors.Add(FilterDescriptor());
                }
            }
            else if (cbi.Content.Equals("Not Match"))
            {
                // "Not Match" is the reverse: an item is visible only when the inventory has no
                // item with the same UnitId and ProductType, and the Visible filter is then added
                // to the list.
                foreach (StorageItem item in __storageManager.BasketStorage)
                {
                    if (__storageManager.InventoryStorage.Where(w => w.UnitId.Equals(item.UnitId) && w.ProductType.Equals(item.ProductType)).FirstOrDefault() == null)
                    {
                        item.Visible = true;
                        foreach (StorageItem sItem in item.UnitItemCollection)
                        {
                            sItem.Visible = true;
                        }
                    }
                    else
                    {
                        item.Visible = false;
                        foreach (StorageItem sItem in item.UnitItemCollection)
                        {
                            sItem.Visible = false;
                        } 
                    }
                }

                if ((object)ListView_BasketItem != null)
                {
                    ListView_BasketItem.FilterDescriptors.Add(FilterDescriptor());
                }
            }

            // Runs after every choice, so each change of search type leaves all hierarchy rows
            // collapsed.
            ListView_BasketItem.CollapseAllHierarchyItems();
        }
    }
}
