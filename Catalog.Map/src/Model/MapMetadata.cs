/*
 * Keeps map metadata as keyed entries in the inherited CoreObject Storage instead of in fields.
 * Each property reads and writes one key, and the XML names repeat those keys. Most getters call
 * SetWhenNull with a default before reading. TypeCode and CategoryCode read the key directly,
 * without a default.
 */
namespace Catalog.Map.Model
{
    using Feather.Core.Data;
    using System;
    using System.Linq;
    using System.Xml.Serialization;

    [Serializable, XmlType(Namespace = "http://Catalog.Map.torvelin.example/2017/05/Catalog.Mapue", TypeName = "metadata")]
    public sealed class MapMetadata : CoreObject, IDataState, IMapHash
    {
        #region Public Constructors

        public MapMetadata() { }

        internal MapMetadata(CoreObject o) : base(o) { }

        #endregion

        #region Public Methods

        public override string ToString()
        {
            // Lists every stored key with its value, for example "type=chart | version=2". Each
            // value's own ToString supplies the text.
            return string.Join(" | ", Storage.Keys.Select(k => k + "=" + Storage.Get<Object>(k).ToString()).ToArray());
        }

        #endregion

        #region Public Properties

        [XmlElement("type", Order = 1)]
        public string Type
        {
            // The getter passes string.Empty to SetWhenNull before reading "type", so an entry
            // that was never set comes back as an empty string.
            get => Storage.SetWhenNull("type", string.Empty).Get<string>("type");
            set => Storage.Set("type", value);
        }

        [XmlElement("type-code", Order = 2)]
        public string TypeCode
        {
            // There is no SetWhenNull here, so this getter returns whatever Get yields for a key
            // that was never set, unlike Type and Category.
            get => Storage.Get<string>("type-code");
            set => Storage.Set("type-code", value);
        }

        [XmlElement("category", Order = 3)]
        public string Category
        {
            get => Storage.SetWhenNull("category", string.Empty).Get<string>("category");
            set => Storage.Set("category", value);
        }

        [XmlElement("category-code", Order = 4)]
        public string CategoryCode
        {
            get => Storage.Get<string>("category-code");
            set => Storage.Set("category-code", value);
        }

        [XmlElement("edition", Order = 5)]
        public string Edition
        {
            get => Storage.SetWhenNull("edition", string.Empty).Get<string>("edition");
            set => Storage.Set("edition", value);
        }

        [XmlElement("schema-version", Order = 6)]
        public string SchemaVersion
        {
            get => Storage.SetWhenNull("schema-version", string.Empty).Get<string>("schema-version");
            set => Storage.Set("schema-version", value);
        }

        [XmlElement("stamp", Order = 7)]
        public string DateStamp
        {
            get => Storage.SetWhenNull("stamp", string.Empty).Get<string>("stamp");
            set => Storage.Set("stamp", value);
        }

        [XmlElement("version", Order = 8)]
        public int Version
        {
            // The int default 0 is given to SetWhenNull before the typed Get<int> read of
            // "version".
            get => Storage.SetWhenNull("version", 0).Get<int>("version");
            set => Storage.Set("version", value);
        }

        [XmlElement("hash", Order = 9)]
        public MapHash Hash
        {
            // A fresh MapHash (value 0, so HasValue is false) is passed as the default, then the
            // stored instance is returned. Changes made to it go to that stored object.
            get => Storage.SetWhenNull("hash", new MapHash()).Get<MapHash>("hash");
            set => Storage.Set("hash", value);
        }

        [XmlElement("data-state", Order = 10)]
        public DataState State
        {
            // State starts as Unchanged when it was never assigned.
            get => Storage.SetWhenNull("data-state", DataState.Unchanged).Get<DataState>("data-state");
            set => Storage.Set("data-state", value);
        }

        #endregion
    }
}
