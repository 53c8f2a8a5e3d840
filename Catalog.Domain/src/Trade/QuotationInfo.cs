/*
 * Maps one quotation row of TB_INFO_QUOTATION onto properties; ORD_NUM and ORD_SEQ1 are the two
 * columns marked PrimaryKey and together make a composite key. Every getter passes a typed
 * fallback to Storage.SetWhenNull and reads the column back, and every setter present forwards the
 * column key, the value and a property-naming lambda to the inherited SetValue. Most text columns
 * fall back to empty text, amounts and rates to 0, ORG_DIV to "01", ORD_USE to "Y" and REG_DATE to
 * null. OrderUse is the only setter that checks its input, and DeliveryDate has no setter at all.
 */
using System;
using System.Linq.Expressions;

using Feather.Core.Data;

using System.Xml.Serialization;

using Galtalix.Data.Definitions;

namespace Catalog.Domain.Trade
{
    /// <summary>
    /// 견적정보
    /// </summary>
    [Serializable()]
    [TableMapper ("TB_INFO_QUOTATION", Schema = "TB_INFO_QUOTATION", MapTo = typeof(QuotationInfo))]
    public sealed class QuotationInfo : NotifierObject
    {
        /// <summary>
        /// Creates an empty quotation; each property supplies its getter fallback until it is
        /// assigned.
        /// </summary>
        public QuotationInfo() { }
        /// <summary>
        /// Wraps an existing CoreObject through the base constructor; being internal, it can only
        /// be called from this assembly.
        /// </summary>
        internal QuotationInfo(CoreObject o) : base(o) { }
        /// <summary>
        /// Defers entirely to the base ToString and adds no fields of its own to the text.
        /// </summary>
        public override string ToString() { return base.ToString(); }


        /// <summary>
        /// 회사코드 
        /// </summary>
        [ColumnDefinition("ORG_DIV", Ordinal=1, MaxSize=2)]
        public string OrgDiv
        {
            get
            {
                // At most 2 characters; the fallback is "01" rather than empty, so an unset
                // company code reads as "01".
                return Storage.SetWhenNull("ORG_DIV", "01").Get<string>("ORG_DIV");
            }
            set
            {
                // No check is made: any string, including null, is forwarded to SetValue as given.
                SetValue<QuotationInfo>("ORG_DIV", value, f => f.OrgDiv);
            }
        }

        /// <summary>
        /// 일련번호
        /// </summary>
        [ColumnDefinition("ORD_NUM", Ordinal = 2, PrimaryKey = true, MaxSize = 20)]
        public string OrderNo
        {
            get
            {
                // First half of the composite key; up to 20 characters, with empty text as the
                // fallback.
                return Storage.SetWhenNull("ORD_NUM", string.Empty).Get<string>("ORD_NUM");
            }
            set
            {
                SetValue<QuotationInfo>("ORD_NUM", value, f => f.OrderNo);
            }
        }

        
        /// <summary>
        /// 견적 항번
        /// </summary>
        [ColumnDefinition("ORD_SEQ1", Ordinal = 3, PrimaryKey = true)]
        public int OrderSeqNo
        {
            get
            {
                // Second half of the composite key, so one OrderNo can carry several rows told
                // apart by this number; the fallback is 0.
                return Storage.SetWhenNull("ORD_SEQ1", 0).Get<int>("ORD_SEQ1");
            }
            set
            {
                // Any int, including a negative one, is forwarded unchecked.
                SetValue<QuotationInfo>("ORD_SEQ1", value, f => f.OrderSeqNo);
            }
        }

        /// <summary>
        /// 사업장 부호
        /// </summary>
        [ColumnDefinition("LOC", Ordinal = 4, MaxSize = 1)]
        public string Location
        {
            get 
            { 
                // One character at most by its definition; the fallback is empty text.
                return Storage.SetWhenNull("LOC", string.Empty).Get<string>("LOC");
            }
            set
            {
                SetValue<QuotationInfo>("LOC", value, f => f.Location);
            }
        }

        /// <summary>
        /// 견적 구분
        /// </summary>
        [ColumnDefinition("ORD_TYPE", Ordinal = 5, MaxSize = 2)]
        public string OrderType
        {
            get 
            {
                // Up to 2 characters, stored as given with no check.
                return Storage.SetWhenNull("ORD_TYPE", string.Empty).Get<string>("ORD_TYPE");
            }
            set
            {
                SetValue<QuotationInfo>("ORD_TYPE", value, f => f.OrderType);
            }
        }


        /// <summary>
        /// 견적상태
        /// </summary>
        [ColumnDefinition("ORD_STS", Ordinal = 6, MaxSize = 1)]
        public string OrderStatus
        {
            get 
            {
                // One character at most; stored as given, with empty text as the fallback.
                return Storage.SetWhenNull("ORD_STS", string.Empty).Get<string>("ORD_STS");
            }
            set
            {
                SetValue<QuotationInfo>("ORD_STS", value, f => f.OrderStatus);
            }
        }

        /// <summary>
        /// 견적사용 여부
        /// </summary>
        [ColumnDefinition("ORD_USE", Ordinal = 7, MaxSize = 2)]
        public string OrderUse
        {
            get 
            {
                // The fallback is "Y". MaxSize is 2, yet only the one-letter values Y and N get
                // past the setter.
                return Storage.SetWhenNull("ORD_USE", "Y").Get<string>("ORD_USE");
            }
            set
            {
                // Null or empty input is ignored, and the previous value stays.
                if (string.IsNullOrEmpty(value))
                    return;
                // Checked after invariant upper-casing without trimming: "n" passes and is stored
                // as "n", while " N" or "No" is silently dropped.
                var v = value.ToUpperInvariant();
                if ("Y".Equals(v) || "N".Equals(v))
                    SetValue<QuotationInfo>("ORD_USE", value, f => f.OrderUse);
            }
        }

        /// <summary>
        /// 세금구분
        /// </summary>
        [ColumnDefinition("TAX_DIV", Ordinal = 8, MaxSize = 1)]
        public string TaxDiv
        {
            get 
            {
                // One character at most, stored unchecked.
                return Storage.SetWhenNull("TAX_DIV", string.Empty).Get<string>("TAX_DIV");
            }
            set
            {
                SetValue<QuotationInfo>("TAX_DIV", value, f => f.TaxDiv);
            }
        }

        /// <summary>
        /// 출하예정 일자
        /// </summary>
        [ColumnDefinition("EST_DT", Ordinal = 9, MaxSize = 20)]
        public string DeliveryDate
        {
            get 
            {
                // No setter is declared, so this property offers no way to assign EST_DT. The
                // value is kept as text of up to 20 characters, not a DateTime, so no date parsing
                // happens here.
                return Storage.SetWhenNull("EST_DT", string.Empty).Get<string>("EST_DT");
            }
        }


        /// <summary>
        /// 청구인명
        /// </summary>
        [ColumnDefinition("PERSON_NM", Ordinal = 10, MaxSize = 20)]
        public string PersonName
        {
            get 
            { 
                // Up to 20 characters; the fallback is empty text.
                return Storage.SetWhenNull("PERSON_NM", string.Empty).Get<string>("PERSON_NM");
            }
            set
            {
                SetValue<QuotationInfo>("PERSON_NM", value, o => o.PersonName);
            }
        }


        [ColumnDefinition("ORD_PERSON_NM", Ordinal = 11, MaxSize = 20)]
        public string OrderPersonName
        {
            get
            {
                // Kept in its own column ORD_PERSON_NM, separate from PERSON_NM; up to 20
                // characters.
                return Storage.SetWhenNull("ORD_PERSON_NM", string.Empty).Get<string>("ORD_PERSON_NM");
            }
            set
            {
                SetValue<QuotationInfo>("ORD_PERSON_NM", value, o => o.OrderPersonName);
            }
        }

        [ColumnDefinition("ORD_TEL", Ordinal = 12, MaxSize = 20)]
        public string OrderTelNo
        {
            get 
            { 
                // Stored as text of up to 20 characters, so separators such as dashes are kept
                // exactly as given.
                return Storage.SetWhenNull("ORD_TEL", string.Empty).Get<string>("ORD_TEL");
            }
            set
            {
                SetValue<QuotationInfo>("ORD_TEL", value, o => o.OrderTelNo);
            }
        }

        [ColumnDefinition("CUST_CD", Ordinal = 13, MaxSize = 15)]
        public string CustCode
        {
            get 
            { 
                // Up to 15 characters; the code is stored as given, with no lookup or check
                // against other data here.
                return Storage.SetWhenNull("CUST_CD", string.Empty).Get<string>("CUST_CD");
            }
            set
            {
                SetValue<QuotationInfo>("CUST_CD", value, o => o.CustCode);
            }
        }

        [ColumnDefinition("CUST_NM", Ordinal = 14, MaxSize = 100)]
        public string CustName
        {
            get 
            { 
                // Up to 100 characters; the fallback is empty text.
                return Storage.SetWhenNull("CUST_NM", string.Empty).Get<string>("CUST_NM");
            }
            set
            {
                SetValue<QuotationInfo>("CUST_NM", value, o => o.CustName);
            }
        }

        /// <summary>
        /// 수신처 코드
        /// </summary>
        [ColumnDefinition("RCV_CUST_CD", Ordinal = 15, Optional = true, MaxSize = 40)]
        public string RecvCustCode
        {
            get 
            { 
                // Optional; its MaxSize of 40 is wider than CustCode's 15.
                return Storage.SetWhenNull("RCV_CUST_CD", string.Empty).Get<string>("RCV_CUST_CD");
            }
            set
            {
                SetValue<QuotationInfo>("RCV_CUST_CD", value, o => o.RecvCustCode);
            }
        }

        /// <summary>
        /// 수신처명
        /// </summary>
        [ColumnDefinition("RCV_CUST_NM", Ordinal = 16, Optional=true, MaxSize = 100)]
        public string RecvCustName
        {
            get 
            { 
                // Optional, up to 100 characters.
                return Storage.SetWhenNull("RCV_CUST_NM", string.Empty).Get<string>("RCV_CUST_NM");
            }
            set
            {
                SetValue<QuotationInfo>("RCV_CUST_NM", value, o => o.RecvCustName);
            }

        }

        /// <summary>
        /// 수신처 참조자
        /// </summary>
        [ColumnDefinition("CUST_ATTN", Ordinal = 17, Optional=true, MaxSize = 40)]
        public string CustAttn
        {
            get 
            { 
                // Optional, up to 40 characters; the fallback is empty text.
                return Storage.SetWhenNull("CUST_ATTN", string.Empty).Get<string>("CUST_ATTN");
            }
            set
            {
                SetValue<QuotationInfo>("CUST_ATTN", value, o => o.CustAttn);
            }
        }

        [ColumnDefinition("ERP_PROC", Ordinal=18, MaxSize = 1)]
        public string ErpProcess
        {
            get 
            { 
                // One character at most, stored unchecked; unlike OrderUse, it has no Y/N guard.
                return Storage.SetWhenNull("ERP_PROC", string.Empty).Get<string>("ERP_PROC");
            }
            set
            {
                SetValue<QuotationInfo>("ERP_PROC", value, o => o.ErpProcess);
            }
        }


        /// <summary>
        /// 할인율
        /// </summary>
        [ColumnDefinition("DISCOUNT_RATE", Ordinal = 19)]
        public decimal DiscountRate
        {
            get 
            { 
                // Decimal with a fallback of 0; there is no range check, so values such as 150 or
                // -5 are stored as given.
                return Storage.SetWhenNull("DISCOUNT_RATE", 0.0M).Get<decimal>("DISCOUNT_RATE");
            }
            set
            {
                SetValue<QuotationInfo>("DISCOUNT_RATE", value, o => o.DiscountRate);
            }
        }


        /// <summary>
        /// 약품 종류
        /// </summary>
        [ColumnDefinition("CLASS_GB", Ordinal = 20)]
        public string ClassGubun
        {
            get 
            { 
                // No MaxSize is given; the fallback is empty text.
                return Storage.SetWhenNull("CLASS_GB", string.Empty).Get<string>("CLASS_GB");
            }
            set
            {
                SetValue<QuotationInfo>("CLASS_GB", value, o => o.ClassGubun);
            }
        }

        /// <summary>
        /// 선명
        /// </summary>
        [ColumnDefinition("SHIP_NM", Ordinal = 21, MaxSize = 100)]
        public string ShipName
        {
            get
            {
                // Up to 100 characters; the fallback is empty text.
                return Storage.SetWhenNull("SHIP_NM", string.Empty).Get<string>("SHIP_NM");
            }
            set
            {
                SetValue<QuotationInfo>("SHIP_NM", value, o => o.ShipName);
            }
        }

        /// <summary>
        /// 선박코드
        /// </summary>
        [ColumnDefinition("SHIP_CD", Ordinal = 22, MaxSize = 20)]
        public string ShipCode
        {
            get
            {
                // Up to 20 characters; the fallback is empty text.
                return Storage.SetWhenNull("SHIP_CD", string.Empty).Get<string>("SHIP_CD");
            }
            set
            {
                SetValue<QuotationInfo>("SHIP_CD", value, o => o.ShipCode);
            }
        }

        /// <summary>
        /// 선박메일주소
        /// </summary>
        [ColumnDefinition("SHIP_EMAIL", Ordinal = 23, MaxSize=100)]
        public string ShipEmailAddr
        {
            get
            {
                // Stored as plain text of up to 100 characters; its address format is not
                // validated.
                return Storage.SetWhenNull("SHIP_EMAIL", string.Empty).Get<string>("SHIP_EMAIL");
            }
            set
            {
                SetValue<QuotationInfo>("SHIP_EMAIL", value, o => o.ShipEmailAddr);
            }
        }

        /// <summary>
        /// IMO 번호
        /// </summary>
        [ColumnDefinition("IMO", Ordinal = 24, MaxSize = 7)]
        public string IMO
        {
            get
            {
                // Limited to 7 characters by its definition and kept as text, so leading zeros
                // survive; no IMO check-digit validation is done here.
                return Storage.SetWhenNull("IMO", string.Empty).Get<string>("IMO");
            }
            set
            {
                SetValue<QuotationInfo>("IMO", value, o => o.IMO);
            }
        }

        [ColumnDefinition("PAYMETH1", Ordinal = 25, MaxSize = 3)]
        public string PayMethod1
        {
            get
            {
                // Payment code of up to 3 characters; PAYMETH2 and the two PAYDAYS columns follow
                // the same unchecked pattern.
                return Storage.SetWhenNull("PAYMETH1", string.Empty).Get<string>("PAYMETH1");
            }
            set
            {
                SetValue<QuotationInfo>("PAYMETH1", value, o => o.PayMethod1);
            }
        }

        [ColumnDefinition("PAYMETH2", Ordinal = 26, MaxSize = 3)]
        public string PayMethod2
        {
            get
            {
                // Independent of PayMethod1, so either can be empty while the other is set.
                return Storage.SetWhenNull("PAYMETH2", string.Empty).Get<string>("PAYMETH2");
            }
            set
            {
                SetValue<QuotationInfo>("PAYMETH2", value, o => o.PayMethod2);
            }
        }

        [ColumnDefinition("PAYDAYS1", Ordinal = 27, MaxSize = 3)]
        public string PayDays1
        {
            get
            {
                // Held as text of up to 3 characters rather than as a number, so "030" and "30"
                // are different values.
                return Storage.SetWhenNull("PAYDAYS1", string.Empty).Get<string>("PAYDAYS1");
            }
            set
            {
                SetValue<QuotationInfo>("PAYDAYS1", value, o => o.PayDays1);
            }
        }

        [ColumnDefinition("PAYDAYS2", Ordinal = 28, MaxSize = 3)]
        public string PayDays2
        {
            get
            {
                // Same text form as PayDays1, read and written independently of it.
                return Storage.SetWhenNull("PAYDAYS2", string.Empty).Get<string>("PAYDAYS2");
            }
            set
            {
                SetValue<QuotationInfo>("PAYDAYS2", value, o => o.PayDays2);
            }
        }

        [ColumnDefinition("AMT_UNIT", Ordinal = 29, MaxSize = 3)]
        public string AmountUnit
        {
            get
            {
                // Up to 3 characters; the fallback is empty text.
                return Storage.SetWhenNull("AMT_UNIT", string.Empty).Get<string>("AMT_UNIT");
            }
            set
            {
                SetValue<QuotationInfo>("AMT_UNIT", value, o => o.AmountUnit);
            }
        }

        /// <summary>
        /// 단가
        /// </summary>
        [ColumnDefinition("UNP", Ordinal = 30)]
        public decimal UnitPrice
        {
            get
            {
                // Decimal with a fallback of 0; decimal keeps exact values such as 12.35 without
                // binary rounding.
                return Storage.SetWhenNull("UNP", 0.0M).Get<decimal>("UNP");
            }
            set
            {
                SetValue<QuotationInfo>("UNP", value, o => o.UnitPrice);
            }
        }

        /// <summary>
        /// 환율
        /// </summary>
        [ColumnDefinition("WON_CHG_RAT", Ordinal = 31)]
        public decimal ChangeRateKRW
        {
            get
            {
                // Decimal with a fallback of 0, so multiplying by an unset rate yields 0: for
                // example, a UnitPrice of 10 times an unset rate gives 0.
                return Storage.SetWhenNull("WON_CHG_RAT", 0.0M).Get<decimal>("WON_CHG_RAT");
            }
            set
            {
                SetValue<QuotationInfo>("WON_CHG_RAT", value, o => o.ChangeRateKRW);
            }
        }

        /// <summary>
        /// Voyage No
        /// </summary>
        [ColumnDefinition("TEMP_NUM1", Ordinal = 32)]
        public string VoyageNo
        {
            get
            {
                // The value lives in column TEMP_NUM1, so the property name and the column key
                // differ; storage lookups must use TEMP_NUM1.
                return Storage.SetWhenNull("TEMP_NUM1", string.Empty).Get<string>("TEMP_NUM1");
            }
            set
            {
                SetValue<QuotationInfo>("TEMP_NUM1", value, o => o.VoyageNo);
            }
        }


        /// <summary>
        /// 프로그램 구분
        /// </summary>
        [ColumnDefinition("PGM_DIV", Ordinal = 33)]
        public string ProgramDiv
        {
            get
            {
                // No MaxSize is given; the fallback is empty text.
                return Storage.SetWhenNull("PGM_DIV", string.Empty).Get<string>("PGM_DIV");
            }
            set
            {
                SetValue<QuotationInfo>("PGM_DIV", value, o => o.ProgramDiv);
            }
        }

        /// <summary>
        /// 원화 환율
        /// </summary>
        [ColumnDefinition("WON_CHG_RAT1", Ordinal = 34)]
        public decimal ChangeRateKRW1
        {
            get
            {
                // Uses its own key WON_CHG_RAT1, so it is read and written independently of
                // WON_CHG_RAT, and setting one leaves the other unchanged.
                return Storage.SetWhenNull("WON_CHG_RAT1", 0.0M).Get<decimal>("WON_CHG_RAT1");
            }
            set
            {
                SetValue<QuotationInfo>("WON_CHG_RAT1", value, o => o.ChangeRateKRW1);
            }
        }
        

        /// <summary>
        /// 등록일
        /// </summary>
        [ColumnDefinition("REG_DATE", Ordinal = 35, AutoGenerated=true)]
        public DateTime? RegDate
        {
            get 
            { 
                return Storage.SetWhenNull("REG_DATE", null as DateTime?).Get<DateTime?>("REG_DATE");
            }
            set
            {
                SetValue<QuotationInfo>("REG_DATE", value, o => o.RegDate);
            }
        }
    }
}
