/*
 * Handles the main window's tab, menu, combo box and list events for a map-based chart catalogue.
 * A tab click resets every tab button's style, sets __currentTabMode and usually calls
 * ViewSelectedContent. ViewSelectedContent collapses all scale panels, swaps between the map and
 * the catalog list, and turns on the overlay for the chosen view, recording the chart in
 * __currentViewChart. The chart combo handlers pick __currentScaleStackPanel before
 * ViewSelectedContent makes that panel visible, and the paper product combo filters one in-memory
 * layer through its excluded feature ids. Other handlers search the port list to centre the map,
 * sort and filter the catalog list, toggle label colour, route numbers and the port overlay, and
 * offer to run the update wizard.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

using System.Linq;

using ThinkGeo.MapSuite.Core;
using ThinkGeo.MapSuite.WpfDesktopEdition;

using Catalogue.Util;
using Catalogue.Manager;
using Catalogue.ThinkGeoMap;
using Catalogue.Repository;
using Style = System.Windows.Style;

namespace Catalogue
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : Window
	{
		/// <summary>
		/// Resets the current chart's scale checkboxes and overlay visibility through the map
		/// manager, then either re-applies the paper product chart filter or redraws the basket and
		/// inventory layers on the restored overlay.
		/// </summary>
		private void Click_LeftMenuButton(object sender, RoutedEventArgs e)
		{
			Button btn = sender as Button;
            // This name is read only when __currentViewChart is non-null; with null the
            // concatenation yields just the suffix and is never used.
            string overlayName = __currentViewChart + "_OVERLAY";
            LayerOverlay lover = null;

			if (__currentViewChart != null)
			{
                __mapManager.RestoreScaleCheckForChart(__currentViewChart, StackPannel_LeftMenu);
                // The overlay returned here decides whether the basket and inventory redraw branch
                // below runs; it stays null when no chart is being viewed.
                lover = __mapManager.RestoreVisibleForChart(overlayName);
			}


			// The paper product default-scale button takes priority, so the redraw branch runs
			// only for other buttons.
			if (btn.Name.Equals("Button_PaperProduct_Default_Scale"))
			{
                __mapManager.RestoreScaleCheckForChart("PaperProduct", StackPannel_LeftMenu);

				string currentChart = UIFindClass.FindChartNameFromComboText(Combo_PaperCharts.SelectedItem.ToString());

                LayerOverlay layOver = baseMap.Overlays["PAPER_PRODUCT_MANAGEMENT_OVERLAY"] as LayerOverlay;
                // The layer is edited between Open and Close, and the overlay is refreshed
                // afterwards so the map redraws with the new exclusion set.
                layOver.Open();
                InMemoryFeatureLayer paperProductMGMT = layOver.Layers["PAPER_PRODUCT_MANAGEMENT"] as InMemoryFeatureLayer;

				if (currentChart.Equals("All"))
					paperProductMGMT.FeatureSource.FeatureIdsToExclude.Clear();
				else
				{
					// Only removes matching ids from the exclusion set and never adds any, so it
					// re-reveals the selected chart type while other excluded features stay
					// hidden; e.g. exclusions {A, B} with A matching become {B}.
					foreach (var ff in paperProductMGMT.InternalFeatures.Where(w => w.ColumnValues["CHART_TYPE"].Equals(currentChart)))
						paperProductMGMT.FeatureSource.FeatureIdsToExclude.Remove(ff.Id);
				}

                layOver.Close();
                baseMap.Refresh(layOver);
			}
			else if (lover != null)
			{
				// Redraws both storage layers with the current-catalog and active-folio checkbox
				// states before refreshing the overlay restored above.
				ShowLayer_Aldalin("Basket", CheckBox_CurrentCatalogOnly.IsChecked, CheckBox_ActiveFolioTypeOnly.IsChecked);
				ShowLayer_Aldalin("Inventory", CheckBox_CurrentCatalogOnly.IsChecked, CheckBox_ActiveFolioTypeOnly.IsChecked);

                baseMap.Refresh(lover);
			}
		}
		/// <summary>
		/// Each block tests a different button name, so at most one runs; all tab styles were reset
		/// first so only the clicked tab shows its clicked style.
		/// </summary>
		private void Click_TabMenuItems(object sender, RoutedEventArgs e)
		{
			AllNormalTabButtonStyle();

			Button btn = sender as Button;
			/************************
			+ PAPER PRODUCT MANAGEMENT
			************************/
			if (btn.Name.Equals("TabButton_PaperProductManagement"))
			{
				CheckBoxChangeStatus(TabMode.PaperProductManagement);
				ComboBoxChangeStatus(TabMode.PaperProductManagement);

				// ViewSelectedContent collapses every scale panel, so the current scale panel is
				// made visible again further down.
				ViewSelectedContent("PAPER_PRODUCT_MANAGEMENT", String.Empty);

				TabButton_PaperProductManagement.Style = Resources["ClickedPaperProductManagementTabButtonStyle"] as Style;

				// Each tab gives the map border its own colour, here ARGB (255, 16, 16, 16).
				Border_Map.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 16, 16, 16));
				StackPanel_RouteOptions.Visibility = Visibility.Collapsed;
                __currentScaleStackPanel.Visibility = Visibility.Visible;

                __currentTabMode = TabMode.PaperProductManagement;
			}
			/**********
			+ BASKET
			**********/
			if (btn.Name.Equals("TabButton_Basket"))
			{
				CheckBoxChangeStatus(TabMode.Basket);
				ComboBoxChangeStatus(TabMode.Basket);

				ViewSelectedContent("BASKET", String.Empty);
				TabButton_Basket.Style = Resources["ClickedBasketTabButtonStyle"] as Style;

				Border_Map.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 255, 0, 85));
				StackPanel_RouteOptions.Visibility = Visibility.Collapsed;
				__currentTabMode = TabMode.Basket;

				// With selected products hidden, the basket and inventory overlays are switched
				// off and refreshed; the same steps repeat in the inventory, digital and paper
				// blocks.
				if (CheckBox_HideSelectedProducts.IsChecked == true)
				{
                    LayerOverlay basketOverlay = baseMap.Overlays["BASKET_OVERLAY"] as LayerOverlay;
					if (basketOverlay.IsVisible)
						basketOverlay.IsVisible = false;
					baseMap.Refresh(basketOverlay);

                    LayerOverlay inventoryOverlay = baseMap.Overlays["INVENTORY_OVERLAY"] as LayerOverlay;
                    if (inventoryOverlay.IsVisible)
                        inventoryOverlay.IsVisible = false;
                    baseMap.Refresh(inventoryOverlay);
				}
			}
			/**************
			+ INVENTORY
			**************/
			if (btn.Name.Equals("TabButton_Inventory"))
			{
				CheckBoxChangeStatus(TabMode.Inventory);
				ComboBoxChangeStatus(TabMode.Inventory);

				ViewSelectedContent("INVENTORY", String.Empty);
				TabButton_Inventory.Style = Resources["ClickedInventoryTabButtonStyle"] as Style;

				Border_Map.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 255, 255, 0));
				StackPanel_RouteOptions.Visibility = Visibility.Collapsed;
				__currentTabMode = TabMode.Inventory;

				if (CheckBox_HideSelectedProducts.IsChecked == true)
				{
					LayerOverlay basketOverlay = baseMap.Overlays["BASKET_OVERLAY"] as LayerOverlay;
					if (basketOverlay.IsVisible)
						basketOverlay.IsVisible = false;
					baseMap.Refresh(basketOverlay);

					LayerOverlay inventoryOverlay = baseMap.Overlays["INVENTORY_OVERLAY"] as LayerOverlay;
					if (inventoryOverlay.IsVisible)
						inventoryOverlay.IsVisible = false;
					baseMap.Refresh(inventoryOverlay);
				}
			}
			/***********
			+ DIGITAL
			***********/
			if (btn.Name.Equals("TabButton_DigitalProducts"))
			{
				// The digital tab does not call ViewSelectedContent, so the map keeps its current
				// content; any exception is shown in a message box instead of leaving the handler.
				try
				{
					CheckBoxChangeStatus(TabMode.Digital);
					ComboBoxChangeStatus(TabMode.Digital);

					TabButton_DigitalProducts.Style = Resources["ClickedDigitalTabButtonStyle"] as Style;

					Border_Map.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 0, 255, 255));
					StackPanel_RouteOptions.Visibility = Visibility.Visible;
					__currentTabMode = TabMode.Digital;

					if (CheckBox_HideSelectedProducts.IsChecked == true)
					{
						LayerOverlay basketOverlay = baseMap.Overlays["BASKET_OVERLAY"] as LayerOverlay;
						if (basketOverlay.IsVisible)
							basketOverlay.IsVisible = false;
						baseMap.Refresh(basketOverlay);

						LayerOverlay inventoryOverlay = baseMap.Overlays["INVENTORY_OVERLAY"] as LayerOverlay;
						if (inventoryOverlay.IsVisible)
							inventoryOverlay.IsVisible = false;
						baseMap.Refresh(inventoryOverlay);
					}
					else
					{
						// When products are not hidden, each checked storage is redrawn from its
						// repository path with the current digital and paper visibility flags.
						if (CheckBox_Inventory.IsChecked == true)
						{
							string _path = Catalogue.Repository.Global.PATH_INVENTORY;
							bool? isDigitalPorductVisible = CheckBox_ViewDigitalProducts.IsChecked;
							bool? isPaperPorductVisible = CheckBox_ViewPaperProducts.IsChecked;

							ShowStorageLayer("INVENTORY", _path, isDigitalPorductVisible, isPaperPorductVisible);
						}
						if (CheckBox_Basket.IsChecked == true)
						{
							string _path = Catalogue.Repository.Global.PATH_BASKET;
							bool? isDigitalPorductVisible = CheckBox_ViewDigitalProducts.IsChecked;
							bool? isPaperPorductVisible = CheckBox_ViewPaperProducts.IsChecked;

							ShowStorageLayer("BASKET", _path, isDigitalPorductVisible, isPaperPorductVisible);
						}
					}
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message.ToString());
				}
			}
			/**********
			+ PAPER
			**********/
			if (btn.Name.Equals("TabButton_PaperProducts"))
			{
				// Works like the digital tab without the try/catch, so an exception here leaves
				// the handler.
				CheckBoxChangeStatus(TabMode.Paper);
				ComboBoxChangeStatus(TabMode.Paper);

				TabButton_PaperProducts.Style = Resources["ClickedPaperTabButtonStyle"] as Style;
				Border_Map.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 0, 0, 128));

				__currentTabMode = TabMode.Paper;
				StackPanel_RouteOptions.Visibility = Visibility.Visible;

				if (CheckBox_HideSelectedProducts.IsChecked == true)
				{
					LayerOverlay basketOverlay = baseMap.Overlays["BASKET_OVERLAY"] as LayerOverlay;
					if (basketOverlay.IsVisible)
						basketOverlay.IsVisible = false;
					baseMap.Refresh(basketOverlay);

					LayerOverlay inventoryOverlay = baseMap.Overlays["INVENTORY_OVERLAY"] as LayerOverlay;
					if (inventoryOverlay.IsVisible)
						inventoryOverlay.IsVisible = false;
					baseMap.Refresh(inventoryOverlay);
				}
				else
				{
					if (CheckBox_Inventory.IsChecked == true)
					{
						string _path = Catalogue.Repository.Global.PATH_INVENTORY;
						bool? isDigitalPorductVisible = CheckBox_ViewDigitalProducts.IsChecked;
                        bool? isPaperPorductVisible = CheckBox_ViewPaperProducts.IsChecked;

						ShowStorageLayer("INVENTORY", _path, isDigitalPorductVisible, isPaperPorductVisible);
					}
					if (CheckBox_Basket.IsChecked == true)
					{
						string _path = Catalogue.Repository.Global.PATH_BASKET;
						bool? isDigitalPorductVisible = CheckBox_ViewDigitalProducts.IsChecked;
                        bool? isPaperPorductVisible = CheckBox_ViewPaperProducts.IsChecked;

						ShowStorageLayer("BASKET", _path, isDigitalPorductVisible, isPaperPorductVisible);
					}
				}
			}
			/************
			+ CATALOG
			************/
			if (btn.Name.Equals("TabButton_Catalog"))
			{
				// The catalog tab skips CheckBoxChangeStatus; ViewSelectedContent with "OTHER
				// PRODUCT" replaces the map with the catalog list.
				ComboBoxChangeStatus(TabMode.Catalog);
				ViewSelectedContent("OTHER PRODUCT", String.Empty);

				TabButton_Catalog.Style = Resources["ClickedCatalogTabButtonStyle"] as Style;
				Border_Map.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 180, 87, 35));
				__currentTabMode = TabMode.Catalog;
				StackPanel_RouteOptions.Visibility = Visibility.Visible;
			}
		}
		/// <summary>
		/// An empty selection, which occurs when the key handler resets SelectedIndex to -1, is
		/// marked handled and ignored.
		/// </summary>
		private void Combo_GotoHarbour_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ComboBox combo = sender as ComboBox;
			if (combo == null || combo.SelectedValue == null)
			{
				e.Handled = true;
				return;
			}

			string selectedItem = combo.SelectedValue.ToString();
			GoToHarbour(selectedItem);
		}
		/// <summary>
		/// Rebuilds the harbour list as the user types, showing ports whose "PortName(Country)"
		/// label contains the typed text, compared case-insensitively.
		/// </summary>
		private void Combo_GotoHarbour_KeyUp(object sender, KeyEventArgs e)
		{
			// Arrow keys and IME-processed keys are left unhandled so the combo box can move
			// through the open list.
			if (e.Key.ToString().Equals("Up") || e.Key.ToString().Equals("Down") || (e.Key == Key.ImeProcessed))
			{
				e.Handled = false;
				return;
			}

			// Return rebuilds nothing, so the highlighted item can be committed.
			if (e.Key.ToString().Equals("Return"))
				return;

			// The typed text is saved before ItemsSource is replaced and written back afterwards.
			string txt = Combo_GotoHarbour.Text;

			// With empty text nothing is rebuilt and the previous list stays.
			if (!Combo_GotoHarbour.Text.Equals(""))
			{
				DataTable dTable = new DataTable();
				dTable.Columns.Add("COUNTRY", typeof(string));
				dTable.Columns.Add("PORT_NAME", typeof(string));
				dTable.Columns.Add("LATITUDE", typeof(string));
				dTable.Columns.Add("LONGITUDE", typeof(string));

                // For example, typed "ort" matches a port labelled "Port(Land)", and the PORT_NAME
                // column stores that whole label.
                foreach (Port_Info p in __mapManager.PortList.Where(w => (w.PortName + "(" + w.Country + ")").ToUpper().Contains(Combo_GotoHarbour.Text.ToString().ToUpper())))
				{
                    dTable.Rows.Add(new string[] { p.Country, (p.PortName + "(" + p.Country + ")"), p.Latitude, p.Longitude });
				}

				Combo_GotoHarbour.ItemsSource = dTable.DefaultView;
				Combo_GotoHarbour.Text = txt;

				if (!Combo_GotoHarbour.IsDropDownOpen)
				{
					Combo_GotoHarbour.IsDropDownOpen = true;
				}
				// Clearing the selection keeps an item from being chosen just by filtering; the
				// resulting selection change hits the null check above.
				Combo_GotoHarbour.SelectedIndex = -1;
			}
		}
		/// <summary>
		/// Chooses the scale panel before ViewSelectedContent, which makes __currentScaleStackPanel
		/// visible for these three charts.
		/// </summary>
		private void Combo_SelectedDigitalCharts_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ComboBox combo = sender as ComboBox;

			if (combo.SelectedIndex != -1)
			{
				string currentChart = UIFindClass.FindChartNameFromComboText(combo.SelectedItem.ToString());
				
                // Charts other than ARCS, AVCS and KENC leave the previously selected scale panel
                // in place.
                if (currentChart.Equals("ARCS"))
                    __currentScaleStackPanel = StackPanel_ScaleRange;
                else if (currentChart.Equals("AVCS"))
                    __currentScaleStackPanel = StackPanel_ENCUnits;
                else if (currentChart.Equals("KENC"))
                    __currentScaleStackPanel = StackPanel_KENCUnits;
								
				ViewSelectedContent("DIGITAL", combo.SelectedItem.ToString());
			}
		}
		private void Combo_SelectedPaperCharts_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ComboBox combo = sender as ComboBox;

			if (combo.SelectedIndex != -1)
			{
				// The Japan panel is collapsed first and shown again only when the item text is
				// exactly "Japan Chart".
				StackPanel_Japan.Visibility = Visibility.Collapsed;
				if (combo.SelectedItem.ToString().Equals("Japan Chart"))
					StackPanel_Japan.Visibility = Visibility.Visible;

				string currentChart = UIFindClass.FindChartNameFromComboText(combo.SelectedItem.ToString());

				// Must be set before ViewSelectedContent, whose paper branch makes this panel
				// visible.
				__currentScaleStackPanel = UIFindClass.FindCurrentScalePannel(currentChart, StackPannel_LeftMenu); 

				ViewSelectedContent("PAPER", combo.SelectedItem.ToString());
			}
		}
		/// <summary>
		/// Shows only the paper product features whose CHART_TYPE equals the selected chart, or all
		/// of them for "All".
		/// </summary>
		private void Combo_PaperCharts_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ComboBox combo = sender as ComboBox;

			if (combo.SelectedIndex != -1)
			{
                __mapManager.RestoreScaleCheckForChart("PaperProduct", StackPannel_LeftMenu);

				string currentChart = UIFindClass.FindChartNameFromComboText(combo.SelectedItem.ToString());
                // Showing only selected chart area
                LayerOverlay layOver = baseMap.Overlays["PAPER_PRODUCT_MANAGEMENT_OVERLAY"] as LayerOverlay;
                layOver.Open();
                InMemoryFeatureLayer paperProductMGMT = layOver.Layers["PAPER_PRODUCT_MANAGEMENT"] as InMemoryFeatureLayer;
                
                // Starting from an empty exclusion set makes each selection independent of the one
                // before it.
                paperProductMGMT.FeatureSource.FeatureIdsToExclude.Clear();
                
                if (!currentChart.Equals("All"))
				{
					// Excludes every feature and then un-excludes the matches; e.g. features A
					// (type X) and B (type Y) with X selected leave only B excluded.
					foreach (var f in paperProductMGMT.InternalFeatures)
					{
						paperProductMGMT.FeatureSource.FeatureIdsToExclude.Add(f.Id);
					}

					foreach (var ff in paperProductMGMT.InternalFeatures.Where(w => w.ColumnValues["CHART_TYPE"].Equals(currentChart)))
					{
						paperProductMGMT.FeatureSource.FeatureIdsToExclude.Remove(ff.Id);
					}
				}

                layOver.Close();
                baseMap.Refresh(layOver);
                
                // The paper product range panel always becomes the current scale panel here,
                // whatever chart was chosen.
                __currentScaleStackPanel = StackPanel_PaperProductRange;
                __currentScaleStackPanel.Visibility = Visibility.Visible;
			}
		}
        
		/// <summary>
		/// The filter predicate is assigned on every key and the view refreshed so CatalogFilter is
		/// re-run against the current keyword.
		/// </summary>
		private void TextBox_CatalogSearchKeyWord_KeyUp(object sender, KeyEventArgs e)
		{
			((CollectionView)CollectionViewSource.GetDefaultView(ListView_CatalogItem.ItemsSource)).Filter = CatalogFilter;
			CollectionViewSource.GetDefaultView(ListView_CatalogItem.ItemsSource).Refresh();
		}
		/// <summary>
		/// Gives the list keyboard focus when the pointer enters it.
		/// </summary>
		private void ListView_CatalogItem_MouseEnter(object sender, MouseEventArgs e)
		{
			if (!ListView_CatalogItem.IsFocused)
				ListView_CatalogItem.Focus();
		}
		/// <summary>
		/// The header's Tag names the sort property, and only one sort description is kept;
		/// clicking the same header three times gives ascending, descending, ascending.
		/// </summary>
		private void OtherProduct_Sorting(object sender, RoutedEventArgs e)
		{
			GridViewColumnHeader gvHeader = sender as GridViewColumnHeader;
			CollectionView gvView = (CollectionView)CollectionViewSource.GetDefaultView(ListView_CatalogItem.ItemsSource);
			string orderBy = gvHeader.Tag.ToString();

			// No sort yet: start ascending on the clicked column.
			if (gvView.SortDescriptions.Count < 1)
			{
				gvView.SortDescriptions.Add(new SortDescription(orderBy, ListSortDirection.Ascending));
				return;
			}

			SortDescription sd = gvView.SortDescriptions[0];
			// A different column replaces the existing sort with ascending order on the new one.
			if (!sd.PropertyName.Equals(orderBy))
			{
				gvView.SortDescriptions.Clear();
				gvView.SortDescriptions.Add(new SortDescription(orderBy, ListSortDirection.Ascending));
				return;
			}

			// Same column: the direction is flipped.
			SortDescription currentSD = gvView.SortDescriptions[0];
            gvView.SortDescriptions.Clear();
            
			if (currentSD.PropertyName.Equals(orderBy))
			{
                if (currentSD.Direction.Equals(ListSortDirection.Ascending))
                {
                    gvView.SortDescriptions.Add(new SortDescription(orderBy, ListSortDirection.Descending));
                }
                else
                    gvView.SortDescriptions.Add(new SortDescription(orderBy, ListSortDirection.Ascending));
			}
		}
		/// <summary>
		/// Asks Utility.UpdateDateCheck whether the stored last update date calls for a prompt, and
		/// starts the update wizard only when the user picks OK.
		/// </summary>
		private void LastUpdateCheck()
		{
			string _lastUpdateDate = DbHandlerClass.GetLastUpdateDate(Catalogue.Repository.Global.CONN_DB);

			if (Catalogue.Util.Utility.UpdateDateCheck(_lastUpdateDate))
			{
                string msg = "Your catalog has not been updated for more than 7 days." + "\r\r"
               + "Do you want to run \"Updating Wizard\" to update this catalog?";

				if (System.Windows.MessageBoxResult.OK == MessageBox.Show(msg, "- Catalog -", MessageBoxButton.OKCancel, MessageBoxImage.Asterisk))
				{
					RunProcess("UpdateWizard.exe", null);
				}
			}
		}
		/// <summary>
		/// Hides product codes by painting every zoom level's default label text transparent rather
		/// than removing the style, and shows them again in white.
		/// </summary>
		public void ShowHideProductCode(bool value)
		{
			foreach (string over in LayerHandlerClass.GetOverLayNameList())
			{
				LayerOverlay overlay = baseMap.Overlays[over] as LayerOverlay;
				// The foreach casts each layer to FeatureLayer, so any other layer type in these
				// overlays would throw.
				foreach (FeatureLayer l in overlay.Layers)
				{
                    foreach (ZoomLevel zLevel in l.ZoomLevelSet.GetZoomLevels()) 
                    {
					    TextStyle txtStyle = zLevel.DefaultTextStyle;
					    if (value)
					    {
						    txtStyle.TextSolidBrush.Color = GeoColor.StandardColors.White;
					    }
					    else
					    {
						    txtStyle.TextSolidBrush.Color = GeoColor.StandardColors.Transparent;
					    }
					    // The edited style is assigned back to the zoom level.
					    zLevel.DefaultTextStyle = txtStyle;
                    }
				}
				// Each overlay is refreshed once, after all its layers are updated.
				overlay.Refresh();
			}
		}
		public void ShowHideRouteNo(bool value)
		{
			// Records the setting on the route manager as well as applying it.
			__routeManager.IsShowRouteNo = value;
			__routeManager.ShowHideRouteNo(value);
		}
        public void ShowHidePort(bool value)
        {
            LayerOverlay portOverlay = baseMap.Overlays["PORT_OVERLAY"] as LayerOverlay;
            portOverlay.IsVisible = value;
        }
		/// <summary>
		/// Finds the port whose "PortName(Country)" label equals the selection exactly and centres
		/// the map on it at a fixed scale of 2300000; no match does nothing.
		/// </summary>
		private void GoToHarbour(string selectedItem)
		{
			Port_Info pInfo = __mapManager.PortList.Where(w => (w.PortName + "(" + w.Country + ")").Equals(selectedItem)).FirstOrDefault();

			if (pInfo != null)
			{
				// The point is built as (longitude, latitude), i.e. x then y; Double.Parse uses
				// the current culture and throws on text it cannot parse.
				PointShape goPoint = new PointShape(Double.Parse(pInfo.Longitude), Double.Parse(pInfo.Latitude));
				// Converts the coordinates into the map's projection before centring.
				goPoint = __mapManager.__proj4Projection.ConvertToExternalProjection(goPoint) as PointShape;

				baseMap.CurrentScale = 2300000;
				baseMap.CenterAt(goPoint);
			}
		}
		/// <summary>
		/// Collapses all scale panels, then either shows the catalog list or shows the map with all
		/// catalog overlays hidden and only the chosen view's overlay enabled.
		/// </summary>
		private void ViewSelectedContent(string currentTabMode, string itemName)
		{
			UIFindClass.ScalePannelAllCollapsed(StackPannel_LeftMenu);
			StackPanel_Display.Visibility = Visibility.Visible;

			if (currentTabMode.Equals("OTHER PRODUCT"))
			{
				Border_Map.Visibility = Visibility.Collapsed;
				Border_Catalog.Visibility = Visibility.Visible;
				// __currentViewChart is non-null only for the digital and paper views;
				// Click_LeftMenuButton relies on it to restore that chart.
				__currentViewChart = null;
			}
			else
			{
				Border_Map.Visibility = Visibility.Visible;
				Border_Catalog.Visibility = Visibility.Collapsed;

				AllCatalogHiddenOverlay();

				if (currentTabMode.Equals("BASKET"))
				{
					__currentViewChart = null;
					ShowLayer_Aldalin("Basket", false, false);
				}
				else if (currentTabMode.Equals("INVENTORY"))
				{
					__currentViewChart = null;
					ShowLayer_Aldalin2(currentTabMode, Catalogue.Repository.Global.PATH_INVENTORY, CheckBox_ViewDigitalProducts.IsChecked, CheckBox_ViewPaperProducts.IsChecked);
				}
				else if (currentTabMode.Equals("PAPER_PRODUCT_MANAGEMENT"))
				{
					// Paper product management hides the display panel and shows its own overlay;
					// the caller re-shows the scale panel afterwards.
					StackPanel_Display.Visibility = Visibility.Collapsed;
					// PaperProduct
					baseMap.Overlays["PAPER_PRODUCT_MANAGEMENT_OVERLAY"].IsVisible = true;
					__currentViewChart = null;
				}
				else if (currentTabMode.Equals("DIGITAL"))
				{
					string chart = UIFindClass.FindChartNameFromComboText(itemName);
					// Select Chart
					string overlayName = LayerHandlerClass.GetOverLayerName(chart);
					baseMap.Overlays[overlayName].IsVisible = true;
					__currentViewChart = chart;

                    // Only these three digital charts show the scale panel and pass the
                    // active-folio flag; other digital charts pass false for it.
                    if (chart.Equals("AVCS") 
                        || chart.Equals("ARCS") 
                        || chart.Equals("KENC"))
					{
						__currentScaleStackPanel.Visibility = Visibility.Visible;

						ShowLayer_Aldalin("Basket", CheckBox_CurrentCatalogOnly.IsChecked, CheckBox_ActiveFolioTypeOnly.IsChecked);
						ShowLayer_Aldalin("Inventory", CheckBox_CurrentCatalogOnly.IsChecked, CheckBox_ActiveFolioTypeOnly.IsChecked);
					}
					else
					{
						ShowLayer_Aldalin("Basket", CheckBox_CurrentCatalogOnly.IsChecked, false);
						ShowLayer_Aldalin("Inventory", CheckBox_CurrentCatalogOnly.IsChecked, false);
					}
				}
				else if (currentTabMode.Equals("PAPER"))
				{
					// Paper charts always show the current scale panel chosen by the combo handler
					// and pass both checkbox flags.
					string chart = UIFindClass.FindChartNameFromComboText(itemName);
					// Select Chart
					string overlayName = LayerHandlerClass.GetOverLayerName(chart);
					baseMap.Overlays[overlayName].IsVisible = true;
					__currentViewChart = chart;

					__currentScaleStackPanel.Visibility = Visibility.Visible;

                    ShowLayer_Aldalin("Basket", CheckBox_CurrentCatalogOnly.IsChecked, CheckBox_ActiveFolioTypeOnly.IsChecked);
                    ShowLayer_Aldalin("Inventory", CheckBox_CurrentCatalogOnly.IsChecked, CheckBox_ActiveFolioTypeOnly.IsChecked);
				}
			}
		}
		/// <summary>
		/// Puts all six tab buttons back to their normal styles before a tab click highlights one.
		/// </summary>
		private void AllNormalTabButtonStyle()
		{
			TabButton_Basket.Style = Resources["NormalBasketTabButtonStyle"] as Style;
			TabButton_Inventory.Style = Resources["NormalInventoryTabButtonStyle"] as Style;
			TabButton_DigitalProducts.Style = Resources["NormalDigitalTabButtonStyle"] as Style;
            TabButton_PaperProducts.Style = Resources["NormalPaperTabButtonStyle"] as Style;
			TabButton_Catalog.Style = Resources["NormalCatalogTabButtonStyle"] as Style;
			TabButton_PaperProductManagement.Style = Resources["NormalPaperProductManagementTabButtonStyle"] as Style;
		}
	}
}
