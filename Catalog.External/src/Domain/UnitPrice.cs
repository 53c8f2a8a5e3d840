/*
 * Represents one row of table BA500T holding an item's prices for 12, 9, 6 and 3 month terms,
 * keyed by OrgDiv and ItemCode. Values are stored under their column names in the inherited
 * Storage. Buy prices come from the MON columns and are held as strings, while sales prices come
 * from the AMT columns as decimals with 0.0M as the default. TableMapper also sets a LocalName of
 * "UnitPrice", and XmlType names the element "unitprice". In Ordinal order (4 to 11), each group
 * of price columns runs from 12 months down to 3.
 */
using System;
using System.Xml.Serialization;
using Galtalix.Data;
using Galtalix.Data.Definitions;
using Fea = Feather.Core.Data;
using Feather.Core.Data;

namespace Catalog.External.Domain
{
    /// <summary>
    /// [BA500T] [Domain Class] [EPMS에서 필요한 판매가 정보]
    /// </summary>
    [TableMapper("BA500T", MapTo = typeof(UnitPrice), LocalName = "UnitPrice")]
    [XmlType("unitprice",Namespace="http://catalog.example/2017/05/domain")]
    [Serializable]
    public sealed class UnitPrice : Fea.NotifierObject
    {
        /// <summary>
        /// Public parameterless constructor for XmlSerializer.
        /// </summary>
        public UnitPrice() : base() { }
        /// <summary>
        /// Copy constructor limited to this assembly; the base class decides what is copied.
        /// </summary>
        internal UnitPrice(UnitPrice o) : base(o) { }

        public override string ToString()
        {
            // Shows the code and the name; an item "A100" named "Pipe" prints as "A100 | Pipe".
            return string.Format("{0} | {1}", ItemCode, ItemName);
        }

        /// <summary>
        /// ORGDIV
        /// </summary>
        [ColumnDefinition("ORGDIV", PrimaryKey = true, Ordinal = 1)]
        public string OrgDiv
        {
            get { return Storage.Get<string>("ORGDIV", string.Empty); }
            set { this.SetValue<UnitPrice>("ORGDIV", value, (o) => o.OrgDiv); }
        }

        /// <summary>
        /// ITEMCD
        /// </summary>
        [ColumnDefinition("ITEMCD", PrimaryKey = true, Ordinal = 2)]
        public string ItemCode
        {
            // Second part of the key; together with OrgDiv it identifies a row.
            get { return Storage.Get<string>("ITEMCD", string.Empty); }
            set { this.SetValue<UnitPrice>("ITEMCD", value, (o) => o.ItemCode); }
        }

        /// <summary>
        /// ITEMNM
        /// </summary>
        [ColumnDefinition("ITEMNM", Ordinal = 3)]
        public string ItemName
        {
            get { return Storage.Get<string>("ITEMNM", string.Empty); }
            set { this.SetValue<UnitPrice>("ITEMNM", value, (o) => o.ItemName); }
        }

        /// <summary>
        /// MON12
        /// 12개월 구입가,
        /// </summary>
        [ColumnDefinition("MON12", Ordinal = 4, Optional = false)]
        public string BuyPriceFor12Month
        {
            // This is a string, not a number: reading it gives the column text, or string.Empty if
            // unset. MonthUnitPriceGroup.Set takes a decimal, so the value must be parsed before
            // it goes into a group.
            get { return Storage.Get<string>("MON12", string.Empty); }
            set { this.SetValue<UnitPrice>("MON12", value, (o) => o.BuyPriceFor12Month); }
        }
        /// <summary>
        /// MON9
        /// 9개월 구입가,
        /// </summary>
        [ColumnDefinition("MON9", Ordinal = 5, Optional = false)]
        public string BuyPriceFor09Month
        {
            // The property name pads the month to 09, but the column key is MON9, and the key must
            // stay as written.
            get { return Storage.Get<string>("MON9", string.Empty); }
            set { this.SetValue<UnitPrice>("MON9", value, (o) => o.BuyPriceFor09Month); }
        }
        /// <summary>
        /// MON6
        /// 6개월 구입가,
        /// </summary>
        [ColumnDefinition("MON6", Ordinal = 6, Optional = false)]
        public string BuyPriceFor06Month
        {
            get { return Storage.Get<string>("MON6", string.Empty); }
            set { this.SetValue<UnitPrice>("MON6", value, (o) => o.BuyPriceFor06Month); }
        }
        /// <summary>
        /// MON3
        /// 3개월 구입가
        /// </summary>
        [ColumnDefinition("MON3", Ordinal = 7, Optional = false)]
        public string BuyPriceFor03Month
        {
            // The last buy column, at Ordinal 7; the sales columns continue from 8.
            get { return Storage.Get<string>("MON3", string.Empty); }
            set { this.SetValue<UnitPrice>("MON3", value, (o) => o.BuyPriceFor03Month); }
        }
        /// <summary>
        /// AMT12
        /// 12개월 판매 단가
        /// </summary>
        [ColumnDefinition("AMT12", Ordinal = 8, Optional = false)]
        public decimal SalesPriceFor12Month
        {
            // Reads with a 0.0M fallback, so an unset 12-month sales price looks the same as a
            // stored zero. Placed in a MonthUnitPrice, it would count as absent because HasValue
            // requires a positive price.
            get { return Storage.Get<decimal>("AMT12", 0.0M); }
            set { this.SetValue<UnitPrice>("AMT12", value, (o) => o.SalesPriceFor12Month); }
        }
        /// <summary>
        /// AMT9
        /// 9개월 판매 단가
        /// </summary>
        [ColumnDefinition("AMT9", Ordinal = 9, Optional = false)]
        public decimal SalesPriceFor09Month
        {
            get { return Storage.Get<decimal>("AMT9", 0.0M); }
            set { this.SetValue<UnitPrice>("AMT9", value, (o) => o.SalesPriceFor09Month); }
        }
        /// <summary>
        /// AMT6
        /// 기본 판매단가
        /// </summary>
        [ColumnDefinition("AMT6", Ordinal = 10, Optional = false)]
        public decimal SalesPriceFor06Month
        {
            // Stored and read under AMT6 exactly like the other three sales terms; nothing in this
            // class treats it specially.
            get { return Storage.Get<decimal>("AMT6", 0.0M); }
            set { this.SetValue<UnitPrice>("AMT6", value, (o) => o.SalesPriceFor06Month); }
        }
        /// <summary>
        /// AMT3
        /// 3개월 판매 단가
        /// </summary>
        [ColumnDefinition("AMT3", Ordinal = 11, Optional = false)]
        public decimal SalesPriceFor03Month
        {
            // Ordinal 11 is the highest in this mapping.
            get { return Storage.Get<decimal>("AMT3", 0.0M); }
            set { this.SetValue<UnitPrice>("AMT3", value, (o) => o.SalesPriceFor03Month); }
        }
    }
}
