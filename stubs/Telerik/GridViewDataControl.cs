// A stand-in for Telerik's GridViewDataControl, RadGridView and RadTreeListView: a WPF
// ContentControl holding a WPF DataGrid, which does the real work (items, selection, columns,
// editing, sorting, filtering). Only the members Catalogue and PaperProductManagement use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace Telerik.Windows.Controls
{
    public class GridViewDataControl : ContentControl
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            "ItemsSource", typeof(IEnumerable), typeof(GridViewDataControl),
            new PropertyMetadata(null, (d, e) => ((GridViewDataControl)d).__grid.ItemsSource = (IEnumerable)e.NewValue));

        internal readonly InnerGrid __grid = new InnerGrid();
        private readonly ObservableCollection<object> __selectedItems = new ObservableCollection<object>();
        private SelectionMode __selectionMode = SelectionMode.Single;
        private bool __syncing;

        public GridViewDataControl()
        {
            __grid.CanUserAddRows = false;
            __grid.CanUserDeleteRows = false;
            __grid.SelectionMode = DataGridSelectionMode.Single;
            Content = __grid;

            Items = new DataItemCollection(__grid);
            Columns = new GridViewColumnCollection();
            Columns.CollectionChanged += (s, e) => SyncColumns();
            SortDescriptors = new ObservableCollection<ColumnSortDescriptor>();
            SortDescriptors.CollectionChanged += (s, e) => ApplySort();
            FilterDescriptors = new ObservableCollection<FilterDescriptor>();
            FilterDescriptors.CollectionChanged += (s, e) => ApplyFilter();
            __selectedItems.CollectionChanged += SelectedItems_CollectionChanged;

            __grid.SelectionChanged += Grid_SelectionChanged;
            __grid.CellEditEnding += Grid_CellEditEnding;
            __grid.Sorting += Grid_Sorting;
        }

        public event EventHandler<SelectionChangeEventArgs> SelectionChanged;
        public event EventHandler<GridViewDeletingEventArgs> Deleting;
        public event EventHandler<GridViewCellEditEndedEventArgs> CellEditEnded;
        public event EventHandler<GridViewCellValidatingEventArgs> CellValidating;
        public event EventHandler<GridViewAddingNewEventArgs> AddingNewDataItem;
        public event EventHandler<GridViewSortingEventArgs> Sorting;

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DataItemCollection Items { get; private set; }
        public GridViewColumnCollection Columns { get; private set; }
        public ObservableCollection<ColumnSortDescriptor> SortDescriptors { get; private set; }
        public ObservableCollection<FilterDescriptor> FilterDescriptors { get; private set; }
        public ObservableCollection<object> SelectedItems { get { return __selectedItems; } }
        public ItemContainerGenerator ItemContainerGenerator { get { return __grid.ItemContainerGenerator; } }

        public bool AutoGenerateColumns
        {
            get { return __grid.AutoGenerateColumns; }
            set { __grid.AutoGenerateColumns = value; }
        }

        public bool IsReadOnly
        {
            get { return __grid.IsReadOnly; }
            set { __grid.IsReadOnly = value; }
        }

        public SelectionMode SelectionMode
        {
            get { return __selectionMode; }
            set
            {
                __selectionMode = value;
                // Multiple and Extended both become DataGrid's Extended mode, so a plain click
                // replaces the selection and Ctrl or Shift is needed to add to it, unlike
                // RadGridView's Multiple, where each click toggles a row.
                __grid.SelectionMode = value == SelectionMode.Single ? DataGridSelectionMode.Single : DataGridSelectionMode.Extended;
            }
        }

        public object SelectedItem
        {
            get { return __grid.SelectedItem; }
            set { __grid.SelectedItem = value; }
        }

        public object CurrentItem
        {
            get { return __grid.CurrentItem; }
            set { __grid.CurrentItem = value; }
        }

        public GridViewColumn CurrentColumn
        {
            get { return Columns.FirstOrDefault(c => c.__column == __grid.CurrentColumn); }
            set { __grid.CurrentColumn = value == null ? null : value.__column; }
        }

        public GridViewCell CurrentCell
        {
            get
            {
                DataGridCellInfo info = __grid.CurrentCell;
                GridViewColumn column = Columns.FirstOrDefault(c => c.__column == info.Column);
                return column == null ? null : new GridViewCell(info.Item, column, __grid.ItemContainerGenerator.ContainerFromItem(info.Item) as GridViewRow);
            }
        }

        /// <summary>The row being edited; DataGrid edits only the current row.</summary>
        public GridViewRow RowInEditMode
        {
            get
            {
                GridViewRow row = __grid.ItemContainerGenerator.ContainerFromItem(__grid.CurrentItem) as GridViewRow;
                return row != null && row.IsEditing ? row : null;
            }
        }

        public bool BeginEdit()
        {
            return __grid.BeginEdit();
        }

        public void SelectAll()
        {
            __grid.SelectAll();
        }

        public void ScrollIntoView(object item)
        {
            __grid.ScrollIntoView(item);
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            if (e.NewFocus == this)
            {
                __grid.Focus();
            }
        }

        /// <summary>Delete raises Deleting and Insert raises AddingNewDataItem, as the grid keys do.</summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled || RowInEditMode != null)
            {
                return;
            }
            if (e.Key == Key.Delete && __selectedItems.Count > 0)
            {
                GridViewDeletingEventArgs args = new GridViewDeletingEventArgs(__selectedItems.ToList());
                if (Deleting != null) Deleting(this, args);
                IList source = __grid.ItemsSource as IList;
                if (!args.Handled && !args.Cancel && source != null)
                {
                    foreach (object item in args.Items.Where(source.Contains)) source.Remove(item);
                }
                e.Handled = true;
            }
            else if (e.Key == Key.Insert)
            {
                GridViewAddingNewEventArgs args = new GridViewAddingNewEventArgs();
                if (AddingNewDataItem != null) AddingNewDataItem(this, args);
                IEditableCollectionView view = __grid.Items;
                if (!args.Cancel && view.CanAddNew)
                {
                    view.AddNew();
                    // The new item is committed at once and no edit starts, unlike RadGridView,
                    // where Insert opens the new row for editing and commits it only when that
                    // edit ends.
                    view.CommitNew();
                }
                e.Handled = true;
            }
        }

        private void SyncColumns()
        {
            __grid.Columns.Clear();
            foreach (GridViewColumn column in Columns)
            {
                column.Apply();
                __grid.Columns.Add(column.__column);
            }
        }

        /// <summary>XAML may add a column before setting its properties, so they are handed on again here.</summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            SyncColumns();
        }

        private void ApplySort()
        {
            using (__grid.Items.DeferRefresh())
            {
                __grid.Items.SortDescriptions.Clear();
                foreach (GridViewColumn column in Columns) column.__column.SortDirection = null;
                foreach (ColumnSortDescriptor descriptor in SortDescriptors)
                {
                    __grid.Items.SortDescriptions.Add(new SortDescription(descriptor.Column.UniqueName, descriptor.SortDirection));
                    descriptor.Column.__column.SortDirection = descriptor.SortDirection;
                }
            }
        }

        private void ApplyFilter()
        {
            List<FilterDescriptor> filters = FilterDescriptors.ToList();
            __grid.Items.Filter = filters.Count == 0 ? null : (Predicate<object>)(item => filters.All(f => f.Matches(item)));
        }

        private void Grid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection changes of combo boxes in cells and of child grids bubble up here too.
            if (e.OriginalSource != __grid)
            {
                return;
            }
            if (!__syncing)
            {
                __syncing = true;
                foreach (object item in e.RemovedItems) __selectedItems.Remove(item);
                foreach (object item in e.AddedItems) if (!__selectedItems.Contains(item)) __selectedItems.Add(item);
                __syncing = false;
            }
            OnInnerSelectionChanged();
            if (SelectionChanged != null)
            {
                SelectionChanged(this, new SelectionChangeEventArgs(e.AddedItems.Cast<object>().ToList(), e.RemovedItems.Cast<object>().ToList()));
            }
        }

        internal virtual void OnInnerSelectionChanged()
        {
        }

        private void SelectedItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (__syncing)
            {
                return;
            }
            __syncing = true;
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                __grid.UnselectAll();
            }
            else if (__grid.SelectionMode == DataGridSelectionMode.Single)
            {
                __grid.SelectedItem = __selectedItems.LastOrDefault();
            }
            else
            {
                if (e.OldItems != null) foreach (object item in e.OldItems) __grid.SelectedItems.Remove(item);
                if (e.NewItems != null) foreach (object item in e.NewItems) __grid.SelectedItems.Add(item);
            }
            __syncing = false;
        }

        private void Grid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // Only committed edits go on, so a cancelled edit raises neither CellValidating nor
            // CellEditEnded here, while RadGridView raises CellEditEnded for cancelled edits too.
            if (e.EditAction != DataGridEditAction.Commit)
            {
                return;
            }
            GridViewColumn column = Columns.FirstOrDefault(c => c.__column == e.Column);
            if (column == null)
            {
                return;
            }
            GridViewCell cell = new GridViewCell(e.Row.Item, column, e.Row as GridViewRow);
            if (CellValidating != null)
            {
                TextBox box = e.EditingElement as TextBox;
                // NewValue is the editor's text only when the editor is a TextBox and null for any
                // other editor, whereas RadGridView passes the value from whatever editor the
                // column uses.
                GridViewCellValidatingEventArgs validating = new GridViewCellValidatingEventArgs(cell, box != null ? box.Text : null);
                CellValidating(this, validating);
                if (!validating.IsValid)
                {
                    e.Cancel = true;
                    e.EditingElement.ToolTip = validating.ErrorMessage;
                    return;
                }
            }
            // The grid writes the value back after this event, so CellEditEnded follows it.
            if (CellEditEnded != null)
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => CellEditEnded(this, new GridViewCellEditEndedEventArgs(cell))));
            }
        }

        private void Grid_Sorting(object sender, DataGridSortingEventArgs e)
        {
            GridViewColumn column = Columns.FirstOrDefault(c => c.__column == e.Column);
            if (column == null || Sorting == null)
            {
                return;
            }
            SortingState old = e.Column.SortDirection == null ? SortingState.None
                : e.Column.SortDirection == ListSortDirection.Ascending ? SortingState.Ascending : SortingState.Descending;
            GridViewSortingEventArgs args = new GridViewSortingEventArgs(column, old);
            Sorting(this, args);
            // A header click sorts the DataGrid's view directly and leaves SortDescriptors
            // untouched, unlike RadGridView, which records the user's sort there; setting Handled
            // stops that sort.
            e.Handled = args.Cancel;
        }

        /// <summary>The DataGrid inside; its rows are GridViewRows.</summary>
        internal class InnerGrid : DataGrid
        {
            protected override DependencyObject GetContainerForItemOverride()
            {
                return new GridViewRow();
            }
        }
    }

    public class RadGridView : GridViewDataControl
    {
    }

    /// <summary>
    /// The child table of a row (TreeListViewTableDefinition.ItemsSource) shows as a read-only
    /// grid in the row's details while the row is selected.
    /// </summary>
    public class RadTreeListView : GridViewDataControl
    {
        public RadTreeListView()
        {
            __grid.LoadingRowDetails += Grid_LoadingRowDetails;
        }

        private readonly TreeListViewTableDefinitionCollection __childTableDefinitions = new TreeListViewTableDefinitionCollection();

        public TreeListViewTableDefinitionCollection ChildTableDefinitions
        {
            get { return __childTableDefinitions; }
        }

        public void CollapseAllHierarchyItems()
        {
            // Collapsing holds only until the selection next changes, when OnInnerSelectionChanged
            // makes the details of the selected row visible again.
            __grid.RowDetailsVisibilityMode = DataGridRowDetailsVisibilityMode.Collapsed;
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            if (ChildTableDefinitions.Count > 0)
            {
                __grid.RowDetailsTemplate = new DataTemplate { VisualTree = new FrameworkElementFactory(typeof(DataGrid)) };
            }
        }

        internal override void OnInnerSelectionChanged()
        {
            if (__grid.RowDetailsTemplate != null)
            {
                __grid.RowDetailsVisibilityMode = DataGridRowDetailsVisibilityMode.VisibleWhenSelected;
            }
        }

        private void Grid_LoadingRowDetails(object sender, DataGridRowDetailsEventArgs e)
        {
            DataGrid child = e.DetailsElement as DataGrid;
            if (child == null || child.Columns.Count > 0)
            {
                return;
            }
            child.AutoGenerateColumns = false;
            child.IsReadOnly = true;
            child.HeadersVisibility = DataGridHeadersVisibility.None;
            foreach (GridViewDataColumn column in Columns.OfType<GridViewDataColumn>())
            {
                child.Columns.Add(new DataGridTextColumn { Binding = column.DataMemberBinding });
            }
            child.SetBinding(ItemsControl.ItemsSourceProperty, ChildTableDefinitions[0].ItemsSource);
        }
    }

    public class TreeListViewTableDefinitionCollection : Collection<TreeListViewTableDefinition>
    {
    }

    public class TreeListViewTableDefinition
    {
        public System.Windows.Data.BindingBase ItemsSource { get; set; }
    }
}
