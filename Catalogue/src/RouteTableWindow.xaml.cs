/*
 * Runs a tool window where the user edits a route as a table of degree-minute waypoints, and keeps
 * that table in step with the route on the owner's map. Row edits, removals and hemisphere changes
 * all lead to AddVertex. AddVertex turns the rows into a line shape and passes its well-known text
 * to the owner's route manager. It then fills in each row's leg distance, remaining distance and
 * course. LoadData works the other way, rebuilding the rows from the map's edit layer. The window
 * reaches its owner by casting Owner to MainWindow, and it flips the owner's graphic-route flag to
 * switch between table editing and map editing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;

using System.Windows.Threading;

using Catalogue.Manager;

using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;
using Telerik.Windows.Controls.GridView;

using ThinkGeo.MapSuite.Core;
using ThinkGeo.MapSuite.WpfDesktopEdition;

namespace Catalogue
{
    /// <summary>
    /// RouteTableWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class RouteTableWindow : Window
    {
        #region Variables Declaration
		
        private ThinkGeo.MapSuite.Core.Proj4Projection __proj4Projection = new Proj4Projection
                (Proj4Projection.GetWgs84ParametersString(),
                Proj4Projection.GetSphericalMercatorParametersString());

        /// <summary>
        /// Created anew by LoadData from the owner's map and settings. SetRouteOtherInfo reads it,
        /// so LoadData has to run before AddVertex reaches its distance step.
        /// </summary>
        private RouteManager __routeManager;
        /// <summary>
        /// Rows bound to the grid. Their order is the route's vertex order, and each row's No is
        /// renumbered 1..n after every insert or removal.
        /// </summary>
        private ObservableCollection<TableRoutePosition> __routePosition =
            new ObservableCollection<TableRoutePosition>();

        public ObservableCollection<TableRoutePosition> TableRoutePositionCollection
        {
            get { return __routePosition; }
        }
        #endregion

        #region Constructor, Destructor
        public RouteTableWindow()
        {
            InitializeComponent();
        }
        #endregion

		#region Events
		/// <summary>
		/// When the window opens with rows already present, the first row becomes both current and
		/// selected.
		/// </summary>
		private void RouteWindow_Loaded(object sender, RoutedEventArgs e)
        {
			if( ListView_RoutePosition.Items.Count>0 )
			{
                ListView_RoutePosition.CurrentItem = ListView_RoutePosition.Items[0];
				ListView_RoutePosition.SelectedItem = ListView_RoutePosition.Items[0];
			}

        }

        /// <summary>
        /// Dispatches on the clicked button's Name, so a renamed button in the XAML silently does
        /// nothing here.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;

            if (btn.Name.Equals("Btn_Close"))
            {
                // Closing is refused while a row is still in edit mode, the same rule the Closing
                // handler enforces.
                if (ListView_RoutePosition.RowInEditMode != null)
                    return;

                this.Close();
            }
            else if (btn.Name.Equals("Btn_LoadRouteItem"))
            {
                // The map is centred only when the owner reports that a route was loaded. Either
                // way the owner switches to table mode and the rows are reread from the map.
                if (((MainWindow)Owner).LoadRoute())
                {
                    ((MainWindow)Owner).baseMap.CenterAt(((MainWindow)Owner).__routeManager.GetRouteCenter());
                }

                ((MainWindow)Owner).__bIsGriphicRouteMode = false;
                ((MainWindow)Owner).ChangeCreateRouteMode( this.Name.ToString() );

                this.LoadData();
            }
            else if (btn.Name.Equals("Btn_SaveRouteItem"))
            {
                ((MainWindow)Owner).SaveRoute();
            }

            else if (btn.Name.Equals("Btn_AddRouteItem"))
            {
                this.AddNewData();
            }

            else if (btn.Name.Equals("Btn_RemoveRouteItem"))
            {
                this.RemoveData();
            }

            else if (btn.Name.Equals("Btn_ClearRouteItem"))
            {
                // Empties the table and hands route creation back to graphic mode on the map.
                this.__routePosition.Clear();
                this.ListView_RoutePosition.Items.Refresh();

                ((MainWindow)Owner).__bIsGriphicRouteMode = true;
                ((MainWindow)Owner).ChangeCreateRouteMode("");
            }

            else if(btn.Name.Equals("Btn_RouteToBasket"))
            {
                this.RouteToBasket();
            }
        }
       
		/// <summary>
		/// Cancels the close while a grid row is still in edit mode, so a half-typed coordinate is
		/// not lost.
		/// </summary>
		private void RouteWindow_Closing(object sender, CancelEventArgs e)
        {
			if ( ListView_RoutePosition.RowInEditMode!=null )
			{
				e.Cancel = true;
				
				return;
			}
        }
        /// <summary>
        /// Brings the owner window back to the front if closing this window left it inactive.
        /// </summary>
        private void RouteWindow_Closed(object sender, EventArgs e)
        {
            if (((MainWindow)Owner).IsActive == false)
            {
                ((MainWindow)Owner).Activate();
            }
        }
		
        private void ComboBoxLatH_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Rebuilds the route only when the box shows a non-empty choice and the event actually
            // added an item.
            if ( ((string)((ComboBox)sender).SelectionBoxItem).Length > 0 )
			{
				if (e.AddedItems.Count > 0)
				{
					AddVertex();//route 데이터 적용
				}
			}
        }

        private void ComboBoxLotH_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
			if ( ((string)((ComboBox)sender).SelectionBoxItem).Length > 0 )
			{
                if (e.AddedItems.Count > 0)
                {
                    AddVertex();//route 데이터 적용
                }
			}
        }
		
		/// <summary>
		/// Cancels the grid's own new-row creation and inserts a row through AddNewData instead, so
		/// numbering, buffer defaults and placement after the selection still apply.
		/// </summary>
		private void ListView_RoutePosition_AddingNewDataItem(object sender, GridViewAddingNewEventArgs e)
		{
            this.AddNewData();
            e.Cancel = true;
		}

        /// <summary>
        /// RemoveData removes the selected row itself and redraws the route. The grid's event is
        /// not cancelled.
        /// </summary>
        private void ListView_RoutePosition_Deleting(object sender, GridViewDeletingEventArgs e)
        {
            this.RemoveData();
        }

        private void ListView_RoutePosition_CellEditEnded(object sender, GridViewCellEditEndedEventArgs e)
        {
            // An edited cell ends any graphic edit and redraws the route from the table.
            this.RouteEditedEnd();
        }

        private void ListView_RoutePosition_CellValidating(object sender, GridViewCellValidatingEventArgs e)
        {                                      
            // Latitudes shorter than 7 characters and longitudes shorter than 8 are rejected. For
            // example, "01 01.000" has 9 characters and passes. Columns with other names are not
            // checked.
            if (e.Cell.Column.UniqueName == null) return;
            else
            {
                if (e.Cell.Column.UniqueName == "Lat")
                {
                    if (e.NewValue.ToString().Length < 7)
                    {
                        e.IsValid = false;
                        e.ErrorMessage = "ex) 01 01.000";
                    }
                }

                else if (e.Cell.Column.UniqueName.Equals("Lon"))
                {
                    if (e.NewValue.ToString().Length < 8)
                    {
                        e.IsValid = false;
                        e.ErrorMessage = "ex) 001 01.000";
                    }
                }
            }
        }

        private void ListView_RoutePosition_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Left Ctrl copies the masked input's text to the clipboard with its spaces stripped.
            if (e.Key == Key.LeftCtrl)
            {
                Telerik.Windows.Controls.MaskedInput.PreviewInputTextBox inputBox =
                    e.OriginalSource as Telerik.Windows.Controls.MaskedInput.PreviewInputTextBox;
                if (inputBox != null)
                    Clipboard.SetData(DataFormats.Text, inputBox.Text.Replace(" ", ""));
            }
            
            if (e.Key == Key.Tab)
            {
                // Tab in the last row, from the fifth column or later, appends a new row. The
                // index is one-based, so it equals Count only on the last row.
                int currentIndex = this.ListView_RoutePosition.Items.IndexOf(this.ListView_RoutePosition.SelectedItem) + 1;
                if (this.ListView_RoutePosition.Items.Count == currentIndex
                    && this.ListView_RoutePosition.CurrentColumn != null
                    && this.ListView_RoutePosition.CurrentColumn.DisplayIndex >= 4)
                    this.AddNewData();
            }
        }

        private void ListView_RoutePosition_SelectionChanged(object sender, SelectionChangeEventArgs e)
        {
			// Keeps the current item in step with the newly selected row. It becomes null when the
			// selection is cleared.
			if ( ListView_RoutePosition.CurrentItem != e.AddedItems.FirstOrDefault() )
			{
				ListView_RoutePosition.CurrentItem = e.AddedItems.FirstOrDefault();
			}
        }

        #endregion

        #region 1. Table에 입력한 Position으로 경로 생성
        
        /// <summary>
        /// The owner's basket step is reached only when at least two waypoints exist.
        /// </summary>
        private void RouteToBasket()
        {
            // 표 바구니에 옮기기
            if (__routePosition.Count < 2)
            {
                MessageBox.Show("More than two coordinates must be entered.", "- Catalog -",
                    MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            StringBuilder wkt = new StringBuilder();
            double lon, lat;

            wkt.Append("LINESTRING(");

            foreach (TableRoutePosition item in __routePosition)
            {
                lon = double.Parse(SplitDegreeMinute(item.Lon)[0]) + double.Parse(SplitDegreeMinute(item.Lon)[1]) / 60;
                if (item.LonH.Equals("W"))
                    lon = -lon;

                lat = double.Parse(SplitDegreeMinute(item.Lat)[0]) + double.Parse(SplitDegreeMinute(item.Lat)[1]) / 60;
                if (item.LatH.Equals("S"))
                    lat = -lat;

                wkt.Append(lon.ToString("N6")); wkt.Append(" ");
                wkt.Append(lat.ToString("N6")); wkt.Append(",");
            }
            wkt.Remove(wkt.Length - 1, 1);
            wkt.Append(")");

            ((MainWindow)Owner).RouteToBasketWithGraphicMode();
        }

        #endregion

        #region 2. Route 테이블 조작 관련
		/// <summary>
		/// Walks the rows and the route line's vertices together by index, so the line needs at
		/// least as many vertices as there are rows. The first row gets zero distance and course,
		/// and the whole line length as its distance to go. Each later row gets the leg from the
		/// previous vertex.
		/// </summary>
		public void SetRouteOtherInfo( Feature routeFeature )
		{
			Collection<Vertex> points = (routeFeature.GetShape() as LineShape).Vertices;
            double pivotDistance = this.__routeManager.GetLineDistance(routeFeature);

			Vertex prevPoint = new Vertex();
			
			int i=0;
			foreach ( TableRoutePosition item in __routePosition )
			{
				double distance = 0;

				if (i == 0)
				{
                    item.Distance = 0;
                    item.DistanceToGo = pivotDistance;
                    item.Course = 0;
				}
				else
				{
                    distance = this.__routeManager.GetSegmentDistance(prevPoint, points[i]);
                    item.Distance = distance;
                    // Take(i) sums the legs already set earlier in this loop. For example, with a
                    // total of 30 and legs of 10 and 20, the distances to go are 30, then
                    // 30-(0+10)=20, then 30-(0+10+20)=0.
                    item.DistanceToGo = pivotDistance - (__routePosition.Take(i).Sum(s => s.Distance) + distance);
                    item.Course = this.__routeManager.GetSegmentCourse(prevPoint, points[i]);
				}

				prevPoint = points[i];

				i++;
			}
		}

        public void LoadData()
        {
			this.__routeManager = new RouteManager(ref ((MainWindow)Owner).baseMap, ref ((MainWindow)Owner).__settingInfo);

            // Rows are replaced only when the map's edit layer holds features. Otherwise the
            // existing table is left as it is.
            if (((MainWindow)Owner).baseMap.EditOverlay.EditShapesLayer.InternalFeatures.Count() > 0)
            {
                List<TableRoutePosition> points = __routeManager.LoadForRouteTable();
			
				__routePosition.Clear();

                // Add to Catalog Route Table
                foreach (TableRoutePosition point in points)
                {
                    __routePosition.Add(point);
                }

                if (ListView_RoutePosition.Items.Count > 0)
                {
                    ListView_RoutePosition.CurrentItem = ListView_RoutePosition.Items[0];
                    ListView_RoutePosition.SelectedItem = ListView_RoutePosition.Items[0];
                }
            }
        }
        //새 데이터(사용자가 입력하는 내용)추가
        private TableRoutePosition AddNewData()
        {
			((MainWindow)Owner).__bIsGriphicRouteMode = false;
            ((MainWindow)Owner).ChangeCreateRouteMode( this.Name.ToString() );
			
            // Puts the owner in table mode, then inserts a blank row just after the selected one,
            // or at the end when nothing is selected. It then starts editing column 1 of that row.
            TableRoutePosition routeTableRow = new TableRoutePosition();
            routeTableRow.No = this.ListView_RoutePosition.Items.Count + 1;
            // The row's buffer is the configured XTD buffer when XTD is enabled, and 0 otherwise.
            routeTableRow.RouteBuffer = ((MainWindow)Owner).__settingInfo.UseXTD ? ((MainWindow)Owner).__settingInfo.BufferXTD : 0;

            int selectedIndex = this.ListView_RoutePosition.Items.IndexOf(this.ListView_RoutePosition.SelectedItem);
            // With no selection, -1 becomes Count-1, so the insert below lands at Count. For
            // example, with 3 rows the new row goes in at index 3.
            if (selectedIndex == -1) selectedIndex = TableRoutePositionCollection.Count - 1;

            TableRoutePositionCollection.Insert(selectedIndex + 1, routeTableRow);
            this.ListView_RoutePosition.SelectedItem = this.ListView_RoutePosition.Items[selectedIndex + 1];
            this.ListView_RoutePosition.ScrollIntoView(this.ListView_RoutePosition.SelectedItem);
            this.ListView_RoutePosition.CurrentItem = this.ListView_RoutePosition.SelectedItem;
            this.ListView_RoutePosition.CurrentColumn = this.ListView_RoutePosition.Columns[1];
            this.ListView_RoutePosition.BeginEdit();

            // Renumbering after the insert overwrites the provisional No set above, so rows stay
            // 1..n in table order.
            int index = 1;
            foreach (var coll in TableRoutePositionCollection)
            {
                coll.No = index++;
            }

            ((RadGridView)this.ListView_RoutePosition).BeginEdit();

            return routeTableRow;
        }
        //해당 데이터 제거
        private void RemoveData()
        {
            // After the row is removed, the route is rebuilt and the remaining rows are renumbered
            // 1..n.
            this.__routePosition.Remove(this.ListView_RoutePosition.SelectedItem as TableRoutePosition);
            this.AddVertex();

            int index = 1;
            foreach (var coll in TableRoutePositionCollection)
            {
                coll.No = index++;
            }

            this.ListView_RoutePosition.SelectedItem = this.ListView_RoutePosition.CurrentItem;
        }

        // 추가/수정된 인자값으로 AddVertex()
        public void AddVertex()
        {
            // With fewer than two rows, or any row missing a coordinate or hemisphere, the drawn
            // route is cleared instead of rebuilt.
            if (__routePosition.Count < 2)
            {
                ((MainWindow)Owner).__routeManager.ClearRouteOverlay();
                return;
            }

			// 2. 검사
			// Lat, LatH, Lon, LonH 중 하나라도 없으면 종료
			if ( __routePosition.Where(w => w.Lat==null).Count() > 0
					|| __routePosition.Where(w => w.LatH==null).Count() > 0
					|| __routePosition.Where(w => w.Lon==null).Count() > 0
					|| __routePosition.Where(w => w.LonH==null).Count() > 0  )
			{
                ((MainWindow)Owner).__routeManager.ClearRouteOverlay();
				return;
			}
			
	        LineShape shape = new LineShape();
	        // The longitude pivot is threaded through every row: each result of BuilderLongitude
	        // is passed in again for the next row, starting from -9999.
	        double pivot = -9999;
	        foreach (TableRoutePosition item in __routePosition)
	        {
	            // Values are "deg min", normally separated by a space; SplitDegreeMinute also
	            // handles values typed without the space, which CellValidating accepts.
	            string[] latParts = SplitDegreeMinute(item.Lat);
	            string strPos = latParts[0];
	            string strPosMinute = latParts[1];
	            string strPosDir = item.LatH;
	            string positionStr = RouteFileManager.BuildPositionString(strPos, strPosMinute, strPosDir);
				
				string[] lonParts = SplitDegreeMinute(item.Lon);
				strPos = lonParts[0];
	            strPosMinute = lonParts[1];
	            strPosDir = item.LonH;
				
				pivot = RouteFileManager.BuilderLongitude(RouteFileManager.BuildPositionString(strPos, strPosMinute, strPosDir), pivot);
				
	            // Longitude is X and latitude is Y. The row keeps the vertex it produced.
	            Vertex point = new Vertex(pivot, double.Parse(positionStr));
	            shape.Vertices.Add(point);
	            item.Vertex = point;
	        }
            // The route is set on the owner's manager first, so the distance step below reads the
            // updated RouteOriginalFeature.
            Feature routeFeature = new Feature(shape);
            ((MainWindow)Owner).__routeManager.SetRoute(routeFeature.GetWellKnownText());

			((MainWindow)Owner).__routeManager.RoutePathChange();
			
			// set distance info
			SetRouteOtherInfo( ((MainWindow)Owner).__routeManager.RouteOriginalFeature );
        }
		
		// Splits "deg min" into degrees and minutes; without a space, the minutes are the two
		// digits before the decimal point and the rest.
		private static string[] SplitDegreeMinute(string value)
		{
			string[] parts = value.Split(' ');
			if (parts.Length > 1) return parts;
			int dot = value.IndexOf('.');
			// The cut falls two characters before the decimal point, or before the end if there is
			// no point. For example, "3730.500" splits as "37" and "30.500", and "12630.500"
			// splits as "126" and "30.500".
			int cut = (dot < 0 ? value.Length : dot) - 2;
			return new string[] { value.Substring(0, cut), value.Substring(cut) };
		}
		
		/// <summary>
		/// Empties the table and its selection. Only callers other than the default "MainWindow"
		/// also switch the owner back to graphic mode.
		/// </summary>
		public void ClearRoute(string caller="MainWindow" )
		{
			__routePosition.Clear();
			this.ListView_RoutePosition.SelectedItem = null;
			this.ListView_RoutePosition.Items.Refresh();
			
			if( caller.Equals("MainWindow")==false )
			{
				((MainWindow)Owner).__bIsGriphicRouteMode = true;
				((MainWindow)Owner).ChangeCreateRouteMode("");
			}
		}
		
		/// <summary>
		/// Ends a map edit by rebuilding the route from the table and passing its text to the
		/// track-ended handling. It then turns off reshaping and tracking, resets the edit button
		/// style, and returns the owner to graphic mode.
		/// </summary>
		public void RouteEditedEnd()
        {
			AddVertex();
            ((MainWindow)Owner).__routeManager.TrackOverlayTrackEnded(((MainWindow)Owner).__routeManager.GetWellKnownText());
			((MainWindow)Owner).__routeManager.CanReshape(false);
			((MainWindow)Owner).__mapManager.BaseMap.TrackOverlay.TrackMode = TrackMode.None;
			
			// Update Resource
			((MainWindow)Owner).Short_Route_Edit.Style
				= System.Windows.Application.Current.Resources["ButtonStyle_Edit_Off"] as System.Windows.Style; 
			((MainWindow)Owner).__bIsGriphicRouteMode = true;
        }
		#endregion
    }

    /// <summary>
    /// Converts a grid row container into its 1-based position within the parent RadGridView.
    /// </summary>
    public class DateConverter : IValueConverter
    {
        public object Convert(object value, Type TargetType, object parameter, System.Globalization.CultureInfo culture)
        {
            GridViewRow srcRow = value as GridViewRow;

            RadGridView gridView = srcRow.ParentOfType<RadGridView>();
            int rowIndex = gridView.ItemContainerGenerator.IndexFromContainer(value as GridViewRow);
            int complexRowIndex = gridView.ItemContainerGenerator.IndexFromContainer(srcRow);

            return complexRowIndex + 1;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
