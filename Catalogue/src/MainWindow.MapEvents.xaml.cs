/*
 * Handles the main catalogue window's startup, shutdown, map mouse and route-editing events, the
 * catalogue list checkboxes and the top menu. Startup hides the window while a background worker
 * loads data behind a loading window, then Window_Loaded applies saved settings and builds the
 * map. Map edit and track overlay events pass vertex and shape changes to the route manager, using
 * the shared fields __routeManager.RouteEditMode, __e and __bIsGriphicRouteMode to carry state
 * from one event to the next. Checkbox and map-click handlers move catalogue items into the
 * basket, inventory, highlight or paper-product storage through __storageManager and the matching
 * Add/Remove item methods. Closing offers to save a non-empty basket, clears the working files,
 * saves settings and ends the process.
 */
using Catalogue.CustomControll;
using Catalogue.Manager;
using Catalogue.Repository;
using Catalogue.ThinkGeoMap;
using Catalogue.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ThinkGeo.MapSuite.WpfDesktopEdition;
using System.Windows.Controls.Primitives;
using Forms = System.Windows.Forms;
using System.Xml.Linq;
using System.Threading;
using System.Windows.Threading;
using ThinkGeo.MapSuite.Core;
using Catalogue;
using System.Reflection;
using Style = System.Windows.Style;


namespace Catalogue
{
    public partial class MainWindow : Window
    {
        #region Initialize

        /// <summary>
        /// Runs when the startup BackgroundWorker finishes. The main window was hidden in
        /// OnInitialized, so this is the point where the loading window goes away and the real
        /// window appears.
        /// </summary>
        void Thread_RunWorkderCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            __startLoadingWindow.Close();
            Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Starts the data load before the window is ever shown. The window is hidden and the
        /// loading window is displayed first, so the user sees only the loading screen while the
        /// worker runs.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            Visibility = System.Windows.Visibility.Hidden;

            __startLoadingWindow.Show();

            // The worker must be configured and all three handlers attached before RunWorkerAsync.
            // Otherwise progress reports or the completion event could fire with no handler, and
            // the hidden main window would never be shown again.
            __startLoadingthread.WorkerReportsProgress = true;
            __startLoadingthread.WorkerSupportsCancellation = false;
            __startLoadingthread.DoWork += new DoWorkEventHandler(Thread_LoadData);
            __startLoadingthread.ProgressChanged += new ProgressChangedEventHandler(Thread_ProgressChanged);
            __startLoadingthread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Thread_RunWorkderCompleted);
            __startLoadingthread.RunWorkerAsync();
        }
         

        /// <summary>
        /// Finishes setup once the window is loaded. It applies label settings, binds the catalogue
        /// list, fills the combo boxes, prepares the map and route overlay, selects the basket tab
        /// and starts an update check off the UI thread.
        /// </summary>
        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.Title += " ( Ver. " + Assembly.GetExecutingAssembly().GetName().Version.ToString()  +" )";

            // The startup worker has completed by now, so its resources are released here.
            __startLoadingthread.Dispose();

            // When labels are turned off in settings, both port and product-code labels are hidden
            // together. When labels are on, nothing is changed here.
            if (!__settingInfo.displayLabel)
            {
                ShowHidePort(false);
                ShowHideProductCode(false);
            }            

            __routeManager.IsShowRouteNo = __settingInfo.displayRouteLabel;

            // Binds the list to the shared catalogue collection itself, so later changes to
            // __CatalogInfo show up in the list view.
            ListView_CatalogItem.ItemsSource = __CatalogInfo;

            Initial_ComboBox();

            // Zoom levels and the route overlay are set up before InitializeBaseMap runs.
            __mapManager.SetMapZoomLevel();
            __mapManager.CreateRouteOverlay();

            InitializeBaseMap();

            // Raises a synthetic Click on the basket tab button, so the same handler that runs on
            // a user click selects the initial tab.
            TabButton_Basket.RaiseEvent(new RoutedEventArgs(Button.ClickEvent, TabButton_Basket));


            // LastUpdateCheck runs on a plain new thread so the UI thread is not blocked while it
            // works.
            new Thread(() =>
            {
                LastUpdateCheck();

            }).Start();
        }

        #endregion
        #region Window Event

        /// <summary>
        /// Every window close goes through CatalogClosing, which can cancel the close or end the
        /// whole process.
        /// </summary>
        void Window_Closing(object sender, CancelEventArgs e)
        {
            CatalogClosing(e);
        }

        /// <summary>
        /// Shared close path for a normal close and for an update restart (IsUpdate true). When the
        /// basket file has items, the user is asked whether to save it. Then the highlight and
        /// basket working files are cleared, the basket window's stored size and state are reset
        /// and saved, a restart is requested for updates, an executable in the parent folder is
        /// launched, and the process exits.
        /// </summary>
        void CatalogClosing(CancelEventArgs e, bool IsUpdate = false)
        {
            // The basket is read from its working file rather than from the in-memory storage. A
            // null or empty list skips the save prompt entirely.
            List<string> items = FileHandlerClass.GetItemAllList(Global.PATH_BASKET);

            if (items != null && items.Count > 0)
            {
                System.Windows.MessageBoxResult result = System.Windows.MessageBoxResult.None;

                // A normal close offers Yes/No/Cancel. An update offers only Yes/No, so an update
                // close cannot be cancelled.
                if (!IsUpdate)
                    result = System.Windows.MessageBox.Show("Do you want to save the current basket?", "The Basket Was Modified", MessageBoxButton.YesNoCancel);
                else
                    result = System.Windows.MessageBox.Show("Do you want to save the current basket?", "The Basket Was Modified", MessageBoxButton.YesNo);

                // Yes saves the basket first. No falls through and the basket is discarded. Cancel
                // sets e.Cancel and returns before any file is cleared, so the window stays open
                // with its basket intact.
                if (result == System.Windows.MessageBoxResult.Yes)
                    SaveBasketFile();
                else if (result == System.Windows.MessageBoxResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
            }
            // After the prompt, both working files are emptied whatever the answer was. If the
            // user chose No, the basket contents are lost here.
            FileHandlerClass.RemoveItemAll(Global.PATH_HIGHLIGHT);
            FileHandlerClass.RemoveItemAll(Global.PATH_BASKET);

            if (__settingInfo != null)
            {
                // Looks up the stored "BASKET" entry in the window status list. If none exists, a
                // new entry is created and added, so the list holds the basket entry from now on.
                WINDOWS BasketWindow = __settingInfo.windowStatus.Where(w => w.NAME.Equals("BASKET")).FirstOrDefault();
                if (BasketWindow == null)
                {
                    BasketWindow = new WINDOWS();
                    __settingInfo.windowStatus.Add(BasketWindow);
                }

                // Whatever size was stored before, the basket window is saved as Normal state at
                // 510 by 420.
                BasketWindow.NAME = "BASKET";
                BasketWindow.STATUS = System.Windows.WindowState.Normal.ToString();
                BasketWindow.WIDTH = 510;
                BasketWindow.HEIGHT = 420;

                // The whole settings object is written back to the settings path, including any
                // other changes made during the session.
                XmlHandlerClass handler = new XmlHandlerClass();
                handler.Save(__settingInfo, Global.PATH_SETTING);
            }

            // For an update, a restart of the application is requested before the rest of the
            // shutdown runs.
            if(IsUpdate)
                System.Windows.Forms.Application.Restart();

            // Launches the named executable from the parent folder before this process ends.
            ProcessHandler.ProcessStart(Global.PATH_PARENT, "TORVELIN e-Manager.exe");

            // Ends the process with exit code 0, which also stops the update-check thread started
            // in Window_Loaded.
            Environment.Exit(0);

            Process.GetCurrentProcess().Kill();
        }

        #endregion
        #region Mouse Event

        /// <summary>
        /// A vertex added by dragging a route in edit mode is handled only when its feature carries
        /// column values. It is recorded as an Add edit, and the same vertex is inserted into the
        /// custom track overlay so both overlays stay in step.
        /// </summary>
        private void EditOverlay_VertexAdded(object sender, VertexAddedEditInteractiveOverlayEventArgs e)
        {
            if (e.AffectedVertexFeature != null && e.AffectedVertexFeature.ColumnValues.Count > 0)
            {
                __routeManager.RouteEditMode = EditMode.Add;
                __routeManager.RouteEdited(e.AffectedVertexFeature);
                ((CustomTrackInteractiveOverlay)baseMap.TrackOverlay).VertexInsert(e.AddedVertex);
            }
        }

        /// <summary>
        /// Called while a vertex is being dragged. The route-number features are rebuilt from the
        /// edit layer and the mode is set to Move, which EditOverlay_FeatureEdited reads when the
        /// drag ends.
        /// </summary>
        private void EditOverlay_VertexMoving(object sender, VertexMovingEditInteractiveOverlayEventArgs e)
        {
            Vertex movingVertex = e.MovingVertex;

            if (!baseMap.EditOverlay.IsEmpty)
            {
                __routeManager.BuildRouteNoFeature(baseMap.EditOverlay.EditShapesLayer);

                __routeManager.RouteEditMode = EditMode.Move;
            }
        }

        /// <summary>
        /// Keeps the latest double-click arguments so that EditOverlay_VertexRemoved can later
        /// replay them as a click on the track overlay.
        /// </summary>
        private void EditOverlay_MapMouseDoubleClick(object sender, MapMouseDoubleClickInteractiveOverlayEventArgs e)
        {
            __e = e;
        }

        /// <summary>
        /// Records which route lost a vertex, by its NAME column, so that EditOverlay_FeatureEdited
        /// can find it even if it gets no edited feature.
        /// </summary>
        private void EditOverlay_VertexRemoved(object sender, VertexRemovedEditInteractiveOverlayEventArgs e)
        {
            __routeManager.EditedRouteName = e.AffectedVertexFeature.ColumnValues["NAME"].ToString();

            // Acts only when the first edit-layer line still has more than two vertices and a
            // double-click has been captured. For example, with 3 vertices the removal is
            // forwarded, but with 2 it is not.
            if (((LineShape)baseMap.EditOverlay.EditShapesLayer.InternalFeatures[0].GetShape()).Vertices.Count > 2 && __e != null)
            {
                __routeManager.RouteEditMode = EditMode.Remove;

                ((CustomTrackInteractiveOverlay)baseMap.TrackOverlay).__removedVertex = e.RemovedVertex;
                
                // The stored double-click is replayed as a click with no mouse button. This lets
                // the custom track overlay process the removed vertex set just above without
                // treating it as a new left or right click.
                __e.InteractionArguments.MouseButton = MapMouseButton.None;
                baseMap.TrackOverlay.MouseClick(__e.InteractionArguments);                
            }
        }

        /// <summary>
        /// Finishes a vertex edit of any kind. The route feature is looked up in the edit layer by
        /// its NAME column, so each edited line must have a NAME value that matches a key in the
        /// edit layer.
        /// </summary>
        private void EditOverlay_FeatureEdited(object sender, FeatureEditedEditInteractiveOverlayEventArgs e)
        {
            if (e.EditedFeature != null)
            {
                // For a move, the track overlay gets both the edited line from the event and the
                // current edit-layer line with the same name.
                if (__routeManager.RouteEditMode.Equals(EditMode.Move))
                {
                    ((CustomTrackInteractiveOverlay)baseMap.TrackOverlay).VertexMoved(e.EditedFeature.GetShape() as LineShape, baseMap.EditOverlay.EditShapesLayer.InternalFeatures[e.EditedFeature.ColumnValues["NAME"].ToString()].GetShape() as LineShape);
                }

                __routeManager.RouteEdited(baseMap.EditOverlay.EditShapesLayer.InternalFeatures[e.EditedFeature.ColumnValues["NAME"].ToString()]);
            }
            else if (!__routeManager.EditedRouteName.Equals(""))
            {
                __routeManager.RouteEdited(baseMap.EditOverlay.EditShapesLayer.InternalFeatures[__routeManager.EditedRouteName.ToString()]);
            }
            // The mode is reset after every edit, so the next edit starts from None.
            __routeManager.RouteEditMode = EditMode.None;

            // If the route table window is open, it reloads so it shows the edited vertices.
            RouteTableWindow CurrentWindow = CheckActiveWindow("RouteWindow") as RouteTableWindow;
            if (CurrentWindow != null)
            {
                CurrentWindow.LoadData();
            }
        }

        /// <summary>
        /// When a route has an original feature, its drawn path is refreshed after each pan or
        /// zoom.
        /// </summary>
        private void BaseMap_CurrentExtentChanged(object sender, CurrentExtentChangedWpfMapEventArgs e)
        {
            if (__routeManager.RouteOriginalFeature != null)
                __routeManager.RoutePathChange(false);
        }

        /// <summary>
        /// Called for each vertex clicked while a route is being tracked. The vertex sent to the
        /// route manager is the last vertex of the first track line if that shape is a LineShape.
        /// Otherwise, or when the track layer is empty, it is the added vertex itself.
        /// </summary>
        private void TrackOverlay_VertexAdded(object sender, VertexAddedTrackInteractiveOverlayEventArgs e)
        {
            __routeManager.RouteEditMode = EditMode.Remove;

            Feature feature;
            if (baseMap.TrackOverlay.TrackShapeLayer.InternalFeatures.Count > 0)
            {
                // The shape type is checked by its runtime type name, so only an exact LineShape,
                // not a subclass, takes this branch.
                if (baseMap.TrackOverlay.TrackShapeLayer.InternalFeatures[0].GetShape().GetType().Name.Equals("LineShape"))
                {
                    LineShape line = (LineShape)baseMap.TrackOverlay.TrackShapeLayer.InternalFeatures[0].GetShape();
                    feature = new Feature(line.Vertices[line.Vertices.Count - 1]);
                }
                else
                {
                    feature = new Feature(e.AddedVertex);
                }
            }
            else
            {
                feature = new Feature(e.AddedVertex);
            }
            // The vertex is passed to the route manager as well-known text, for example
            // "POINT(129.5 35.1)".
            __routeManager.AddVertex(feature.GetWellKnownText(), true);

            // Marks that a graphic route now exists. The Save Route and Clear Route menu items
            // check this flag.
            __bIsGriphicRouteMode = true;

            // Keeps the track overlay in line mode, so later clicks go on extending the same
            // route.
            __mapManager.BaseMap.TrackOverlay.TrackMode = TrackMode.Line;
        }

        private void TrackOverlay_TrackEnded(object sender, TrackEndedTrackInteractiveOverlayEventArgs e)
        {
            // Rectangle mode means the user is drawing a selection area. Any other mode with
            // left-drag enabled means route tracking.
            if (__mapManager.BaseMap.TrackOverlay.TrackMode.Equals(TrackMode.Rectangle))                  // Selected Area 
            {
                // The dragged rectangle is turned into a polygon through its well-known text, and
                // catalogue items inside it are collected.
                PolygonShape shape = new PolygonShape(e.TrackShape.GetWellKnownText());

                ObservableCollection<StorageItem> items = CheckTheSelectCatalogWithRoute(shape);

                // With direct-add on, every item in the area goes into the basket storage, and
                // AddBasketItem is called once with an empty list. Otherwise the items are shown
                // in the selection popup.
                if (__settingInfo.addDirectlyBasket)
                {
                    foreach (StorageItem item in items)
                    {
                        item.InBasket = true;
                        __storageManager.AddRange(StorageManager.STORAGE_TYPE.BASKET, item, true);
                    }
                    AddBasketItem(new List<string>());
                }
                else
                    Show_SelectedPopupWindow(__storageManager.Find(items), true);

                // Leaving area mode: the button style, track mode and left-drag panning key are
                // restored to their non-selection values.
                Short_Selected_Area.Style = System.Windows.Application.Current.Resources["ButtonStyle_SelectedArea"] as Style;
                __mapManager.BaseMap.TrackOverlay.TrackMode = TrackMode.None;
                baseMap.ExtentOverlay.LeftClickDragKey = Forms.Keys.LButton;

                // bIsGriphicRouteMode 가 true 인 경우에는 Vertex Ruler를 이용하여 길이를 측정할때 마지막 Vertex에 영향을 주는 경우가 있어서 강제로 Polyline Track을 끊음
                if (Short_Route_Create.Style.Equals(Application.Current.Resources["ButtonStyle_Create_On"]))
                {
                    // The forced break applies only while the route-create button shows its "on"
                    // style.
                    __bIsGriphicRouteMode = true;
                    ((CustomTrackInteractiveOverlay)baseMap.TrackOverlay).__isEditMode = false;
                }

                // The route manager is told that area selection has ended.
                __routeManager.EndAreaMode();
            }
            else if (baseMap.ExtentOverlay.LeftClickDragKey.Equals(Forms.Keys.LButton))    // Track Mode
            {
                // A track that ended with no shape clears the route overlay. A shape is accepted
                // only when the track layer holds at least one feature.
                if (e.TrackShape == null)
                {
                    __routeManager.ClearRouteOverlay(true);
                }
                else if (baseMap.TrackOverlay.TrackShapeLayer.InternalFeatures.Count() > 0)
                {
                    // The finished track is handed over as well-known text and then marked as not
                    // reshapeable, with the edit button switched to off to match.
                    __routeManager.TrackOverlayTrackEnded(e.TrackShape.GetWellKnownText(), false);

                    __routeManager.CanReshape(false, true);

                    __mapManager.BaseMap.TrackOverlay.TrackMode = TrackMode.None;       // Vertex 를 잡아 수정할 때 추가되는 것을 방지

                    Short_Route_Edit.Style = Application.Current.Resources["ButtonStyle_Edit_Off"] as Style;

                    __bIsGriphicRouteMode = true;

                    // Reloads an open route table window so it lists the new route.
                    RouteTableWindow CurrentWindow = CheckActiveWindow("RouteWindow") as RouteTableWindow;
                    if (CurrentWindow != null)
                    {
                        CurrentWindow.LoadData();
                    }
                }
            }
        }

        /// <summary>
        /// The globe button shows a fixed extent, from x -53 to 307 and y 50 to -50. That is 360
        /// units wide, crossing past 180.
        /// </summary>
        private void PanZoomBar_GlobeButtonClick(object sender, GlobeButtonClickPanZoomBarMapToolEventArgs e)
        {
            e.NewExtent = new RectangleShape(-53.0, 50.0, 307.0, -50.0);
        }

        /// <summary>
        /// Left clicks are ignored here. A right click recenters the map on the click point. A
        /// middle click looks up catalogue items at that point.
        /// </summary>
        private void BaseMap_MapClick(object sender, MapClickWpfMapEventArgs e)
        {
            if (e.MouseButton.Equals(MapMouseButton.Left))
                return;

            if (e.MouseButton.Equals(MapMouseButton.Right))
            {
                PointShape pointShape = new PointShape();
                pointShape.X = e.WorldLocation.X;
                pointShape.Y = e.WorldLocation.Y;
                baseMap.CenterAt(pointShape);
            }
            else if (e.MouseButton.Equals(MapMouseButton.Middle))
            {
                using (new CustomControll.WaitCursor())
                {
                    PointShape target = new PointShape();
                    target.X = e.WorldLocation.X;
                    target.Y = e.WorldLocation.Y;                    
                    
                    // Wrap Date Line 관련 Clik 했을 때 Shpae가 선택 되지 않는 오류 수정 임시방편                    
                     target = __mapManager.__proj4Projection.ConvertToInternalProjection(target) as PointShape;
                     // The point is first converted to the internal projection and then adjusted
                     // for the wrap date line, so a click on either side of the line can match the
                     // same shape.
                     target = new PointShape(__routeManager.ConvertPositionForWrapDateLine(new Vertex(target), "4326"));

                    List<Feature> searchs = CheckTheSelectCatalog(target);

                    // When items are found, they are built into storage items. With direct-add on,
                    // and only outside the paper product management tab, all of them go straight
                    // into the basket and the popup is skipped.
                    if(searchs.Count > 0)
                    {
                        ObservableCollection<StorageItem> items = StorageHandler.Builder(searchs, ref __mapManager);

                        if (__settingInfo.addDirectlyBasket && !__currentTabMode.Equals(TabMode.PaperProductManagement))
                        {
                            List<string> totalItems = new List<string>();
                            foreach (StorageItem item in items)
                            {
                                item.InBasket = true;
                                __storageManager.AddRange(StorageManager.STORAGE_TYPE.BASKET, item, true);
                                totalItems.Add(item.ToItemBuilder().ToString());
                            }
                            // The basket is updated once with every item's built string, rather
                            // than once per item.
                            AddBasketItem(totalItems);
                        
                            return;
                        }

                        Show_SelectedPopupWindow(__storageManager.Find(items), true);
                    }
                    else
                    {
                        // With no hits, the selection popup is emptied. If the popup has never
                        // been created, it is created, owned by this window and shown with an
                        // empty list.
                        if (__selectedItemPopup != null)
                        {
                            __selectedItemPopup.ViewSelectedItems(new ObservableCollection<StorageItem>());
                        }
                        else
                        {
                            __selectedItemPopup = new SelectedItemsPopupWindow(ref __storageManager);
                            __selectedItemPopup.Owner = this;
                            __selectedItemPopup.ViewSelectedItems(new ObservableCollection<StorageItem>());
                            __selectedItemPopup.Show();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows the cursor position as DMS text, after converting screen to world coordinates and
        /// then to the internal projection. If that fails, the exception text is shown in the same
        /// text block instead.
        /// </summary>
        private void BaseMap_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                PointShape point = baseMap.ToWorldCoordinate(e.GetPosition(baseMap));
                point = __mapManager.__proj4Projection.ConvertToInternalProjection(point) as PointShape;
                string strDMSCoord = Utility.CalculatePosition(point);
                TextBlock_MousePosition.Text = strDMSCoord;
            }
            catch (Exception ex)
            {
                TextBlock_MousePosition.Text = ex.ToString();
            }
        }

        /// <summary>
        /// Marking every mouse-down on the window as handled stops the event from bubbling further
        /// up.
        /// </summary>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Zooms around the point under the cursor, adjusted for the wrap date line. A positive
        /// delta sets the scale to three times the current scale, and a negative one to a third.
        /// For example, 30000 becomes 90000 or 10000.
        /// </summary>
        private void BaseMap_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            Point location = e.GetPosition(baseMap);
            PointShape targetPoint = new PointShape(__routeManager.ConvertPositionForWrapDateLine(new Vertex(baseMap.ToWorldCoordinate(location)), "4326"));
            if (e.Delta > 0)
            {
                baseMap.ZoomTo(targetPoint, baseMap.CurrentScale * 3);
            }
            else
            {
                baseMap.ZoomTo(targetPoint, baseMap.CurrentScale / 3);
            }
        }
        #endregion

        #region Catalog ListView

        /// <summary>
        /// Sets or clears one storage flag for every item in the catalogue list, according to which
        /// header checkbox was clicked: basket, inventory or paper product management.
        /// </summary>
        void CheckBox_All_Click(object sender, RoutedEventArgs e)
        {
            CheckBox box = e.OriginalSource as CheckBox;

            // With more than 500 rows, the click is undone by flipping the checkbox back, and
            // nothing is changed.
            if(ListView_CatalogItem.Items.Count > 500)
            {
                MessageBox.Show("Too many items selected.", "Too mnay items");
                box.IsChecked = !box.IsChecked;
                return;
            }
            using (new CustomControll.WaitCursor())
            {
                foreach (StorageItem item in ListView_CatalogItem.Items)
                {
                    // Each item is scrolled into view before its flag is set.
                    ListView_CatalogItem.ScrollIntoView(item);

                    if (box.Name.Equals("CheckBox_BasketAll"))
                    {
                        // The item's flag follows the header checkbox. It is then added to or
                        // removed from both the storage manager and the matching item list, one
                        // item at a time.
                        item.InBasket = (bool)box.IsChecked;

                        if (item.InBasket)
                        {
                            __storageManager.Add(StorageManager.STORAGE_TYPE.BASKET, item, true);
                            AddBasketItem(new List<string> { item.ToItemBuilder().ToString() });
                        }
                        else
                        {
                            __storageManager.Remove(StorageManager.STORAGE_TYPE.BASKET, item, true);
                            RemoveBasketItem(new List<string> { item.ToItemBuilder().ToString() });
                        }
                    }
                    else if (box.Name.Equals("CheckBox_InventorytAll"))
                    {
                        item.InInventory = (bool)box.IsChecked;

                        if (item.InInventory)
                        {
                            __storageManager.Add(StorageManager.STORAGE_TYPE.INVENTORY, item, true);
                            AddInventoryItem(new List<string> { item.ToItemBuilder().ToString() });
                        }
                        else
                        {
                            __storageManager.Remove(StorageManager.STORAGE_TYPE.INVENTORY, item, true);
                            RemoveInventoryItem(new List<string> { item.ToItemBuilder().ToString() });
                        }
                    }
                    else if (box.Name.Equals("CheckBox_PaperProductManagermentAll"))
                    {
                        item.InPaperProductManagerment = (bool)box.IsChecked;

                        if (item.InPaperProductManagerment)
                        {
                            __storageManager.Add(StorageManager.STORAGE_TYPE.PAPER_PRODUCT_MANAGEMENT, item, true);
                            AddPaperProductManagementItem(new List<string> { item.ToItemBuilder().ToString() });
                        }
                        else
                        {
                            __storageManager.Remove(StorageManager.STORAGE_TYPE.PAPER_PRODUCT_MANAGEMENT, item, true);
                            RemovePaperProductManagementItem(new List<string> { item.ToItemBuilder().ToString() });
                        }
                    }
                }
                // After the paper-product loop, MessageSend is called once, rather than once per
                // item.
                if (box.Name.Equals("CheckBox_PaperProductManagermentAll"))
                    MessageSend();
            }
        }

        /// <summary>
        /// Handles a checkbox inside a catalogue row. The item is taken from the row's content
        /// presenter, and its flag already holds the new state when this runs.
        /// </summary>
        void CheckBox_StorageChange(object sender, RoutedEventArgs e)
        {
            CheckBox actionBox = e.OriginalSource as CheckBox;

            // A checkbox that is not under the mouse is ignored. This filters out Checked and
            // Unchecked events raised while the pointer is elsewhere.
            if (actionBox.IsMouseOver)
            {
                StorageItem item = (actionBox.TemplatedParent as ContentPresenter).Content as StorageItem;
                if (actionBox.Name.Equals("CheckBox_Highlight"))
                {
                    if (item.InHighlight)
                    {
                        __storageManager.Add(StorageManager.STORAGE_TYPE.HIGHLIGHT, item, true);
                        // Highlight items are passed as a single string, while the other storages
                        // take a list of strings.
                        AddHighlightItem(item.ToItemBuilder().ToString());
                    }
                    else
                    {
                        __storageManager.Remove(StorageManager.STORAGE_TYPE.HIGHLIGHT, item, true);
                        RemoveHighlightItem(item.ToItemBuilder().ToString());
                    }
                }
                else if (actionBox.Name.Equals("CheckBox_Basket"))
                {
                    if (item.InBasket)
                    {
                        __storageManager.Add(StorageManager.STORAGE_TYPE.BASKET, item, true);
                        AddBasketItem(new List<string> { item.ToItemBuilder().ToString() });
                    }
                    else
                    {
                        __storageManager.Remove(StorageManager.STORAGE_TYPE.BASKET, item, true);
                        RemoveBasketItem(new List<string> { item.ToItemBuilder().ToString() });
                    }
                }
                else if (actionBox.Name.Equals("CheckBox_Inventory"))
                {
                    if (item.InInventory)
                    {
                        __storageManager.Add(StorageManager.STORAGE_TYPE.INVENTORY, item, true);
                        AddInventoryItem(new List<string> { item.ToItemBuilder().ToString() });
                    }
                    else
                    {
                        __storageManager.Remove(StorageManager.STORAGE_TYPE.INVENTORY, item, true);
                        RemoveInventoryItem(new List<string> { item.ToItemBuilder().ToString() });
                    }
                }
                else if (actionBox.Name.Equals("CheckBox_PaperProductManagement"))
                {
                    if (item.InPaperProductManagerment)
                    {
                        __storageManager.Add(StorageManager.STORAGE_TYPE.PAPER_PRODUCT_MANAGEMENT, item, true);
                        AddPaperProductManagementItem(new List<string> { item.ToItemBuilder().ToString() });
                    }
                    else
                    {
                        __storageManager.Remove(StorageManager.STORAGE_TYPE.PAPER_PRODUCT_MANAGEMENT, item, true);
                        RemovePaperProductManagementItem(new List<string> { item.ToItemBuilder().ToString() });
                    }
                    // Any paper-product change ends with MessageSend, for both add and remove.
                    MessageSend();
                }
            }
        }

        #endregion

        /// <summary>
        /// Dispatches every top menu item by its Name. Windows that should open only once are first
        /// looked up with CheckActiveWindow, and a new one is created only when none is found.
        /// </summary>
        private void Click_TopMenuItems(object sender, RoutedEventArgs e)
        {
            MenuItem item = sender as MenuItem;

            if (item.Name.Equals("MenuItem_StatusOfCatalogue"))
            {
                UpdateInformationWindow CurrentWindow = CheckActiveWindow("UpdateInformationWindow") as UpdateInformationWindow;
                if (CurrentWindow == null)
                {
                    UpdateInformationWindow catalogueInformation = new UpdateInformationWindow();
                    catalogueInformation.Owner = this;
                    catalogueInformation.Show();
                }
            }
            else if (item.Name.Equals("MenuItem_ImportChartList"))
            {
                ImportChartList();
            }
            else if (item.Name.Equals("MenuItem_ImportEncPermit"))
            {
                ImportEncPermit();
            }
            else if (item.Name.Equals("MenuItem_OpenBasketFile"))
            {
                OpenBasketFile();
            }
            else if (item.Name.Equals("MenuItem_SaveBasketFile"))
            {
                SaveBasketFile();
            }
            else if (item.Name.Equals("MenuItem_OpenAosFile"))
            {
                OpenAOSFile();
            }
            else if (item.Name.Equals("MenuItem_SaveAosFile"))
            {
                SaveAOSFile();
            }
            else if (item.Name.Equals("MenuItem_OpenInventoryFile"))
            {
                OpenInventoryFile();
            }
            else if (item.Name.Equals("MenuItem_SaveInventoryFile"))
            {
                SaveInventoryFile();
            }
            else if (item.Name.Equals("MenuItem_Exit"))
            {
                Close();
            }
            else if (item.Name.Equals("MenuItem_OpenBasket"))
            {
                ShoppingBasketPopupWindow CurrentWindow = CheckActiveWindow("ShoppingBasketWindow") as ShoppingBasketPopupWindow;
                if (CurrentWindow == null)
                {
                    ShoppingBasketPopupWindow shoppingbasketPopupWindow = new ShoppingBasketPopupWindow(ref __storageManager);
                    shoppingbasketPopupWindow.Owner = this;
                    shoppingbasketPopupWindow.Show();
                }
            }
            else if (item.Name.Equals("MenuItem_PaperProductManagement"))
            {                
                RunProcess("PaperProductManagement.exe", null);
            }            
            else if (item.Name.Equals("MenuItem_OpenVessel"))
            {
                VesselInformationWindow CurrentWindow = CheckActiveWindow("VesselInformationWindow") as VesselInformationWindow;
                if (CurrentWindow == null)
                {
                    VesselInformationWindow vesselInfomationPopup = new VesselInformationWindow();
                    vesselInfomationPopup.Owner = this;
                    vesselInfomationPopup.Show();
                }
           }
            else if (item.Name.Equals("MenuItem_LoadRoute"))              // Open Route
            {
                // The map recenters on the route only when LoadRoute reports success.
                if (LoadRoute())
                    baseMap.CenterAt(__routeManager.GetRouteCenter());
            }
            else if (item.Name.Equals("MenuItem_SaveRoute"))
            {
                // Save and Clear act only after a graphic route exists. Clearing puts the track
                // overlay back into line mode so a new route can be drawn at once.
                if (__bIsGriphicRouteMode)
                    SaveRoute();
            }
            else if (item.Name.Equals("MenuItem_ClearRoute"))
            {
                if (__bIsGriphicRouteMode)
                {
                    ClearRoute();
                    __mapManager.BaseMap.TrackOverlay.TrackMode = TrackMode.Line;
                }
            }
            else if (item.Name.Equals("MenuItem_CreateRoute"))
            {
                ChangeCreateRouteMode("");
            }
            else if (item.Name.Equals("MenuItem_Route_Table"))
            {
                // Unlike the other windows, an open route table is reused: it is given this window
                // as owner again and reloaded instead of being ignored.
                RouteTableWindow CurrentWindow = CheckActiveWindow("RouteWindow") as RouteTableWindow;

                if (CurrentWindow != null)
                {
                    CurrentWindow.Owner = this;
                    CurrentWindow.LoadData();
                }
                else
                {
                    CurrentWindow = new RouteTableWindow();
                    CurrentWindow.Owner = this;
                    CurrentWindow.LoadData();
                    CurrentWindow.Show();
                }
            }
            else if (item.Name.Equals("MenuItem_RouteToBasket"))
            {
                RouteToBasketWithGraphicMode("");
            }
            else if (item.Name.Equals("MenuItem_Setting"))
            {
                SettingPopupWindow CurrentWindow = CheckActiveWindow("SettingWindow") as SettingPopupWindow;
                if (CurrentWindow == null)
                {
                    SettingPopupWindow settingPopupWindow = new SettingPopupWindow();
                    settingPopupWindow.Owner = this;
                    settingPopupWindow.Show();
                }
            }
            else if (item.Name.Equals("MenuItem_About"))
            {
                Catalog.AboutWindow CurrentWindow = CheckActiveWindow("About") as Catalog.AboutWindow;
                if (CurrentWindow == null)
                {
                    Catalog.AboutWindow aboutWindow = new Catalog.AboutWindow();
                    aboutWindow.Owner = this;
                    aboutWindow.Show();
                }
            }
            else if (item.Name.Equals("MenuItem_Help"))
            {
                // Opens the user guide PDF through the system's default handler. If it is missing
                // or there is no handler, the exception message is shown rather than thrown.
                Process helpProgram = new Process();
                helpProgram.EnableRaisingEvents = false;
                helpProgram.StartInfo.FileName = Global.PATH_HELP + @"\Catalogue_UserGuide.pdf";
                try
                {
                    helpProgram.Start();
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.Message.ToString(), "Error");
                }
            }
        }
    }
}
