/*
 * Lets the user import a list of charts from a UTF-8 text file into the basket, inventory or
 * highlight storage of a shared StorageManager. Opening a file fills __chartList and shows its
 * lines in a preview box. Pressing OK matches each line against the map cells of the product type
 * chosen in the combo box. It then adds the matching cells to the storage picked by the radio
 * buttons, writes that storage's full contents to its file and refreshes the owner window. The
 * window expects its Owner to be a MainWindow.
 */
using Catalog;
using Catalog.Map.Model;
using Catalogue.CustomControll;
using Catalogue.Manager;
using Catalogue.Repository;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace Catalogue
{
    /// <summary>
    /// ImportChartPopupWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ImportChartPopupWindow : Window
    {
        #region Properties

        /// <summary>
        /// Shared with the caller; imported items are added to it, and its storages are read back
        /// when the map layer is refreshed.
        /// </summary>
        private StorageManager __storageManager;
        /// <summary>
        /// Every line of the opened file is appended here, blank lines included; the list is
        /// cleared on each open.
        /// </summary>
        private List<String> __chartList = new List<String>();

        // Caller Window
        public Window __caller = null;

        // DATA TYPE
        private StorageManager.STORAGE_TYPE STORAGE_TYPE = StorageManager.STORAGE_TYPE.BASKET;

        #endregion

        #region Constructor

        /// <summary>
        /// Keeps the caller's StorageManager so that items added here are visible to the owner
        /// window afterwards.
        /// </summary>
        public ImportChartPopupWindow(ref StorageManager storageManager)
        {
            this.__storageManager = storageManager;

            InitializeComponent();
        }

        #endregion

        #region Event Methods

        /// <summary>
        /// Handles all three buttons by control name. OK runs Load_ChartList before Add_MapLayer so
        /// the newly added items are included when the storage is written and shown. If the owner
        /// has a selected-item popup open, that popup is shown again with its collection looked up
        /// in the storage manager, and then this window closes.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;

            if (btn.Name.Equals("Button_Open_ChartList"))
            {
                using (WaitCursor wait = new WaitCursor())
                {
                    this.Open_ChartList();
                }
            }
            else if (btn.Name.Equals("Button_Ok"))
            {
                using (WaitCursor wait = new WaitCursor())
                {
                    this.Load_ChartList();

                    this.Add_MapLayer();

                    if (((MainWindow)Owner).__selectedItemPopup != null)
                    {
                        ((MainWindow)Owner).Show_SelectedPopupWindow(this.__storageManager.Find(((MainWindow)Owner).__selectedItemPopup.CatalogItemCollection), true);
                    }
                    this.Close();
                }
            }
            else if (btn.Name.Equals("Button_Cancel"))
            {
                this.Close();
            }
        }

        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            RadioButton rbtn = sender as RadioButton;

            // Any radio button other than the basket and inventory ones selects the highlight
            // storage.
            if (rbtn.Name.Equals("RadioButton_CopyBasket"))
            {
                STORAGE_TYPE = StorageManager.STORAGE_TYPE.BASKET;
            }
            else if (rbtn.Name.Equals("RadioButton_CopyInventory"))
            {
                STORAGE_TYPE = StorageManager.STORAGE_TYPE.INVENTORY;
            }
            else
            {
                STORAGE_TYPE = StorageManager.STORAGE_TYPE.HIGHLIGHT;
            }
        }

        /// <summary>
        /// Brings the owner main window back to the front when this popup closes.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            ((MainWindow)Owner).Activate();

            this.Close();
        }

        #endregion

        private void Open_ChartList()
        {
            #region Load File

            // Configure Open File Dialog box
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.DefaultExt = ".txt"; // Default file extension
            dlg.Filter = "Chart List Files (*.txt)|*.txt"; // Filter files by extension

            // Show Open File Dialog box
            bool? result = dlg.ShowDialog();

            // Process Open File Dialog box results
            if (result == true)
            {
                // Open document
                string fileName = dlg.FileName;

                // The list is cleared only after the dialog returns true, so cancelling keeps the
                // lines of the previously opened file.
                TextBox_FilePath.Text = fileName;

                __chartList.Clear();

                using (System.IO.StreamReader rd = new System.IO.StreamReader(new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read), System.Text.Encoding.UTF8))
                {
                    StringBuilder sb = new StringBuilder();

                    string line = null;
                    while((line = rd.ReadLine()) != null)
                    {
                        __chartList.Add(line);

                        // Each line is echoed with a CRLF so the preview box shows the file one
                        // entry per line.
                        sb.AppendFormat("{0}", (line + "\r\n"));
                    }

                    TextBox_ChartList.Text = sb.ToString();
                }

                // Enables the storage radio buttons once a file has been read.
                Controll_IsEnable(true);
            }

            #endregion
        }

        private void Load_ChartList()
        {
            // Requires an item to be selected in ComboBox_ProductType; its Tag gives the product
            // type used to fetch the map cells.
            string productType = ((ComboBoxItem)ComboBox_ProductType.SelectedItem).Tag.ToString();

            MapCellCollection cells = new MapCellCollection();
            cells = ((MainWindow)Owner).__mapManager.GetMapObject(productType).Cells;

            
            StringBuilder sb = new StringBuilder("These products could not be found:\r\n");

            foreach (String unit in __chartList)
            {
                // If the line equals a cell Name, uid takes that cell's UnitId; otherwise uid
                // stays null.
                String uid = cells.Where(s1 => s1.Name.Equals(unit)).Select(s2 => s2.UnitId).FirstOrDefault();
                // A line matches by UnitId, by Name, or by sharing the UnitId of a name match, so
                // a name pulls in every cell under the same unit. Example: line "A1" names a cell
                // with UnitId "U7", so all cells with UnitId "U7" are added, ordered by UnitId.
                var mapCell = cells.Where(s => s.UnitId.Equals(unit) || s.Name.Equals(unit) || s.UnitId.Equals(uid)).OrderBy(s => s.UnitId);
                if (mapCell.Count() > 0)
                {
                    foreach (MapCell mc in mapCell)
                    {
                        StorageItem item = new StorageItem(productType, mc, "");

                        __storageManager.Add(STORAGE_TYPE, item, false);
                    }
                }
                else
                {
                    // Unmatched lines are collected after the header, one per line.
                    sb.Append("\r\n" + unit);
                }
            }

            // The header plus its CRLF is 36 characters (34 + 2), so a greater length means at
            // least one line was unmatched. In that case a not-found window owned by the main
            // window is shown without blocking.
            if (sb.Length > 36)
            {
                NotFoundWindow notfound = new NotFoundWindow() { Owner = this.Owner, NotFoundString = sb.ToString() };
                notfound.Show();
            }
        }

        /// <summary>
        /// Alternative matching that uses UnitId only for the "AVCS" product type and Name for
        /// every other type, and reports misses in a message box.
        /// </summary>
        private void Load_ChartList_Org()
        {
            string productType = ((ComboBoxItem)ComboBox_ProductType.SelectedItem).Tag.ToString();

            MapCellCollection cells = new MapCellCollection();
            cells = ((MainWindow)Owner).__mapManager.GetMapObject(productType).Cells;


            // The set drops duplicate lines, so each missing entry is reported once.
            HashSet<String> hashSet = new HashSet<string>(__chartList);

            hashSet.Contains("X");

            StringBuilder sb = new StringBuilder("These products could not be found:\r\n");

            IEnumerable<string> missing;
            if (productType.Equals("AVCS"))
            {
                missing = hashSet.Except(cells.Select(s => s.UnitId).ToList());
            }
            else
            {
                missing = hashSet.Except(cells.Select(s => s.Name).ToList());
            }

            // At most ten missing entries are listed, and with more the first ten are followed by
            // a "..." line. Example: 12 misses show 10 names and then "...".
            if (missing.Count() > 0)
            {
                if (missing.Count() > 10)
                {
                    sb.Append(string.Join("\r\n", missing.Take(10).ToArray())).Append("\r\n...");
                }
                else
                {
                    sb.Append(string.Join("\r\n", missing.ToArray()));
                }


                MessageBox.Show(sb.ToString(), "Product not found");
            }

            if (productType.Equals("AVCS"))
            {
                foreach (String unitId in __chartList)
                {
                    var mapCell = cells.Where(s => s.UnitId.Equals(unitId)).OrderBy(s => s.UnitId);
                    if (mapCell.Count() > 0)
                    {
                        foreach (MapCell mc in mapCell)
                        {
                            StorageItem item = new StorageItem(productType, mc, "");

                            __storageManager.Add(STORAGE_TYPE, item, false);
                        }
                    }
                }
            }
            else
            {
                foreach (String unit in __chartList)
                {
                    var mapCell = cells.Where(s => s.Name.Equals(unit)).OrderBy(s => s.UnitId);
                    if (mapCell.Count() > 0)
                    {
                        foreach (MapCell mc in mapCell)
                        {

                            StorageItem item = new StorageItem(productType, mc, "");

                            __storageManager.Add(STORAGE_TYPE, item, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the display for the chosen storage. The highlight layer is cleared first, then
        /// every item in that storage, not only the ones just imported, is turned into one string
        /// per unit item.
        /// </summary>
        private void Add_MapLayer()
        {
            List<String> items = new List<string>();

            // Reset highlight layout
            ((MainWindow)Owner).RemoveHighlightItem("");

            if (STORAGE_TYPE == StorageManager.STORAGE_TYPE.BASKET)
            {
                foreach (StorageItem item in __storageManager.BasketStorage)
                {
                    items.AddRange(item.UnitItemCollection.Select(s => s.ToItemBuilder().ToString()));
                }

                #region UPDATE FILE
                // Writes the complete basket list to its file before the main window receives the
                // same strings.
                FileHandlerClass.UpdateItems(Global.PATH_BASKET, items);
                #endregion

                ((MainWindow)Owner).AddBasketItem(items);
            }
            else if (STORAGE_TYPE == StorageManager.STORAGE_TYPE.INVENTORY)
            {
                foreach (StorageItem item in __storageManager.InventoryStorage)
                {
                    items.AddRange(item.UnitItemCollection.Select(s => s.ToItemBuilder().ToString()));
                }
                
                #region UPDATE FILE
                FileHandlerClass.UpdateItems(Global.PATH_INVENTORY, items);
                #endregion

                ((MainWindow)Owner).AddInventoryItem(items);
            }
            else
            {
                foreach (StorageItem item in __storageManager.HighlightStorage)
                {
                    items.AddRange(item.UnitItemCollection.Select(s => s.ToItemBuilder().ToString()));
                }

                #region UPDATE FILE
                // This branch saves the highlight strings to file, while the main window is called
                // with an empty string rather than with the list.
                FileHandlerClass.UpdateItems(Global.PATH_HIGHLIGHT, items);
                #endregion

                ((MainWindow)Owner).AddHighlightItem("");
            }

            items.Clear();
            items = null;
        }

        /// <summary>
        /// Only the three radio buttons follow value; the product combo box and OK button are
        /// enabled whichever value is passed.
        /// </summary>
        private void Controll_IsEnable(Boolean value)
        {
            this.ComboBox_ProductType.IsEnabled = true;

            this.RadioButton_CopyBasket.IsEnabled = value;
            this.RadioButton_CopyInventory.IsEnabled = value;
            this.RadioButton_Highlight.IsEnabled = value;

            this.Button_Ok.IsEnabled = true;
        }
    }
}
