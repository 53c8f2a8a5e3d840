/*
 * Maps one row of a table in the CAT schema to an object whose properties read from and write to
 * keyed storage inherited from the base class. Each property uses a column-name constant from
 * Key.Column as its storage key. Setters hand the key, the new value and an expression naming the
 * property to the base SetValue. The ColumnDefinition attributes mark three properties as the
 * composite primary key and fix the column order from 1 to 7.
 */
using System;
using Galtalix.Data.Definitions;
using Feather.Core.Data;

namespace Catalog.Domain.Cat
{
    /// <summary>
    /// 카탈로그 CAT_WID를 상품단위로 맵핑한 테이블
    /// </summary>
    [TableMapper("", Schema = Key.Schema.Catalog, MapTo = typeof(MapUnitOfSaleT))]
    [Serializable]
    public sealed class MapUnitOfSaleT : NotifierObject
    {
        public MapUnitOfSaleT()
        { }

        /// <summary>
        /// Internal copy constructor that passes the source object to the base constructor and sets
        /// nothing itself, since every property here reads and writes the base Storage rather than
        /// a field of this class.
        /// </summary>
        internal MapUnitOfSaleT(MapUnitOfSaleT o) : base(o)
        { }

        public override string ToString()
        {
            return null;
        }

        //////////////////////////////////////////////////////////////
        // 주요키

        [ColumnDefinition(Key.Column.CatalogCode, PrimaryKey = true, Ordinal = 1)]
        public string CatalogCode
        {
            get { return Storage.Get<string>(Key.Column.CatalogCode); }
            set { SetValue<MapUnitOfSaleT>(Key.Column.CatalogCode, value, o => o.CatalogCode); }
        }

        /// <summary>
        /// The property is named TypeCode, but its storage key and column come from
        /// Key.Column.Type, the plain TYPE column; it is the second part of the primary key.
        /// </summary>
        [ColumnDefinition(Key.Column.Type, PrimaryKey = true, Ordinal = 2)]
        public string TypeCode
        {
            get
            {
                return Storage.Get<string>(Key.Column.Type);
            }
            set { SetValue<MapUnitOfSaleT>(Key.Column.Type, value, o => o.TypeCode); }
        }

        [ColumnDefinition(Key.Column.Id, PrimaryKey = true, Ordinal = 3)]
        public string Id
        {
            get { return Storage.Get<string>(Key.Column.Id); }
            set { SetValue<MapUnitOfSaleT>(Key.Column.Id, value, o => o.Id); }
        }

        //////////////////////////////////////////////////////////////
        // 기타 속성 
        [ColumnDefinition(Key.Column.CatalogNo, Ordinal = 4)]
        public string CatalogueNumber
        {
            // The non-key getters pass string.Empty to Storage.Get as a fallback, while the three
            // key getters above pass no fallback.
            get { return Storage.Get<string>(Key.Column.CatalogNo, string.Empty); }
            set { SetValue<MapUnitOfSaleT>(Key.Column.CatalogNo, value, o => o.CatalogueNumber); }
        }

        [ColumnDefinition(Key.Column.Title, Ordinal = 5)]
        public string Title
        {
            get { return Storage.Get<string>(Key.Column.Title, string.Empty); }
            set { SetValue<MapUnitOfSaleT>(Key.Column.Title, value, o => o.Title); }
        }

        [ColumnDefinition(Key.Column.Usage, Ordinal = 6)]
        public string Usage
        {
            get { return Storage.Get<string>(Key.Column.Usage, string.Empty); }
            set { SetValue<MapUnitOfSaleT>(Key.Column.Usage, value, o => o.Usage); }
        }

        [ColumnDefinition(Key.Column.UnitType, Ordinal = 7)]
        public string UnitType
        {
            get { return Storage.Get<string>(Key.Column.UnitType, string.Empty); }
            set { SetValue<MapUnitOfSaleT>(Key.Column.UnitType, value, o => o.UnitType); }
        }
    }
}
