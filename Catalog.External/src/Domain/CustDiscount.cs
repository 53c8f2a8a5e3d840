/*
 * Holds one customer-discount row of table SA020T. Each column value lives in the inherited
 * Storage under its column name: each getter reads that key, and each setter passes the same key,
 * the new value and an expression naming the property to SetValue. OrgDiv and CustCode together
 * form the primary key. Decimals are read with 0.0M as the default and strings with string.Empty.
 * XmlType names the element "discount" for XML serialization.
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
    /// [SA020T] [Domain Class] [업체 별 할인 계수]
    /// </summary>
    [TableMapper("SA020T", MapTo = typeof(CustDiscount))]
    [XmlType("discount",Namespace= "http://catalog.example/2017/05/domain")]
    [Serializable]
    public sealed class CustDiscount : Fea.NotifierObject
    {
        /// <summary>
        /// Public and parameterless because XmlSerializer builds instances only through such a
        /// constructor.
        /// </summary>
        public CustDiscount() : base() { }
        /// <summary>
        /// This copy constructor can be called only inside this assembly; it forwards the source to
        /// the base class, which decides what is carried over.
        /// </summary>
        internal CustDiscount(CustDiscount o) : base(o) { }

        /// <summary>
        /// ORGDIV
        /// 회사코드
        /// </summary>
        [ColumnDefinition("ORGDIV", PrimaryKey = true, Ordinal = 1)]
        public string OrgDiv
        {
            // Storage is looked up by this string alone, so "ORGDIV" must match in the getter, the
            // setter and the ColumnDefinition. If they differ, the getter returns its default
            // instead of the value the setter stored.
            get { return Storage.Get<string>("ORGDIV", string.Empty); }
            // The lambda must point back at this same property; a copied setter whose key or
            // lambda was not updated would tie the value to the wrong property.
            set { this.SetValue<CustDiscount>("ORGDIV", value, (o) => o.OrgDiv); }
        }

        /// <summary>
        /// CUSTCD
        /// 거래처
        /// </summary>
        [ColumnDefinition("CUSTCD", PrimaryKey = true, Ordinal = 2)]
        public string CustCode
        {
            get { return Storage.Get<string>("CUSTCD", string.Empty); }
            set { this.SetValue<CustDiscount>("CUSTCD", value, (o) => o.CustCode); }
        }

        /// <summary>
        /// CUSTNM
        /// </summary>
        [ColumnDefinition("CUSTNM", Optional = false, Ordinal = 3)]
        public string Name
        {
            get { return Storage.Get<string>("CUSTNM", string.Empty); }
            set { this.SetValue<CustDiscount>("CUSTNM", value, (o) => o.Name); }
        }

        /// <summary>
        /// AVCS
        /// 거래계수(수량)
        /// </summary>
        [ColumnDefinition("AVCS", Optional = false, Ordinal = 4)]
        public decimal AVCS
        {
            // With 0.0M as the fallback, an unset coefficient reads as zero, and callers cannot
            // tell it from a stored zero.
            get { return Storage.Get<decimal>("AVCS", 0.0M); }
            set { this.SetValue<CustDiscount>("AVCS", value, (o) => o.AVCS); }
        }
        /// <summary>
        /// ARCS
        /// 거래계수(금액) 
        /// </summary>
        [ColumnDefinition("ARCS", Optional = false, Ordinal = 5)]
        public decimal ARCS
        {
            get { return Storage.Get<decimal>("ARCS", 0.0M); }
            set { this.SetValue<CustDiscount>("ARCS", value, (o) => o.ARCS); }
        }
        /// <summary>
        /// ADP
        /// 수출D/C
        /// </summary>
        [ColumnDefinition("ADP", Optional = false, Ordinal = 6)]
        public decimal ADP
        {
            get { return Storage.Get<decimal>("ADP", 0.0M); }
            set { this.SetValue<CustDiscount>("ADP", value, (o) => o.ADP); }
        }
        /// <summary>
        /// ECDIS
        /// 수출차감
        /// </summary>
        [ColumnDefinition("ECDIS", Optional = false, Ordinal = 7)]
        public decimal ECDIS
        {
            get { return Storage.Get<decimal>("ECDIS", 0.0M); }
            set { this.SetValue<CustDiscount>("ECDIS", value, (o) => o.ECDIS); }
        }
        /// <summary>
        /// USEYN
        /// 사용유무
        /// </summary>
        [ColumnDefinition("USEYN", Ordinal = 8)]
        public string UseYN
        {
            // Unlike the name and the four coefficients, this column leaves Optional at its
            // attribute default.
            get { return Storage.Get<string>("USEYN", string.Empty); }
            set { this.SetValue<CustDiscount>("USEYN", value, (o) => o.UseYN); }
        }
    }
}
