// A stand-in for Telerik's grid columns: each one hands a WPF DataGridColumn to the DataGrid
// inside GridViewDataControl. Only the members Catalogue and PaperProductManagement use.
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Telerik.Windows.Controls
{
    public class GridViewColumn : FrameworkContentElement
    {
        private string __uniqueName;

        /// <summary>
        /// These are plain properties here, unlike Telerik's dependency properties, so they cannot
        /// be data-bound, and a change reaches the DataGrid column only when Apply runs again,
        /// which GridViewDataControl does when its Columns collection changes and when it is
        /// initialized.
        /// </summary>
        public object Header { get; set; }
        public DataGridLength Width { get; set; } = DataGridLength.Auto;
        public bool IsReadOnly { get; set; }
        public DataTemplate CellTemplate { get; set; }
        public DataTemplate CellEditTemplate { get; set; }

        /// <summary>Unless set, the path the column is bound to.</summary>
        public string UniqueName
        {
            get { return __uniqueName ?? MemberPath; }
            set { __uniqueName = value; }
        }

        /// <summary>The column's place in the grid as shown.</summary>
        public int DisplayIndex
        {
            get { return __column.DisplayIndex; }
        }

        internal virtual string MemberPath
        {
            get { return null; }
        }

        internal virtual BindingBase CellBinding
        {
            get { return null; }
        }

        /// <summary>The DataGrid column standing for this one.</summary>
        internal readonly DataGridColumn __column = new TemplatedTextColumn();

        /// <summary>Hands the column's settings on to the DataGrid column.</summary>
        internal void Apply()
        {
            TemplatedTextColumn column = (TemplatedTextColumn)__column;
            column.Binding = CellBinding;
            column.CellTemplate = CellTemplate;
            column.CellEditTemplate = CellEditTemplate;
            column.Header = Header;
            column.Width = Width;
            column.IsReadOnly = IsReadOnly;
            column.SortMemberPath = MemberPath;
        }

        /// <summary>A text column that shows the column's templates where they are given.</summary>
        private class TemplatedTextColumn : DataGridTextColumn
        {
            internal DataTemplate CellTemplate;
            internal DataTemplate CellEditTemplate;

            protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
            {
                return CellTemplate == null ? base.GenerateElement(cell, dataItem) : Present(CellTemplate);
            }

            protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
            {
                DataTemplate template = CellEditTemplate ?? CellTemplate;
                return template == null ? base.GenerateEditingElement(cell, dataItem) : Present(template);
            }

            private static FrameworkElement Present(DataTemplate template)
            {
                ContentPresenter presenter = new ContentPresenter { ContentTemplate = template };
                presenter.SetBinding(ContentPresenter.ContentProperty, new Binding());
                return presenter;
            }
        }
    }

    public class GridViewDataColumn : GridViewColumn
    {
        public Binding DataMemberBinding { get; set; }

        internal override string MemberPath
        {
            get { return DataMemberBinding == null || DataMemberBinding.Path == null ? null : DataMemberBinding.Path.Path; }
        }

        internal override BindingBase CellBinding
        {
            get { return DataMemberBinding; }
        }
    }

    public class GridViewColumnCollection : ObservableCollection<GridViewColumn>
    {
        public GridViewColumn this[string uniqueName]
        {
            get { return this.FirstOrDefault(c => c.UniqueName == uniqueName); }
        }
    }

    public class ColumnSortDescriptor
    {
        public GridViewColumn Column { get; set; }
        public ListSortDirection SortDirection { get; set; }
    }
}
