/*
 * Represents one contact person of a customer, mapped to table BA021T_2. Each getter reads a
 * column-named key from Storage, with string.Empty or 0.0M as the default, and each setter passes
 * the key, the value and a property expression to SetValue. The primary key has three parts,
 * OrgDiv, CustCode and SeqNo, in that order, so one customer can hold several contacts told apart
 * by SeqNo. XmlType gives only a namespace, so the serializer uses the class name as the type
 * name.
 */
using System;
using System.Xml.Serialization;
using Galtalix.Data.Definitions;
using Feather.Core.Data;
using Fea = Feather.Core.Data;

namespace Catalog.External.Domain
{
    /// <summary>
    /// [BA021T_2] [거래처 담당자] in Catalog
    /// </summary>
    [TableMapper("BA021T_2", MapTo = typeof(CustPersonInCharge))]
    [XmlType(Namespace= "http://catalog.example/2017/05/domain")]
    [Serializable]
    public sealed class CustPersonInCharge : Fea.NotifierObject
    {
        /// <summary>
        /// XmlSerializer needs this public parameterless constructor.
        /// </summary>
        public CustPersonInCharge() : base() { }
        /// <summary>
        /// Callable only inside this assembly; it hands the source to the base constructor, which
        /// decides what is copied.
        /// </summary>
        internal CustPersonInCharge(CustPersonInCharge o) : base(o) { }

        /// <summary>
        /// ORGDIV ( varchar -00007 우선순위 1) 
        /// 회사구분
        /// </summary>
        [ColumnDefinition("ORGDIV", PrimaryKey = true, Ordinal = 1)]
        public string OrgDiv
        {
            get { return Storage.Get<string>("ORGDIV", string.Empty); }
            set { this.SetValue<CustPersonInCharge>("ORGDIV", value, (o) => o.OrgDiv); }
        }

        /// <summary>
        /// CUSTCD ( varchar -00020 우선순위 2)
        /// 거래처코드
        /// </summary>
        [ColumnDefinition("CUSTCD", PrimaryKey = true, Ordinal = 2)]
        public string CustCode
        {
            get { return Storage.Get<string>("CUSTCD", string.Empty); }
            set { this.SetValue<CustPersonInCharge>("CUSTCD", value, (o) => o.CustCode); }
        }

        /// <summary>
        /// SEQ1 ( numeric -010 우선순위 3)
        /// 일련번호
        /// </summary>
        [ColumnDefinition("SEQ1", PrimaryKey = true, Ordinal = 3)]
        public decimal SeqNo
        {
            // SEQ1 is held as a decimal to match its numeric column, so a row whose sequence was
            // never set reads as 0.
            get { return Storage.Get<decimal>("SEQ1", 0.0M); }
            set { this.SetValue<CustPersonInCharge>("SEQ1", value, (o) => o.SeqNo); }
        }

        /// <summary>
        /// PRSNNM
        /// 담당자명
        /// </summary>
        [ColumnDefinition("PRSNNM", Ordinal = 4)]
        public string Name
        {
            // The contact columns from here on carry only an Ordinal, with neither a PrimaryKey
            // flag nor an Optional setting.
            get { return Storage.Get<string>("PRSNNM", string.Empty); }
            set { this.SetValue<CustPersonInCharge>("PRSNNM", value, (o) => o.Name); }
        }

        /// <summary>
        /// DPTNM
        /// 부서명
        /// </summary>
        [ColumnDefinition("DPTNM", Ordinal = 5)]
        public string DeptName
        {
            get { return Storage.Get<string>("DPTNM", string.Empty); }
            set { this.SetValue<CustPersonInCharge>("DPTNM", value, (o) => o.DeptName); }
        }

        /// <summary>
        /// TELNO
        /// 전화번호
        /// </summary>
        [ColumnDefinition("TELNO", Ordinal = 6)]
        public string Telephone
        {
            get { return Storage.Get<string>("TELNO", string.Empty); }
            set { this.SetValue<CustPersonInCharge>("TELNO", value, (o) => o.Telephone); }
        }

        /// <summary>
        /// EMAIL
        /// EMAIL ADDRESS
        /// </summary>
        [ColumnDefinition("EMAIL", Ordinal = 7)]
        public string Email
        {
            // Read with string.Empty as the default, so a contact without an address yields an
            // empty string rather than null.
            get { return Storage.Get<string>("EMAIL", string.Empty); }
            set { this.SetValue<CustPersonInCharge>("EMAIL", value, (o) => o.Email); }
        }
    }
}
