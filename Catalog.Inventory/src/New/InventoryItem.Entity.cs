/*
 * Represents one item of an inventory. Its values are held in NotifierObject Storage under
 * Key.Property names and exposed as properties that the XmlSerializer maps to the "item" type.
 * Every string getter falls back to an empty string when nothing is stored, without storing it.
 * New.InventoryBuilder writes code, name, edition, auto_gb and state in that order, and
 * New.InventoryResolver sets them back in the same order.
 */
namespace Catalog.Inventory.New
{
    using Feather.Core;
    using Feather.Core.Data;
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// 카탈로그의 재고 데이터의 각 품목을 정의합니다.
    /// </summary>
    [Serializable]
    [XmlType(Key.Type.InventoryItem, Namespace = Key.Namespace.Default)]
    public sealed class InventoryItem : NotifierObject, IDataState
    {
        #region Constructors

        public InventoryItem() { }
        /// <summary>
        /// Seeds code and name, each only if nothing is stored under its key yet.
        /// </summary>
        public InventoryItem(string code, string name)
        {
            Storage.SetWhenNull(Key.Property.ItemCode, code)
                   .SetWhenNull(Key.Property.ItemName, name);
        }
        /// <summary>
        /// Copy constructor delegating to NotifierObject.
        /// </summary>
        internal InventoryItem(InventoryItem obj) : base(obj) { }

        #endregion

        public override String ToString()
        {
            // Example: code "P1", name "Pump" and no edition give "Code=P1 | Name=Pump |
            // Edition=".
            return String.Format("Code={0} | Name={1} | Edition={2}", ItemCode, ItemName, Edition);
        }

        //
        //
        #region 개체 속성

        /// <summary>
        /// 색인용 코드를 가져오거나 설정합니다.
        /// </summary>
        [XmlElement(Key.Property.ItemCode, Order = 1)]
        public String ItemCode
        {
            get { return Storage.Get<String>(Key.Property.ItemCode, String.Empty); }
            set { SetValue<InventoryItem>(Key.Property.ItemCode, value, o => o.ItemCode); }
        }

        /// <summary>
        /// 색인용 명칭을 가져오거나 설정합니다.
        /// </summary>
        [XmlElement(Key.Property.ItemName)]
        public String ItemName
        {
            get { return Storage.Get<String>(Key.Property.ItemName, String.Empty); }
            set { SetValue<InventoryItem>(Key.Property.ItemName, value, o => o.ItemName); }
        }

        /// <summary>
        /// Edition 정보를 나타냅니다.
        /// </summary>
        [XmlElement(Key.Property.Edition)]
        public String Edition
        {
            get { return Storage.Get<String>(Key.Property.Edition, String.Empty); }
            set { SetValue<InventoryItem>(Key.Property.Edition, value, o => o.Edition); }
        }

        /// <summary>
        /// 고객유형코드를 가져오거나 설정합니다.
        /// </summary>
        [XmlAttribute(Key.Property.AutoGB)]
        public String AutoGB
        {
            // auto_gb is serialized as an XML attribute, like state, while code, name and edition
            // are elements.
            get { return Storage.Get<String>(Key.Property.AutoGB, String.Empty); }
            set { SetValue<InventoryItem>(Key.Property.AutoGB, value, o => o.AutoGB); }
        }

        /// <summary>
        /// 품목의 상태를 가져오거나 설정합니다.
        /// </summary>
        [XmlAttribute("state")]
        public DataState State
        {
            // An unset state reads as Unchanged.
            get { return Storage.Get<DataState>("state", DataState.Unchanged); }
            // The literal "state" has the same value as Key.Property.State.
            set { SetValue<InventoryItem>("state", value, o => o.State); }
        }

        #endregion
    }
}
