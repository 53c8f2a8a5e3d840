/*
 * A change set for a single cell, stored in the ChangeSet base's Storage under keys that match the
 * XML element names. Most getters pass a default to Get: empty strings, an empty CData for Name
 * and Title, and "0" for Usage. Edition and UnitId pass none. ToString joins the category, type,
 * name, scale and the base's State.
 */
namespace Catalog.Map.Model.TX
{
    using Galtalix.Core;
    using System;
    using System.Xml.Serialization;

    [Serializable, XmlType(Namespace = "http://Catalog.Map.torvelin.example/2017/05/Catalog.Mapue")]
    public sealed class CellChangeSet : ChangeSet
    {
        #region Public Constructors

        public CellChangeSet() { }

        internal CellChangeSet(CellChangeSet o) : base(o) { }

        #endregion

        #region Public Methods

        public override string ToString()
        {
            // Example: category "A", type "B", name "N1", scale "50000" and state S give "A | B |
            // N1 | 50000 | S".
            return string.Format("{0} | {1} | {2} | {3} | {4}", CategoryCode, TypeCode, Name, Scale, State);
        }

        #endregion

        #region Public Properties

        [XmlElement("category-code", Order = 1)]
        public string CategoryCode
        {
            get => Storage.Get<string>("category-code", string.Empty);
            set => Storage.Set("category-code", value);
        }

        [XmlElement("type-code", Order = 2)]
        public string TypeCode
        {
            get => Storage.Get<string>("type-code", string.Empty);
            set => Storage.Set("type-code", value);
        }

        [XmlElement("name", Order = 3)]
        public CData Name
        {
            // The default is an empty string cast to CData, so Name is given as CData even when
            // the key is missing.
            get => Storage.Get<CData>("name", (CData)string.Empty);
            set => Storage.Set("name", value);
        }

        [XmlElement("scale", Order = 4)]
        public string Scale
        {
            get => Storage.Get<string>("scale", string.Empty);
            set => Storage.Set("scale", value);
        }

        [XmlElement("usage", Order = 5)]
        public string Usage
        {
            // Missing usage reads as "0", the same default MapCell uses.
            get => Storage.Get<string>("usage", "0");
            set => Storage.Set("usage", value);
        }

        [XmlElement("title", Order = 6)]
        public CData Title
        {
            get => Storage.Get<CData>("title", (CData)string.Empty);
            set => Storage.Set("title", value);
        }

        [XmlElement("edition", Order = 7)]
        public string Edition
        {
            // Unlike the fields above, Edition and UnitId pass no default to Get.
            get => Storage.Get<string>("edition");
            set => Storage.Set("edition", value);
        }

        [XmlElement("id", Order = 8)]
        public string UnitId
        {
            get => Storage.Get<string>("id");
            set => Storage.Set("id", value);
        }

        #endregion
    }
}
