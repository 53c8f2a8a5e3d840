/*
 * Maps the rows of three tables onto objects that hold one value per column in the inherited
 * Storage, where each property names its column, its key membership, ordinal and size through
 * ColumnDefinition. Getters pass the column name and a default to SetWhenNull before Get, so a
 * column that was never set reads as that default; setters hand the new value and a lambda naming
 * the property to the base SetValue, with UnitId as the one exception. All three types start their
 * keys with CAT_CD, TYPE and V_MAP. TxMapCell adds NAME and SCALE to that key, and TxMapPos
 * further adds GRP_ID and SEQ_NO.
 */
namespace Catalog.Domain.Owner
{
    using System;
    using Feather.Core.Data;
    using Galtalix.Data.Definitions;

    /// <summary>
    /// 카탈로그
    /// </summary>
    [Serializable]
    [TableMapper("TB_LOG_DF_MAP_CAT", Schema = "dbo", MapTo = typeof(TxMap))]
    public sealed class TxMap : NotifierObject, IMapDefaultProperty
    {
        /// <summary>
        /// Creates an empty object, so every column reads as its getter's default until a value is
        /// set.
        /// </summary>
        public TxMap()
            : base()
        { }

        /// <summary>
        /// Passes an existing CoreObject to the base constructor; being internal, only code in this
        /// assembly can build a map this way.
        /// </summary>
        internal TxMap(CoreObject obj) : base(obj)
        {
        }
        /// <summary>
        /// First of three key columns, at most 7 characters; an unset code reads as an empty
        /// string.
        /// </summary>
        [ColumnDefinition("CAT_CD", PrimaryKey = true, Ordinal = 1, MaxSize = 7)]
        public string CategoryCode
        {
            get { return this.Storage.SetWhenNull("CAT_CD", string.Empty).Get<string>("CAT_CD"); }
            set { base.SetValue<TxMap>("CAT_CD", value, o => o.CategoryCode); }
        }

        [ColumnDefinition("TYPE", PrimaryKey = true, Ordinal = 2, MaxSize = 7)]
        public string TypeCode
        {
            get { return this.Storage.SetWhenNull("TYPE", string.Empty).Get<string>("TYPE"); }
            set { base.SetValue<TxMap>("TYPE", value, o => o.TypeCode); }
        }

        /// <summary>
        /// Third key column, an integer that reads as 0 when unset, so a fresh object already
        /// carries the key ("", "", 0).
        /// </summary>
        [ColumnDefinition("V_MAP", PrimaryKey = true, Ordinal = 3)]
        public int SysMapVersion
        {
            get { return this.Storage.SetWhenNull("V_MAP", 0).Get<int>("V_MAP"); }
            set { base.SetValue<TxMap>("V_MAP", value, o => o.SysMapVersion); }
        }

        /// <summary>
        /// Optional column, kept as text and empty when unset.
        /// </summary>
        [ColumnDefinition("V_SCHEMA", Ordinal = 4, Optional = true)]
        public string SchemaVersion
        {
            get { return this.Storage.SetWhenNull("V_SCHEMA", string.Empty).Get<string>("V_SCHEMA"); }
            set { base.SetValue<TxMap>("V_SCHEMA", value, o => o.SchemaVersion); }
        }

        /// <summary>
        /// Kept as text, unlike the integer SysMapVersion, so the two versions cannot be compared
        /// numerically without parsing.
        /// </summary>
        [ColumnDefinition("V_MAP_ORD", Ordinal = 5, Optional = true)]
        public string OriginalMapVersion
        {
            get { return this.Storage.SetWhenNull("V_MAP_ORD", string.Empty).Get<string>("V_MAP_ORD"); }
            set { base.SetValue<TxMap>("V_MAP_ORD", value, o => o.OriginalMapVersion); }

        }

        /// <summary>
        /// Text of at most 8 characters; this class checks no date format.
        /// </summary>
        [ColumnDefinition("DATE_STAMP", Ordinal = 6, MaxSize = 8)]
        public string DateStamp
        {
            get { return this.Storage.SetWhenNull("DATE_STAMP", string.Empty).Get<string>("DATE_STAMP"); }
            set { base.SetValue<TxMap>("DATE_STAMP", value, o => o.DateStamp); }
        }

        /// <summary>
        /// Defaults to "U", whereas the State getters of the cell and position types default to an
        /// empty string.
        /// </summary>
        [ColumnDefinition("STATE", Ordinal = 7, MaxSize = 1)]
        public string State
        {
            get { return this.Storage.SetWhenNull("STATE", "U").Get<string>("STATE"); }
            set { base.SetValue<TxMap>("STATE", value, o => o.State); }
        }

        /// <summary>
        /// A stored column read back as it was set, computed from nothing here and separate from
        /// object.GetHashCode.
        /// </summary>
        [ColumnDefinition("HCODE", Ordinal = 8, Optional = true)]
        public int HashCode
        {
            get { return this.Storage.SetWhenNull("HCODE", 0).Get<int>("HCODE"); }
            set { base.SetValue<TxMap>("HCODE", value, o => o.HashCode); }
        }
        /// <summary>
        /// Prints the three key columns, for example "[A01] Type=T1 V=3" for CategoryCode "A01",
        /// TypeCode "T1" and SysMapVersion 3.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[{0}] Type={1} V={2}", this.CategoryCode, this.TypeCode, this.SysMapVersion);
        }
    }
}

namespace Catalog.Domain.Owner
{
    using System;
    using Feather.Core.Data;
    using Galtalix.Data.Definitions;

    /// <summary>
    /// 맵정보
    /// </summary>
    [Serializable]
    [TableMapper("TB_LOG_DF_MAP_CELL", Schema = "dbo", MapTo = typeof(TxMapCell))]
    public sealed class TxMapCell : NotifierObject, IMapDefaultProperty
    {
        /// <summary>
        /// Creates an empty cell whose columns read as their getter defaults.
        /// </summary>
        public TxMapCell()
            : base()
        { }

        /// <summary>
        /// Passes an existing CoreObject to the base; callable only from this assembly.
        /// </summary>
        internal TxMapCell(CoreObject obj) : base(obj)
        {
        }
        /// <summary>
        /// Defers to the base, so unlike TxMap a cell does not print its key columns.
        /// </summary>
        public override string ToString()
        {
            return base.ToString();
        }
        /// <summary>
        /// Same column name, size and key position as the matching TxMap column.
        /// </summary>
        [ColumnDefinition("CAT_CD", PrimaryKey = true, Ordinal = 1, MaxSize = 7)]
        public string CategoryCode
        {
            get { return this.Storage.SetWhenNull("CAT_CD", string.Empty).Get<string>("CAT_CD"); }
            set { base.SetValue<TxMap>("CAT_CD", value, o => o.CategoryCode); }
        }

        [ColumnDefinition("TYPE", PrimaryKey = true, Ordinal = 2, MaxSize = 7)]
        public string TypeCode
        {
            get { return this.Storage.SetWhenNull("TYPE", string.Empty).Get<string>("TYPE"); }
            set { base.SetValue<TxMap>("TYPE", value, o => o.TypeCode); }
        }

        [ColumnDefinition("V_MAP", PrimaryKey = true, Ordinal = 3)]
        public int SysMapVersion
        {
            get { return this.Storage.SetWhenNull("V_MAP", 0).Get<int>("V_MAP"); }
            set { base.SetValue<TxMap>("V_MAP", value, o => o.SysMapVersion); }
        }

        /// <summary>
        /// Fourth key column, up to 100 characters, so two cells with the same map key differ by
        /// NAME and SCALE.
        /// </summary>
        [ColumnDefinition("NAME", PrimaryKey = true, Ordinal = 4, MaxSize = 100)]
        public string Name
        {
            get { return this.Storage.SetWhenNull("NAME", string.Empty).Get<string>("NAME"); }
            set { base.SetValue<TxMapCell>("NAME", value, o => o.Name); }
        }

        /// <summary>
        /// Key column kept as text whose unset value is "0" rather than empty.
        /// </summary>
        [ColumnDefinition("SCALE", PrimaryKey = true, Ordinal = 5)]
        public string Scale
        {
            get { return this.Storage.SetWhenNull("SCALE", "0").Get<string>("SCALE"); }
            set { base.SetValue<TxMapCell>("SCALE", value, o => o.Scale); }
        }

        [ColumnDefinition("USAGE", Ordinal = 6)]
        public string Usage
        {
            get { return this.Storage.SetWhenNull("USAGE", "0").Get<string>("USAGE"); }
            set { base.SetValue<TxMapCell>("USAGE", value, o => o.Usage); }
        }
        /// <summary>
        /// The one getter in this type that gives no default, so what an unset title reads as
        /// depends on Storage.Get alone.
        /// </summary>
        [ColumnDefinition("TITLE", Ordinal = 6, Optional = true)]
        public string Title
        {
            get { return this.Storage.Get<string>("TITLE"); }
            set { base.SetValue<TxMapCell>("TITLE", value, o => o.Title); }
        }

        /// <summary>
        /// Supplies the empty default to Get directly instead of going through SetWhenNull.
        /// </summary>
        [ColumnDefinition("EDITION", Ordinal = 7, Optional = true)]
        public string Edition
        {
            get { return this.Storage.Get<string>("EDITION", string.Empty); }
            set { base.SetValue<TxMapCell>("EDITION", value, o => o.Edition); }
        }

        /// <summary>
        /// Its setter writes straight to Storage rather than through SetValue like the other
        /// setters.
        /// </summary>
        [ColumnDefinition("U_ID", Ordinal = 8, Optional = true)]
        public string UnitId
        {
            get { return this.Storage.Get<string>("U_ID", string.Empty); }
            set { this.Storage.Set("U_ID", value); }

        }

        /// <summary>
        /// Required column of at most 7 characters; empty when unset.
        /// </summary>
        [ColumnDefinition("STATE", Ordinal = 9, Optional = false, MaxSize = 7)]
        public string State
        {
            get { return this.Storage.SetWhenNull("STATE", string.Empty).Get<string>("STATE"); }
            set { base.SetValue<TxMapCell>("STATE", value, o => o.State); }
        }

        [ColumnDefinition("HCODE", Ordinal = 10, Optional = true)]
        public int HashCode
        {
            get { return this.Storage.SetWhenNull("HCODE", 0).Get<int>("HCODE"); }
            set { base.SetValue<TxMapCell>("HCODE", value, o => o.HashCode); }
        }
    }

}

namespace Catalog.Domain.Owner
{
    using System;
    using Feather.Core.Data;
    using Galtalix.Data.Definitions;

    /// <summary>
    /// 위치정보
    /// </summary>
    [Serializable]
    [TableMapper("TB_LOG_DF_MAP_POS", Schema = "dbo", MapTo = typeof(TxMapPos))]
    public sealed class TxMapPos : NotifierObject, IMapDefaultProperty
    {
        /// <summary>
        /// Creates an empty position whose columns read as their getter defaults.
        /// </summary>
        public TxMapPos()
            : base()
        { }

        /// <summary>
        /// Passes an existing CoreObject to the base; callable only from this assembly.
        /// </summary>
        internal TxMapPos(CoreObject obj) : base(obj)
        {
        }
        /// <summary>
        /// Defers to the base, printing none of the key columns.
        /// </summary>
        public override string ToString()
        {
            return base.ToString();
        }
        [ColumnDefinition("CAT_CD", PrimaryKey = true, Ordinal = 1, MaxSize = 7)]
        public string CategoryCode
        {
            get { return this.Storage.SetWhenNull("CAT_CD", string.Empty).Get<string>("CAT_CD"); }
            set { base.SetValue<TxMap>("CAT_CD", value, o => o.CategoryCode); }
        }
        [ColumnDefinition("TYPE", PrimaryKey = true, Ordinal = 2, MaxSize = 7)]
        public string TypeCode
        {
            get { return this.Storage.SetWhenNull("TYPE", string.Empty).Get<string>("TYPE"); }
            set { base.SetValue<TxMap>("TYPE", value, o => o.TypeCode); }
        }
        [ColumnDefinition("V_MAP", PrimaryKey = true, Ordinal = 3)]
        public int SysMapVersion
        {
            get { return this.Storage.SetWhenNull("V_MAP", 0).Get<int>("V_MAP"); }
            set { base.SetValue<TxMap>("V_MAP", value, o => o.SysMapVersion); }
        }
        [ColumnDefinition("NAME", PrimaryKey = true, Ordinal = 4, MaxSize = 100)]
        public string Name
        {
            get { return this.Storage.SetWhenNull("NAME", string.Empty).Get<string>("NAME"); }
            set { base.SetValue<TxMapCell>("NAME", value, o => o.Name); }
        }
        [ColumnDefinition("SCALE", PrimaryKey = true, Ordinal = 5)]
        public string Scale
        {
            get { return this.Storage.SetWhenNull("SCALE", 0).Get<string>("SCALE"); }
            set { base.SetValue<TxMapCell>("SCALE", value, o => o.Scale); }
        }
        /// <summary>
        /// GroupId and SeqNo are short key columns, each from -32768 to 32767; for GroupId 2 and
        /// SeqNo 5 the full key is the cell's five values followed by 2 and 5.
        /// </summary>
        [ColumnDefinition("GRP_ID", PrimaryKey = true, Ordinal = 6)]
        public short GroupId
        {
            get { return this.Storage.SetWhenNull("GRP_ID", 0).Get<short>("GRP_ID"); }
            set { base.SetValue<TxMapPos>("GRP_ID", value, o => o.GroupId); }
        }
        [ColumnDefinition("SEQ_NO", PrimaryKey = true, Ordinal = 7)]
        public short SeqNo
        {
            get { return this.Storage.SetWhenNull("SEQ_NO", 0).Get<short>("SEQ_NO"); }
            set { base.SetValue<TxMapPos>("SEQ_NO", value, o => o.SeqNo); }
        }
        /// <summary>
        /// Latitude and Longitude are stored as plain integers; no conversion to degrees happens in
        /// this class.
        /// </summary>
        [ColumnDefinition("LATITUDE", Ordinal = 8)]
        public int Latitude
        {
            get { return this.Storage.SetWhenNull("LATITUDE", 0).Get<int>("LATITUDE"); }
            set { base.SetValue<TxMapPos>("LATITUDE", value, o => o.Latitude); }
        }
        [ColumnDefinition("LONGITUDE", Ordinal = 9)]
        public int Longitude
        {
            get { return this.Storage.SetWhenNull("LONGITUDE", 0).Get<int>("LONGITUDE"); }
            set { base.SetValue<TxMapPos>("LONGITUDE", value, o => o.Longitude); }
        }
        /// <summary>
        /// Unlike the cell's State, no MaxSize is declared here.
        /// </summary>
        [ColumnDefinition("STATE", Ordinal = 10)]
        public string State
        {
            get { return this.Storage.SetWhenNull("STATE", string.Empty).Get<string>("STATE"); }
            set { base.SetValue<TxMapPos>("STATE", value, o => o.State); }
        }
        /// <summary>
        /// HCODE is not marked optional here, while the map and cell types mark it optional.
        /// </summary>
        [ColumnDefinition("HCODE", Ordinal = 11)]
        public int HashCode
        {
            get { return this.Storage.SetWhenNull("HCODE", 0).Get<int>("HCODE"); }
            set { base.SetValue<TxMapPos>("HCODE", value, o => o.HashCode); }
        }
    }
}
