// A stand-in for Telerik's GridViewRow and GridViewCell. The row is the WPF DataGridRow the
// grid makes for each item; a cell names an item, its column and its row.
using System.Windows.Controls;

namespace Telerik.Windows.Controls.GridView
{
    public class GridViewRow : DataGridRow
    {
    }

    public class GridViewCell : Control
    {
        internal GridViewCell(object item, GridViewColumn column, GridViewRow row)
        {
            DataContext = item;
            Column = column;
            ParentRow = row;
            // Cells are numbered left to right, as the tab order of the row runs.
            TabIndex = column.__column.DisplayIndex;
        }

        public GridViewColumn Column { get; private set; }
        public GridViewRow ParentRow { get; private set; }
    }
}
