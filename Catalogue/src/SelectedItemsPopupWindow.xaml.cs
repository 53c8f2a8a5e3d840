/*
 * Shows a list of StorageItem rows in ListView_CatalogItem and keeps four shared storages of a
 * StorageManager (highlight, basket, inventory, paper product) in step with checkbox changes. Each
 * change goes first to the storage through AddRange or Remove, then to the owning MainWindow as
 * strings built from the unit items. Every handler casts Owner to MainWindow, so the owner must be
 * set before any of them run. ViewSelectedItems must be called to fill the list and to choose
 * which checkbox columns are enabled for the owner's current tab mode. Double-click, header
 * sorting and closing also report to the owner.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using Catalogue.CustomControll;
using Catalogue.Manager;
using Catalogue.Repository;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows.Data;
using System.Linq;

namespace Catalogue
{
    /// <summary>
    /// SelectedItemsPopupWindow.xaml에 대한 상호 작용 논리입니다.
    /// </summary>
    public partial class SelectedItemsPopupWindow : Window
    {
        /// <summary>
        /// Backing field for CatalogItemCollection; after ViewSelectedItems it is the same
        /// collection object the list view is bound to.
        /// </summary>
        private ObservableCollection<StorageItem> __ItemInfo;

        public ObservableCollection<StorageItem> CatalogItemCollection
        {
            get { return __ItemInfo; }
            set { __ItemInfo = value; }
        }

        StorageManager __storageManager;

        /// <summary>
        /// Stores the manager and subscribes to its four storages' change events before the XAML is
        /// loaded. The ref parameter is only read, so the field keeps the object the caller's
        /// variable held at construction time.
        /// </summary>
        public SelectedItemsPopupWindow(ref StorageManager storageManager)
        {
            __storageManager = storageManager;

            __storageManager.HighlightStorage.CollectionChanged += HighlightStorage_CollectionChanged;
            __storageManager.BasketStorage.CollectionChanged += BasketStorage_CollectionChanged;
            __storageManager.InventoryStorage.CollectionChanged += InventoryStorage_CollectionChanged;
            __storageManager.PaperProductStorage.CollectionChanged += PaperProductStorage_CollectionChanged;

            InitializeComponent();
        }

        private void HighlightStorage_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }
        private void PaperProductStorage_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }
        private void InventoryStorage_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }
        private void BasketStorage_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Handles a row's highlight checkbox. The IsMouseOver guard limits processing to changes
        /// made with the pointer on that box. Changes raised while the pointer is elsewhere, such
        /// as those from the bulk handlers setting item flags, are skipped, so the storage is not
        /// updated twice.
        /// </summary>
        private void CheckBox_HighlightChecked(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = e.OriginalSource as CheckBox;
            if (checkBox.IsMouseOver == true)
            {
                // The row item is taken from the ContentPresenter that templates the checkbox, so
                // the checkbox must live in such a template. The branch reads the item's flag, not
                // the checkbox, so the flag must already hold the new state.
                StorageItem item = ((ContentPresenter)checkBox.TemplatedParent).Content as StorageItem;
                if (item.InHighlight == true)
                {
                    this.__storageManager.AddRange(StorageManager.STORAGE_TYPE.HIGHLIGHT, item, true);
                    // The owner is called once per unit item with that unit's built string, not
                    // once for the row.
                    foreach (StorageItem unitItem in item.UnitItemCollection)
                    {
                        ((MainWindow)this.Owner).AddHighlightItem(unitItem.ToItemBuilder().ToString());
                    }
                }
                else
                {
                    this.__storageManager.Remove(StorageManager.STORAGE_TYPE.HIGHLIGHT, item, true);
                    foreach (StorageItem unitItem in item.UnitItemCollection)
                    {
                        ((MainWindow)this.Owner).RemoveHighlightItem(unitItem.ToItemBuilder().ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Handles a row's basket checkbox, using the same mouse-over guard and row lookup as the
        /// highlight handler.
        /// </summary>
        private void CheckBox_BasketChecked(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = e.OriginalSource as CheckBox;
            if (checkBox.IsMouseOver == true)
            {
                StorageItem item = ((ContentPresenter)checkBox.TemplatedParent).Content as StorageItem;
                if (item.InBasket == true)
                {
                    // On adding, the owner receives an empty list; only the storage gets the item
                    // itself.
                    this.__storageManager.AddRange(StorageManager.STORAGE_TYPE.BASKET, item, true);
                    ((MainWindow)this.Owner).AddBasketItem(new List<string>());
                }
                else
                {
                    this.__storageManager.Remove(StorageManager.STORAGE_TYPE.BASKET, item, true);
                    foreach (StorageItem unitItem in item.UnitItemCollection)
                    {
                        // A unit's string is passed for removal only when the row is in neither
                        // inventory nor paper product. For example, unchecking basket on a row
                        // still in inventory calls RemoveBasketItem with an empty list once per
                        // unit.
                        if (item.InInventory == false && item.InPaperProductManagerment == false)
                        {
                            ((MainWindow)this.Owner).RemoveBasketItem(new List<string> { unitItem.ToItemBuilder().ToString() });
                        }
                        else
                        {
                            ((MainWindow)this.Owner).RemoveBasketItem(new List<string>());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles a row's inventory checkbox; it mirrors the basket handler with basket and
        /// inventory swapped.
        /// </summary>
        private void CheckBox_InventoryChecked(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = e.OriginalSource as CheckBox;
            if (checkBox.IsMouseOver == true)
            {
                StorageItem item = ((ContentPresenter)checkBox.TemplatedParent).Content as StorageItem;
                if (item.InInventory == true)
                {
                    this.__storageManager.AddRange(StorageManager.STORAGE_TYPE.INVENTORY, item, true);
                    ((MainWindow)this.Owner).AddInventoryItem(new List<string>());
                }
                else
                {
                    this.__storageManager.Remove(StorageManager.STORAGE_TYPE.INVENTORY, item, true);
                    foreach (StorageItem unitItem in item.UnitItemCollection)
                    {
                        // A unit's string is removed from the owner only if the row is in neither
                        // basket nor paper product. Otherwise an empty list is sent.
                        if (item.__inBasket == false && item.InPaperProductManagerment == false)
                        {
                            ((MainWindow)this.Owner).RemoveInventoryItem(new List<string> { unitItem.ToItemBuilder().ToString() });
                        }
                        else
                        {
                            ((MainWindow)this.Owner).RemoveInventoryItem(new List<string>());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles a row's paper product checkbox. Unlike basket and inventory, adding passes each
        /// unit's string to the owner.
        /// </summary>
        private void CheckBox_PaperProductChecked(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = e.OriginalSource as CheckBox;
            if (checkBox.IsMouseOver == true)
            {
                StorageItem item = ((ContentPresenter)checkBox.TemplatedParent).Content as StorageItem;
                if (item.InPaperProductManagerment == true)
                {
                    this.__storageManager.AddRange(StorageManager.STORAGE_TYPE.PAPER_PRODUCT_MANAGEMENT, item, true);

                    foreach (StorageItem unitItem in item.UnitItemCollection)
                    {
                        ((MainWindow)this.Owner).AddPaperProductManagementItem(
                            new List<string> { unitItem.ToItemBuilder().ToString() });
                    }
                }
                else
                {
                    this.__storageManager.Remove(StorageManager.STORAGE_TYPE.PAPER_PRODUCT_MANAGEMENT, item, true);

                    foreach (StorageItem unitItem in item.UnitItemCollection)
                    {
                        // Removal sends the unit string only when the row is in neither inventory
                        // nor basket.
                        if (item.InInventory == false && item.InBasket == false)
                        {
                            ((MainWindow)this.Owner).RemovePaperProductManagementItem(
                                new List<string> { unitItem.ToItemBuilder().ToString() });
                        }
                        else
                        {
                            ((MainWindow)this.Owner).RemovePaperProductManagementItem(new List<string>());
                        }
                    }
                }

                ((MainWindow)this.Owner).MessageSend();
            }
        }

        /// <summary>
        /// Applies the header highlight checkbox to every row in view order. The cast of IsChecked
        /// to bool throws if the header box is ever left in the indeterminate state.
        /// </summary>
        private void CheckBox_HightlightAll_Click(object sender, RoutedEventArgs e)
        {
            using(new WaitCursor())
            {
                CheckBox checkBox = e.OriginalSource as CheckBox;

                foreach (StorageItem item in ListView_CatalogItem.Items)
                {
                    // Each row is scrolled into view before its flag is set.
                    ListView_CatalogItem.ScrollIntoView(item);
                    
                    item.InHighlight = (bool)checkBox.IsChecked;
                    if (item.InHighlight == true)
                    {
                        this.__storageManager.AddRange(StorageManager.STORAGE_TYPE.HIGHLIGHT, item, true);
                    }
                    else
                    {
                        this.__storageManager.Remove(StorageManager.STORAGE_TYPE.HIGHLIGHT, item, true);
                    }
                }

                // After the loop the owner is notified once, with an empty string rather than
                // per-unit strings.
                if ((bool)checkBox.IsChecked)
                {
                    ((MainWindow)this.Owner).AddHighlightItem("");
                }
                else
                {
                    ((MainWindow)this.Owner).RemoveHighlightItem("");
                }
            }
        }

        /// <summary>
        /// Applies the header basket checkbox to every row and collects unit strings for one owner
        /// call at the end.
        /// </summary>
        private void CheckBox_BasketAll_Click(object sender, RoutedEventArgs e)
        {
            using (new WaitCursor())
            {
                List<string> list = new List<string>();

                CheckBox checkBox = e.OriginalSource as CheckBox;

                foreach (StorageItem item in ListView_CatalogItem.Items)
                {
                    // Strings are collected before the flag changes, from rows in neither
                    // inventory nor paper product, whether or not the row was already in the
                    // basket. The same list is used for both adding and removing.
                    if (item.InInventory == false && item.InPaperProductManagerment == false)
                    {
                        foreach (StorageItem unitItem in item.UnitItemCollection)
                        {
                            list.Add(unitItem.ToItemBuilder().ToString());
                        }
                    }

                    ListView_CatalogItem.ScrollIntoView(item);

                    item.InBasket = (bool)checkBox.IsChecked;
                    if (item.InBasket == true)
                    {
                        this.__storageManager.AddRange(StorageManager.STORAGE_TYPE.BASKET, item, true);
                    }
                    else
                    {
                        this.__storageManager.Remove(StorageManager.STORAGE_TYPE.BASKET, item, true);
                    }
                }

                if ((bool)checkBox.IsChecked)
                {
                    ((MainWindow)this.Owner).AddBasketItem(list);
                }
                else
                {
                    ((MainWindow)this.Owner).RemoveBasketItem(list);
                }
            }
        }

        /// <summary>
        /// Applies the header inventory checkbox to every row. It mirrors the basket bulk handler,
        /// collecting unit strings from rows in neither basket nor paper product.
        /// </summary>
        private void CheckBox_InventoryAll_Click(object sender, RoutedEventArgs e)
        {
            using (new WaitCursor())
            {
                CheckBox checkBox = e.OriginalSource as CheckBox;

                List<string> list = new List<string>();

                foreach (StorageItem item in ListView_CatalogItem.Items)
                {
                    if (item.InBasket == false && item.InPaperProductManagerment == false)
                    {
                        foreach (StorageItem unitItem in item.UnitItemCollection)
                        {
                            list.Add(unitItem.ToItemBuilder().ToString());
                        }
                    }

                    ListView_CatalogItem.ScrollIntoView(item);

                    item.InInventory = (bool)checkBox.IsChecked;
                    if (item.InInventory == true)
                    {
                        this.__storageManager.AddRange(StorageManager.STORAGE_TYPE.INVENTORY, item, true);
                    }
                    else // 일괄 선택 해제
                    {
                        this.__storageManager.Remove(StorageManager.STORAGE_TYPE.INVENTORY, item, true);
                    }
                }

                if ((bool)checkBox.IsChecked)
                {
                    ((MainWindow)this.Owner).AddInventoryItem(list);
                }
                else
                {
                    ((MainWindow)this.Owner).RemoveInventoryItem(list);
                }
            }
        }

        /// <summary>
        /// Applies the header paper product checkbox to every row, then calls MessageSend on the
        /// owner once.
        /// </summary>
        private void CheckBox_PaperProductAll_Click(object sender, RoutedEventArgs e)
        {
            using (new WaitCursor())
            {
                CheckBox checkBox = e.OriginalSource as CheckBox;

                // The count check keeps an empty list from indexing Items[-1]. The view is
                // scrolled to the last row and back to the first before the loop.
                if (ListView_CatalogItem.Items.Count > 0)
                {
                    ListView_CatalogItem.ScrollIntoView(ListView_CatalogItem.Items[ListView_CatalogItem.Items.Count - 1]);
                    ListView_CatalogItem.ScrollIntoView(ListView_CatalogItem.Items[0]);
                }

                List<string> list = new List<string>();

                foreach (StorageItem item in ListView_CatalogItem.Items)
                {
                    if (item.InInventory == false && item.InBasket == false)
                    {
                        // Here the row's own built string is collected, not those of its unit
                        // items as in the row handler.
                        list.Add(item.ToItemBuilder().ToString());
                    }

                    ListView_CatalogItem.ScrollIntoView(item);

                    item.InPaperProductManagerment = (bool)checkBox.IsChecked;
                    if (item.InPaperProductManagerment == true)
                    {
                        this.__storageManager.AddRange(StorageManager.STORAGE_TYPE.PAPER_PRODUCT_MANAGEMENT, item, true);
                    }
                    else
                    {
                        this.__storageManager.Remove(StorageManager.STORAGE_TYPE.PAPER_PRODUCT_MANAGEMENT, item, true);
                    }
                }

                if ((bool)checkBox.IsChecked)
                {
                    ((MainWindow)this.Owner).AddPaperProductManagementItem(list);
                }
                else
                {
                    ((MainWindow)this.Owner).RemovePaperProductManagementItem(list);
                }

                ((MainWindow)this.Owner).MessageSend();
            }
        }

        /// <summary>
        /// Double-click makes the selected row the only highlighted one, or clears highlighting if
        /// it was already highlighted. The map is centered on the row's first unit item.
        /// </summary>
        private void ListView_CatalogItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (ListView_CatalogItem.SelectedItem == null)
                return;

            // The old flag is read before the loop below resets every row's flag. Without this,
            // the toggle would always see false.
            bool oldValue = ((StorageItem)ListView_CatalogItem.SelectedItem).InHighlight;

            ((MainWindow)this.Owner).RemoveHighlightItemAll();

            foreach (StorageItem item in ListView_CatalogItem.Items)
            {
                item.InHighlight = false;
            }

            StorageItem selectedItem = (StorageItem)ListView_CatalogItem.SelectedItem;
            // FirstOrDefault gives null for a row with no units; Change_MapLayerCenter then does
            // nothing.
            Change_MapLayerCenter(selectedItem.UnitItemCollection.FirstOrDefault());
            __storageManager.HighlightStorage.Remove(selectedItem); // 더블클릭 하이라이트 오류
            // Toggling the captured value means a second double-click on the same row leaves it
            // unhighlighted. For example, if oldValue is true, InHighlight becomes false and
            // nothing is added.
            selectedItem.InHighlight = !oldValue;
            
            if(selectedItem.InHighlight)
            {
                this.__storageManager.AddRange(StorageManager.STORAGE_TYPE.HIGHLIGHT, selectedItem, !oldValue);
                foreach (StorageItem unitItem in selectedItem.UnitItemCollection)
                {
                    ((MainWindow)this.Owner).AddHighlightItem(unitItem.ToItemBuilder().ToString());
                }
            }
        }

        private void Window_Closed(object sender, EventArgs e)  
        {
            ((MainWindow)this.Owner).CloseSelectedItemsPopup();
        }

        /// <summary>
        /// Sorts the list by the property name held in the clicked header's Tag. No sort yields
        /// ascending, a different column replaces the sort with ascending, and the same column
        /// flips direction.
        /// </summary>
        private void Item_Sorting(object sender, RoutedEventArgs e)
        {
            var column = (sender as GridViewColumnHeader).Tag;
            var dataView = (CollectionView)CollectionViewSource.GetDefaultView(ListView_CatalogItem.ItemsSource);

            // With no sort description present, the first click sorts ascending and returns.
            if (dataView.SortDescriptions.Count < 1)
            {
                dataView.SortDescriptions.Add(new SortDescription(column.ToString(), ListSortDirection.Ascending));
                return;
            }

            // ViewSelectedItems installs a ScaleForSort sort, so the first header click usually
            // lands here and replaces it. Clicking one header twice then gives ascending, then
            // descending.
            var currentsort = dataView.SortDescriptions[0];

            // 다른 컬럼을 선택한경우 소팅 초기화.
            if (!currentsort.PropertyName.Equals(column))
            {
                dataView.SortDescriptions.Clear();
                dataView.SortDescriptions.Add(new SortDescription(column.ToString(), ListSortDirection.Ascending));
                return;
            }

            // 오름차순, 내림차순 전환 처리.
            var sortDec = dataView.SortDescriptions[0];
            // Clearing before adding keeps at most one sort description.
            dataView.SortDescriptions.Clear();

            if (sortDec.PropertyName.Equals(column))
            {
                if (sortDec.Direction.Equals(ListSortDirection.Ascending))
                    dataView.SortDescriptions.Add(new SortDescription(column.ToString(), ListSortDirection.Descending));
                else
                    dataView.SortDescriptions.Add(new SortDescription(column.ToString(), ListSortDirection.Ascending));
            }
        }

        /// <summary>
        /// Binds a new item list and resets the header checkboxes and per-row enable flags for the
        /// owner's current tab mode.
        /// </summary>
        public void ViewSelectedItems(ObservableCollection<StorageItem> itemList)
        {
            // 팝업창 다시 열때 스크랩 리스트에 값 남아 있는 문제
            if (__ItemInfo != null)
            {
                // The previously shown collection is emptied in place, so the caller's earlier
                // list object is cleared too, before the new one is bound.
                __ItemInfo.Clear();
            }
            this.CheckBox_HightlightAll.IsChecked = false;
            this.CheckBox_BasketAll.IsChecked = false;
            this.CheckBox_InventoryAll.IsChecked = false;
            this.CheckBox_PaperProductAll.IsChecked = false;

            this.__ItemInfo = itemList;
            this.ListView_CatalogItem.ItemsSource = itemList;
            // Default order is ascending by ScaleForSort through the view's SortDescriptions.
            this.ListView_CatalogItem.Items.SortDescriptions.Add(new SortDescription("ScaleForSort", ListSortDirection.Ascending));

            // Bulk and row selection are re-enabled on every call, because an earlier call in
            // another tab mode may have disabled them.
            this.CheckBox_PaperProductAll.IsEnabled = true;
            this.CheckBox_BasketAll.IsEnabled = true;
            this.CheckBox_InventoryAll.IsEnabled = true;
            // Rows are enumerated through the view after binding, so every bound item gets its
            // flags reset.
            foreach (StorageItem item in ListView_CatalogItem.Items)
            {
                item.IsBasketEnabled = true;
                item.IsInventoryEnabled = true;
                item.IsPaperProductEnabled = true;
            }
            // The mode is compared by its string form. "PaperProductManagement" disables basket
            // and inventory, "Paper" leaves all columns enabled, and any other mode disables only
            // paper product.
            if (((MainWindow)this.Owner).__currentTabMode. ToString().Equals("PaperProductManagement"))
            {
                this.CheckBox_BasketAll.IsEnabled = false;
                this.CheckBox_InventoryAll.IsEnabled = false;
                
                foreach (StorageItem item in ListView_CatalogItem.Items)
                {
                    item.IsBasketEnabled = false;
                    item.IsInventoryEnabled = false;
                }
            }
            else if (((MainWindow)this.Owner).__currentTabMode.ToString().Equals("Paper") == false)
            {
                this.CheckBox_PaperProductAll.IsEnabled = false;

                foreach (StorageItem item in ListView_CatalogItem.Items)
                {
                    item.IsPaperProductEnabled = false;
                }
            }
        }

        /// <summary>
        /// Asks the owner to center the map on the given item's product type, number and scale; a
        /// null item is ignored.
        /// </summary>
        private void Change_MapLayerCenter(StorageItem selectedItem)
        {
            if (selectedItem != null)
            {
                ((MainWindow)this.Owner).MoveMapCellCenterAt(selectedItem.ProductType, selectedItem.ProductNo, selectedItem.Scale);
            }
        }
    }
}
