/*
 * Represents one customer's inventory for one ship and version, holding header values and an
 * InventoryItemCollection in NotifierObject Storage. The header getters read string keys written
 * inline. Items uses Key.Property.ItemCollection for its XML name and "items" for Storage; both
 * have the same value. The collection is created and stored on the first read of Items.
 * New.InventoryBuilder writes the header and then Items in order, and New.InventoryResolver
 * rebuilds an Inventory through the setters and Add.
 */
namespace Catalog.Inventory.New
{
    using Feather.Core;
    using Feather.Core.Data;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;

    /// <summary>
    /// 재고정보를 표현합니다.
    /// </summary>
    [Serializable]
    [XmlType("inventory", Namespace = Key.Namespace.Default)]
    public sealed class Inventory : NotifierObject
    {
        #region 생성자...

        public Inventory() { }
        /// <summary>
        /// Copy constructor delegating to NotifierObject.
        /// </summary>
        internal Inventory(Inventory obj) : base(obj) { }

        #endregion

        public override String ToString()
        {
            // Example: CustCode "C1", ShipCode "S9" and Version 3 give "Cust=C1 | Ship=S9 |
            // Version=3".
            return String.Format("Cust={0} | Ship={1} | Version={2}", CustCode, ShipCode, Version);
        }

        //
        //
        #region 개체 행동

        public Inventory StateAll(DataState state = DataState.Unchanged)
        {
            // Marks every item with one state, Unchanged when none is given, and returns this for
            // chaining.
            foreach (InventoryItem item in Items)
            {
                item.State = state;
            }
            return this;
        }

        public Inventory Add(InventoryItem item)
        {
            // Unlike Catalog.Inventory.InventoryBundle.Add, this makes no duplicate check, and a
            // null item is added as is.
            Items.Add(item);
            return this;
        }
        public Inventory AddRange(IEnumerable<InventoryItem> items)
        {
            // A null or empty sequence leaves the items unchanged; otherwise each element, null
            // included, is appended in order.
            if (null == items || 0 == items.Count())
            {
                return this;
            }
            foreach (InventoryItem item in items)
            {
                Items.Add(item);
            }
            return this;
        }

        public bool Remove(InventoryItem item)
        {
            return (null == item)
                 ? false
                 : Items.Remove(item);
        }

        public InventoryItem Find(string itemcd)
        {
            // A null or empty code returns null without searching; otherwise the result is the
            // first item whose code matches ignoring case, or null when none does.
            return (String.IsNullOrEmpty(itemcd))
                 ? null
                 : Items.FirstOrDefault(i => i.ItemCode.Equals(itemcd, StringComparison.InvariantCultureIgnoreCase));
        }

        #endregion

        //
        //
        #region 개체 속성

        /// <summary>
        /// 거래처 코드를 가져오거나 설정합니다.
        /// </summary>
        [XmlElement("cust_code")]
        public String CustCode
        {
            // The cust code getter gives no default, unlike the other header strings, which
            // default to empty.
            get { return Storage.Get<String>("cust_code"); }
            set { SetValue<Inventory>("cust_code", value, o => o.CustCode); }
        }

        /// <summary>
        /// 거래처 명칭을 가져오거나 설정합니다.
        /// </summary>
        [XmlElement("cust_name")]
        public String CustName
        {
            get { return Storage.Get<String>("cust_name", String.Empty); }
            set { SetValue<Inventory>("cust_name", value, o => o.CustName); }
        }

        /// <summary>
        /// 선박 코드를 가져오거나 설정합니다.
        /// </summary>
        [XmlElement("ship_code")]
        public String ShipCode
        {
            get { return Storage.Get<String>("ship_code", String.Empty); }
            set { SetValue<Inventory>("ship_code", value, o => o.ShipCode); }
        }

        /// <summary>
        /// 선박 명칭을 가져오거나 설정합니다.
        /// </summary>
        [XmlElement("ship_name")]
        public String ShipName
        {
            get { return Storage.Get<String>("ship_name", String.Empty); }
            set { SetValue<Inventory>("ship_name", value, o => o.ShipName); }
        }

        /// <summary>
        /// 선박의 IMO 번호를 가져오거나 설정합니다.
        /// </summary>
        [XmlElement("imo")]
        public String IMO
        {
            get { return Storage.Get<String>("imo", String.Empty); }
            set { SetValue<Inventory>("imo", value, o => o.IMO); }
        }

        /// <summary>
        /// 선박 점검 버전을 가져오거나 설정합니다.
        /// </summary>
        [XmlElement("version")]
        public int Version
        {
            get { return Storage.Get<int>("version", 0); }
            // Negative values are clamped, so setting -3 stores 0; an unset version reads as 0.
            set { SetValue<Inventory>("version", Math.Max(0, value), o => o.Version); }
        }

        /// <summary>
        /// 카탈로그 목록을 가져오거나 설정합니다.
        /// </summary>
        [XmlArray(Key.Property.ItemCollection)]
        [XmlArrayItem(Key.Type.InventoryItem, typeof(InventoryItem))]
        public InventoryItemCollection Items
        {
            get
            {
                // An unset collection is created empty and stored on first read.
                return Storage.SetWhenNull("items", new InventoryItemCollection())
                              .Get<InventoryItemCollection>("items");
            }
            set { SetValue<Inventory>("items", value, o => o.Items); }
        }

        #endregion
    }
}
