/*
 * Defines XML-serializable change-set records for maps, positions and sale units, each pairing a
 * previous and a next content hash with descriptive fields. Every property reads and writes the
 * keyed Storage inherited from CoreObject, and each key matches its XML element or attribute name.
 * A record's state is derived from the two hashes on every read and cannot be assigned. Each
 * record type has a collection whose Clone calls Clone on every item and casts the result back
 * with "as", so an item whose clone is of another type becomes null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Galtalix.Core;
using Feather.Core.Data;
using Feather.Messaging;

namespace Catalog.Map.Model.TX
{
    /// <summary>
    /// Base class for all change set tracking supporting roots
    /// </summary>
    [Serializable()]
    [XmlType(Namespace = "http://catalog.example/2017/05/Catalog.Mapue")]
    public abstract class ChangeSet
        : CoreObject
        , IDataState
    {
        protected ChangeSet() { }
        /// <summary>
        /// The copy constructor hands the source object to the CoreObject base constructor; the
        /// subclasses' internal copy constructors chain here.
        /// </summary>
        protected ChangeSet(ChangeSet o): base(o) { }

        /// <summary>
        /// Order matters: a missing previous hash with a present next hash means Added, the reverse
        /// means Removed, and only when both sides exist does inequality mean Changed. Both null
        /// compare equal, so an item with no hashes at all reports Unchanged.
        /// </summary>
        protected virtual DataState GetDateState()
        {
            if (PreviousHash.HasValue && !NextHash.HasValue)
                return DataState.Removed;
            if (!PreviousHash.HasValue && NextHash.HasValue)
                return DataState.Added;
            // For example, previous 10 with next 12 gives Modified, while previous 10 with next 10
            // gives Unchanged.
            if (PreviousHash != NextHash)
                return DataState.Modified;

            return DataState.Unchanged;
        }

        /// <summary>
        /// 이전 데이터 hash
        /// </summary>
        [XmlElement("prev-hash", Order = 98)]
        public int? PreviousHash
        {
            // The XML orders 98 and 99 place both hashes after every subclass element, whose
            // orders start at 1.
            get { return Storage.Get<int?>("prev-hash"); }
            set { Storage.Set("prev-hash", value); }
        }

        /// <summary>
        /// 최신 데이터 hash
        /// </summary>
        [XmlElement("next-hash", Order = 99)]
        public int? NextHash
        {
            // A null next hash alongside a present previous hash is what marks a record as
            // Removed.
            get { return Storage.Get<int?>("next-hash"); }
            set { Storage.Set("next-hash", value); }
        }

        /// <summary>
        /// 동작 상태
        /// </summary>
        [XmlIgnore()]
        public DataState State
        {
            // State is recomputed from the hash pair on each read and is marked XmlIgnore, so it
            // is never written to or read from XML.
            get { return GetDateState(); }
            set
            {
                // Any assignment throws; to change the state, set PreviousHash or NextHash
                // instead.
                throw new NotSupportedException();
            }
        }
    }

    /// <summary>
    /// Map change set
    /// </summary>
    [Serializable()]
    [XmlType(Namespace = "http://catalog.example/2017/05/Catalog.Mapue")]
    public sealed class MapChangeSet
        : ChangeSet
    {
        /// <summary>
        /// The public parameterless constructor lets XmlSerializer create instances during
        /// deserialization.
        /// </summary>
        public MapChangeSet() { }
        internal MapChangeSet(MapChangeSet o): base(o) { }

        /// <summary>
        /// 분류 ID
        /// </summary>
        [XmlElement("category-code", Order = 1)]
        public string CategoryCode
        {
            // CategoryCode, TypeCode, SchemaVersion and DateStamp read as empty strings when
            // unset.
            get { return Storage.Get<string>("category-code", string.Empty); }
            set { Storage.Set("category-code", value); }
        }

        /// <summary>
        /// 종류 ID
        /// </summary>
        [XmlElement("type-code", Order = 2)]
        public string TypeCode
        {
            get { return Storage.Get<string>("type-code", string.Empty); }
            set { Storage.Set("type-code", value); }
        }

        /// <summary>
        /// 간행본호
        /// </summary>
        [XmlElement("edition", Order = 3)]
        public string Edition
        {
            // Unlike its neighbours, Edition passes no default to Get.
            get { return Storage.Get<string>("edition"); }
            set { Storage.Set("edition", value); }
        }

        /// <summary>
        /// 스키마 버전
        /// </summary>
        [XmlElement("schema-version", Order = 4)]
        public string SchemaVersion
        {
            get { return Storage.Get<string>("schema-version", string.Empty); }
            set { Storage.Set("schema-version", value); }
        }

        /// <summary>
        /// 데이터 작성일 
        /// </summary>
        [XmlElement("stamp", Order = 5)]
        public string DateStamp
        {
            // The date stamp is kept as a string and is not parsed.
            get { return Storage.Get<string>("stamp", string.Empty); }
            set { Storage.Set("stamp", value); }
        }
    }

    /// <summary>
    /// collection of <see cref="MapChangeSet"/>
    /// </summary>
    [Serializable()]
    [XmlType(Namespace = "http://catalog.example/2017/05/Catalog.Mapue")]
    public sealed class MapChangeSetCollection
        : System.Collections.ObjectModel.Collection<MapChangeSet>
        , ICloneable
    {
        /// <summary>
        /// <see cref="MapChangeSetCollection"/>
        /// </summary>
        public MapChangeSetCollection() { }
        /// <summary>
        /// <see cref="MapChangeSetCollection"/>
        /// </summary>
        public MapChangeSetCollection(List<MapChangeSet> list) : base(list) { }

        public object Clone()
        {
            // Items is the underlying list of this Collection, and a new list is built, so adding
            // to or removing from the clone leaves the source collection unchanged.
            return new MapChangeSetCollection(Items.Select(i => i.Clone() as MapChangeSet).ToList());
        }
    }

    /// <summary>
    /// Cell Geometry change set
    /// </summary>
    [Serializable()]
    [XmlType(Namespace = "http://catalog.example/2017/05/Catalog.Mapue")]
    public sealed class PositionChangeSet
        : ChangeSet
    {
        public PositionChangeSet() { }
        internal PositionChangeSet(PositionChangeSet o): base(o) { }

        /// <summary>
        /// Prints every stored value in Storage key order, separated by " | ", followed by the
        /// derived State; the hashes appear too because they live in the same storage.
        /// </summary>
        public override string ToString() { return new System.Text.StringBuilder("Position = {").Append(string.Join(" | ", Storage.Keys.Select(k => (object)Storage[k]).ToArray())).Append(" | ").Append(State).ToString(); }

        /// <summary>
        /// 그룹 ID
        /// </summary>
        [XmlAttribute("group-id")]
        public short GroupId
        {
            // GroupId, SeqNo and Scale are serialized as XML attributes rather than elements, so
            // they take no Order; the two shorts default to 0.
            get { return Storage.Get<short>("group-id", 0); }
            set { Storage.Set("group-id", value); }
        }

        /// <summary>
        /// 일련번호
        /// </summary>
        [XmlAttribute("seq-no")]
        public short SeqNo
        {
            get { return Storage.Get<short>("seq-no", 0); }
            set { Storage.Set("seq-no", value); }
        }

        /// <summary>
        /// 축척
        /// </summary>
        [XmlAttribute("scale")]
        public string Scale
        {
            get { return Storage.Get<string>("scale", string.Empty); }
            set { Storage.Set("scale", value); }
        }

        /// <summary>
        /// 분류 ID
        /// </summary>
        [XmlElement("category-code", Order = 1)]
        public string CategoryCode
        {
            get { return Storage.Get<string>("category-code", string.Empty); }
            set { Storage.Set("category-code", value); }
        }

        /// <summary>
        /// 종류 ID
        /// </summary>
        [XmlElement("type-code", Order = 2)]
        public string TypeCode
        {
            get { return Storage.Get<string>("type-code", string.Empty); }
            set { Storage.Set("type-code", value); }
        }

        /// <summary>
        /// 명칭
        /// </summary>
        [XmlElement("name", Order = 3)]
        public CData Name
        {
            // Name is held as CData and passes no default, unlike the string fields here.
            get { return Storage.Get<CData>("name"); }
            set { Storage.Set("name", value); }
        }

        /// <summary>
        /// 위도
        /// </summary>
        [XmlElement("lat", Order = 4)]
        public int? Latitude
        {
            // Latitude and Longitude are nullable ints, yet each passes 0 as the default to Get.
            get { return Storage.Get<int?>("lat", 0); }
            set { Storage.Set("lat", value); }
        }

        /// <summary>
        /// 경도
        /// </summary>
        [XmlElement("long", Order = 5)]
        public int? Longitude
        {
            get { return Storage.Get<int?>("long", 0); }
            set { Storage.Set("long", value); }
        }
    }

    /// <summary>
    /// 위치 변경 감지 세트
    /// </summary>
    [Serializable()]
    [XmlType(Namespace = "http://catalog.example/2017/05/Catalog.Mapue")]
    public sealed class PositionChangeSetCollection
        : System.Collections.ObjectModel.Collection<PositionChangeSet>
        , ICloneable
    {
        /// <summary>
        /// <see cref="PositionChangeSet"/>
        /// </summary>
        public PositionChangeSetCollection() { }
        /// <summary>
        /// <see cref="PositionChangeSet"/>
        /// </summary>
        public PositionChangeSetCollection(List<PositionChangeSet> list) : base(list) { }

        public object Clone()
        {
            // Clones item by item in the same way as the map change-set collection.
            return new PositionChangeSetCollection(Items.Select(i => i.Clone() as PositionChangeSet).ToList());
        }
    }

    /// <summary>
    /// Unit of sale change set
    /// </summary>
    [Serializable()]
    [XmlType(Namespace = "http://catalog.example/2017/05/Catalog.Mapue")]
    public sealed class UnitOfSaleChangeSet
        : ChangeSet
    {
        public UnitOfSaleChangeSet() { }
        internal UnitOfSaleChangeSet(UnitOfSaleChangeSet obj): base(obj) { }

        /// <summary>
        /// Shows only category, type and id; the hashes and State are left out.
        /// </summary>
        public override string ToString() { return string.Format("{0} | {1} | {2}", CategoryCode, TypeCode, Id); }

        /// <summary>
        /// 분류 ID
        /// </summary>
        [XmlElement("category-code", Order = 1)]
        public string CategoryCode
        {
            // Storage.SetWhenNull with an empty string runs before Get, whereas Id and the fields
            // below pass their empty default straight to Get; TypeCode uses the same chain.
            get { return Storage.SetWhenNull("category-code", string.Empty).Get<string>("category-code"); }
            set { Storage.Set("category-code", value); }
        }

        /// <summary>
        /// 종류 ID
        /// </summary>
        [XmlElement("type-code", Order = 2)]
        public string TypeCode
        {
            get { return Storage.SetWhenNull("type-code", string.Empty).Get<string>("type-code"); }
            set { Storage.Set("type-code", value); }
        }

        /// <summary>
        /// 판매단위구역 ID
        /// </summary>
        [XmlElement("id", Order = 3)]
        public string Id
        {
            get { return Storage.Get<string>("id", string.Empty); }
            set { Storage.Set("id", value); }
        }

        /// <summary>
        /// 도곽도엽번호
        /// </summary>
        [XmlElement("catalogue-num", Order = 4)]
        public string CatalogueNumber
        {
            get { return Storage.Get<string>("catalogue-num", string.Empty); }
            set { Storage.Set("catalogue-num", value); }
        }

        /// <summary>
        /// 명칭
        /// </summary>
        [XmlElement("title", Order = 5)]
        public CData Title
        {
            // A fresh CData is constructed as the default argument on every read, whether or not a
            // title is stored.
            get { return Storage.Get<CData>("title", new CData()); }
            set { Storage.Set("title", value); }
        }

        /// <summary>
        /// 판매단위구역 용도
        /// </summary>
        [XmlElement("usage", Order = 6)]
        public string Usage
        {
            get { return Storage.Get<string>("usage", string.Empty); }
            set { Storage.Set("usage", value); }
        }

        /// <summary>
        /// 판매단위구역 분류
        /// </summary>
        [XmlElement("type", Order = 7)]
        public string UnitType
        {
            // UnitType is stored under the key "type", which is separate from the "type-code" key
            // used by TypeCode.
            get { return Storage.Get<string>("type", string.Empty); }
            set { Storage.Set("type", value); }
        }
    }

    /// <summary>
    /// collection of <see cref="UnitOfSaleChangeSet"/>
    /// </summary>
    [Serializable()]
    [XmlType(Namespace = "http://catalog.example/2017/05/Catalog.Mapue")]
    public sealed class UnitOfSaleChangeSetCollection
        : System.Collections.ObjectModel.Collection<UnitOfSaleChangeSet>
        , ICloneable
    {
        /// <summary>
        /// <see cref="UnitOfSaleChangeSetCollection"/>
        /// </summary>
        public UnitOfSaleChangeSetCollection() { }
        /// <summary>
        /// <see cref="UnitOfSaleChangeSetCollection"/>
        /// </summary>
        public UnitOfSaleChangeSetCollection(List<UnitOfSaleChangeSet> list) : base(list) { }

        public object Clone()
        {
            // Clones item by item in the same way as the other two collections.
            return new UnitOfSaleChangeSetCollection(Items.Select(i => i.Clone() as UnitOfSaleChangeSet).ToList());
        }
    }
}
