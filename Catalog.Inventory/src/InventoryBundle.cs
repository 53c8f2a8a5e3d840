/*
 * Keeps a list of Inventory records under the XML root "inventory"; the list lives in
 * NotifierObject Storage and is created empty on first access. Add keeps at most one record per
 * item code, scale and version. Find builds a filtered copy of the list and applies each filter
 * only when its argument is given. InventoryResolver fills a bundle through Add, and
 * InventoryBuilder writes its Items in list order.
 */
namespace Catalog.Inventory
{
    using Feather.Core.Data;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;

    /// <summary>
    /// Represents catalog inventory bundle
    /// </summary>
    [Serializable]
    [XmlRoot("inventory", Namespace = Key.Namespace.Default)]
    public sealed class InventoryBundle : NotifierObject
    {
        #region Constructors

        public InventoryBundle() { }
        /// <summary>
        /// Copy constructor delegating to NotifierObject.
        /// </summary>
        public InventoryBundle(InventoryBundle o) : base(o) { }

        #endregion

        //
        //
        #region Object Behaviors

        public InventoryBundle Add(Inventory item)
        {
            // A null item is ignored, and the bundle is returned unchanged for chaining.
            if (null == item)
            {
                return this;
            }

            // At most one item per key is kept: an existing match is removed first. The item
            // code is passed as the item-code filter of Find.
            var old = Find(item.ItemCode, item.Scale, item.Version).FirstOrDefault();
            // Find skips an empty item code or scale and any negative version, so an item with
            // such a key value matches the first item that agrees in the remaining keys.
            if (null != old)
            {
                Remove(old);
            }
            // The new item is appended at the end rather than taking the old item's place.
            // Example: with (A, s1, 2) and (B, s1, 2), adding (a, S1, 2) removes the first,
            // because matching ignores case, and leaves B then a.
            Items.Add(item);
            return this;
        }
        public bool Remove(Inventory item)
        {
            // Returns false for null or when the item is not in the list.
            return (null == item)
                 ? false
                 : Items.Remove(item);
        }

        public InventoryCollection Find(int version)
        {
            // Passing null code and scale leaves only the version filter; a negative version
            // returns every item.
            return Find(null, null, version);
        }
        public InventoryCollection Find(string itemcd, string scale = null, int version = -1)
        {
            // The filters stack as LINQ Where clauses and run once at ToList. The returned
            // InventoryCollection therefore wraps a new list: removing from it leaves Items
            // untouched, though the elements are the same instances.
            var lst = Items.AsEnumerable();
            if (!String.IsNullOrEmpty(itemcd))
            {
                // Codes and scales match case-insensitively, using the invariant culture.
                lst = lst.Where(i => String.Equals(i.ItemCode, itemcd, StringComparison.InvariantCultureIgnoreCase));
            }
            if (!String.IsNullOrEmpty(scale))
            {
                lst = lst.Where(i => String.Equals(i.Scale, scale, StringComparison.InvariantCultureIgnoreCase));
            }
            // Any negative version, not only -1, disables the version filter.
            if (-1 < version)
            {
                lst = lst.Where(i => i.Version == version);
            }
            return new InventoryCollection(lst.ToList());
        }

        #endregion

        //
        //
        #region Public Properties

        [XmlArray("items", Order = 1)]
        [XmlArrayItem("item")]
        public InventoryCollection Items
        {
            get
            {
                // An unset collection is created empty and stored on first read.
                return Storage.SetWhenNull(Key.Property.ItemCollection, new InventoryCollection())
                              .Get<InventoryCollection>(Key.Property.ItemCollection);
            }
            set
            {
                SetValue<InventoryBundle>(Key.Property.ItemCollection, value, o => o.Items);
            }
        }

        [XmlIgnore]
        public bool HasItems
        {
            get { return (null != Items && 0 < Items.Count); }
        }

        [XmlIgnore]
        public IEnumerable<int> Versions
        {
            // Each distinct version appears once. A new array is built on each read, so later
            // changes to Items do not alter a result already returned.
            get { return Items.Select(i => i.Version).Distinct().ToArray(); }
        }

        #endregion
    }
}
