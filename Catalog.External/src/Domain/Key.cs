/*
 * Holds the string constants shared across the domain: database column names, fallback values, XML
 * namespaces, lower-case property names, a schema owner and table names. ShipInfo uses them in its
 * mapping attributes and as storage keys. They are const, so their values are compiled into each
 * caller; an assembly that uses them must be rebuilt after a value changes.
 */
using System;

namespace Catalog.External.Domain
{
    public static class Key
    {
        /// <summary>
        /// Each constant names a database column. The C# name often differs from the column text,
        /// so look up the value, not the name.
        /// </summary>
        public static class Column
        {
            public const string AutoGB = "AUTOGB";
            public const string ADP = "ADP";
            public const string ARCS = "ARCS";
            public const string AVCS = "AVCS";

            /// <summary>
            /// Buy, Rate and Sales map to NUMREF3, NUMREF2 and NUMREF1, which is the reverse of
            /// their order here.
            /// </summary>
            public const string Buy = "NUMREF3";
            public const string CustCode = "CUSTCD";
            public const string CustAttn = "CUSTATTN";
            public const string CustName = "CUSTNM";
            public const string DeptName = "DPTNM";

            public const string ECDIS = "ECDIS";
            public const string Edition = "EDITION";
            /// <summary>
            /// Email ("EMAILADDR") and Email1 ("EMAIL") are separate columns. ShipInfo.Email reads
            /// Email1.
            /// </summary>
            public const string Email = "EMAILADDR";
            public const string Email1 = "EMAIL";
            public const string Email2 = "EMAIL2";
            public const string Email3 = "EMAIL3";

            public const string Fax = "FAXNUM";

            /// <summary>
            /// The IMO constant holds the CALLSIG column name, and ShipInfo.IMO is stored under it.
            /// </summary>
            public const string IMO = "CALLSIG";

            public const string Limit = "LIMIT";

            public const string MainCode = "MAINCD";
            public const string MonetrayUnit = "AMTUNIT";

            public const string OrgDiv = "ORGDIV";
            public const string OwnerCode = "RCVCUSTCD";
            public const string OwnerName = "RCVCUSTNM";

            public const string PaymentMethod = "PAYMETH";
            public const string PersonName = "PRSNNM";

            public const string Rate = "NUMREF2";

            public const string Sales = "NUMREF1";
            public const string Scale = "SCALE";
            public const string SeqNo = "SEQ1";
            public const string ShipCode = "SHIPCD";
            public const string ShipName = "SHIPNM";
            public const string SubCode = "SUBCD";
            public const string Telephone = "PHONENUM";
            /// <summary>
            /// Telephone and Telephone2 are separate columns, PHONENUM and TELNO.
            /// </summary>
            public const string Telephone2 = "TELNO";
            public const string Temp1 = "TEMP1";
            public const string UnitName = "SUBNM";
            public const string UseYN = "USEYN";

            public const string UKHO = "UKHO";
            public const string UseAOS = "AOSYN";

            public const string ItemCode = "ITEMCD";
            public const string ItemCode2 = "ITEMCD2";
            public const string ItemName = "ITEMNM";
            public const string ItemLvl1 = "ITEMLVL1";
            public const string ItemLvl2 = "ITEMLVL2";
            public const string ItemLvl3 = "ITEMLVL3";

            /// <summary>
            /// The MonNN and SalesMonNN pairs line up by number: Mon09 goes with SalesMon09
            /// ("AMT9"). The column texts drop the leading zero.
            /// </summary>
            public const string Mon12 = "MON12";
            public const string Mon09 = "MON9";
            public const string Mon06 = "MON6";
            public const string Mon03 = "MON3";

            public const string SalesMon12 = "AMT12";
            public const string SalesMon09 = "AMT9";
            public const string SalesMon06 = "AMT6";
            public const string SalesMon03 = "AMT3";
        }

        /// <summary>
        /// Values used when a column is unset, plus single-letter flag values.
        /// </summary>
        public static class Default
        {
            public const string Yes = "Y";
            public const string No = "N";

            /// <summary>
            /// ShipInfo.OrgDiv returns this value when the storage holds none.
            /// </summary>
            public const string OrgDiv = "01";
        }

        /// <summary>
        /// XML namespaces for serialization; ShipInfo's XmlType uses Default.
        /// </summary>
        public static class Namespace
        {
            public const string Default = "http://catalog.torvelin.example/2017/05/domain";
            public const string Erp     = "http://catalog.torvelin.example/2017/06/domain/erp";
        }

        /// <summary>
        /// Lower-case, hyphenated names, kept separate from the uppercase Column values.
        /// </summary>
        public static class Property
        {
            public const string Buy = "buy";
            public const string Code = "code";
            public const string Item = "item";
            public const string ItemCode = "item-code";
            public const string ItemName = "item-name";
            public const string ItemCollecton = "items";
            public const string Name = "name";
            public const string Month = "month";
            public const string Sales = "sales";
            public const string Type = "type";
            /// <summary>
            /// UseDiscount's value is just "use".
            /// </summary>
            public const string UseDiscount = "use";
            public const string Value = "value";
        }

        public static class Schema
        {
            /// <summary>
            /// "dbo" is the default schema owner in SQL Server.
            /// </summary>
            public const string Owner = "dbo";
        }

        /// <summary>
        /// Physical table names. ShipInfo is mapped to Vessel through its TableMapper attribute.
        /// </summary>
        public static class Table
        {
            public const string Code = "BA011T";
            public const string Customer = "BA020T";
            public const string Person = "BA021T_2";
            public const string Vessel = "BA025T";
            public const string Inventory = "BA026T";
            public const string UnitPrice = "BA500T";
            public const string CustDiscount = "SA020T";
            public const string CustMap = "SA150T";
            public const string CustMapDetail = "SA155T";
            public const string ProductInfo = "BA030T";
        }

        
    }
}
