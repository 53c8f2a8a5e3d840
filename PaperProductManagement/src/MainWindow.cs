/*
 * Keeps a ship list of paper chart products and a list of inventory items, and syncs the ship list
 * with a text file under Global.PATH_PAPERMANGEMENT and with a running process named "Catalog". At
 * startup the constructor loads the inventory from SQLite and groups the saved ship lines by
 * UnitId, then binds both list views. Button clicks and grid edits change __shipList, rewrite its
 * backing file through Repository.FileHandlerClass, and then call MessageSend to notify Catalog
 * over WM_COPYDATA. Going the other way, WndProc listens for a "CATALOG" message and reloads the
 * ship list from the same file. Adding items to the ship list runs DBquery, which expands a chart
 * into one entry per matching TB_INFO_CELL row.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;
using MessageBox = System.Windows.MessageBox;
using Binding = System.Windows.Data.Binding;

using Handler = PaperProductManagement.Handler;
using CustomControll = PaperProductManagement.CustomControll;
using Repository = PaperProductManagement.Repository;
using Catalog.Client;
using Feather.Core;

#pragma warning disable 1591

namespace PaperProductManagement
{
    /// <summary>
    /// MainWindow.xaml에 대한 상호 작용 논리
    /// </summary> 
    public partial class MainWindow : Window, IComponentConnector, IStyleConnector
    {

        //https://msdn.microsoft.com/ko-kr/library/windows/desktop/aa963452.aspx
        private const int WM_COPYDATA = 0x004A;

        [DllImport("user32.dll", EntryPoint = "PostMessage", CharSet = CharSet.Unicode)]
        public static extern bool PostMessage(IntPtr hWnd, uint Msg, uint wParam, ref COPYDATASTRUCT lParam);

        /// <summary>
        /// Takes COPYDATASTRUCT by ref, so the struct is marshaled and its address is passed as
        /// lParam. The call blocks until the target window has handled the message.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, uint wParam, ref COPYDATASTRUCT lParam);


        #region Attribute 

        /// <summary>
        /// Holds the last product window opened by Btn_AddProduct. CheckActiveWindow, not this
        /// field, decides whether a new window is opened.
        /// </summary>
        private ProductInfoWindow __ProductInfoWindow;
        /// <summary>
        /// Stays true until Window_Loaded runs. ComboBoxAutoGB_SelectionChanged checks it so that
        /// selection changes fired during initial binding write nothing to the file.
        /// </summary>
        public bool __isLoading = true;

        /// <summary>
        /// The list views are bound to the collection instance that exists at construction. Mutate
        /// that instance in place so the grid keeps showing the changes.
        /// </summary>
        public ObservableCollection<Repository.ManageItem> ShipList
        {
            get { return __shipList; }
            set { __shipList = value; }
        }
        public ObservableCollection<Repository.ManageItem> TorvelinList
        {
            get { return __torvelinList; }
            set { __torvelinList = value; }
        }
        private ShipInventory __selectedItem = new ShipInventory();

        private ObservableCollection<Repository.ManageItem> __shipList = new ObservableCollection<Repository.ManageItem>();
        private ObservableCollection<Repository.ManageItem> __torvelinList = new ObservableCollection<Repository.ManageItem>();



        #endregion

        #region Class Initialize

        public MainWindow()
        {
            // Controls must exist before the lines below touch them. Load_PaperProduct fills both
            // collections before they are assigned as ItemsSource.
            InitializeComponent();
            Global.SetGlobalPath();

            Load_PaperProduct();

            ListView_ShipItemList.ItemsSource = ShipList;
            ListView_TorvelinItemList.ItemsSource = TorvelinList;

            Combobox_Search.SelectedIndex = 0;

            this.Title += " ( Ver. " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString() + " )";
        }

        //---------------- Button Action ------------------

        //초기 로딩 완료시 (초기에 한번만 실행됨)
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // From here on, combo selection changes count as user edits and are persisted.
            __isLoading = false;

            ListView_ShipItemList.SelectedItem = null; //초기 로딩시 더블클릭하는 현상을 방지하기 위해
        }
        private void Window_Closed(object sender, EventArgs e)
        {
            Handler.ProcessHandler.ProcessStart(Global.PATH_PARENT, "TORVELIN e-Manager.exe");
        }


        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;

            // Each branch tests a distinct Name, so only one block runs per click, even though the
            // checks are separate ifs.
            if (btn.Name.Equals("Btn_AddProduct"))
            {
                using (new CustomControll.WaitCursor())
                {
                    if (!CheckActiveWindow("ProductAddWindow"))
                    {
                        // Receives the __shipList field itself by ref, so the child window works
                        // on the same collection the ship grid shows. Owner keeps it tied to this
                        // window.
                        __ProductInfoWindow = new ProductInfoWindow(ref __shipList)
                        {
                            Owner = (Window)this
                        };
                        __ProductInfoWindow.Show();
                    }
                }
            }

            if (btn.Name.Equals("Btn_RemoveProduct"))
            {
                RemoveFromShipList(ListView_ShipItemList.SelectedItems.Reverse().ToList()); //SelectedItems.Reverse()는 InvalidOperation exception 을 방지하기 위함
                ListView_ShipItemList.ItemsSource = __shipList;
                this.MessageSend("PAPER_PRODUCT");
            }

            if (btn.Name.Equals("Short_ADD_Load"))
            {
#pragma warning disable 618
                // ToList copies the selection first, so changes made while adding do not alter the
                // sequence being iterated.
                AddToShipList(ListView_TorvelinItemList.SelectedItems.ToList());
                this.MessageSend("PAPER_PRODUCT");
            }


            if (btn.Name.Equals("Btn_LoadShipList"))
            {
                Load_ShipList();
                this.MessageSend("PAPER_PRODUCT");
            }

            if (btn.Name.Equals("Btn_SaveShipList"))
            {
                Save_ShipList();
            }

            if (btn.Name.Equals("Btn_LoadTorvelinList"))
            {
                Load_TORVELINList();
            }


            if (btn.Name.Equals("Btn_TORVELIN_SelectAll"))
            {
                // The button's own caption records the toggle state. The SelectionChanged handlers
                // keep it in step when the user selects rows by hand.
                if (btn.Content.Equals("Select All"))
                {
                    ListView_TorvelinItemList.SelectAll();
                    btn.Content = "Deselect All";

                    ListView_TorvelinItemList.Focus();
                }
                else
                {
                    ListView_TorvelinItemList.SelectedItems.Clear();
                    btn.Content = "Select All";
                }
            }

            if (btn.Name.Equals("Btn_Remove_TORVELINList"))
            {
                RemoveFromTorvelinList();
            }

            if (btn.Name.Equals("Btn_Search"))
            {
                String selected_value = this.Combobox_Search.Text;

                // "ALL" removes filtering. "N" or "Y" filters on AutoGB. Any other combo text
                // shows only rows whose IsDiff is true.
                if (selected_value.Equals("ALL"))
                {
                    if (this.ListView_ShipItemList != null)
                    {
                        this.ListView_ShipItemList.FilterDescriptors.Clear();
                    }
                }
                else if (selected_value.Equals("N") || selected_value.Equals("Y"))
                {
                    if (this.ListView_ShipItemList != null)
                    {
                        this.ListView_ShipItemList.FilterDescriptors.Clear();
                        this.ListView_ShipItemList.FilterDescriptors.Add(FilterDescriptor(selected_value));
                    }
                }
                else
                {
                    if (this.ListView_ShipItemList != null)
                    {
                        this.ListView_ShipItemList.FilterDescriptors.Clear();
                        this.ListView_ShipItemList.FilterDescriptors.Add(FilterDescriptor(null));
                    }
                }
            }

            if (btn.Name.Equals("Btn_ONBoard_SelectAll"))
            {
                if (btn.Content.Equals("Select All"))
                {
                    ListView_ShipItemList.SelectAll();
                    btn.Content = "Deselect All";

                    ListView_ShipItemList.Focus();
                }
                else
                {
                    ListView_ShipItemList.SelectedItems.Clear();
                    btn.Content = "Select All";
                }
            }

            if (btn.Name.Equals("Btn_Apply"))
            {
#pragma warning disable 618
                foreach (Repository.ManageItem item in ListView_ShipItemList.SelectedItems.ToList())
                {
                    // With "ALL" chosen, the first selected item returns at once and nothing is
                    // changed. With no selection the loop never runs.
                    if (Combobox_Search.Text.Equals("ALL"))
                    {
                        return;
                    }
                    item.AutoGB = Combobox_Search.Text;
                    // Saves each item as soon as its AutoGB changes, so any items before a failure
                    // are already persisted.
                    Update_PaperProduct(item);
                }
            }

            if (btn.Name.Equals("Btn_SaveBasket"))
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.DefaultExt = ".txt";
                saveFileDialog.Filter = "Save Basket File (*.txt)|*.txt";


                if (saveFileDialog.ShowDialog() == true)
                {
                    using (StreamWriter saveFile = new StreamWriter(saveFileDialog.FileName, false, Encoding.UTF8))
                    {
                        // Writes a header line first so a loader can check the file type, then one
                        // serialized line per row in the grid's Items, as UTF-8.
                        saveFile.WriteLine("#TYPE|BASKET");

                        foreach (Repository.ManageItem item in ListView_ShipItemList.Items)
                        {
                            saveFile.WriteLine(item.ToItemBuilder().ToString());
                        }
                        saveFile.Close();
                    }
                    // Only the selected rows are also appended to the shared basket file before
                    // Catalog is told "BASKET".
                    AddToBasket(ListView_ShipItemList.SelectedItems.ToList());
                    this.MessageSend("BASKET");
                    MessageBox.Show("The basket file has been saved.", "Save Basket File");
                }
            }
        }

        private void ListView_ShipItemList_CellEditEnded(object sender, GridViewCellEditEndedEventArgs e)
        {
            Repository.ManageItem item = (e.Cell as GridViewCell).DataContext as Repository.ManageItem;

            // Runs before the null check. Update_PaperProduct does nothing for a null item.
            Update_PaperProduct(item);
            if (item != null)
            {
                // An edition that differs from the edition recorded at boarding turns the row red
                // and sets IsDiff, which is the flag the non-Y/N search filter selects on.
                if (!(item.Edition).Equals(item.OnboardEdition))
                {
                    Style styleRed = new Style();
                    styleRed.Setters.Add(new Setter(Control.ForegroundProperty, new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red)));
                    (e.Cell.ParentRow as GridViewRow).Style = styleRed;
                    item.IsDiff = true;
                }
                else
                {
                    (e.Cell.ParentRow as GridViewRow).Style = new Style();
                    item.IsDiff = false;
                }
                this.MessageSend("PAPER_PRODUCT");
            }
        }

        private void ListView_ShipItemList_Deleting(object sender, GridViewDeletingEventArgs e)
        {
            // Deleting from the grid goes through the same path as the Remove button, so the file
            // is rewritten without those rows.
            RemoveFromShipList(e.Items);
            this.MessageSend("PAPER_PRODUCT");
        }

        private void ListView_TorvelinItemList_Deleting(object sender, GridViewDeletingEventArgs e)
        {
            RemoveFromTorvelinList();
        }

        private void ComboBoxAutoGB_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (__isLoading || __shipList == null)
            {
                return;
            }
            ComboBox combo = (ComboBox)sender;
            // IsMouseOver limits saving to changes the user makes. Tag carries the row's
            // ProductNo, used to find the item. If no item matches, FirstOrDefault gives null and
            // nothing is saved.
            if (combo != null && combo.Tag != null && combo.IsMouseOver)
            {
                Repository.ManageItem item = __shipList.Where(w => w.ProductNo.Equals(combo.Tag.ToString())).FirstOrDefault();

                Update_PaperProduct(item);
            }
        }

        private void Combobox_Search_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void ListView_ShipItemList_SelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            // Keeps the toggle caption correct. With an empty list both counts are 0, so the
            // caption reads "Deselect All".
            if (ListView_ShipItemList.SelectedItems.Count == ListView_ShipItemList.Items.Count)
            {
                Btn_ONBoard_SelectAll.Content = "Deselect All";
            }
            else
            {
                Btn_ONBoard_SelectAll.Content = "Select All";
            }
        }

        private void ListView_TorvelinItemList_SelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            if (ListView_TorvelinItemList.SelectedItems.Count == ListView_TorvelinItemList.Items.Count)
            {
                Btn_TORVELIN_SelectAll.Content = "Deselect All";
            }
            else
            {
                Btn_TORVELIN_SelectAll.Content = "Select All";
            }
        }



        private void Load_PaperProduct()
        {
            // The inventory read goes through SqlInventoryService. DbHandler is only used to map
            // each item code to a catalog code, which ChartName turns into the AutoGB text.
            Handler.DbHandler dbHandler = new Handler.DbHandler();
            using (var connection = new SQLiteConnection(Global.CONN_DB))
            using (IClientInventoryService service = new SqlInventoryService(connection, (ILogger)null))
            {
                foreach (var item in service.SelectAll())
                {
                    string autoGB = Repository.ChartType.ChartName(dbHandler.GetCatalogCode(item.ItemCode.ToString(),Global.CONN_DB.ToString()));  // 차트 원도번 -> 차트 구분에 대한 텍스트 리턴
                    __torvelinList.Add(new Repository.ManageItem(autoGB, item));
                }
            }

            // Saved lines are grouped by UnitId. The first line for a UnitId becomes the visible
            // row, and its UnitItems starts with a fresh copy parsed from the same line. Later
            // lines with that UnitId are only appended to the head's UnitItems. Example: A(U1),
            // B(U1), C(U2) gives rows A and C, with A.UnitItems = [copy of A, B].
            List<string> lists = Repository.FileHandlerClass.GetItemAllList(Global.PATH_PAPERMANGEMENT);  //__PAPERMANGEMENT * .txt 로드
            if (lists != null)
            {
                foreach (string item in lists)
                {
                    Repository.ManageItem newItem = new Repository.ManageItem(item);
                    Repository.ManageItem shipItem = ShipList.Where(w => w.UnitId.Equals(newItem.UnitId)).FirstOrDefault(); // 각단 도엽 Paper Catalog Load.

                    //합권이거나 본도일 경우
                    if (shipItem != null) // Item이 있는경우 UnitItem에 추가 (합권 또는 본도)
                    {
                        shipItem.UnitItems.Add(newItem);
                    }
                    else //Item이 없는경우
                    {
                        newItem.UnitItems = new List<Repository.ManageItem>();
                        newItem.UnitItems.Add(new Repository.ManageItem(item));

                        __shipList.Add(newItem);
                    }

                }
            }
        }
        
        #endregion

        #region Manage Database - Paper Managment Table

        /// <summary>
        /// With a value, matches AutoGB exactly, case-sensitive. With null, matches rows whose
        /// IsDiff equals "True" as a Boolean member.
        /// </summary>
        private FilterDescriptor FilterDescriptor(string value)
        {
            FilterDescriptor descriptor = new FilterDescriptor();
            if (value != null)
            {
                descriptor.Member = "AutoGB";  // 구분값과 동일 확인 : Member Parameter = ManageItem.cs 내의 property Name
                descriptor.Value = value;
                descriptor.MemberType = typeof(String);
            }
            else
            {
                descriptor.Member = "IsDiff";
                descriptor.Value = "True";
                descriptor.MemberType = typeof(Boolean);
            }
            descriptor.IsCaseSensitive = true;
            descriptor.Operator = FilterOperator.IsEqualTo;
            return descriptor;
        }

        private void Insert_PaperProduct(Repository.ManageItem item)
        {
            if (item != null)
            {
                // Stores the item as a single serialized line, the same format the loaders parse
                // back with the ManageItem(string) constructor.
                Repository.FileHandlerClass.AddItem(Global.PATH_PAPERMANGEMENT, item.ToItemBuilder().ToString());
            }

        }

        private void Delete_PaperProduct(Repository.ManageItem item)
        {
            if (item != null)
            {
                Repository.FileHandlerClass.RemoveItem(Global.PATH_PAPERMANGEMENT, item.ToItemBuilder().ToString());
            }
        }

        private void Update_PaperProduct(Repository.ManageItem item)
        {
            // An update is a delete of the item's serialized line followed by an insert of that
            // line.
            Delete_PaperProduct(item);
            Insert_PaperProduct(item);
        }

        #endregion

        //---------------- RemoveFromTorvelinList --------------------------
        private void RemoveFromTorvelinList()
        {
            using (new CustomControll.WaitCursor())
            {
                Handler.DbHandler dbHandler = new Handler.DbHandler(Global.CONN_DB);
                if (dbHandler.Open())
                {
                    // Starts the WHERE clause with a fixed condition so that each selected item
                    // can be appended uniformly as " OR ITEM_CD = ...". Quotes are doubled to stay
                    // valid inside the SQL literal.
                    String predicate = "DELETE FROM TB_INFO_INVT WHERE ITEM_CD='TORVELIN9999' "; //맨 첫쨰 데이터는 제거되지 않아서

                    foreach (Repository.ManageItem item in ListView_TorvelinItemList.SelectedItems.Reverse().ToList())
                    {
                        predicate = predicate + " OR ITEM_CD ='" + item.ProductNo.ToString().Replace("'", "''") + "'";
                        // Rows leave the grid as their condition is added. The database delete
                        // runs once, after the loop.
                        ListView_TorvelinItemList.Items.Remove(item);
                    }

                    dbHandler.DeleteBatch(predicate);
                }
                // Close runs whether or not Open succeeded.
                dbHandler.Close();
            }
        }
        //---------------- RemoveFromShipList --------------------------
        private void RemoveFromShipList(IEnumerable<object> items)
        {
            using (new CustomControll.WaitCursor())
            {
                foreach (Repository.ManageItem item in items)
                {
                    // Clears the boarding flag on the object itself, which may still be referenced
                    // from the inventory list.
                    item.OnboardYN = "";
                    __shipList.Remove(item);
                }
                // Rewrites the whole backing file from the remaining rows rather than deleting
                // lines one by one.
                Repository.FileHandlerClass.UpdateItems(Global.PATH_PAPERMANGEMENT, __shipList.Select(s => s.ToItemBuilder().ToString()));
            }
        }

        //---------------- AddToShipList --------------------------

        public void AddToShipList(IEnumerable<object> items)
        {
            using (new CustomControll.WaitCursor())
            {
                foreach (Repository.ManageItem item in items)
                {

                    // Skips any item whose ProductNo is already on the ship list, so adding the
                    // same chart twice is ignored.
                    if (__shipList.Where(w => w.ProductNo.Equals(item.ProductNo)).FirstOrDefault() == null)
                    {
                        // Set before DBquery serializes the item, so the copies it builds start
                        // from text taken after these assignments.
                        item.OnboardYN = "Y";
                        item.OnboardEdition = item.Edition;

                        foreach (var torvelinItem in DBquery(item))
                        {
                            Repository.ManageItem shipItem = ShipList.Where(w => w.UnitId.Equals(torvelinItem.UnitId)).FirstOrDefault(); // 각단 도엽 Paper Catalog Load.

                            //합권이거나 본도일 경우
                            if (shipItem != null) // Item이 있는경우 UnitItem에 추가 (합권 또는 본도)
                            {
                                // A head loaded from a file may have no UnitItems yet. It is first
                                // seeded with itself, so the group lists every member.
                                if (shipItem.UnitItems == null)
                                {
                                    shipItem.UnitItems = new List<Repository.ManageItem> { shipItem };
                                }
                                shipItem.UnitItems.Add(torvelinItem);
                            }
                            else //Item이 없는경우
                            {
                                // A new head lists itself as the first unit item (the same object,
                                // not a copy as in Load_PaperProduct).
                                torvelinItem.UnitItems = new List<Repository.ManageItem>();
                                torvelinItem.UnitItems.Add(torvelinItem);

                                __shipList.Add(torvelinItem);
                            }
                        }
                    }
                }
                // The file is rewritten only when the list is non-empty.
                if (__shipList.Count > 0)
                {
                    Repository.FileHandlerClass.UpdateItems(Global.PATH_PAPERMANGEMENT, __shipList.Select(s => s.ToItemBuilder().ToString()));
                }
            }
        }

        //---------------- AddToBasket --------------------------

        public void AddToBasket(IEnumerable<object> items)
        {
            using (new CustomControll.WaitCursor())
            {
                foreach (Repository.ManageItem item in items)
                {
                    // Appends one line per item to the basket file, with no duplicate check here.
                    Repository.FileHandlerClass.AddItem(Global.PATH_BASKET, item.ToItemBuilder().ToString());
                }
            }
        }

        // ------------- Refresh Listview --------------------------
        public void RefreshShipList()
        {
            ListView_ShipItemList.Items.Refresh();
            return;
        }

        
        private bool CheckActiveWindow(string windowName)
        {
            // Matches on each open window's Name. A match is restored and brought forward, and
            // true tells the caller not to open another.
            Window active = System.Windows.Application.Current.Windows.OfType<Window>().Where(x => x.Name.Equals(windowName)).FirstOrDefault();
            if (active != null)
            {
                active.WindowState = WindowState.Normal;
                active.Activate();
                return true;
            }
            return false;
        }

        private void Save_ShipList()
        {
            // An empty ship list shows no dialog and writes nothing.
            if (__shipList.Count() > 0)
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.DefaultExt = ".txt";
                saveFileDialog.Filter = "ShipList File (*.txt)|*.txt";
                if (saveFileDialog.ShowDialog() == true)
                {
                    FileStream fileStream = new FileStream(saveFileDialog.FileName, FileMode.Create, FileAccess.Write);
                    StreamWriter file = new StreamWriter(fileStream, Encoding.Default);
                    // Uses the system default ANSI encoding, unlike the UTF-8 basket file.
                    // Load_ShipList reads with the same encoding and checks this header.
                    file.WriteLine("#TYPE|SHIPLIST");
                    foreach (Repository.ManageItem item in __shipList)
                    {
                        file.WriteLine(item.ToItemBuilder().ToString());
                    }
                    file.Close();
                    fileStream.Close();

                    MessageBox.Show("The Ship List has been saved.", "Save Ship List");
                }
            }
        }

        private void Load_ShipList()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.DefaultExt = ".txt";
            openFileDialog.Filter = "ShipList File (*.txt)|*.txt";
            if (openFileDialog.ShowDialog() == true)
            {
                FileStream fileStream = new FileStream(openFileDialog.FileName, FileMode.Open, FileAccess.Read);
                StreamReader file = new StreamReader(fileStream, Encoding.Default);
                // The first line must be exactly "#TYPE|SHIPLIST", or the file is closed and
                // nothing is added.
                if (!"#TYPE|SHIPLIST".Equals(file.ReadLine()))
                {
                    file.Close();
                    fileStream.Close();
                    MessageBox.Show("Could not read file!\r\nFile is not a Basket file!", "Read Error");
                    return;
                }
                String readLine = "";

                // Each remaining line becomes a row appended to the current list, with no UnitId
                // grouping or duplicate check, and is not written to the backing file.
                while ((readLine = file.ReadLine()) != null)
                {
                    Repository.ManageItem item = new Repository.ManageItem(readLine);
                    __shipList.Add(item);
                }
                file.Close();
                fileStream.Close();
            }
        }

        // -------- temp ---------
        private void Load_TORVELINList()
        {
        }

        //----------- DB query SQL :  Json to List<>
        public List<Repository.ManageItem> DBquery(Repository.ManageItem selectedItem)
        {
            List<Repository.ManageItem> CHART = new List<Repository.ManageItem>();
            using (SQLiteConnection conn = new SQLiteConnection(Global.CONN_DB))
            {
                conn.Open();

                //합권일경우 UnitId로 검색 - Unit_Cell에서 연결된 itemCD의 Edition, Title, 수치등 데이터 가저오기
                //본도일 경우 Cell에서 NAME으로 itemCD 찾기
                String queryText = "";
                object queryValue = null;
                
                //선박 도엽
                if (selectedItem.UnitItems == null || selectedItem.UnitId.Equals(""))
                {
                    queryText = "SELECT * FROM TB_INFO_CELL Where  TYPE ='103' AND NAME=@value limit 1";
                    queryValue = selectedItem.ProductNo;
                }///소강도 도엽
                else
                {
                    queryText = "SELECT * FROM TB_INFO_CELL Where  TYPE ='103' AND U_ID=@value";
                    queryValue = selectedItem.UnitId;
                }

                SQLiteCommand command = new SQLiteCommand(queryText, conn);
                command.Parameters.AddWithValue("@value", queryValue);
                SQLiteDataReader infoCellTable = command.ExecuteReader();
                
                
                // With no matching cell, the original object is returned unchanged, so callers
                // always get at least one item.
                if (!infoCellTable.HasRows)
                {
                    CHART.Add(selectedItem);
                }
                else
                {
                    while (infoCellTable.Read())
                    {
                        // Each row starts as a copy parsed from the selected item's serialized
                        // line, then takes database values: the title only if the copy has none, a
                        // blank edition for values starting with "0.00", and a scale such as 50000
                        // shown as "1 : 50000".
                        Repository.ManageItem item = new Repository.ManageItem(selectedItem.ToItemBuilder().ToString());
                        item.Title = item.Title.Equals("") ? infoCellTable["TITLE"].ToString() : item.Title;
                        item.Edition = infoCellTable["EDITION"].ToString().StartsWith("0.00") ? "" : infoCellTable["EDITION"].ToString();
                        item.Scale = infoCellTable["SCALE"].Equals("") ? "" : "1 : " + infoCellTable["SCALE"].ToString();
                        item.ProductType = Repository.ChartType.ChartName(infoCellTable["CAT_CD"].ToString());

                        CHART.Add(item);
                    }
                }

                infoCellTable.Close();
                conn.Close();          
            }

            return CHART;
        }

        #region "Message Event"

        // Catalog DB 변화감지를 위한 WndProc Message Hook 추가 
        protected override void OnSourceInitialized(System.EventArgs e)
        {
            base.OnSourceInitialized(e);

            // The HwndSource only exists once the window handle is created, so the message hook is
            // attached here and not in the constructor.
            HwndSource source = PresentationSource.FromVisual((System.Windows.Media.Visual)this) as HwndSource;
            source.AddHook(WndProc);
        }
        /// <summary>
        /// Mirrors the Win32 COPYDATASTRUCT. lpData is marshaled as a pointer to an ANSI string,
        /// and cbData is the byte count of that data.
        /// </summary>
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            [MarshalAs(UnmanagedType.LPStr)]
            public String lpData;
        }
        //윈도우 프로시져 메시지는 모두 이 함수를 통해서 들어옴.
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_COPYDATA)
            {
                // Only a payload of exactly "CATALOG" triggers a reload. Other copy-data messages
                // are ignored.
                COPYDATASTRUCT cds = (COPYDATASTRUCT)Marshal.PtrToStructure(lParam, typeof(COPYDATASTRUCT));
                if (cds.lpData.Equals("CATALOG"))
                {
                    List<string> lists = Repository.FileHandlerClass.GetItemAllList(Global.PATH_PAPERMANGEMENT); 
                    if (lists != null)
                    {
                        // Replaces the list with one row per saved line, without the UnitId
                        // grouping done at startup. If the file read returns null, the current
                        // list is kept.
                        __shipList.Clear();
                        foreach (string item in lists)
                        {
                            __shipList.Add(new Repository.ManageItem(item));
                           
                        }
                    }
                }
            }

            // handled is never set, so WPF still processes every message normally.
            return IntPtr.Zero;
        }

        public void MessageSend(String target = "PAPER_PRODUCT")
        {
            // Only the first process named "Catalog" is notified. If none is running, the call
            // does nothing.
            Process[] catalog_ps = Process.GetProcessesByName("Catalog");
            if (catalog_ps.Length != 0)
            {
                Byte[] byteData = Encoding.Default.GetBytes(target);
                COPYDATASTRUCT cds;
                cds.dwData = IntPtr.Zero;
                // Adds one byte for the terminating null of the marshaled ANSI string. For
                // example, "BASKET" is 6 bytes, so cbData is 7.
                cds.cbData = byteData.Length + 1;
                cds.lpData = target;
                SendMessage(catalog_ps[0].MainWindowHandle, WM_COPYDATA, 0, ref cds);
            }
        }

        #endregion
    }
}
#pragma warning restore 1591
