/*
 * Collection of Inventory records, used as the XML "items" type and as the result type of
 * InventoryBundle.Find.
 */
namespace Catalog.Inventory
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Xml.Serialization;

    [Serializable]
    [XmlType("items", Namespace = Key.Namespace.Default)]
    public sealed class InventoryCollection : Collection<Inventory>, ICloneable
    {
        #region Constructors

        public InventoryCollection() { }
        /// <summary>
        /// The base Collection wraps the given list without copying it, so a change made through
        /// either one is seen by both.
        /// </summary>
        public InventoryCollection(List<Inventory> list) : base(list) { }

        #endregion

        //
        //
        #region ICloneable Implementations

        public object Clone()
        {
            // Each element is cloned through its own Clone and cast with as, so a clone that is
            // not an Inventory becomes a null entry. The new collection holds a fresh list.
            return new InventoryCollection(Items.Select(i => i.Clone() as Inventory).ToList());
        }

        #endregion
    }
}
