/*
 * Pairs a month count with a decimal unit price, serialized as the XML attributes month and value.
 * It is the entry type that MonthUnitPriceGroup stores for each month, and HasValue treats only
 * prices above zero as present.
 */
using System;
using System.Xml.Serialization;
using Feather.Core.Data;
using Fea = Feather.Core.Data;

namespace Catalog.External.Domain
{
    /// <summary>
    ///     <sales month="12" value="123456.78">
    /// </summary>
    [XmlType(Namespace= "http://catalog.example/2017/06/domain/erp")]
    [Serializable]
    public sealed class MonthUnitPrice : Fea.NotifierObject
    {
        public MonthUnitPrice() : base() { }
        /// <summary>
        /// MonthUnitPriceGroup uses this constructor to build its entries, including the zero-price
        /// entries it returns when a lookup finds nothing.
        /// </summary>
        public MonthUnitPrice(int month, decimal value) : base()
        {
            Storage
                .SetWhenNull("month", month)
                .SetWhenNull("value", value);
        }
        internal MonthUnitPrice(MonthUnitPrice o) : base(o) { }

        public override string ToString()
        {
            // For month 12 and value 123456.78, this gives "12 개월 | 123456.78".
            return string.Format("{0} 개월 | {1}", Month, Value);
        }

        /// <summary>
        /// 월별 단가 기간
        /// </summary>
        [XmlAttribute("month")]
        public int Month
        {
            get { return Storage.Get<int>("month", 0); }
            set { this.SetValue<MonthUnitPrice>("month", value, (o) => o.Month); }
        }

        /// <summary>
        /// 월별 단가
        /// </summary>
        [XmlAttribute("value")]
        public decimal Value
        {
            get { return Storage.Get<decimal>("value", Decimal.Zero); }
            set { this.SetValue<MonthUnitPrice>("value", value, (o) => o.Value); }
        }

        /// <summary>
        /// 단가 데이터가 있는지
        /// </summary>
        [XmlIgnore]
        public bool HasValue
        {
            // The test is strictly positive: 0 and any negative price both give false. This is
            // what makes the Auto lookup in MonthUnitPriceGroup move on to the next search.
            get { return Decimal.Zero < Value; }
        }
    }
}
