/*
 * Describes one ERP item's prices for XML exchange rather than as a table row. The item code is an
 * attribute and the name is the first element, followed by a buy and a sales MonthUnitPriceGroup.
 * Both groups are placed into Storage on their first read, so callers can chain Set on them
 * without checking for null.
 */
using System;
using System.Xml.Serialization;
using Feather.Core.Data;
using Fea = Feather.Core.Data;

namespace Catalog.External.Domain
{
    /// <summary>
    ///     <unitprice item-code="B31621ED0@34@WWWSS" item-name="파이프피스분류불량">
    /// </summary>
    [XmlType(Namespace="http://catalog.example/2017/06/domain/erp")]
    [Serializable]
    public sealed class MapUnitPrice : Fea.NotifierObject
    {
        public MapUnitPrice() : base() { }
        /// <summary>
        /// Seeds the code and name with SetWhenNull; each call returns Storage, which lets the two
        /// calls chain.
        /// </summary>
        public MapUnitPrice(string itemcd, string itemnm) : base()
        {
            Storage
                .SetWhenNull("item-code", itemcd, string.Empty)
                .SetWhenNull("item-name", itemnm, string.Empty);
        }
        internal MapUnitPrice(MapUnitPrice o) : base(o) { }

        /// <summary>
        /// Erp 의 제품 코드
        /// </summary>
        [XmlAttribute("item-code")]
        public string ItemCode
        {
            get { return Storage.Get<string>("item-code", string.Empty); }
            set { this.SetValue<MapUnitPrice>("item-code", value, (o) => o.ItemCode); }
        }

        /// <summary>
        /// Erp 제품명
        /// </summary>
        [XmlElement("item-name", Order = 1)]
        public string ItemName
        {
            // Order = 1 makes the name come before the buy and sales elements in the output.
            get { return Storage.Get<string>("item-name", string.Empty); }
            set { this.SetValue<MapUnitPrice>("item-name", value, (o) => o.ItemName); }
        }

        /// <summary>
        ///  Erp 제품 구매단가 정보
        /// </summary>
        [XmlElement("buy", Order = 2)]
        public MonthUnitPriceGroup Buy
        {
            // A new group is built as the argument on every read, but SetWhenNull stores it only
            // when the "buy" slot is empty. Repeated reads therefore return the same stored group.
            get { return Storage.SetWhenNull("buy", new MonthUnitPriceGroup()).Get<MonthUnitPriceGroup>("buy"); }
            set { this.SetValue<MapUnitPrice>("buy", value, (o) => o.Buy); }
        }

        /// <summary>
        ///  Erp 제품 판매단가 정보
        /// </summary>
        [XmlElement("sales", Order = 3)]
        public MonthUnitPriceGroup Sales
        {
            // Uses the same pattern as Buy under the separate "sales" key, so the buy and sales
            // groups are different instances.
            get { return Storage.SetWhenNull("sales", new MonthUnitPriceGroup()).Get<MonthUnitPriceGroup>("sales"); }
            set { this.SetValue<MapUnitPrice>("sales", value, (o) => o.Sales); }
        }
    }
}
