/*
 * Represents one sale unit of a catalogue: id, catalogue number, title, usage, type and sale flag,
 * plus a hash and an edit state from the shared data interfaces. The full constructor and most
 * setters turn null into the empty string. Id and the parameterless constructor leave nulls in
 * place. Nomalize fills an empty Id from the catalogue number. OnSale is derived from the sale
 * flag and is not serialized.
 */
using Feather.Core.Data;
using System;
using System.Xml.Serialization;

namespace Catalog.Map.Model
{
    [Serializable]
    [XmlType("unit-of-sale", Namespace = "http://Catalog.Map.torvelin.co.kr/2017/05/Catalog.Mapue")]
    public sealed class UnitOfSale : ICloneable, IDataState, IMapHash
    {
        private string __id;
        private string __catno;
        private string __title;
        private string __usage;
        private string __type;
        private string __sale;
        private DataState __state = DataState.Unchanged;
        private MapHash __hash = new MapHash();

        public UnitOfSale()
        {
        }

        /// <summary>
        /// Sale defaults to "Y", so a unit made here is on sale unless told otherwise.
        /// </summary>
        public UnitOfSale(string id, string title, string catno = null, string usage = null, string type = null, string sale = "Y")
        {
            __id = id ?? string.Empty;
            __title = title ?? string.Empty;
            __catno = catno ?? string.Empty;
            __usage = usage ?? string.Empty;
            __type = type ?? string.Empty;
            __sale = sale ?? string.Empty;
        }

        #region Method

        public override string ToString()
        {
            return string.Format("{0} | {1}", __id, __title);
        }

        /// <summary>
        /// A plain memberwise copy would share the hash object, so the clone gets its own copy of
        /// it. All other fields are strings or the state value.
        /// </summary>
        public object Clone()
        {
            var output = default(UnitOfSale);
            output = MemberwiseClone() as UnitOfSale;
            output.__hash = __hash.Clone() as MapHash;
            return output;
        }

        /// <summary>
        /// Example: Id "" with catalogue number "12345" becomes Id "12345", while a non-empty Id is
        /// kept. Returns this for chaining.
        /// </summary>
        public UnitOfSale Nomalize()
        {
            __id = string.IsNullOrEmpty(__id) ? __catno : __id;
            return this;
        }

        #endregion Method

        #region UnitOfSales

        [XmlElement("id")]
        public string Id
        {
            get { return __id; }
            set { __id = value; }
        }

        [XmlElement("catalogue-num")]
        public string CatalogueNumber
        {
            get { return __catno; }
            set { __catno = value ?? string.Empty; }
        }

        [XmlElement("title")]
        public string Title
        {
            get { return __title; }
            set { __title = value ?? string.Empty; }
        }

        [XmlElement("usage")]
        public string Usage
        {
            get { return __usage; }
            set { __usage = value ?? string.Empty; }
        }

        [XmlElement("type")]
        public string UnitType
        {
            get { return __type; }
            set { __type = value ?? string.Empty; }
        }

        [XmlElement("Sale")]
        public string Sale
        {
            get { return __sale; }
            set { __sale = value ?? string.Empty; }
        }

        #endregion UnitOfSales

        #region IMapHash

        [XmlElement("hash")]
        public MapHash Hash
        {
            get { return __hash; }
            // Null is replaced by a new hash, so Hash never returns null after an assignment.
            set { __hash = value ?? new MapHash(); }
        }

        #endregion IMapHash

        #region IDataState

        [XmlElement("data-state")]
        public DataState State
        {
            get { return __state; }
            set { __state = value; }
        }

        #endregion IDataState

        #region Property

        [XmlIgnore]
        public bool OnSale
        {
            // Exact, case-sensitive match: "y" or "Y " counts as not on sale.
            get => "Y".Equals(__sale);
        }

        #endregion Property
    }
}
