// A stand-in for Telerik.Windows.Data: the grid's item collection over the WPF DataGrid's
// items, equality filters and the sorting state.
using System;
using System.Collections;
using System.Globalization;
using System.Windows.Controls;

namespace Telerik.Windows.Data
{
    public enum FilterOperator
    {
        IsEqualTo
    }

    public enum SortingState
    {
        None,
        Ascending,
        Descending
    }

    /// <summary>A row passes when its Member property equals Value read as MemberType.</summary>
    public class FilterDescriptor
    {
        public string Member { get; set; }
        public Type MemberType { get; set; }
        public object Value { get; set; }
        public FilterOperator Operator { get; set; }
        public bool IsCaseSensitive { get; set; }

        internal bool Matches(object item)
        {
            object actual = item.GetType().GetProperty(Member).GetValue(item, null);
            object expected = Value == null || MemberType == null ? Value : Convert.ChangeType(Value, MemberType, CultureInfo.InvariantCulture);
            if (actual is string && expected is string)
            {
                return string.Equals((string)actual, (string)expected, IsCaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
            }
            return Equals(actual, expected);
        }
    }

    /// <summary>
    /// The items the grid shows, after filter and sort. Remove takes the item out of the grid's
    /// source list.
    /// </summary>
    public class DataItemCollection : IEnumerable
    {
        private readonly DataGrid __grid;

        internal DataItemCollection(DataGrid grid)
        {
            __grid = grid;
        }

        public int Count
        {
            get { return __grid.Items.Count; }
        }

        public object this[int index]
        {
            get { return __grid.Items[index]; }
        }

        public int IndexOf(object item)
        {
            return __grid.Items.IndexOf(item);
        }

        public void Remove(object item)
        {
            IList source = __grid.ItemsSource as IList;
            if (source != null)
            {
                source.Remove(item);
            }
            else
            {
                __grid.Items.Remove(item);
            }
        }

        public void Refresh()
        {
            __grid.Items.Refresh();
        }

        public IEnumerator GetEnumerator()
        {
            return ((IEnumerable)__grid.Items).GetEnumerator();
        }
    }
}
