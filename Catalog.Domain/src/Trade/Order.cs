/*
 * Models a purchase order as an Order that holds one OrderInfo header and a collection of
 * OrderItem detail rows, both kept in the Storage inherited from NotifierObject under private
 * keys. OrderInfo and OrderItem are flat records whose properties are tied to columns of the
 * TRD.TB_INFO_ORDER and TRD.TB_INFO_ORDER_DETAIL tables by the TableMapper and ColumnDefinition
 * attributes. Each stored column property reads by passing a per-type default to
 * Storage.SetWhenNull and then calling Get with the same key, and each setter writes through
 * SetValue with a lambda naming the property. Order.ToString combines the header's OrderNo and
 * SeqNo into a display code.
 */
using System;
using System.Collections.Generic;
using Feather.Core.Data;
using Galtalix.Data.Definitions;

namespace Catalog.Domain.Trade
{
    /// <summary>
    /// Aggregate of one header and its lines. Info is read with no default, while Items passes an
    /// empty List to SetWhenNull on each read.
    /// </summary>
    [Serializable]
    public sealed class Order : NotifierObject
    {
        /// <summary>
        /// Leaves Storage untouched, so Info has no value until assigned and ToString falls back to
        /// the base text.
        /// </summary>
        public Order() { }

        public Order(OrderInfo info, ICollection<OrderItem> items)
        {
            // Writes through Storage.SetWhenNull directly, not through SetValue as the property
            // setters do.
            this.Storage
                .SetWhenNull(Key.Info, info)
                .SetWhenNull(Key.Items, items);
        }

        /// <summary>
        /// Storage keys for the two nested parts. The double-underscore names keep them apart from
        /// column keys such as ORD_NUM, and Quotation declares the same two strings in its own Key
        /// class.
        /// </summary>
        private class Key
        {
            public const string Info = "__info";
            public const string Items = "__items";
        }

        /// <summary>
        /// Wraps an existing CoreObject; only code in this assembly can build an Order this way.
        /// </summary>
        internal Order(CoreObject o)
            :base(o) { }

        public override string ToString()
        {
            // Without a header there is nothing to build the code from. Otherwise the format gives
            // PO, the OrderNo text, then SeqNo padded to at least four digits: OrderNo "A12" with
            // SeqNo 7 gives "POA120007", and SeqNo 12345 is not cut, giving "POA1212345".
            if (null == this.Info)
                return base.ToString();
            else
                return string.Format("PO{0}{1:0000}", this.Info.OrderNo, this.Info.SeqNo);
        }

        /// <summary>
        /// 주문 정보를 구합니다.
        /// </summary>
        public OrderInfo Info
        {
            // Read with Get alone and no default, unlike the column properties, which is why
            // ToString checks it for null.
            get { return this.Storage.Get<OrderInfo>(Key.Info); }
            // The lambda names the property being assigned; Items and every column setter follow
            // the same SetValue pattern.
            set { this.SetValue<Order>(Key.Info, value, o => o.Info); }
        }

        /// <summary>
        /// 주문 상품들을 구합니다.
        /// </summary>
        public ICollection<OrderItem> Items
        {
            // Builds a new empty List as the SetWhenNull argument on every read, then reads the
            // key with Get, the same default-then-read pattern the column properties use with
            // their own defaults.
            get { return this.Storage.SetWhenNull(Key.Items, new List<OrderItem>()).Get<ICollection<OrderItem>>(Key.Items); }
            set { this.SetValue<Order>(Key.Items, value, o => o.Items); }
        }

        /// <summary>
        /// 주문 상품 존재 여부등을 구합니다.
        /// </summary>
        public bool HasItems
        {
            // True for one or more items; it reads through the Items getter and so goes through
            // its default as well.
            get { return (0 < this.Items.Count); }
        }
    }

    /// <summary>
    /// 주문정보
    /// </summary>
    [Serializable]
    [TableMapper("TB_INFO_ORDER", Schema = "TRD", MapTo = typeof(OrderInfo))]
    public sealed class OrderInfo : NotifierObject
    {
        /// <summary>
        /// Header row. OrderNo is its only column marked PrimaryKey, and the detail table repeats
        /// ORD_NUM and ORD_SEQ1 as OrderItem.OrderNo and OrderItem.OrderSeqNo.
        /// </summary>
        public OrderInfo() { }

        internal OrderInfo(CoreObject o)
            : base(o) { }

        /// <summary>
        /// Adds nothing to the base text; no header column appears in it.
        /// </summary>
        public override string ToString()
        {
            return base.ToString();
        }

        /// <summary>
        /// 주문 번호를 구합니다.
        /// </summary>
        [ColumnDefinition("ORD_NUM", PrimaryKey = true, Ordinal = 1)]
        public string OrderNo
        {
            // Text columns such as this one pass string.Empty as their default, so an unset column
            // reads as an empty string.
            get { return this.Storage.SetWhenNull("ORD_NUM", string.Empty).Get<string>("ORD_NUM"); }
            set { this.SetValue<OrderInfo>("ORD_NUM", value, o => o.OrderNo); }
        }

        /// <summary>
        /// 주문 항목 순차 번호를 구합니다.
        /// </summary>
        [ColumnDefinition("ORD_SEQ1", Ordinal = 2)]
        public int SeqNo
        {
            // Feeds the padded number in Order.ToString; its default of 0 formats there as 0000.
            get { return this.Storage.SetWhenNull("ORD_SEQ1", 0).Get<int>("ORD_SEQ1"); }
            set { this.SetValue<OrderInfo>("ORD_SEQ1", value, o => o.SeqNo); }
        }

        /// <summary>
        /// 프로모션 순차 번호를 구합니다.
        /// </summary>
        [ColumnDefinition("PIDX", Ordinal = 3)]
        public int PIdx
        {
            // Unlike the other int columns this one passes -1 as its default rather than 0.
            get { return this.Storage.SetWhenNull("PIDX", -1).Get<int>("PIDX"); }
            set { this.SetValue<OrderInfo>("PIDX", value, o => o.PIdx); }
        }

        /// <summary>
        /// 고객명을 구합니다.
        /// </summary>
        [ColumnDefinition("CUST_NM", Ordinal = 4)]
        public string CustName
        {
            get { return this.Storage.SetWhenNull("CUST_NM", string.Empty).Get<string>("CUST_NM"); }
            set { this.SetValue<OrderInfo>("CUST_NM", value, o => o.CustName); }
        }

        /// <summary>
        /// 선박명을 구합니다.
        /// </summary>
        [ColumnDefinition("SHIP_NM", Ordinal = 5)]
        public string ShipName
        {
            get { return this.Storage.SetWhenNull("SHIP_NM", string.Empty).Get<string>("SHIP_NM"); }
            set { this.SetValue<OrderInfo>("SHIP_NM", value, o => o.ShipName); }
        }

        /// <summary>
        /// 선박 코드를 구합니다.
        /// </summary>
        [ColumnDefinition("SHIP_CD", Ordinal = 6)]
        public string ShipCode
        {
            get { return this.Storage.SetWhenNull("SHIP_CD", string.Empty).Get<string>("SHIP_CD"); }
            set { this.SetValue<OrderInfo>("SHIP_CD", value, o => o.ShipCode); }
        }

        /// <summary>
        /// IMO 번호를 구합니다.
        /// </summary>
        [ColumnDefinition("IMO", Ordinal = 7)]
        public string IMO
        {
            get { return this.Storage.SetWhenNull("IMO", string.Empty).Get<string>("IMO"); }
            set { this.SetValue<OrderInfo>("IMO", value, o => o.IMO); }
        }

        /// <summary>
        /// 이메일 주소를 구합니다.
        /// </summary>
        [ColumnDefinition("EMAIL_ADDR", Ordinal = 8)]
        public string EmailAddr
        {
            // Paired with EMAIL_NM, which holds the name shown with this address; both default to
            // an empty string.
            get { return this.Storage.SetWhenNull("EMAIL_ADDR", string.Empty).Get<string>("EMAIL_ADDR"); }
            set { this.SetValue<OrderInfo>("EMAIL_ADDR", value, o => o.EmailAddr); }
        }

        /// <summary>
        /// 이메일의 보여질 사용자 이름을 구합니다.
        /// </summary>
        [ColumnDefinition("EMAIL_NM", Ordinal = 9)]
        public string EmailDisplayName
        {
            get { return this.Storage.SetWhenNull("EMAIL_NM", string.Empty).Get<string>("EMAIL_NM"); }
            set { this.SetValue<OrderInfo>("EMAIL_NM", value, o => o.EmailDisplayName); }
        }

        /// <summary>
        /// 항차번호를 구합니다.
        /// </summary>
        [ColumnDefinition("VOY_NO", Ordinal = 10)]
        public string VoyageNo
        {
            get { return this.Storage.SetWhenNull("VOY_NO", string.Empty).Get<string>("VOY_NO"); }
            set { this.SetValue<OrderInfo>("VOY_NO", value, o => o.VoyageNo); }
        }

        /// <summary>
        /// 출발항을 구합니다.
        /// </summary>
        [ColumnDefinition("DEPARTURE_PORT", Ordinal = 11, MaxSize = 50)]
        public string DeparturePort
        {
            // MaxSize 50 is declared on the port, coordinate, ETD and ETA columns; this class does
            // not check values against it.
            get { return this.Storage.SetWhenNull("DEPARTURE_PORT", string.Empty).Get<string>("DEPARTURE_PORT"); }
            set { this.SetValue<OrderInfo>("DEPARTURE_PORT", value, o => o.DeparturePort); }
        }

        /// <summary>
        /// 출발항 위도를 구합니다.
        /// </summary>
        [ColumnDefinition("DEPARTURE_LATITUDE", Ordinal = 12, MaxSize = 50)]
        public string DepartureLatitude
        {
            // Coordinates are kept as text, not numbers, with the same empty-string default as the
            // other text columns.
            get { return this.Storage.SetWhenNull("DEPARTURE_LATITUDE", string.Empty).Get<string>("DEPARTURE_LATITUDE"); }
            set { this.SetValue<OrderInfo>("DEPARTURE_LATITUDE", value, o => o.DepartureLatitude); }
        }

        /// <summary>
        /// 출발항 경도를 구합니다.
        /// </summary>
        [ColumnDefinition("DEPARTURE_LONGITUDE", Ordinal = 13, MaxSize = 50)]
        public string DepartureLongitude
        {
            get { return this.Storage.SetWhenNull("DEPARTURE_LONGITUDE", string.Empty).Get<string>("DEPARTURE_LONGITUDE"); }
            set { this.SetValue<OrderInfo>("DEPARTURE_LONGITUDE", value, o => o.DepartureLongitude); }
        }

        /// <summary>
        /// 출발항 출항 예정일시를 구합니다.
        /// </summary>
        [ColumnDefinition("ETD_DT", Ordinal = 14, MaxSize = 50)]
        public string ETD
        {
            // Kept as a string, not a DateTime, so its format is whatever the caller writes.
            get { return this.Storage.SetWhenNull("ETD_DT", string.Empty).Get<string>("ETD_DT"); }
            set { this.SetValue<OrderInfo>("ETD_DT", value, o => o.ETD); }
        }

        /// <summary>
        /// 도착항을 구합니다.
        /// </summary>
        [ColumnDefinition("ARRIVAL_PORT", Ordinal = 15, MaxSize = 50)]
        public string ArrivalPort
        {
            get { return this.Storage.SetWhenNull("ARRIVAL_PORT", string.Empty).Get<string>("ARRIVAL_PORT"); }
            set { this.SetValue<OrderInfo>("ARRIVAL_PORT", value, o => o.ArrivalPort); }
        }

        /// <summary>
        /// 도착항 위도를 구합니다.
        /// </summary>
        [ColumnDefinition("ARRIVAL_LATITUDE", Ordinal = 16, MaxSize = 50)]
        public string ArrivalLatitude
        {
            get { return this.Storage.SetWhenNull("ARRIVAL_LATITUDE", string.Empty).Get<string>("ARRIVAL_LATITUDE"); }
            set { this.SetValue<OrderInfo>("ARRIVAL_LATITUDE", value, o => o.ArrivalLatitude); }
        }

        /// <summary>
        /// 도착항 경도를 구합니다.
        /// </summary>
        [ColumnDefinition("ARRIVAL_LONGITUDE", Ordinal = 17, MaxSize = 50)]
        public string ArrivalLongitude
        {
            get { return this.Storage.SetWhenNull("ARRIVAL_LONGITUDE", string.Empty).Get<string>("ARRIVAL_LONGITUDE"); }
            set { this.SetValue<OrderInfo>("ARRIVAL_LONGITUDE", value, o => o.ArrivalLongitude); }
        }

        /// <summary>
        /// 도착항 입항 예정일시를 구합니다.
        /// </summary>
        [ColumnDefinition("ETA_DT", Ordinal = 18, MaxSize = 50)]
        public string ETA
        {
            get { return this.Storage.SetWhenNull("ETA_DT", string.Empty).Get<string>("ETA_DT"); }
            set { this.SetValue<OrderInfo>("ETA_DT", value, o => o.ETA); }
        }

        /// <summary>
        /// 라이선스 유효기간을 구합니다.
        /// </summary>
        [ColumnDefinition("LIC_PERIOD", Ordinal = 19)]
        public int LicensePeriod
        {
            // Unlike OrderItem.LicensePeriod, this setter stores the value as given, so negative
            // numbers are kept.
            get { return this.Storage.SetWhenNull("LIC_PERIOD", 0).Get<int>("LIC_PERIOD"); }
            set { this.SetValue<OrderInfo>("LIC_PERIOD", value, o => o.LicensePeriod); }
        }

        /// <summary>
        /// Port Rotation을 구합니다.
        /// </summary>
        [ColumnDefinition("PORT_ROTATION", Ordinal = 20)]
        public string PortRotation
        {
            // Has no setter, so this class offers no way to assign it; the value can only come
            // from what is already in Storage.
            get { return this.Storage.SetWhenNull("PORT_ROTATION", string.Empty).Get<string>("PORT_ROTATION"); }
        }

        /// <summary>
        /// 라이선스 상태 값을 구합니다.
        /// </summary>
        [ColumnDefinition("STATUS", Ordinal = 21)]
        public string Status
        {
            // Plain text defaulting to empty; no set of allowed values is enforced here.
            get { return this.Storage.SetWhenNull("STATUS", string.Empty).Get<string>("STATUS"); }
            set { this.SetValue<OrderInfo>("STATUS", value, o => o.Status); }
        }

        /// <summary>
        /// 최초 등록일을 이 구합니다.
        /// </summary>
        [ColumnDefinition("REG_DATE", Ordinal = 22, AutoGenerated = true)]
        public DateTime? RegDate
        {
            get { return this.Storage.SetWhenNull("REG_DATE", default(DateTime?)).Get<DateTime?>("REG_DATE"); }
        }
    }

    /// <summary>
    /// 주문에서 발주한 항목 정보
    /// </summary>
    [Serializable]
    [TableMapper("TB_INFO_ORDER_DETAIL", Schema = "TRD", MapTo = typeof(OrderItem))]
    public sealed class OrderItem : NotifierObject
    {
        /// <summary>
        /// Detail row keyed by OrderNo plus OrderSeqNo plus ItemNo.
        /// </summary>
        public OrderItem() { }

        /// <summary>
        /// Detail row. Unlike OrderInfo, three columns are marked PrimaryKey, and column ORD_SEQ1
        /// is exposed here as OrderSeqNo while OrderInfo calls it SeqNo.
        /// </summary>
        internal OrderItem(CoreObject o)
            : base(o) { }

        public override string ToString()
        {
            return base.ToString();
        }

        /// <summary>
        /// 주문 번호를 구합니다.
        /// </summary>
        [ColumnDefinition("ORD_NUM", PrimaryKey = true, Ordinal = 1)]
        public string OrderNo
        {
            get { return this.Storage.SetWhenNull("ORD_NUM", string.Empty).Get<string>("ORD_NUM"); }
            set { this.SetValue<OrderItem>("ORD_NUM", value, o => o.OrderNo); }
        }

        /// <summary>
        /// 주문 항목 순차 번호를 구합니다.
        /// </summary>
        [ColumnDefinition("ORD_SEQ1", PrimaryKey = true, Ordinal = 2)]
        public int OrderSeqNo
        {
            // Shares column ORD_SEQ1 with OrderInfo.SeqNo, which ties each item to one header
            // sequence.
            get { return this.Storage.SetWhenNull("ORD_SEQ1", 0).Get<int>("ORD_SEQ1"); }
            set { this.SetValue<OrderItem>("ORD_SEQ1", value, o => o.OrderSeqNo); }
        }

        /// <summary>
        /// 항목 순차번호를 구합니다.
        /// </summary>
        [ColumnDefinition("ORD_SEQ2", PrimaryKey = true, Ordinal = 3)]
        public int ItemNo
        {
            // Third key part, telling apart items that share OrderNo and OrderSeqNo; it defaults
            // to 0 like OrderSeqNo.
            get { return this.Storage.SetWhenNull("ORD_SEQ2", 0).Get<int>("ORD_SEQ2"); }
            set { this.SetValue<OrderItem>("ORD_SEQ2", value, o => o.ItemNo); }
        }

        /// <summary>
        /// 상품 코드를 구합니다.
        /// </summary>
        [ColumnDefinition("ITEM_CD", Ordinal = 4, MaxSize = 20)]
        public string ItemCode
        {
            // ITEM_CD and PRODUCT_NUMBER declare MaxSize 20 and PRODUCT_TITLE declares 100; none
            // is truncated or validated here.
            get { return this.Storage.SetWhenNull("ITEM_CD", string.Empty).Get<string>("ITEM_CD"); }
            set { this.SetValue<OrderItem>("ITEM_CD", value, o => o.ItemCode); }
        }

        /// <summary>
        /// 제품 분류를 구합니다.
        /// </summary>
        [ColumnDefinition("PRODUCT_TYPE", Ordinal = 5, MaxSize = 50)]
        public string ProductType
        {
            get { return this.Storage.SetWhenNull("PRODUCT_TYPE", string.Empty).Get<string>("PRODUCT_TYPE"); }
            set { this.SetValue<OrderItem>("PRODUCT_TYPE", value, o => o.ProductType); }
        }

        /// <summary>
        /// Product Number를 구합니다.
        /// </summary>
        [ColumnDefinition("PRODUCT_NUMBER", Ordinal = 6, MaxSize = 20)]
        public string ProductNumber
        {
            get { return this.Storage.SetWhenNull("PRODUCT_NUMBER", string.Empty).Get<string>("PRODUCT_NUMBER"); }
            set { this.SetValue<OrderItem>("PRODUCT_NUMBER", value, o => o.ProductNumber); }
        }

        /// <summary>
        /// 상품명을 구합니다.
        /// </summary>
        [ColumnDefinition("PRODUCT_TITLE", Ordinal = 7, MaxSize = 100)]
        public string ProductTitle
        {
            get { return this.Storage.SetWhenNull("PRODUCT_TITLE", string.Empty).Get<string>("PRODUCT_TITLE"); }
            set { this.SetValue<OrderItem>("PRODUCT_TITLE", value, o => o.ProductTitle); }
        }

        /// <summary>
        /// 축척(SCALE)을 구합니다.
        /// </summary>
        [ColumnDefinition("SCALE", Ordinal = 8, MaxSize = 50)]
        public string Scale
        {
            get { return this.Storage.SetWhenNull("SCALE", string.Empty).Get<string>("SCALE"); }
            set { this.SetValue<OrderItem>("SCALE", value, o => o.Scale); }
        }

        /// <summary>
        /// 라이선스 유효기간
        /// </summary>
        [ColumnDefinition("LIC_PERIOD", Ordinal = 9)]
        public int LicensePeriod
        {
            get { return this.Storage.SetWhenNull("LIC_PERIOD", 0).Get<int>("LIC_PERIOD"); }
            // Negative input is clamped before storing: -5 stores 0, and 30 stores 30. Only this
            // LicensePeriod clamps; OrderInfo's does not.
            set { this.SetValue<OrderItem>("LIC_PERIOD", Math.Max(0, value), o => o.LicensePeriod); }
        }
    }
}
