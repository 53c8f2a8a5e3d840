/*
 * Holds one catalog inventory record as keyed values in the Storage inherited from NotifierObject,
 * and exposes each value as a typed property that the XmlSerializer maps to the "item" type.
 * Getters read Storage under the matching Key.Property name, and setters go through SetValue with
 * a lambda naming the property. Three getters (Version, State, Use) store a default with
 * SetWhenNull when nothing is set, so reading them also writes to Storage. Edition falls back to
 * an empty string without storing it. The binary builder and resolver read and write these
 * properties in a fixed order.
 */
namespace Catalog.Inventory
{
    using Galtalix.Core;
    using Feather.Core.Data;
    using System;
    using System.Xml.Serialization;

    [Serializable]
    [XmlType("item", Namespace = Key.Namespace.Default)]
    public sealed class Inventory : NotifierObject, IDataState
    {
        #region Constructors

        public Inventory() { }
        /// <summary>
        /// Seeds item code, scale and version, each only if nothing is stored under its key yet;
        /// the SetWhenNull calls chain.
        /// </summary>
        public Inventory(string itemCode, string scale, int version)
        {
            Storage.SetWhenNull(Key.Property.ItemCode, itemCode)
                   .SetWhenNull(Key.Property.Scale, scale)
                   .SetWhenNull(Key.Property.Version, version);
        }
        /// <summary>
        /// Copy constructor; what is copied is decided by the NotifierObject base constructor.
        /// </summary>
        internal Inventory(Inventory o) : base(o) { }

        #endregion

        //
        //
        #region Public Properties

        [XmlAttribute(Key.Property.ItemCode)]
        public String ItemCode
        {
            get { return Storage.Get<String>(Key.Property.ItemCode); }
            set { SetValue<Inventory>(Key.Property.ItemCode, value, o => o.ItemCode); }
        }

        [XmlAttribute(Key.Property.Version)]
        public int Version
        {
            // An unset version reads as 1 and that 1 is stored on first read, so a new Inventory()
            // is serialized and binary-written with version 1, not 0.
            get { return Storage.SetWhenNull(Key.Property.Version, 1).Get<int>(Key.Property.Version); }
            set { SetValue<Inventory>(Key.Property.Version, value, o => o.Version); }
        }

        [XmlAttribute(Key.Property.State)]
        public DataState State
        {
            // An unset state reads as DataState.Unchanged and is stored on first read.
            get { return Storage.SetWhenNull(Key.Property.State, DataState.Unchanged).Get<DataState>(Key.Property.State); }
            set { SetValue<Inventory>(Key.Property.State, value, o => o.State); }
        }

        [XmlAttribute(Key.Property.UseYN)]
        public String Use
        {
            // An unset flag reads as "Y" and is stored on first read.
            get { return Storage.SetWhenNull(Key.Property.UseYN, "Y").Get<String>(Key.Property.UseYN); }
            set { SetValue<Inventory>(Key.Property.UseYN, value, o => o.Use); }
        }

        /// <summary>
        /// The element Order values 1 to 7 fix the XML element sequence: scale, name, code, value_1
        /// to value_3, edition. The attributes item_code, version, state and use carry no order.
        /// </summary>
        [XmlElement(Key.Property.Scale, Order = 1)]
        public String Scale
        {
            get { return Storage.Get<String>(Key.Property.Scale); }
            set { SetValue<Inventory>(Key.Property.Scale, value, o => o.Scale); }
        }

        [XmlElement(Key.Property.Name, Order = 2)]
        public CData Name
        {
            // Name is a CData value; the binary builder casts it to string and the resolver casts
            // a read string back to CData.
            get { return Storage.Get<CData>(Key.Property.Name); }
            set { SetValue<Inventory>(Key.Property.Name, value, o => o.Name); }
        }

        /// <summary>
        /// The category code is kept in Storage and serialized under Key.Property.Code ("code"),
        /// not under a name that matches the property.
        /// </summary>
        [XmlElement(Key.Property.Code, Order = 3)]
        public string CategoryCode
        {
            get { return Storage.Get<string>(Key.Property.Code); }
            set { SetValue<Inventory>(Key.Property.Code, value, o => o.CategoryCode); }
        }

        [XmlElement(Key.Property.Value1, Order = 4)]
        public string Value1
        {
            get { return Storage.Get<string>(Key.Property.Value1); }
            set { SetValue<Inventory>(Key.Property.Value1, value, o => o.Value1); }
        }

        [XmlElement(Key.Property.Value2, Order = 5)]
        public string Value2
        {
            get { return Storage.Get<string>(Key.Property.Value2); }
            set { SetValue<Inventory>(Key.Property.Value2, value, o => o.Value2); }
        }

        [XmlElement(Key.Property.Value3, Order = 6)]
        public string Value3
        {
            get { return Storage.Get<string>(Key.Property.Value3); }
            set { SetValue<Inventory>(Key.Property.Value3, value, o => o.Value3); }
        }

        [XmlElement(Key.Property.Edition, Order = 7)]
        public String Edition
        {
            // An unset edition reads as an empty string, and unlike Version, State and Use,
            // nothing is stored on read.
            get { return Storage.Get<String>(Key.Property.Edition, String.Empty); }
            set { SetValue<Inventory>(Key.Property.Edition, value, o => o.Edition); }
        }

        #endregion
    }
}
