/*
 * Maps rows of table BA026T in schema dbo to an object that keeps each column value in the
 * inherited Storage, keyed by the column name. Every property reads its column from Storage with
 * an empty string as the default and writes it back with Storage.Set, so all columns here are
 * handled as text. The copy constructor hands the source object to the base class, which carries
 * the values over.
 */
using Galtalix.Data.Definitions;
using Feather.Core.Data;
using System;
using System.Xml.Serialization;

namespace Catalog.External.Domain
{
    /// <summary>
    /// The InventoryT class is domain class for the inventory table.
    /// </summary>
    [TableMapper(
         "BA026T"
        ,Schema    = "dbo"
        ,MapTo     = typeof(InventoryT)
    )]
    [Serializable]
    [XmlType(Namespace="http://catalog.torvelin.co.kr/2017/05/domain", TypeName="inventory")]
    public sealed class InventoryT : CoreObject
    {
        public InventoryT() { }
        /// <summary>
        /// Copy constructor used to duplicate an existing row object.
        /// </summary>
        internal InventoryT(InventoryT obj):base(obj) { }

        /// <summary>
        /// Shows only the three key columns and the edition; for example, customer C01, ship S7 and
        /// item I9 at edition 2 give "Cust=C01 | Ship=S7 | Item=I9 | Edition=2". The name columns
        /// and AUTOGB are left out.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Cust={0} | Ship={1} | Item={2} | Edition={3}", CustCode, ShipCode, ItemCode, Edition);
        }

        /// <summary>
        /// CustCode, ShipCode and ItemCode are all marked as primary key columns, so only the three
        /// together identify a row.
        /// </summary>
        [ColumnDefinition("CUSTCD", PrimaryKey = true)]
        public string CustCode  { get { return Storage.Get<string>("CUSTCD", string.Empty); } set { Storage.Set("CUSTCD", value); } }

        [ColumnDefinition("CUSTNM")]
        public string CustName  { get { return Storage.Get<string>("CUSTNM", string.Empty); } set { Storage.Set("CUSTNM", value); } }

        [ColumnDefinition("SHIPCD", PrimaryKey = true)]
        public string ShipCode  { get { return Storage.Get<string>("SHIPCD", string.Empty); } set { Storage.Set("SHIPCD", value); } }

        [ColumnDefinition("SHIPNM")]
        public string ShipName  { get { return Storage.Get<string>("SHIPNM", string.Empty); } set { Storage.Set("SHIPNM", value); } }

        [ColumnDefinition("ITEMCD", PrimaryKey = true)]
        public string ItemCode  { get { return Storage.Get<string>("ITEMCD", string.Empty); } set { Storage.Set("ITEMCD", value); } }

        [ColumnDefinition("ITEMNM")]
        public string ItemName  { get { return Storage.Get<string>("ITEMNM", string.Empty); } set { Storage.Set("ITEMNM", value); } }

        [ColumnDefinition("EDITION")]
        public string Edition   { get { return Storage.Get<string>("EDITION", string.Empty); } set { Storage.Set("EDITION", value); } }

        [ColumnDefinition("AUTOGB")]
        public string AutoGB    { get { return Storage.Get<string>("AUTOGB", string.Empty); }  set { Storage.Set("AUTOGB", value); } }
    }
}
