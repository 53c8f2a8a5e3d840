/*
 * Holds the items of one inventory as the XML "items" type, with a Clone that builds a new list of
 * cloned items.
 */
namespace Catalog.Inventory.New
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Xml.Serialization;

    /// <summary>
    /// 재고의 모든 품목을 관리합니다.
    /// </summary>
    [Serializable]
    [XmlType("items", Namespace = Key.Namespace.Default)]
    public sealed class InventoryItemCollection
        : Collection<InventoryItem>
        , ICloneable
    {
        #region 생성자...

        public InventoryItemCollection() { }
        /// <summary>
        /// The base Collection wraps the given list without copying it.
        /// </summary>
        public InventoryItemCollection(List<InventoryItem> list) : base(list) { }

        #endregion

        //
        //
        #region ICloneable 멤버 구현

        public Object Clone()
        {
            // Each element is cloned through its own Clone and cast with as, so a clone that is
            // not an InventoryItem becomes a null entry.
            return new InventoryItemCollection(Items.Select(i => i.Clone() as InventoryItem).ToList());
        }

        #endregion
    }
}
