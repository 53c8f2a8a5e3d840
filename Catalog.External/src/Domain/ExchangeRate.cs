/*
 * Represents one exchange-rate row of table BA011T, keyed by MainCode and SubCode. Values are kept
 * in the inherited Storage under their column names and read with string.Empty or 0.0M as
 * defaults. The three decimals come from generic reference columns whose numbering does not follow
 * the property order: Buy reads NUMREF3, Sales reads NUMREF1 and Rate reads NUMREF2. XmlType names
 * the element "exchange-rate".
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
    /// [BA011T] [Domain Class] [환율 테이블]
    /// </summary>
    [TableMapper("BA011T", MapTo = typeof(ExchangeRate))]
    [XmlType("exchange-rate", Namespace= "http://catalog.example/2017/05/domain")]
    [Serializable]
    public sealed class ExchangeRate : Fea.NotifierObject
    {
        /// <summary>
        /// Public parameterless constructor for XmlSerializer.
        /// </summary>
        public ExchangeRate() : base() { }
        internal ExchangeRate(ExchangeRate o) : base(o) { }

        /// <summary>
        /// MAINCD
        /// </summary>
        [ColumnDefinition("MAINCD", PrimaryKey = true, Ordinal = 1)]
        public string MainCode
        {
            get { return Storage.Get<string>("MAINCD", string.Empty); }
            set { this.SetValue<ExchangeRate>("MAINCD", value, (o) => o.MainCode); }
        }

        /// <summary>
        /// SUBCD
        /// </summary>
        [ColumnDefinition("SUBCD", PrimaryKey = true, Ordinal = 2)]
        public string SubCode
        {
            get { return Storage.Get<string>("SUBCD", string.Empty); }
            set { this.SetValue<ExchangeRate>("SUBCD", value, (o) => o.SubCode); }
        }

        /// <summary>
        /// SUBNM
        /// </summary>
        [ColumnDefinition("SUBNM", Ordinal = 3)]
        public string UnitName
        {
            get { return Storage.Get<string>("SUBNM", string.Empty); }
            set { this.SetValue<ExchangeRate>("SUBNM", value, (o) => o.UnitName); }
        }

        /// <summary>
        /// NUMREF3
        /// </summary>
        [ColumnDefinition("NUMREF3", Ordinal = 4)]
        public decimal Buy
        {
            // Bound to NUMREF3 even though it is the first decimal by Ordinal; changing the key
            // here without changing the attribute would split the two.
            get { return Storage.Get<decimal>("NUMREF3", 0.0M); }
            set { this.SetValue<ExchangeRate>("NUMREF3", value, (o) => o.Buy); }
        }

        /// <summary>
        /// NUMREF1
        /// </summary>
        [ColumnDefinition("NUMREF1", Ordinal = 5)]
        public decimal Sales
        {
            // Reads NUMREF1; the getter key, the setter key and the ColumnDefinition name must all
            // match.
            get { return Storage.Get<decimal>("NUMREF1", 0.0M); }
            set { this.SetValue<ExchangeRate>("NUMREF1", value, (o) => o.Sales); }
        }

        /// <summary>
        /// NUMREF2
        /// </summary>
        [ColumnDefinition("NUMREF2", Ordinal = 6)]
        public decimal Rate
        {
            // A missing rate reads as 0.0M, so a caller that divides by Rate has to handle zero,
            // since decimal division by zero throws.
            get { return Storage.Get<decimal>("NUMREF2", 0.0M); }
            set { this.SetValue<ExchangeRate>("NUMREF2", value, (o) => o.Rate); }
        }
    }
}
