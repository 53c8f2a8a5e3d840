/*
 * Builds the main window's control tree in code and keeps a field for each control that the rest
 * of the partial class reads or changes. InitializeComponent docks a menu, a shortcut bar, a
 * mouse-position strip, a scrolling filter column and a work area, each made by its own Build
 * method. The work area stacks the map, the catalogue list and a progress overlay in one grid
 * cell. Small factory helpers set each control's Name, register it in the window's name scope, and
 * attach one click handler shared by every control of the same kind. The fields stay null until
 * InitializeComponent has run.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using Microsoft.Win32;
using System.IO;
using System.Xml.Serialization;

using ThinkGeo.MapSuite.Core;
using ThinkGeo.MapSuite.WpfDesktopEdition;

using Feather;
using Symbol = System.Windows.Shapes;
using Catalog.Client;
using Catalog.Map;
using System.Windows.Threading;      //APP
using Telerik.Windows.Controls;      //APP

namespace Catalogue
{
    /// <summary>
    /// MainWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Top-menu commands. Each is made by CreateTopMenuItem, so all of them share
        /// Click_TopMenuItems and differ only in Name and header. BuildTopMenu places each one in
        /// exactly one of the five menu groups.
        /// </summary>
        internal System.Windows.Controls.MenuItem MenuItem_StatusOfCatalogue;
        internal System.Windows.Controls.MenuItem MenuItem_ImportChartList;
        internal System.Windows.Controls.MenuItem MenuItem_ImportEncPermit;
        internal System.Windows.Controls.MenuItem MenuItem_OpenBasketFile;
        internal System.Windows.Controls.MenuItem MenuItem_SaveBasketFile;
        internal System.Windows.Controls.MenuItem MenuItem_OpenAosFile;
        internal System.Windows.Controls.MenuItem MenuItem_SaveAosFile;
        internal System.Windows.Controls.MenuItem MenuItem_OpenInventoryFile;
        internal System.Windows.Controls.MenuItem MenuItem_SaveInventoryFile;
        internal System.Windows.Controls.MenuItem MenuItem_Exit;
        internal System.Windows.Controls.MenuItem MenuItem_OpenBasket;
        internal System.Windows.Controls.MenuItem MenuItem_OpenVessel;
        internal System.Windows.Controls.MenuItem MenuItem_PaperProductManagement;
        internal System.Windows.Controls.MenuItem MenuItem_Route_Table;
        internal System.Windows.Controls.MenuItem MenuItem_LoadRoute;
        internal System.Windows.Controls.MenuItem MenuItem_SaveRoute;
        internal System.Windows.Controls.MenuItem MenuItem_ClearRoute;
        internal System.Windows.Controls.MenuItem MenuItem_CreateRoute;
        internal System.Windows.Controls.MenuItem MenuItem_RouteToBasket;
        internal System.Windows.Controls.MenuItem MenuItem_Setting;
        internal System.Windows.Controls.MenuItem MenuItem_About;
        internal System.Windows.Controls.MenuItem MenuItem_Help;

        /// <summary>
        /// The label is created empty and the button gets no style key, so the button takes the
        /// default button look.
        /// </summary>
        internal System.Windows.Controls.Label Lbl_Notice;
        internal System.Windows.Controls.Button Btn_Notice;
        /// <summary>
        /// Docked to the bottom of the root DockPanel before the left column is added, so this
        /// strip runs the full window width under both the filter column and the work area.
        /// </summary>
        internal System.Windows.Controls.TextBlock TextBlock_MousePosition;

        /// <summary>
        /// ShortCut_Goto holds only the harbour box. StackPanel_RouteOptions holds the six route
        /// buttons in one horizontal panel, so its Visibility controls all six together.
        /// </summary>
        internal System.Windows.Controls.StackPanel ShortCut_Goto;
        /// <summary>
        /// An editable custom combo box. Typing in it raises KeyUp, and picking from its list
        /// raises SelectionChanged; both events are hooked in BuildShortcutBar.
        /// </summary>
        internal Catalogue.CustomControll.CustomComboBox Combo_GotoHarbour;
        internal System.Windows.Controls.StackPanel StackPanel_RouteOptions;
        internal System.Windows.Controls.Button Short_Route_Load;
        internal System.Windows.Controls.Button Short_Route_Save;
        internal System.Windows.Controls.Button Short_Route_Clear;
        internal System.Windows.Controls.Button Short_Route_Create;
        internal System.Windows.Controls.Button Short_Route_Edit;
        internal System.Windows.Controls.Button Short_Route_RouteToBasket;
        internal System.Windows.Controls.Button Short_Search;
        internal System.Windows.Controls.Button Short_Selected_Area;
        internal System.Windows.Controls.Button Short_Popup_Basket;
        internal System.Windows.Controls.Button Short_Remove_Highlight;

        /// <summary>
        /// StackPannel_LeftMenu is the root of the filter column, and InitializeComponent wraps it
        /// in a ScrollViewer. The display boxes below have no "_Scale_" in their names, so they
        /// start unticked and carry no Tag.
        /// </summary>
        internal System.Windows.Controls.StackPanel StackPannel_LeftMenu;
        internal System.Windows.Controls.StackPanel StackPanel_Display;
        internal System.Windows.Controls.CheckBox CheckBox_Inventory;
        internal System.Windows.Controls.CheckBox CheckBox_Basket;
        internal System.Windows.Controls.CheckBox CheckBox_CurrentCatalogOnly;
        internal System.Windows.Controls.CheckBox CheckBox_ActiveFolioTypeOnly;
        internal System.Windows.Controls.CheckBox CheckBox_HideSelectedProducts;
        internal System.Windows.Controls.CheckBox CheckBox_ViewDigitalProducts;
        internal System.Windows.Controls.CheckBox CheckBox_ViewPaperProducts;

        /// <summary>
        /// The two Japan boxes also lack "_Scale_" in their names, so they start unticked and have
        /// no Tag.
        /// </summary>
        internal System.Windows.Controls.StackPanel StackPanel_Japan;
        internal System.Windows.Controls.CheckBox CheckBox_Japan_W;
        internal System.Windows.Controls.CheckBox CheckBox_Japan_P;

        /// <summary>
        /// Each usage-band group has six boxes, Overview through Berthing, and one Default button.
        /// The ENC and KENC boxes show the same labels but have different names, and the name is
        /// the only input to the Tag lookup in CreateLeftMenuCheckBox.
        /// </summary>
        internal System.Windows.Controls.StackPanel StackPanel_ENCUnits;
        internal System.Windows.Controls.CheckBox CheckBox_Scale_Overview;
        internal System.Windows.Controls.CheckBox CheckBox_Scale_General;
        internal System.Windows.Controls.CheckBox CheckBox_Scale_Coastal;
        internal System.Windows.Controls.CheckBox CheckBox_Scale_Approach;
        internal System.Windows.Controls.CheckBox CheckBox_Scale_Harbour;
        internal System.Windows.Controls.CheckBox CheckBox_Scale_Berthing;
        internal System.Windows.Controls.Button Button_ENC_Default_Scale;

        /// <summary>
        /// The KENC names insert "KENC_" before "_Scale_", so GetScaleLayerNameOfCheckBox receives,
        /// for example, CheckBox_KENC_Scale_Coastal rather than CheckBox_Scale_Coastal.
        /// </summary>
        internal System.Windows.Controls.StackPanel StackPanel_KENCUnits;
        internal System.Windows.Controls.CheckBox CheckBox_KENC_Scale_Overview;
        internal System.Windows.Controls.CheckBox CheckBox_KENC_Scale_General;
        internal System.Windows.Controls.CheckBox CheckBox_KENC_Scale_Coastal;
        internal System.Windows.Controls.CheckBox CheckBox_KENC_Scale_Approach;
        internal System.Windows.Controls.CheckBox CheckBox_KENC_Scale_Harbour;
        internal System.Windows.Controls.CheckBox CheckBox_KENC_Scale_Berthing;
        internal System.Windows.Controls.Button Button_KENC_Default_Scale;

        /// <summary>
        /// Each scale-range group has seven boxes labelled from 5000000 down to "&lt; 4000", plus a
        /// Default button. The same layout repeats for every paper source panel down to
        /// StackPanel_PaperProductRange; only the name prefix changes.
        /// </summary>
        internal System.Windows.Controls.StackPanel StackPanel_ScaleRange;
        internal System.Windows.Controls.CheckBox CheckBox_Scale_5000000;
        internal System.Windows.Controls.CheckBox CheckBox_Scale_1500000;
        internal System.Windows.Controls.CheckBox CheckBox_Scale_350000;
        internal System.Windows.Controls.CheckBox CheckBox_Scale_90000;
        internal System.Windows.Controls.CheckBox CheckBox_Scale_22000;
        internal System.Windows.Controls.CheckBox CheckBox_Scale_4000;
        internal System.Windows.Controls.CheckBox CheckBox_Scale_4000_under;
        internal System.Windows.Controls.Button Button_ARCS_Default_Scale;

        /// <summary>
        /// The Korea paper bands. Their names follow
        /// CheckBox_Paper_&lt;source&gt;_Scale_&lt;band&gt;, the pattern the other paper source
        /// groups use as well.
        /// </summary>
        internal System.Windows.Controls.StackPanel StackPanel_Paper_KoreaRange;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_Korea_Scale_5000000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_Korea_Scale_1500000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_Korea_Scale_350000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_Korea_Scale_90000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_Korea_Scale_22000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_Korea_Scale_4000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_Korea_Scale_4000_under;
        internal System.Windows.Controls.Button Button_Paper_Korea_Default_Scale;

        internal System.Windows.Controls.StackPanel StackPanel_Paper_AdmiraltyRange;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_Admiralty_Scale_5000000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_Admiralty_Scale_1500000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_Admiralty_Scale_350000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_Admiralty_Scale_90000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_Admiralty_Scale_22000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_Admiralty_Scale_4000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_Admiralty_Scale_4000_under;
        internal System.Windows.Controls.Button Button_Paper_Admiralty_Default_Scale;

        internal System.Windows.Controls.StackPanel StackPanel_Paper_JapanRange;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_Japan_Scale_5000000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_Japan_Scale_1500000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_Japan_Scale_350000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_Japan_Scale_90000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_Japan_Scale_22000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_Japan_Scale_4000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_Japan_Scale_4000_under;
        internal System.Windows.Controls.Button Button_Paper_Japan_Default_Scale;

        internal System.Windows.Controls.StackPanel StackPanel_Paper_AustraliaRange;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_Australia_Scale_5000000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_Australia_Scale_1500000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_Australia_Scale_350000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_Australia_Scale_90000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_Australia_Scale_22000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_Australia_Scale_4000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_Australia_Scale_4000_under;
        internal System.Windows.Controls.Button Button_Paper_Australia_Default_Scale;

        internal System.Windows.Controls.StackPanel StackPanel_Paper_USRange;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_US_Scale_5000000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_US_Scale_1500000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_US_Scale_350000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_US_Scale_90000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_US_Scale_22000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_US_Scale_4000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_US_Scale_4000_under;
        internal System.Windows.Controls.Button Button_Paper_US_Default_Scale;

        internal System.Windows.Controls.StackPanel StackPanel_Paper_ASDRange;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_ASD_Scale_5000000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_ASD_Scale_1500000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_ASD_Scale_350000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_ASD_Scale_90000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_ASD_Scale_22000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_ASD_Scale_4000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_ASD_Scale_4000_under;
        internal System.Windows.Controls.Button Button_Paper_ASD_Default_Scale;

        internal System.Windows.Controls.StackPanel StackPanel_Paper_ATTRange;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_ATT_Scale_5000000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_ATT_Scale_1500000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_ATT_Scale_350000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_ATT_Scale_90000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_ATT_Scale_22000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_ATT_Scale_4000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_ATT_Scale_4000_under;
        internal System.Windows.Controls.Button Button_Paper_ATT_Default_Scale;

        /// <summary>
        /// The ALL group is built the same way as the single-source groups. Nothing in this layout
        /// links its boxes to the other groups' boxes.
        /// </summary>
        internal System.Windows.Controls.StackPanel StackPanel_Paper_ALLRange;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_ALL_Scale_5000000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_ALL_Scale_1500000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_ALL_Scale_350000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_ALL_Scale_90000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_ALL_Scale_22000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_ALL_Scale_4000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_ALL_Scale_4000_under;
        internal System.Windows.Controls.Button Button_Paper_ALL_Default_Scale;

        internal System.Windows.Controls.StackPanel StackPanel_Paper_ALRSRange;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_ALRS_Scale_5000000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_ALRS_Scale_1500000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_ALRS_Scale_350000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_ALRS_Scale_90000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_ALRS_Scale_22000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_ALRS_Scale_4000;
        internal System.Windows.Controls.CheckBox CheckBox_Paper_ALRS_Scale_4000_under;
        internal System.Windows.Controls.Button Button_Paper_ALRS_Default_Scale;

        /// <summary>
        /// In these box names the prefix CheckBox_PaperProduct_PaperProductManagement differs from
        /// the button name Button_PaperProduct_Default_Scale. Matching boxes to this button by a
        /// shared prefix would therefore not work.
        /// </summary>
        internal System.Windows.Controls.StackPanel StackPanel_PaperProductRange;
        internal System.Windows.Controls.CheckBox CheckBox_PaperProduct_PaperProductManagement_Scale_5000000;
        internal System.Windows.Controls.CheckBox CheckBox_PaperProduct_PaperProductManagement_Scale_1500000;
        internal System.Windows.Controls.CheckBox CheckBox_PaperProduct_PaperProductManagement_Scale_350000;
        internal System.Windows.Controls.CheckBox CheckBox_PaperProduct_PaperProductManagement_Scale_90000;
        internal System.Windows.Controls.CheckBox CheckBox_PaperProduct_PaperProductManagement_Scale_22000;
        internal System.Windows.Controls.CheckBox CheckBox_PaperProduct_PaperProductManagement_Scale_4000;
        internal System.Windows.Controls.CheckBox CheckBox_PaperProduct_PaperProductManagement_Scale_4000_under;
        internal System.Windows.Controls.Button Button_PaperProduct_Default_Scale;

        /// <summary>
        /// Basket, Inventory and Paper Product Management take a named TextBlock as content, held
        /// in the _Text fields, which gives the class direct access to their caption text. The
        /// other three tabs show plain strings.
        /// </summary>
        internal System.Windows.Controls.Button TabButton_Basket;
        internal System.Windows.Controls.TextBlock TabButton_Basket_Text;
        internal System.Windows.Controls.Button TabButton_Inventory;
        internal System.Windows.Controls.TextBlock TabButton_Inventory_Text;
        internal System.Windows.Controls.Button TabButton_DigitalProducts;
        internal System.Windows.Controls.Button TabButton_PaperProducts;
        internal System.Windows.Controls.Button TabButton_Catalog;
        internal System.Windows.Controls.Button TabButton_PaperProductManagement;
        internal System.Windows.Controls.TextBlock TabButton_PaperProductManagement_Text;

        /// <summary>
        /// Border_Map is the first child of the work-area grid, so the catalogue and the progress
        /// overlay draw above it.
        /// </summary>
        internal System.Windows.Controls.Border Border_Map;
        internal WpfMap baseMap;

        /// <summary>
        /// AddBasket, AddInventory and AddPaperProductManagerment are GridViewColumns, not
        /// FrameworkElements. They are registered with RegisterName directly and never get a Name.
        /// </summary>
        internal System.Windows.Controls.Border Border_Catalog;
        internal System.Windows.Controls.ComboBox ComboBox_SearchType;
        internal System.Windows.Controls.TextBox TextBox_CatalogSearchKeyWord;
        internal System.Windows.Controls.ListView ListView_CatalogItem;
        internal System.Windows.Controls.GridViewColumn AddBasket;
        internal System.Windows.Controls.CheckBox CheckBox_BasketAll;
        internal System.Windows.Controls.GridViewColumn AddInventory;
        internal System.Windows.Controls.CheckBox CheckBox_InventorytAll;
        internal System.Windows.Controls.GridViewColumn AddPaperProductManagerment;
        internal System.Windows.Controls.CheckBox CheckBox_PaperProductManagermentAll;

        /// <summary>
        /// These three combo boxes are docked along the bottom of the work area, each with its own
        /// SelectionChanged handler.
        /// </summary>
        internal System.Windows.Controls.ComboBox Combo_SelectedDigitalCharts;
        internal System.Windows.Controls.ComboBox Combo_SelectedPaperCharts;
        internal System.Windows.Controls.ComboBox Combo_PaperCharts;

        /// <summary>
        /// The overlay starts Collapsed and is the last child of the work-area grid, so when shown
        /// it covers both the map and the catalogue. statusText is added after progressBar in the
        /// same cell and draws over the bar.
        /// </summary>
        internal System.Windows.Controls.Grid gridProgress;
        internal RadProgressBar progressBar;
        internal System.Windows.Controls.TextBlock statusText;

        /// <summary>
        /// Builds the whole window in code. The name scope must be set before any Named or
        /// RegisterName call, because RegisterName needs a name scope to register into and would
        /// fail without one. The same Window_MouseDown handler is attached to both MouseDown and
        /// MouseUp, so it runs on press and again on release. The build is wrapped in
        /// BeginInit/EndInit as a XAML load is, so OnInitialized runs at its end.
        /// </summary>
        public void InitializeComponent()
        {
            BeginInit();
            NameScope.SetNameScope(this, new NameScope());

            Loaded += Window_Loaded;
            Closing += Window_Closing;
            MouseDown += Window_MouseDown;
            MouseUp += Window_MouseDown;

            var root = new System.Windows.Controls.DockPanel();

            var topMenu = BuildTopMenu();
            System.Windows.Controls.DockPanel.SetDock(topMenu, System.Windows.Controls.Dock.Top);
            root.Children.Add(topMenu);

            var shortcutBar = BuildShortcutBar();
            System.Windows.Controls.DockPanel.SetDock(shortcutBar, System.Windows.Controls.Dock.Top);
            root.Children.Add(shortcutBar);

            TextBlock_MousePosition = Named(new System.Windows.Controls.TextBlock(), "TextBlock_MousePosition");
            System.Windows.Controls.DockPanel.SetDock(TextBlock_MousePosition, System.Windows.Controls.Dock.Bottom);
            root.Children.Add(TextBlock_MousePosition);

            var leftMenu = new System.Windows.Controls.ScrollViewer { Content = BuildLeftMenu() };
            System.Windows.Controls.DockPanel.SetDock(leftMenu, System.Windows.Controls.Dock.Left);
            root.Children.Add(leftMenu);

            root.Children.Add(BuildWorkArea());

            Content = root;
            EndInit();
        }

        /// <summary>
        /// Creates twenty-two named commands and one unnamed item, then files them into five groups
        /// on the bar: File 10, View 3, Route 6, Tools 2 and Help 2. The items are created first
        /// because CreateMenuGroup only adds existing objects. Adding one item to a second group
        /// would throw, because a MenuItem can have only one logical parent.
        /// </summary>
        private System.Windows.Controls.Menu BuildTopMenu()
        {
            MenuItem_StatusOfCatalogue = CreateTopMenuItem("MenuItem_StatusOfCatalogue", "Status of Catalogue");
            MenuItem_ImportChartList = CreateTopMenuItem("MenuItem_ImportChartList", "Import Chart List");
            MenuItem_ImportEncPermit = CreateTopMenuItem("MenuItem_ImportEncPermit", "Import ENC Permit");
            MenuItem_OpenBasketFile = CreateTopMenuItem("MenuItem_OpenBasketFile", "Open Basket File");
            MenuItem_SaveBasketFile = CreateTopMenuItem("MenuItem_SaveBasketFile", "Save Basket File");
            MenuItem_OpenAosFile = CreateTopMenuItem("MenuItem_OpenAosFile", "Open AOS File");
            MenuItem_SaveAosFile = CreateTopMenuItem("MenuItem_SaveAosFile", "Save AOS File");
            MenuItem_OpenInventoryFile = CreateTopMenuItem("MenuItem_OpenInventoryFile", "Open Inventory File");
            MenuItem_SaveInventoryFile = CreateTopMenuItem("MenuItem_SaveInventoryFile", "Save Inventory File");
            MenuItem_Exit = CreateTopMenuItem("MenuItem_Exit", "Exit");
            MenuItem_OpenBasket = CreateTopMenuItem("MenuItem_OpenBasket", "Basket");
            MenuItem_OpenVessel = CreateTopMenuItem("MenuItem_OpenVessel", "Vessel");
            MenuItem_PaperProductManagement = CreateTopMenuItem("MenuItem_PaperProductManagement", "Paper Product Management");
            MenuItem_Route_Table = CreateTopMenuItem("MenuItem_Route_Table", "Route Table");
            MenuItem_LoadRoute = CreateTopMenuItem("MenuItem_LoadRoute", "Load Route");
            MenuItem_SaveRoute = CreateTopMenuItem("MenuItem_SaveRoute", "Save Route");
            MenuItem_ClearRoute = CreateTopMenuItem("MenuItem_ClearRoute", "Clear Route");
            MenuItem_CreateRoute = CreateTopMenuItem("MenuItem_CreateRoute", "Create Route");
            MenuItem_RouteToBasket = CreateTopMenuItem("MenuItem_RouteToBasket", "Route to Basket");
            MenuItem_Setting = CreateTopMenuItem("MenuItem_Setting", "Setting");

            // This item has neither a header nor a Name and is not registered, so FindName cannot
            // reach it and no field refers to it. It sits second in the Tools group and still
            // raises Click_TopMenuItems when clicked.
            var extraItem = new System.Windows.Controls.MenuItem();
            extraItem.Click += Click_TopMenuItems;

            MenuItem_About = CreateTopMenuItem("MenuItem_About", "About");
            MenuItem_Help = CreateTopMenuItem("MenuItem_Help", "Help");

            // The order of the Add calls below is the left-to-right order of the groups on the
            // menu bar, and within each group the argument order is the top-to-bottom order of its
            // entries.
            var menu = new System.Windows.Controls.Menu();
            menu.Items.Add(CreateMenuGroup("File",
                MenuItem_StatusOfCatalogue, MenuItem_ImportChartList, MenuItem_ImportEncPermit,
                MenuItem_OpenBasketFile, MenuItem_SaveBasketFile, MenuItem_OpenAosFile, MenuItem_SaveAosFile,
                MenuItem_OpenInventoryFile, MenuItem_SaveInventoryFile, MenuItem_Exit));
            menu.Items.Add(CreateMenuGroup("View",
                MenuItem_OpenBasket, MenuItem_OpenVessel, MenuItem_PaperProductManagement));
            menu.Items.Add(CreateMenuGroup("Route",
                MenuItem_Route_Table, MenuItem_LoadRoute, MenuItem_SaveRoute, MenuItem_ClearRoute,
                MenuItem_CreateRoute, MenuItem_RouteToBasket));
            // Tools holds MenuItem_Setting followed by the unnamed item created above.
            menu.Items.Add(CreateMenuGroup("Tools", MenuItem_Setting, extraItem));
            menu.Items.Add(CreateMenuGroup("Help", MenuItem_About, MenuItem_Help));
            return menu;
        }

        /// <summary>
        /// Builds the horizontal bar under the menu. Left to right it holds the notice label and
        /// button, the harbour box, the route buttons and four tool buttons. All eleven buttons
        /// come from CreateShortcutButton, so they share Click_ShortcutMenuItems and differ in
        /// Name, content and starting style.
        /// </summary>
        private System.Windows.Controls.StackPanel BuildShortcutBar()
        {
            Lbl_Notice = Named(new System.Windows.Controls.Label(), "Lbl_Notice");
            Btn_Notice = CreateShortcutButton("Btn_Notice", "Notice");

            // IsEditable lets the user type a harbour name as well as pick one. Typed text reaches
            // KeyUp, and a pick from the drop-down raises SelectionChanged.
            Combo_GotoHarbour = Named(new Catalogue.CustomControll.CustomComboBox { IsEditable = true }, "Combo_GotoHarbour");
            Combo_GotoHarbour.KeyUp += Combo_GotoHarbour_KeyUp;
            Combo_GotoHarbour.SelectionChanged += Combo_GotoHarbour_SelectionChanged;
            // The harbour box must be created before its panel, because CreatePanel adds the
            // finished children it is given.
            ShortCut_Goto = CreatePanel("ShortCut_Goto", System.Windows.Controls.Orientation.Horizontal, Combo_GotoHarbour);

            // The starting style keys encode each button's state: Load is On, Save, Clear, Create
            // and RouteToBasket are Off, and Edit is Disable. A key missing from the application
            // resources gives null, which leaves that button with the default look instead of
            // failing.
            Short_Route_Load = CreateShortcutButton("Short_Route_Load", "Load Route", "ButtonStyle_Load_On");
            Short_Route_Save = CreateShortcutButton("Short_Route_Save", "Save Route", "ButtonStyle_Save_Off");
            Short_Route_Clear = CreateShortcutButton("Short_Route_Clear", "Clear Route", "ButtonStyle_Clear_Off");
            Short_Route_Create = CreateShortcutButton("Short_Route_Create", "Create Route", "ButtonStyle_Create_Off");
            Short_Route_Edit = CreateShortcutButton("Short_Route_Edit", "Edit Route", "ButtonStyle_Edit_Disable");
            Short_Route_RouteToBasket = CreateShortcutButton("Short_Route_RouteToBasket", "Route to Basket", "ButtonStyle_RouteToBasket_Off");
            StackPanel_RouteOptions = CreatePanel("StackPanel_RouteOptions", System.Windows.Controls.Orientation.Horizontal,
                Short_Route_Load, Short_Route_Save, Short_Route_Clear, Short_Route_Create, Short_Route_Edit, Short_Route_RouteToBasket);

            // Search, Popup Basket and Remove Highlight get no style key, so their Style is null.
            // Selected Area is the only one of these four that starts from an application style.
            Short_Search = CreateShortcutButton("Short_Search", "Search");
            Short_Selected_Area = CreateShortcutButton("Short_Selected_Area", "Selected Area", "ButtonStyle_SelectedArea");
            Short_Popup_Basket = CreateShortcutButton("Short_Popup_Basket", "Basket");
            Short_Remove_Highlight = CreateShortcutButton("Short_Remove_Highlight", "Remove Highlight");

            // The bar's children are added in display order. Each child enters exactly one panel,
            // because a UIElement cannot have two visual parents.
            var bar = new System.Windows.Controls.StackPanel { Orientation = System.Windows.Controls.Orientation.Horizontal };
            bar.Children.Add(Lbl_Notice);
            bar.Children.Add(Btn_Notice);
            bar.Children.Add(ShortCut_Goto);
            bar.Children.Add(StackPanel_RouteOptions);
            bar.Children.Add(Short_Search);
            bar.Children.Add(Short_Selected_Area);
            bar.Children.Add(Short_Popup_Basket);
            bar.Children.Add(Short_Remove_Highlight);
            return bar;
        }

        /// <summary>
        /// Builds the filter column as fifteen stacked panels: display options, Japan W/P, two
        /// six-band groups and eleven seven-band scale groups. Each check box and Default button is
        /// created before its panel, and each panel is added once to StackPannel_LeftMenu at the
        /// end.
        /// </summary>
        private System.Windows.Controls.StackPanel BuildLeftMenu()
        {
            // These boxes start unticked (IsChecked defaults to false) and keep a null Tag,
            // because "_Scale_" is absent from their names.
            CheckBox_Inventory = CreateLeftMenuCheckBox("CheckBox_Inventory", "Inventory");
            CheckBox_Basket = CreateLeftMenuCheckBox("CheckBox_Basket", "Basket");
            CheckBox_CurrentCatalogOnly = CreateLeftMenuCheckBox("CheckBox_CurrentCatalogOnly", "Current Catalog Only");
            CheckBox_ActiveFolioTypeOnly = CreateLeftMenuCheckBox("CheckBox_ActiveFolioTypeOnly", "Active Folio Type Only");
            CheckBox_HideSelectedProducts = CreateLeftMenuCheckBox("CheckBox_HideSelectedProducts", "Hide Selected Products");
            CheckBox_ViewDigitalProducts = CreateLeftMenuCheckBox("CheckBox_ViewDigitalProducts", "Digital Products");
            CheckBox_ViewPaperProducts = CreateLeftMenuCheckBox("CheckBox_ViewPaperProducts", "Paper Products");
            StackPanel_Display = CreatePanel("StackPanel_Display", System.Windows.Controls.Orientation.Vertical,
                CheckBox_Inventory, CheckBox_Basket, CheckBox_CurrentCatalogOnly, CheckBox_ActiveFolioTypeOnly,
                CheckBox_HideSelectedProducts, CheckBox_ViewDigitalProducts, CheckBox_ViewPaperProducts);

            // The boxes are labelled "W" and "P" only. Their names contain no "_Scale_", so they
            // keep an unset state and no Tag.
            CheckBox_Japan_W = CreateLeftMenuCheckBox("CheckBox_Japan_W", "W");
            CheckBox_Japan_P = CreateLeftMenuCheckBox("CheckBox_Japan_P", "P");
            StackPanel_Japan = CreatePanel("StackPanel_Japan", System.Windows.Controls.Orientation.Vertical,
                CheckBox_Japan_W, CheckBox_Japan_P);

            // Every name in this group contains "_Scale_", so each box starts ticked and gets a
            // Tag from GetScaleLayerNameOfCheckBox. Renaming a box changes the name passed to that
            // lookup, and dropping "_Scale_" from it removes both the Tag and the initial tick.
            CheckBox_Scale_Overview = CreateLeftMenuCheckBox("CheckBox_Scale_Overview", "Overview");
            CheckBox_Scale_General = CreateLeftMenuCheckBox("CheckBox_Scale_General", "General");
            CheckBox_Scale_Coastal = CreateLeftMenuCheckBox("CheckBox_Scale_Coastal", "Coastal");
            CheckBox_Scale_Approach = CreateLeftMenuCheckBox("CheckBox_Scale_Approach", "Approach");
            CheckBox_Scale_Harbour = CreateLeftMenuCheckBox("CheckBox_Scale_Harbour", "Harbour");
            CheckBox_Scale_Berthing = CreateLeftMenuCheckBox("CheckBox_Scale_Berthing", "Berthing");
            // The Default button carries the content "Default" and shares Click_LeftMenuButton
            // with the other twelve Default buttons; only its Name and its parent panel set it
            // apart.
            Button_ENC_Default_Scale = CreateLeftMenuButton("Button_ENC_Default_Scale");
            StackPanel_ENCUnits = CreatePanel("StackPanel_ENCUnits", System.Windows.Controls.Orientation.Vertical,
                CheckBox_Scale_Overview, CheckBox_Scale_General, CheckBox_Scale_Coastal, CheckBox_Scale_Approach,
                CheckBox_Scale_Harbour, CheckBox_Scale_Berthing, Button_ENC_Default_Scale);

            // Same six bands as the ENC group. Their Tags come from the KENC-prefixed names, so a
            // lookup that maps only the ENC names would leave these boxes with whatever it returns
            // for unknown names.
            CheckBox_KENC_Scale_Overview = CreateLeftMenuCheckBox("CheckBox_KENC_Scale_Overview", "Overview");
            CheckBox_KENC_Scale_General = CreateLeftMenuCheckBox("CheckBox_KENC_Scale_General", "General");
            CheckBox_KENC_Scale_Coastal = CreateLeftMenuCheckBox("CheckBox_KENC_Scale_Coastal", "Coastal");
            CheckBox_KENC_Scale_Approach = CreateLeftMenuCheckBox("CheckBox_KENC_Scale_Approach", "Approach");
            CheckBox_KENC_Scale_Harbour = CreateLeftMenuCheckBox("CheckBox_KENC_Scale_Harbour", "Harbour");
            CheckBox_KENC_Scale_Berthing = CreateLeftMenuCheckBox("CheckBox_KENC_Scale_Berthing", "Berthing");
            Button_KENC_Default_Scale = CreateLeftMenuButton("Button_KENC_Default_Scale");
            StackPanel_KENCUnits = CreatePanel("StackPanel_KENCUnits", System.Windows.Controls.Orientation.Vertical,
                CheckBox_KENC_Scale_Overview, CheckBox_KENC_Scale_General, CheckBox_KENC_Scale_Coastal, CheckBox_KENC_Scale_Approach,
                CheckBox_KENC_Scale_Harbour, CheckBox_KENC_Scale_Berthing, Button_KENC_Default_Scale);

            // The last box's name ends in _4000_under and still contains "_Scale_", so like the
            // other six it starts ticked and is tagged.
            CheckBox_Scale_5000000 = CreateLeftMenuCheckBox("CheckBox_Scale_5000000", "5000000");
            CheckBox_Scale_1500000 = CreateLeftMenuCheckBox("CheckBox_Scale_1500000", "1500000");
            CheckBox_Scale_350000 = CreateLeftMenuCheckBox("CheckBox_Scale_350000", "350000");
            CheckBox_Scale_90000 = CreateLeftMenuCheckBox("CheckBox_Scale_90000", "90000");
            CheckBox_Scale_22000 = CreateLeftMenuCheckBox("CheckBox_Scale_22000", "22000");
            CheckBox_Scale_4000 = CreateLeftMenuCheckBox("CheckBox_Scale_4000", "4000");
            CheckBox_Scale_4000_under = CreateLeftMenuCheckBox("CheckBox_Scale_4000_under", "< 4000");
            // This button's name says ARCS, while the panel and boxes it sits with are named
            // StackPanel_ScaleRange and CheckBox_Scale_*.
            Button_ARCS_Default_Scale = CreateLeftMenuButton("Button_ARCS_Default_Scale");
            StackPanel_ScaleRange = CreatePanel("StackPanel_ScaleRange", System.Windows.Controls.Orientation.Vertical,
                CheckBox_Scale_5000000, CheckBox_Scale_1500000, CheckBox_Scale_350000, CheckBox_Scale_90000,
                CheckBox_Scale_22000, CheckBox_Scale_4000, CheckBox_Scale_4000_under, Button_ARCS_Default_Scale);

            // Korea paper bands. A trace: the name CheckBox_Paper_Korea_Scale_90000 contains
            // "_Scale_", so the box is tagged with the result of GetScaleLayerNameOfCheckBox for
            // that exact name and starts ticked.
            CheckBox_Paper_Korea_Scale_5000000 = CreateLeftMenuCheckBox("CheckBox_Paper_Korea_Scale_5000000", "5000000");
            CheckBox_Paper_Korea_Scale_1500000 = CreateLeftMenuCheckBox("CheckBox_Paper_Korea_Scale_1500000", "1500000");
            CheckBox_Paper_Korea_Scale_350000 = CreateLeftMenuCheckBox("CheckBox_Paper_Korea_Scale_350000", "350000");
            CheckBox_Paper_Korea_Scale_90000 = CreateLeftMenuCheckBox("CheckBox_Paper_Korea_Scale_90000", "90000");
            CheckBox_Paper_Korea_Scale_22000 = CreateLeftMenuCheckBox("CheckBox_Paper_Korea_Scale_22000", "22000");
            CheckBox_Paper_Korea_Scale_4000 = CreateLeftMenuCheckBox("CheckBox_Paper_Korea_Scale_4000", "4000");
            CheckBox_Paper_Korea_Scale_4000_under = CreateLeftMenuCheckBox("CheckBox_Paper_Korea_Scale_4000_under", "< 4000");
            Button_Paper_Korea_Default_Scale = CreateLeftMenuButton("Button_Paper_Korea_Default_Scale");
            StackPanel_Paper_KoreaRange = CreatePanel("StackPanel_Paper_KoreaRange", System.Windows.Controls.Orientation.Vertical,
                CheckBox_Paper_Korea_Scale_5000000, CheckBox_Paper_Korea_Scale_1500000, CheckBox_Paper_Korea_Scale_350000, CheckBox_Paper_Korea_Scale_90000,
                CheckBox_Paper_Korea_Scale_22000, CheckBox_Paper_Korea_Scale_4000, CheckBox_Paper_Korea_Scale_4000_under, Button_Paper_Korea_Default_Scale);

            // Admiralty paper bands, built in the same order as the other groups so the group's
            // children run from the largest scale denominator to "< 4000" and then the button.
            CheckBox_Paper_Admiralty_Scale_5000000 = CreateLeftMenuCheckBox("CheckBox_Paper_Admiralty_Scale_5000000", "5000000");
            CheckBox_Paper_Admiralty_Scale_1500000 = CreateLeftMenuCheckBox("CheckBox_Paper_Admiralty_Scale_1500000", "1500000");
            CheckBox_Paper_Admiralty_Scale_350000 = CreateLeftMenuCheckBox("CheckBox_Paper_Admiralty_Scale_350000", "350000");
            CheckBox_Paper_Admiralty_Scale_90000 = CreateLeftMenuCheckBox("CheckBox_Paper_Admiralty_Scale_90000", "90000");
            CheckBox_Paper_Admiralty_Scale_22000 = CreateLeftMenuCheckBox("CheckBox_Paper_Admiralty_Scale_22000", "22000");
            CheckBox_Paper_Admiralty_Scale_4000 = CreateLeftMenuCheckBox("CheckBox_Paper_Admiralty_Scale_4000", "4000");
            CheckBox_Paper_Admiralty_Scale_4000_under = CreateLeftMenuCheckBox("CheckBox_Paper_Admiralty_Scale_4000_under", "< 4000");
            Button_Paper_Admiralty_Default_Scale = CreateLeftMenuButton("Button_Paper_Admiralty_Default_Scale");
            StackPanel_Paper_AdmiraltyRange = CreatePanel("StackPanel_Paper_AdmiraltyRange", System.Windows.Controls.Orientation.Vertical,
                CheckBox_Paper_Admiralty_Scale_5000000, CheckBox_Paper_Admiralty_Scale_1500000, CheckBox_Paper_Admiralty_Scale_350000, CheckBox_Paper_Admiralty_Scale_90000,
                CheckBox_Paper_Admiralty_Scale_22000, CheckBox_Paper_Admiralty_Scale_4000, CheckBox_Paper_Admiralty_Scale_4000_under, Button_Paper_Admiralty_Default_Scale);

            // These Japan paper bands are separate from the W/P boxes above; only these names
            // carry "_Scale_" and get Tags.
            CheckBox_Paper_Japan_Scale_5000000 = CreateLeftMenuCheckBox("CheckBox_Paper_Japan_Scale_5000000", "5000000");
            CheckBox_Paper_Japan_Scale_1500000 = CreateLeftMenuCheckBox("CheckBox_Paper_Japan_Scale_1500000", "1500000");
            CheckBox_Paper_Japan_Scale_350000 = CreateLeftMenuCheckBox("CheckBox_Paper_Japan_Scale_350000", "350000");
            CheckBox_Paper_Japan_Scale_90000 = CreateLeftMenuCheckBox("CheckBox_Paper_Japan_Scale_90000", "90000");
            CheckBox_Paper_Japan_Scale_22000 = CreateLeftMenuCheckBox("CheckBox_Paper_Japan_Scale_22000", "22000");
            CheckBox_Paper_Japan_Scale_4000 = CreateLeftMenuCheckBox("CheckBox_Paper_Japan_Scale_4000", "4000");
            CheckBox_Paper_Japan_Scale_4000_under = CreateLeftMenuCheckBox("CheckBox_Paper_Japan_Scale_4000_under", "< 4000");
            Button_Paper_Japan_Default_Scale = CreateLeftMenuButton("Button_Paper_Japan_Default_Scale");
            StackPanel_Paper_JapanRange = CreatePanel("StackPanel_Paper_JapanRange", System.Windows.Controls.Orientation.Vertical,
                CheckBox_Paper_Japan_Scale_5000000, CheckBox_Paper_Japan_Scale_1500000, CheckBox_Paper_Japan_Scale_350000, CheckBox_Paper_Japan_Scale_90000,
                CheckBox_Paper_Japan_Scale_22000, CheckBox_Paper_Japan_Scale_4000, CheckBox_Paper_Japan_Scale_4000_under, Button_Paper_Japan_Default_Scale);

            // Australia paper bands; seven boxes and a Default button, added to the panel in that
            // order.
            CheckBox_Paper_Australia_Scale_5000000 = CreateLeftMenuCheckBox("CheckBox_Paper_Australia_Scale_5000000", "5000000");
            CheckBox_Paper_Australia_Scale_1500000 = CreateLeftMenuCheckBox("CheckBox_Paper_Australia_Scale_1500000", "1500000");
            CheckBox_Paper_Australia_Scale_350000 = CreateLeftMenuCheckBox("CheckBox_Paper_Australia_Scale_350000", "350000");
            CheckBox_Paper_Australia_Scale_90000 = CreateLeftMenuCheckBox("CheckBox_Paper_Australia_Scale_90000", "90000");
            CheckBox_Paper_Australia_Scale_22000 = CreateLeftMenuCheckBox("CheckBox_Paper_Australia_Scale_22000", "22000");
            CheckBox_Paper_Australia_Scale_4000 = CreateLeftMenuCheckBox("CheckBox_Paper_Australia_Scale_4000", "4000");
            CheckBox_Paper_Australia_Scale_4000_under = CreateLeftMenuCheckBox("CheckBox_Paper_Australia_Scale_4000_under", "< 4000");
            Button_Paper_Australia_Default_Scale = CreateLeftMenuButton("Button_Paper_Australia_Default_Scale");
            StackPanel_Paper_AustraliaRange = CreatePanel("StackPanel_Paper_AustraliaRange", System.Windows.Controls.Orientation.Vertical,
                CheckBox_Paper_Australia_Scale_5000000, CheckBox_Paper_Australia_Scale_1500000, CheckBox_Paper_Australia_Scale_350000, CheckBox_Paper_Australia_Scale_90000,
                CheckBox_Paper_Australia_Scale_22000, CheckBox_Paper_Australia_Scale_4000, CheckBox_Paper_Australia_Scale_4000_under, Button_Paper_Australia_Default_Scale);

            // US paper bands; the same seven labels, each passed with its full US-prefixed name to
            // the Tag lookup.
            CheckBox_Paper_US_Scale_5000000 = CreateLeftMenuCheckBox("CheckBox_Paper_US_Scale_5000000", "5000000");
            CheckBox_Paper_US_Scale_1500000 = CreateLeftMenuCheckBox("CheckBox_Paper_US_Scale_1500000", "1500000");
            CheckBox_Paper_US_Scale_350000 = CreateLeftMenuCheckBox("CheckBox_Paper_US_Scale_350000", "350000");
            CheckBox_Paper_US_Scale_90000 = CreateLeftMenuCheckBox("CheckBox_Paper_US_Scale_90000", "90000");
            CheckBox_Paper_US_Scale_22000 = CreateLeftMenuCheckBox("CheckBox_Paper_US_Scale_22000", "22000");
            CheckBox_Paper_US_Scale_4000 = CreateLeftMenuCheckBox("CheckBox_Paper_US_Scale_4000", "4000");
            CheckBox_Paper_US_Scale_4000_under = CreateLeftMenuCheckBox("CheckBox_Paper_US_Scale_4000_under", "< 4000");
            Button_Paper_US_Default_Scale = CreateLeftMenuButton("Button_Paper_US_Default_Scale");
            StackPanel_Paper_USRange = CreatePanel("StackPanel_Paper_USRange", System.Windows.Controls.Orientation.Vertical,
                CheckBox_Paper_US_Scale_5000000, CheckBox_Paper_US_Scale_1500000, CheckBox_Paper_US_Scale_350000, CheckBox_Paper_US_Scale_90000,
                CheckBox_Paper_US_Scale_22000, CheckBox_Paper_US_Scale_4000, CheckBox_Paper_US_Scale_4000_under, Button_Paper_US_Default_Scale);

            // ASD paper bands, built in the same pattern as the other paper source groups.
            CheckBox_Paper_ASD_Scale_5000000 = CreateLeftMenuCheckBox("CheckBox_Paper_ASD_Scale_5000000", "5000000");
            CheckBox_Paper_ASD_Scale_1500000 = CreateLeftMenuCheckBox("CheckBox_Paper_ASD_Scale_1500000", "1500000");
            CheckBox_Paper_ASD_Scale_350000 = CreateLeftMenuCheckBox("CheckBox_Paper_ASD_Scale_350000", "350000");
            CheckBox_Paper_ASD_Scale_90000 = CreateLeftMenuCheckBox("CheckBox_Paper_ASD_Scale_90000", "90000");
            CheckBox_Paper_ASD_Scale_22000 = CreateLeftMenuCheckBox("CheckBox_Paper_ASD_Scale_22000", "22000");
            CheckBox_Paper_ASD_Scale_4000 = CreateLeftMenuCheckBox("CheckBox_Paper_ASD_Scale_4000", "4000");
            CheckBox_Paper_ASD_Scale_4000_under = CreateLeftMenuCheckBox("CheckBox_Paper_ASD_Scale_4000_under", "< 4000");
            Button_Paper_ASD_Default_Scale = CreateLeftMenuButton("Button_Paper_ASD_Default_Scale");
            StackPanel_Paper_ASDRange = CreatePanel("StackPanel_Paper_ASDRange", System.Windows.Controls.Orientation.Vertical,
                CheckBox_Paper_ASD_Scale_5000000, CheckBox_Paper_ASD_Scale_1500000, CheckBox_Paper_ASD_Scale_350000, CheckBox_Paper_ASD_Scale_90000,
                CheckBox_Paper_ASD_Scale_22000, CheckBox_Paper_ASD_Scale_4000, CheckBox_Paper_ASD_Scale_4000_under, Button_Paper_ASD_Default_Scale);

            // ATT paper bands, built in the same pattern as the other paper source groups.
            CheckBox_Paper_ATT_Scale_5000000 = CreateLeftMenuCheckBox("CheckBox_Paper_ATT_Scale_5000000", "5000000");
            CheckBox_Paper_ATT_Scale_1500000 = CreateLeftMenuCheckBox("CheckBox_Paper_ATT_Scale_1500000", "1500000");
            CheckBox_Paper_ATT_Scale_350000 = CreateLeftMenuCheckBox("CheckBox_Paper_ATT_Scale_350000", "350000");
            CheckBox_Paper_ATT_Scale_90000 = CreateLeftMenuCheckBox("CheckBox_Paper_ATT_Scale_90000", "90000");
            CheckBox_Paper_ATT_Scale_22000 = CreateLeftMenuCheckBox("CheckBox_Paper_ATT_Scale_22000", "22000");
            CheckBox_Paper_ATT_Scale_4000 = CreateLeftMenuCheckBox("CheckBox_Paper_ATT_Scale_4000", "4000");
            CheckBox_Paper_ATT_Scale_4000_under = CreateLeftMenuCheckBox("CheckBox_Paper_ATT_Scale_4000_under", "< 4000");
            Button_Paper_ATT_Default_Scale = CreateLeftMenuButton("Button_Paper_ATT_Default_Scale");
            StackPanel_Paper_ATTRange = CreatePanel("StackPanel_Paper_ATTRange", System.Windows.Controls.Orientation.Vertical,
                CheckBox_Paper_ATT_Scale_5000000, CheckBox_Paper_ATT_Scale_1500000, CheckBox_Paper_ATT_Scale_350000, CheckBox_Paper_ATT_Scale_90000,
                CheckBox_Paper_ATT_Scale_22000, CheckBox_Paper_ATT_Scale_4000, CheckBox_Paper_ATT_Scale_4000_under, Button_Paper_ATT_Default_Scale);

            // ALL paper bands. Their state is independent of the per-source boxes, since each box
            // is its own control with its own Click registration.
            CheckBox_Paper_ALL_Scale_5000000 = CreateLeftMenuCheckBox("CheckBox_Paper_ALL_Scale_5000000", "5000000");
            CheckBox_Paper_ALL_Scale_1500000 = CreateLeftMenuCheckBox("CheckBox_Paper_ALL_Scale_1500000", "1500000");
            CheckBox_Paper_ALL_Scale_350000 = CreateLeftMenuCheckBox("CheckBox_Paper_ALL_Scale_350000", "350000");
            CheckBox_Paper_ALL_Scale_90000 = CreateLeftMenuCheckBox("CheckBox_Paper_ALL_Scale_90000", "90000");
            CheckBox_Paper_ALL_Scale_22000 = CreateLeftMenuCheckBox("CheckBox_Paper_ALL_Scale_22000", "22000");
            CheckBox_Paper_ALL_Scale_4000 = CreateLeftMenuCheckBox("CheckBox_Paper_ALL_Scale_4000", "4000");
            CheckBox_Paper_ALL_Scale_4000_under = CreateLeftMenuCheckBox("CheckBox_Paper_ALL_Scale_4000_under", "< 4000");
            Button_Paper_ALL_Default_Scale = CreateLeftMenuButton("Button_Paper_ALL_Default_Scale");
            StackPanel_Paper_ALLRange = CreatePanel("StackPanel_Paper_ALLRange", System.Windows.Controls.Orientation.Vertical,
                CheckBox_Paper_ALL_Scale_5000000, CheckBox_Paper_ALL_Scale_1500000, CheckBox_Paper_ALL_Scale_350000, CheckBox_Paper_ALL_Scale_90000,
                CheckBox_Paper_ALL_Scale_22000, CheckBox_Paper_ALL_Scale_4000, CheckBox_Paper_ALL_Scale_4000_under, Button_Paper_ALL_Default_Scale);

            // ALRS paper bands, built in the same pattern as the other paper source groups.
            CheckBox_Paper_ALRS_Scale_5000000 = CreateLeftMenuCheckBox("CheckBox_Paper_ALRS_Scale_5000000", "5000000");
            CheckBox_Paper_ALRS_Scale_1500000 = CreateLeftMenuCheckBox("CheckBox_Paper_ALRS_Scale_1500000", "1500000");
            CheckBox_Paper_ALRS_Scale_350000 = CreateLeftMenuCheckBox("CheckBox_Paper_ALRS_Scale_350000", "350000");
            CheckBox_Paper_ALRS_Scale_90000 = CreateLeftMenuCheckBox("CheckBox_Paper_ALRS_Scale_90000", "90000");
            CheckBox_Paper_ALRS_Scale_22000 = CreateLeftMenuCheckBox("CheckBox_Paper_ALRS_Scale_22000", "22000");
            CheckBox_Paper_ALRS_Scale_4000 = CreateLeftMenuCheckBox("CheckBox_Paper_ALRS_Scale_4000", "4000");
            CheckBox_Paper_ALRS_Scale_4000_under = CreateLeftMenuCheckBox("CheckBox_Paper_ALRS_Scale_4000_under", "< 4000");
            Button_Paper_ALRS_Default_Scale = CreateLeftMenuButton("Button_Paper_ALRS_Default_Scale");
            StackPanel_Paper_ALRSRange = CreatePanel("StackPanel_Paper_ALRSRange", System.Windows.Controls.Orientation.Vertical,
                CheckBox_Paper_ALRS_Scale_5000000, CheckBox_Paper_ALRS_Scale_1500000, CheckBox_Paper_ALRS_Scale_350000, CheckBox_Paper_ALRS_Scale_90000,
                CheckBox_Paper_ALRS_Scale_22000, CheckBox_Paper_ALRS_Scale_4000, CheckBox_Paper_ALRS_Scale_4000_under, Button_Paper_ALRS_Default_Scale);

            // Each name here contains "_Scale_" after PaperProduct_PaperProductManagement, so
            // these boxes are ticked and tagged like the others. GetScaleLayerNameOfCheckBox
            // receives these longer names.
            CheckBox_PaperProduct_PaperProductManagement_Scale_5000000 = CreateLeftMenuCheckBox("CheckBox_PaperProduct_PaperProductManagement_Scale_5000000", "5000000");
            CheckBox_PaperProduct_PaperProductManagement_Scale_1500000 = CreateLeftMenuCheckBox("CheckBox_PaperProduct_PaperProductManagement_Scale_1500000", "1500000");
            CheckBox_PaperProduct_PaperProductManagement_Scale_350000 = CreateLeftMenuCheckBox("CheckBox_PaperProduct_PaperProductManagement_Scale_350000", "350000");
            CheckBox_PaperProduct_PaperProductManagement_Scale_90000 = CreateLeftMenuCheckBox("CheckBox_PaperProduct_PaperProductManagement_Scale_90000", "90000");
            CheckBox_PaperProduct_PaperProductManagement_Scale_22000 = CreateLeftMenuCheckBox("CheckBox_PaperProduct_PaperProductManagement_Scale_22000", "22000");
            CheckBox_PaperProduct_PaperProductManagement_Scale_4000 = CreateLeftMenuCheckBox("CheckBox_PaperProduct_PaperProductManagement_Scale_4000", "4000");
            CheckBox_PaperProduct_PaperProductManagement_Scale_4000_under = CreateLeftMenuCheckBox("CheckBox_PaperProduct_PaperProductManagement_Scale_4000_under", "< 4000");
            Button_PaperProduct_Default_Scale = CreateLeftMenuButton("Button_PaperProduct_Default_Scale");
            StackPanel_PaperProductRange = CreatePanel("StackPanel_PaperProductRange", System.Windows.Controls.Orientation.Vertical,
                CheckBox_PaperProduct_PaperProductManagement_Scale_5000000, CheckBox_PaperProduct_PaperProductManagement_Scale_1500000,
                CheckBox_PaperProduct_PaperProductManagement_Scale_350000, CheckBox_PaperProduct_PaperProductManagement_Scale_90000,
                CheckBox_PaperProduct_PaperProductManagement_Scale_22000, CheckBox_PaperProduct_PaperProductManagement_Scale_4000,
                CheckBox_PaperProduct_PaperProductManagement_Scale_4000_under, Button_PaperProduct_Default_Scale);

            // The argument order is the top-to-bottom order of the column. The column scrolls as a
            // single block because InitializeComponent wraps it in one ScrollViewer.
            StackPannel_LeftMenu = CreatePanel("StackPannel_LeftMenu", System.Windows.Controls.Orientation.Vertical,
                StackPanel_Display, StackPanel_Japan, StackPanel_ENCUnits, StackPanel_KENCUnits, StackPanel_ScaleRange,
                StackPanel_Paper_KoreaRange, StackPanel_Paper_AdmiraltyRange, StackPanel_Paper_JapanRange,
                StackPanel_Paper_AustraliaRange, StackPanel_Paper_USRange, StackPanel_Paper_ASDRange,
                StackPanel_Paper_ATTRange, StackPanel_Paper_ALLRange, StackPanel_Paper_ALRSRange, StackPanel_PaperProductRange);
            // The panel is returned as well as stored in the field, so InitializeComponent can
            // place it without reading the field.
            return StackPannel_LeftMenu;
        }

        /// <summary>
        /// Builds the right-hand area: a tab bar on top, chart combo boxes at the bottom, and a
        /// single-cell grid between them that layers the map, the catalogue and the progress
        /// overlay.
        /// </summary>
        private System.Windows.Controls.DockPanel BuildWorkArea()
        {
            // The caption TextBlock is named and registered before the button is created, because
            // CreateTabButton takes it as the button's content.
            TabButton_Basket_Text = Named(new System.Windows.Controls.TextBlock { Text = "Basket" }, "TabButton_Basket_Text");
            TabButton_Basket = CreateTabButton("TabButton_Basket", TabButton_Basket_Text);
            TabButton_Inventory_Text = Named(new System.Windows.Controls.TextBlock { Text = "Inventory" }, "TabButton_Inventory_Text");
            TabButton_Inventory = CreateTabButton("TabButton_Inventory", TabButton_Inventory_Text);
            // Plain string content; there is no separate TextBlock field through which to change
            // these captions.
            TabButton_DigitalProducts = CreateTabButton("TabButton_DigitalProducts", "Digital Products");
            TabButton_PaperProducts = CreateTabButton("TabButton_PaperProducts", "Paper Products");
            TabButton_Catalog = CreateTabButton("TabButton_Catalog", "Catalog");
            TabButton_PaperProductManagement_Text = Named(new System.Windows.Controls.TextBlock { Text = "Paper Product Management" }, "TabButton_PaperProductManagement_Text");
            TabButton_PaperProductManagement = CreateTabButton("TabButton_PaperProductManagement", TabButton_PaperProductManagement_Text);

            // Tab buttons are added left to right in this order and are not named as a group.
            var tabBar = new System.Windows.Controls.StackPanel { Orientation = System.Windows.Controls.Orientation.Horizontal };
            tabBar.Children.Add(TabButton_Basket);
            tabBar.Children.Add(TabButton_Inventory);
            tabBar.Children.Add(TabButton_DigitalProducts);
            tabBar.Children.Add(TabButton_PaperProducts);
            tabBar.Children.Add(TabButton_Catalog);
            tabBar.Children.Add(TabButton_PaperProductManagement);

            // Passing WpfMap to Named compiles only because it derives from FrameworkElement,
            // which gives it a Name property to set and register.
            baseMap = Named(new WpfMap(), "baseMap");
            // MapClick is the map's own event. The MouseMove after it is reached through a
            // UIElement cast, so the routed input event of the base element is the one hooked.
            baseMap.MapClick += BaseMap_MapClick;
            ((UIElement)baseMap).MouseMove += BaseMap_MouseMove;
            // The map is the Border's Child, so its layout size is whatever the Border receives in
            // the grid cell.
            Border_Map = Named(new System.Windows.Controls.Border { Child = baseMap }, "Border_Map");

            // BuildCatalogPanel runs here, so the catalogue controls and their fields exist once
            // the work area is built.
            Border_Catalog = Named(new System.Windows.Controls.Border { Child = BuildCatalogPanel() }, "Border_Catalog");

            // Each chart combo gets its own handler, so a selection in one box reaches only that
            // box's method.
            Combo_SelectedDigitalCharts = Named(new System.Windows.Controls.ComboBox(), "Combo_SelectedDigitalCharts");
            Combo_SelectedDigitalCharts.SelectionChanged += Combo_SelectedDigitalCharts_SelectionChanged;
            Combo_SelectedPaperCharts = Named(new System.Windows.Controls.ComboBox(), "Combo_SelectedPaperCharts");
            Combo_SelectedPaperCharts.SelectionChanged += Combo_SelectedPaperCharts_SelectionChanged;
            Combo_PaperCharts = Named(new System.Windows.Controls.ComboBox(), "Combo_PaperCharts");
            Combo_PaperCharts.SelectionChanged += Combo_PaperCharts_SelectionChanged;

            var chartSelection = new System.Windows.Controls.StackPanel { Orientation = System.Windows.Controls.Orientation.Horizontal };
            chartSelection.Children.Add(Combo_SelectedDigitalCharts);
            chartSelection.Children.Add(Combo_SelectedPaperCharts);
            chartSelection.Children.Add(Combo_PaperCharts);

            // RadProgressBar is a Telerik control and passes Named's FrameworkElement constraint.
            progressBar = Named(new RadProgressBar(), "progressBar");
            statusText = Named(new System.Windows.Controls.TextBlock(), "statusText");
            // Collapsed neither shows nor takes layout space, so the overlay stays out of the
            // layout until its Visibility is changed.
            gridProgress = Named(new System.Windows.Controls.Grid { Visibility = System.Windows.Visibility.Collapsed }, "gridProgress");
            gridProgress.Children.Add(progressBar);
            gridProgress.Children.Add(statusText);

            // All three layers share the grid's single cell, and later children draw on top.
            // Bottom to top this gives map, catalogue, then progress overlay, so the overlay hides
            // both when visible.
            var content = new System.Windows.Controls.Grid();
            content.Children.Add(Border_Map);
            content.Children.Add(Border_Catalog);
            content.Children.Add(gridProgress);

            // The tab bar docks top and the chart selectors dock bottom before the content is
            // added. As last child the content fills the remaining space, since LastChildFill
            // defaults to true.
            var workArea = new System.Windows.Controls.DockPanel();
            System.Windows.Controls.DockPanel.SetDock(tabBar, System.Windows.Controls.Dock.Top);
            workArea.Children.Add(tabBar);
            System.Windows.Controls.DockPanel.SetDock(chartSelection, System.Windows.Controls.Dock.Bottom);
            workArea.Children.Add(chartSelection);
            workArea.Children.Add(content);
            return workArea;
        }

        /// <summary>
        /// Builds the catalogue pane: a search-type combo and keyword box on top, and below them a
        /// ListView with two sortable text columns and three check box columns.
        /// </summary>
        private System.Windows.Controls.DockPanel BuildCatalogPanel()
        {
            // The search types CatalogFilter compares the box's text with; any other searches titles.
            ComboBox_SearchType = Named(new System.Windows.Controls.ComboBox { ItemsSource = new[] { "All", "Product Type", "Product Number", "Title" }, SelectedIndex = 0 }, "ComboBox_SearchType");
            // The keyword box raises KeyUp on each key release, so the handler runs once per key
            // rather than once per finished entry.
            TextBox_CatalogSearchKeyWord = Named(new System.Windows.Controls.TextBox(), "TextBox_CatalogSearchKeyWord");
            TextBox_CatalogSearchKeyWord.KeyUp += TextBox_CatalogSearchKeyWord_KeyUp;

            // The text columns show the StorageItem properties the filter searches; the check box
            // columns hold a box per row bound to the item's In* flag (see StorageCheckBoxTemplate).
            var gridView = new System.Windows.Controls.GridView();

            // Both sort headers use OtherProduct_Sorting, which sorts by the property named in
            // the clicked header's Tag.
            var firstSortHeader = new System.Windows.Controls.GridViewColumnHeader { Content = "Product Number", Tag = "ProductNo" };
            // The header Tag holds the same string as the DisplayMemberBinding path of its column,
            // "ProductNo" here and "Title" below. Renaming a bound property means changing both
            // strings together.
            firstSortHeader.Click += OtherProduct_Sorting;
            gridView.Columns.Add(new System.Windows.Controls.GridViewColumn { Header = firstSortHeader, DisplayMemberBinding = new System.Windows.Data.Binding("ProductNo") });

            var secondSortHeader = new System.Windows.Controls.GridViewColumnHeader { Content = "Title", Tag = "Title" };
            secondSortHeader.Click += OtherProduct_Sorting;
            // Bound to the Title property of each row item. A row whose item lacks that property
            // shows an empty cell and produces a binding error, not an exception.
            gridView.Columns.Add(new System.Windows.Controls.GridViewColumn { Header = secondSortHeader, DisplayMemberBinding = new System.Windows.Data.Binding("Title") });

            // All three header check boxes share CheckBox_All_Click and differ in Name and
            // content.
            CheckBox_BasketAll = Named(new System.Windows.Controls.CheckBox { Content = "Basket" }, "CheckBox_BasketAll");
            CheckBox_BasketAll.Click += CheckBox_All_Click;
            // The row boxes are named CheckBox_Basket, the same string as the left-menu box. The
            // window scope holds only names passed to RegisterName, and this name is only set as a
            // value in the template, so the two do not clash.
            AddBasket = new System.Windows.Controls.GridViewColumn { Header = CheckBox_BasketAll, CellTemplate = StorageCheckBoxTemplate("CheckBox_Basket", "InBasket") };
            // GridViewColumn is a DependencyObject, not a FrameworkElement, so Named's constraint
            // rules it out. The column is registered under its field name, but its Name is never
            // set.
            RegisterName("AddBasket", AddBasket);
            gridView.Columns.Add(AddBasket);

            CheckBox_InventorytAll = Named(new System.Windows.Controls.CheckBox { Content = "Inventory" }, "CheckBox_InventorytAll");
            CheckBox_InventorytAll.Click += CheckBox_All_Click;
            // Same pattern for inventory: the header box, then a template whose row boxes bind to
            // the InInventory flag of each row item.
            AddInventory = new System.Windows.Controls.GridViewColumn { Header = CheckBox_InventorytAll, CellTemplate = StorageCheckBoxTemplate("CheckBox_Inventory", "InInventory") };
            RegisterName("AddInventory", AddInventory);
            gridView.Columns.Add(AddInventory);

            CheckBox_PaperProductManagermentAll = Named(new System.Windows.Controls.CheckBox { Content = "Paper Product" }, "CheckBox_PaperProductManagermentAll");
            CheckBox_PaperProductManagermentAll.Click += CheckBox_All_Click;
            // The flag path "InPaperProductManagerment" is spelled as the item property must be
            // spelled; the binding fails silently if it differs.
            AddPaperProductManagerment = new System.Windows.Controls.GridViewColumn { Header = CheckBox_PaperProductManagermentAll, CellTemplate = StorageCheckBoxTemplate("CheckBox_PaperProductManagement", "InPaperProductManagerment") };
            RegisterName("AddPaperProductManagerment", AddPaperProductManagerment);
            gridView.Columns.Add(AddPaperProductManagerment);

            // No ItemsSource is set here, so the list stays empty until one is assigned.
            ListView_CatalogItem = Named(new System.Windows.Controls.ListView { View = gridView }, "ListView_CatalogItem");
            ListView_CatalogItem.MouseEnter += ListView_CatalogItem_MouseEnter;

            // The search type combo docks left and the keyword box, as last child, takes the rest
            // of the bar's width.
            var searchBar = new System.Windows.Controls.DockPanel();
            System.Windows.Controls.DockPanel.SetDock(ComboBox_SearchType, System.Windows.Controls.Dock.Left);
            searchBar.Children.Add(ComboBox_SearchType);
            searchBar.Children.Add(TextBox_CatalogSearchKeyWord);

            // The search bar docks top and the list fills the rest of the pane.
            var panel = new System.Windows.Controls.DockPanel();
            System.Windows.Controls.DockPanel.SetDock(searchBar, System.Windows.Controls.Dock.Top);
            panel.Children.Add(searchBar);
            panel.Children.Add(ListView_CatalogItem);
            return panel;
        }

        /// <summary>
        /// A row's check box: its Name (set as a value, which a factory's own name is not) tells
        /// CheckBox_StorageChange the storage, it is bound to the item's flag (which the click has
        /// set when the handler runs), and as the template's root its templated parent is the
        /// cell holding the item.
        /// </summary>
        private System.Windows.DataTemplate StorageCheckBoxTemplate(string name, string flag)
        {
            // Each row gets a new CheckBox built from this factory, so the template describes one
            // box per row rather than sharing a single instance.
            var checkBox = new System.Windows.FrameworkElementFactory(typeof(System.Windows.Controls.CheckBox));
            checkBox.SetValue(FrameworkElement.NameProperty, name);
            // IsChecked binds two-way by default, so a click writes the new state back to the flag
            // property. The path resolves against the row's item, which is the cell's data
            // context; the flag values come from the callers, for example InBasket.
            checkBox.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, new System.Windows.Data.Binding(flag));
            // A handler added on the factory is attached to every box the template creates, so
            // each row's click reaches the same method.
            checkBox.AddHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, new RoutedEventHandler(CheckBox_StorageChange));
            // Setting VisualTree makes the factory the template's root element.
            return new System.Windows.DataTemplate { VisualTree = checkBox };
        }

        /// <summary>
        /// Setting Name alone does not let FindName find a control created in code; the
        /// RegisterName call does that. RegisterName throws if the name is already taken in the
        /// window scope, so every name passed here must be unique across the window.
        /// </summary>
        private T Named<T>(T element, string name) where T : FrameworkElement
        {
            element.Name = name;
            RegisterName(name, element);
            return element;
        }

        /// <summary>
        /// Adds the items in argument order. A MenuItem that already has a parent cannot be added
        /// again, so each item belongs to exactly one group.
        /// </summary>
        private System.Windows.Controls.MenuItem CreateMenuGroup(string header, params System.Windows.Controls.MenuItem[] items)
        {
            var group = new System.Windows.Controls.MenuItem { Header = header };
            foreach (var item in items)
            {
                group.Items.Add(item);
            }
            return group;
        }

        /// <summary>
        /// Every top command gets the same click handler, so a new command added this way needs its
        /// own branch in Click_TopMenuItems to do anything.
        /// </summary>
        private System.Windows.Controls.MenuItem CreateTopMenuItem(string name, string header)
        {
            var item = Named(new System.Windows.Controls.MenuItem { Header = header }, name);
            item.Click += Click_TopMenuItems;
            return item;
        }

        /// <summary>
        /// The route and area buttons start in the App.xaml style (off, no route) that their
        /// handlers compare a button's Style with.
        /// </summary>
        private System.Windows.Controls.Button CreateShortcutButton(string name, string content, string style = null)
        {
            // Application.Current must exist when a style key is given. A key missing from the
            // application resources, or one that names something other than a Style, yields null
            // through the as-cast, leaving the default style.
            var button = Named(new System.Windows.Controls.Button { Content = content, Style = style == null ? null : Application.Current.Resources[style] as System.Windows.Style }, name);
            // One shared handler for every shortcut button, so the button's Name and Style are
            // what set it apart.
            button.Click += Click_ShortcutMenuItems;
            return button;
        }

        /// <summary>
        /// A scale box carries the layer key of its band as Tag (the key a search by the ticked
        /// bands reads) and starts ticked, as every band starts shown.
        /// </summary>
        private System.Windows.Controls.CheckBox CreateLeftMenuCheckBox(string name, string content)
        {
            // The check box is named and registered before the Tag test, so a name that is already
            // in use throws here, before any Tag is set.
            var checkBox = Named(new System.Windows.Controls.CheckBox { Content = content }, name);
            // Contains is ordinal and case-sensitive. For example, CheckBox_Paper_US_Scale_90000
            // passes, gets its Tag and starts ticked, while CheckBox_Japan_W does not and keeps a
            // null Tag and an unticked state.
            if (name.Contains("_Scale_"))
            {
                // The Tag is computed once, when the box is built. Changing the box's Name later
                // does not update it.
                checkBox.Tag = Manager.LayerHandlerClass.GetScaleLayerNameOfCheckBox(name);
                checkBox.IsChecked = true;
            }
            // The handler is attached to every left-menu box, scale or not, so one method receives
            // the clicks of all display, Japan and band boxes.
            checkBox.Click += Click_LeftMenuCheckbox;
            return checkBox;
        }

        /// <summary>
        /// All thirteen Default buttons come from here with the same content and handler; only the
        /// Name set here tells them apart.
        /// </summary>
        private System.Windows.Controls.Button CreateLeftMenuButton(string name)
        {
            var button = Named(new System.Windows.Controls.Button { Content = "Default" }, name);
            button.Click += Click_LeftMenuButton;
            return button;
        }

        /// <summary>
        /// The content is either a string or a named TextBlock, depending on whether the caller
        /// needs to change the caption later.
        /// </summary>
        private System.Windows.Controls.Button CreateTabButton(string name, object content)
        {
            var button = Named(new System.Windows.Controls.Button { Content = content }, name);
            button.Click += Click_TabMenuItems;
            return button;
        }

        /// <summary>
        /// Children are added in argument order. An element that already sits in another panel
        /// would throw here, because a UIElement can have only one visual parent.
        /// </summary>
        private System.Windows.Controls.StackPanel CreatePanel(string name, System.Windows.Controls.Orientation orientation, params UIElement[] children)
        {
            var panel = Named(new System.Windows.Controls.StackPanel { Orientation = orientation }, name);
            foreach (var child in children)
            {
                panel.Children.Add(child);
            }
            return panel;
        }
    }
}
