/*
 * Lets the user type a word, pick one field to search, and search the map cells of the chart that
 * the owner window is currently showing. Clicks on the checkboxes make them behave like a single
 * choice, and they disable the match-mode radio buttons that do not apply to that field. A search
 * upper-cases the text and filters the owner's map cells by the chosen field, then widens name and
 * title matches to every cell that shares the same UnitId. Any hits are turned into storage items
 * and shown in the owner's selected-items popup, and then this window closes. Every step casts
 * Owner to MainWindow, so this window must be given a MainWindow owner before a search or close.
 */
using Catalog.Map.Model;
using Catalogue.Repository;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;


namespace Catalogue
{
    /// <summary>
    /// Search Inteface class
    /// </summary>
    public partial class SearchWindow : Window
    {
        /// <summary>
        /// Initialize SearchPopup window
        /// </summary>
        public SearchWindow()
        {
            InitializeComponent();
            // Focusing the text box here lets the user start typing as soon as the window opens.
            Textbox_SearchWord.Focus();
        }

        /// <summary>
        /// Close Search window
        /// </summary>
        private void Button_Close(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// CheckBox click event
        /// limit options in active checkbox
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cb = (CheckBox)sender;

            // Every click first re-enables all the controls. So when a box is unchecked,
            // everything is left enabled and no box stays checked, and the next search then asks
            // for a field.
            CheckBox_AllEnabled();

            if (cb.IsChecked.Value)
            {
                // Product numbers are only matched exactly. The other boxes and Contain are
                // disabled, and Exactly is forced on.
                if (cb.Name.Equals("CheckBox_ProductNo"))
                {
                    // CheckBox_Change also clears both radios, so the radio set after it is the
                    // only one left checked.
                    CheckBox_Change(cb);
                    CheckBox_ProductTitle.IsEnabled = false;
                    CheckBox_CellName.IsEnabled = false;
                    CheckBox_All.IsEnabled = false;

                    Radio_Contain.IsEnabled = false;
                    Radio_Exactly.IsChecked = true;
                }
                else if (cb.Name.Equals("CheckBox_CellName"))
                {
                    // Cell names are only matched with Contain. Exactly is disabled and the other
                    // boxes are locked.
                    CheckBox_Change(cb);
                    CheckBox_ProductNo.IsEnabled = false;
                    CheckBox_ProductTitle.IsEnabled = false;
                    CheckBox_All.IsEnabled = false;

                    Radio_Exactly.IsEnabled = false;
                    Radio_Contain.IsChecked = true;
                }
                else if (cb.Name.Equals("CheckBox_All"))
                {
                    // All keeps both radios enabled and defaults to Contain.
                    CheckBox_Change(cb);

                    CheckBox_ProductNo.IsEnabled = false;
                    CheckBox_ProductTitle.IsEnabled = false;
                    CheckBox_CellName.IsEnabled = false;

                    Radio_Contain.IsChecked = true;
                }
                else
                {
                    // This is the ProductTitle case. It skips CheckBox_Change, so other boxes are
                    // neither cleared nor disabled here.
                    Radio_Contain.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// Search button click event
        /// Execute searching
        /// </summary>
        private void Button_Search_Click(object sender, RoutedEventArgs e)
        {
            // Only empty text is rejected. A string of spaces still searches.
            if (Textbox_SearchWord.Text.Length < 1)
            {
                MessageBox.Show("Please enter a search text.", "Missing Text");
                return;
            }

            // The owner's current chart decides which map object is searched. The same key is
            // passed on to build the results.
            string chartType = ((MainWindow)this.Owner).__currentViewChart;

            // Both sides are upper-cased, which makes matching case-insensitive. For example,
            // "ab12" matches a UnitId of "AB12".
            string searchWord = Textbox_SearchWord.Text.ToUpper();

            IEnumerable<MapCell> searchResults = null;
            List<MapCell> searchHistories = new List<MapCell>();

            // The branches are tested in a fixed order: ProductNo, CellName, ProductTitle, All. If
            // more than one box is checked, only the first one in that order is used.
            if (CheckBox_ProductNo.IsChecked.Value)
            {
                searchResults = from w in ((MainWindow)this.Owner).__mapManager.GetMapObject(chartType).Cells
                                where w.UnitId.ToUpper().Equals(searchWord)
                                select w;

                // Product-number hits are added as they are, without going through Search_UnitId.
                foreach (MapCell mcSR in searchResults)
                {
                    searchHistories.Add(mcSR);
                }
            }

            else if (CheckBox_CellName.IsChecked.Value)
            {
                searchResults = from w in ((MainWindow)this.Owner).__mapManager.GetMapObject(chartType).Cells
                                where w.Name.ToUpper().Contains(searchWord)
                                select w;

                // Each cell whose name matches is widened to all cells with the same UnitId.
                searchHistories.AddRange(Search_UnitId(chartType, searchResults));
            }
            else if (CheckBox_ProductTitle.IsChecked.Value)
            {
                // The radio choice switches between a substring match and a whole-value match on
                // Title.
                if (Radio_Contain.IsChecked.Value)
                {
                    searchResults = from w in ((MainWindow)this.Owner).__mapManager.GetMapObject(chartType).Cells
                                    where w.Title.ToUpper().Contains(searchWord)
                                    select w;
                    searchHistories.AddRange(Search_UnitId(chartType, searchResults));
                }
                else
                {
                    searchResults = from w in ((MainWindow)this.Owner).__mapManager.GetMapObject(chartType).Cells
                                    where w.Title.ToUpper().Equals(searchWord)
                                    select w;
                    searchHistories.AddRange(Search_UnitId(chartType, searchResults));
                }
            }
            else if (CheckBox_All.IsChecked.Value)
            {
                if (Radio_Contain.IsChecked.Value)
                {
                    searchResults = from w in ((MainWindow)this.Owner).__mapManager.GetMapObject(chartType).Cells
                                    where w.Name.ToUpper().Contains(searchWord)
                                    select w;
                    searchHistories.AddRange(Search_UnitId(chartType, searchResults));

                    // A second query runs over titles. Its widened results are merged by skipping
                    // cells the list already Contains, so a cell found by both name and title is
                    // listed once.
                    searchResults = from w in ((MainWindow)this.Owner).__mapManager.GetMapObject(chartType).Cells
                                    where w.Title.ToUpper().Contains(searchWord)
                                    select w;
                    foreach (MapCell mc in Search_UnitId(chartType, searchResults))
                    {
                        if (!searchHistories.Contains(mc))
                        {
                            searchHistories.Add(mc);
                        }
                    }
                }
                else
                {
                    // This is the same two-pass merge as above, but with exact matches instead of
                    // substring matches.
                    searchResults = from w in ((MainWindow)this.Owner).__mapManager.GetMapObject(chartType).Cells
                                    where w.Name.ToUpper().Equals(searchWord)
                                    select w;
                    searchHistories.AddRange(Search_UnitId(chartType, searchResults));

                    searchResults = from w in ((MainWindow)this.Owner).__mapManager.GetMapObject(chartType).Cells
                                    where w.Title.ToUpper().Equals(searchWord)
                                    select w;
                    foreach (MapCell mc in Search_UnitId(chartType, searchResults))
                    {
                        if (!searchHistories.Contains(mc))
                        {
                            searchHistories.Add(mc);
                        }
                    }
                }
            }
            else
            {
                MessageBox.Show("Please select at least one field to search in.", "No Field Selected");
                return;
            }

            // Results are shown and the window closes only when something matched. Otherwise the
            // window stays open so the user can change the query.
            if (searchHistories.Count() > 0) //search result exists
            {
                Show_SelectedItemWindow(chartType, searchHistories);
                this.Close();
            }
            else
            {
                MessageBox.Show("No matching product found in current catalogue.", "No Result");
            }
        }

        /// <summary>
        /// List up selected item by Product No
        /// </summary>
        private List<MapCell> Search_UnitId(string chartType, IEnumerable<MapCell> mapCells)
        {
            // re collects the output. checkDuplicated records the UnitIds already widened, so each
            // UnitId's cells are added only once. For example, input cells with UnitIds A, A, B
            // add all cells of A, then all cells of B.
            List<MapCell> re = new List<MapCell>();
            List<string> checkDuplicated = new List<string>();

            foreach (MapCell cell in mapCells)
            {
                if (!checkDuplicated.Contains(cell.UnitId))
                {
                    // Reassigning mapCells does not change the loop, because foreach already holds
                    // the original sequence. This lookup compares UnitId case-sensitively, unlike
                    // the searches that call this method.
                    mapCells = from w in ((MainWindow)this.Owner).__mapManager.GetMapObject(chartType).Cells
                               where w.UnitId.Equals(cell.UnitId)
                               select w;

                    // AddRange enumerates the query at once, so the cells are read while
                    // cell.UnitId is the current value.
                    re.AddRange(mapCells);
                    checkDuplicated.Add(cell.UnitId);
                }
            }

            return re;
        }

        /// <summary>
        /// Make selected item list, then display it
        /// </summary>
        private void Show_SelectedItemWindow(string chartType, List<MapCell> searchItems)
        {
            // StorageHandler.Builder turns the found cells into storage items for the chosen
            // chart.
            ObservableCollection<StorageItem> showItems = StorageHandler.Builder(chartType, searchItems);

            // An existing popup is reused and simply refreshed. Otherwise a popup is created
            // around the owner's storage manager (passed by ref), owned by the main window, filled
            // and shown.
            if (((MainWindow)this.Owner).__selectedItemPopup != null)
            {
                ((MainWindow)this.Owner).__selectedItemPopup.ViewSelectedItems(showItems);
            }
            else
            {
                ((MainWindow)this.Owner).__selectedItemPopup = new SelectedItemsPopupWindow(ref ((MainWindow)this.Owner).__storageManager);
                ((MainWindow)this.Owner).__selectedItemPopup.Owner = ((MainWindow)this.Owner);
                ((MainWindow)this.Owner).__selectedItemPopup.ViewSelectedItems(showItems);
                ((MainWindow)this.Owner).__selectedItemPopup.Show();
            }
        }

        /// <summary>
        /// Enable all checkboxes and radio buttons in searchwindow
        /// </summary>
        private void CheckBox_AllEnabled()
        {
            // This undoes every lock that an earlier CheckBox_Click set.
            this.CheckBox_ProductNo.IsEnabled = true;
            this.CheckBox_ProductTitle.IsEnabled = true;
            this.CheckBox_CellName.IsEnabled = true;
            this.CheckBox_All.IsEnabled = true;

            this.Radio_Contain.IsEnabled = true;
            this.Radio_Exactly.IsEnabled = true;
        }

        /// <summary>
        /// turn off other checkboxes
        /// turn on clicked checkbox
        /// </summary>
        private void CheckBox_Change(CheckBox checkbox)
        {
            // Clearing all four boxes lets the clicked one be the only checked box.
            this.CheckBox_ProductNo.IsChecked = false;
            this.CheckBox_ProductTitle.IsChecked = false;
            this.CheckBox_CellName.IsChecked = false;
            this.CheckBox_All.IsChecked = false;

            // Both radios are cleared here, so every caller must set one afterward, as each branch
            // in CheckBox_Click does.
            this.Radio_Contain.IsChecked = false;
            this.Radio_Exactly.IsChecked = false;

            checkbox.IsChecked = true;
        }

        /// <summary>
        /// Activate owner window when this window is closed
        /// </summary>
        private void SearchPopupWindow_Closed(object sender, EventArgs e)
        {
            ((MainWindow)this.Owner).Activate();
        }
    }
}
