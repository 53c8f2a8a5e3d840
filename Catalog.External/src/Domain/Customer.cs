/*
 * Models one customer of table BA020T, keeping each column under its column name in the inherited
 * Storage and routing every write through SetValue with a property expression. CustCode alone is
 * the primary key. The class is also a DataContract with every property marked DataMember, so the
 * same object can go through DataContractSerializer as well as XmlSerializer (element "customer")
 * and binary serialization. MaxSize records the column widths, for example 100 for the name and 1
 * for UseYN. These setters do not check lengths.
 */
using System;
using Galtalix.Data;
using Galtalix.Data.Definitions;
using Fea = Feather.Core.Data;
using Feather.Core.Data;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Catalog.External.Domain
{
    /// <summary>
    /// [BA020T] [Domain Class] [거래처 정보] 
    /// </summary>
    [TableMapper("BA020T", MapTo = typeof(Customer))]
    [XmlType("customer", Namespace = "http://catalog.example/2017/05/domain")]
    [Serializable]
    [DataContract]
    public sealed class Customer : Fea.NotifierObject
    {
        /// <summary>
        /// XmlSerializer creates instances through this public parameterless constructor.
        /// </summary>
        public Customer() : base() { }
        /// <summary>
        /// Internal copy constructor; what is taken from the source is left to the base class.
        /// </summary>
        internal Customer(Customer o) : base(o) { }

        /// <summary>
        /// CUSTCD ( varchar 23 / Not Null ) 
        /// 코드 
        /// </summary>
        [ColumnDefinition("CUSTCD", PrimaryKey = true)]
        [DataMember]
        public string CustCode
        {
            // The key column declares no Ordinal, unlike the keys in the SA020T and BA021T_2
            // mappings.
            get { return Storage.Get<string>("CUSTCD", string.Empty); }
            set { this.SetValue<Customer>("CUSTCD", value, (model) => model.CustCode); }
        }

        /// <summary>
        /// CUSTNM ( nvarchar -000100 / Null )
        /// 명칭
        /// </summary>
        [ColumnDefinition("CUSTNM", MaxSize = 100, Optional = false)]
        [DataMember]
        public string Name
        {
            // The setter accepts a string of any length; the limit of 100 is only declared on the
            // attribute.
            get { return Storage.Get<string>("CUSTNM", string.Empty); }
            set { this.SetValue<Customer>("CUSTNM", value, (model) => model.Name); }
        }

        /// <summary>
        /// PHONENUM ( varchar -000020 / Null ) 
        /// 전화번호
        /// </summary>
        [ColumnDefinition("PHONENUM", MaxSize = 20, Optional = false)]
        [DataMember]
        public string Telephone
        {
            get { return Storage.Get<string>("PHONENUM", string.Empty); }
            set { this.SetValue<Customer>("PHONENUM", value, (model) => model.Telephone); }
        }

        /// <summary>
        /// FAXNUM ( varchar -000020 / Null ) 
        /// FAX번호
        /// </summary>
        [ColumnDefinition("FAXNUM", MaxSize = 20, Optional = false)]
        [DataMember]
        public string Fax
        {
            get { return Storage.Get<string>("FAXNUM", string.Empty); }
            set { this.SetValue<Customer>("FAXNUM", value, (model) => model.Fax); }
        }

        /// <summary>
        /// EMAILADDR ( varchar -000030 / Null ) 
        /// EMAIL
        /// </summary>
        [ColumnDefinition("EMAILADDR", MaxSize = 30)]
        [DataMember]
        public string Email
        {
            // Email and the fields after it leave Optional unset, while Name, Telephone and Fax
            // set Optional = false.
            get { return Storage.Get<string>("EMAILADDR", string.Empty); }
            set { this.SetValue<Customer>("EMAILADDR", value, (model) => model.Email); }
        }

        /// <summary>
        /// CUSTATTN ( nvarchar -000030 / Null ) 
        /// 담당자명
        /// </summary>
        [ColumnDefinition("CUSTATTN", MaxSize = 30)]
        [DataMember]
        public string CustAttn
        {
            get { return Storage.Get<string>("CUSTATTN", string.Empty); }
            set { this.SetValue<Customer>("CUSTATTN", value, (model) => model.CustAttn); }
        }

        /// <summary>
        /// USEYN ( varchar -000001 / Null ) 
        /// 사용가능
        /// </summary>
        [ColumnDefinition("USEYN", MaxSize = 1)]
        [DataMember]
        public string UseYN
        {
            // Stored as a string with string.Empty as the default, so an unset flag reads as an
            // empty string.
            get { return Storage.Get<string>("USEYN", string.Empty); }
            set { this.SetValue<Customer>("USEYN", value, (model) => model.UseYN); }
        }
    }
}
