// A stand-in for the event arguments of Telerik's grid events; GridViewDataControl fills them
// from the WPF DataGrid's own events and keys.
using System;
using System.Collections.Generic;
using System.Windows;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace Telerik.Windows.Controls
{
    public class SelectionChangeEventArgs : EventArgs
    {
        internal SelectionChangeEventArgs(IList<object> addedItems, IList<object> removedItems)
        {
            AddedItems = addedItems;
            RemovedItems = removedItems;
        }

        public IList<object> AddedItems { get; private set; }
        public IList<object> RemovedItems { get; private set; }
    }

    /// <summary>Handled or Cancel keeps the grid from removing the items from its source.</summary>
    public class GridViewDeletingEventArgs : RoutedEventArgs
    {
        internal GridViewDeletingEventArgs(IEnumerable<object> items)
        {
            Items = items;
        }

        public IEnumerable<object> Items { get; private set; }
        public bool Cancel { get; set; }
    }

    public class GridViewCellEditEndedEventArgs : EventArgs
    {
        internal GridViewCellEditEndedEventArgs(GridViewCell cell)
        {
            Cell = cell;
        }

        public GridViewCell Cell { get; private set; }
    }

    /// <summary>IsValid false keeps the cell in edit and shows ErrorMessage.</summary>
    public class GridViewCellValidatingEventArgs : EventArgs
    {
        internal GridViewCellValidatingEventArgs(GridViewCell cell, object newValue)
        {
            Cell = cell;
            NewValue = newValue;
            IsValid = true;
        }

        public GridViewCell Cell { get; private set; }
        public object NewValue { get; private set; }
        public bool IsValid { get; set; }
        public string ErrorMessage { get; set; }
    }

    public class GridViewAddingNewEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
    }

    /// <summary>Cancel keeps the grid from sorting by the clicked column.</summary>
    public class GridViewSortingEventArgs : EventArgs
    {
        internal GridViewSortingEventArgs(GridViewColumn column, SortingState oldSortingState)
        {
            Column = column;
            OldSortingState = oldSortingState;
        }

        public GridViewColumn Column { get; private set; }
        public SortingState OldSortingState { get; private set; }
        public bool Cancel { get; set; }
    }
}
