/*
 * Maps rows of table BA030T to an object whose properties read and write the inherited Storage,
 * keyed by column name. String columns default to an empty string and SCALE defaults to zero. No
 * schema is set in the mapper attribute.
 */
using System;
using System.Xml.Serialization;
using Galtalix.Data.Definitions;
using Feather.Core.Data;

namespace Catalog.External.Domain
{
    /// <summary>
    /// Maps the product table keyed by item code.
    /// </summary>
    [TableMapper("BA030T", MapTo = typeof(ProductInfo))]
    [Serializable]
    public sealed class ProductInfo : CoreObject
    {
        public ProductInfo()
        { 
        }

        /// <summary>
        /// Copy constructor used to duplicate an existing product object.
        /// </summary>
        internal ProductInfo(ProductInfo o) : base(o)
        {
            
        }

        /// <summary>
        /// ItemCode is the only column marked as primary key. ITEMCD2 is an ordinary column and
        /// takes no part in identifying the row.
        /// </summary>
        [ColumnDefinition("ITEMCD", PrimaryKey = true)]
        public string ItemCode { get { return this.Storage.Get<string>("ITEMCD", string.Empty); } set { this.Storage.Set("ITEMCD", value); } }

        [ColumnDefinition("ITEMNM")]
        public string ItemName { get { return this.Storage.Get<string>("ITEMNM", string.Empty); } set { this.Storage.Set("ITEMNM", value); } }

        [ColumnDefinition("ITEMCD2")]
        public string ItemCode2 { get { return this.Storage.Get<string>("ITEMCD2", string.Empty); } set { this.Storage.Set("ITEMCD2", value); } }

        [ColumnDefinition("ITEMLVL1")]
        public string ItemLvl1 { get { return this.Storage.Get<string>("ITEMLVL1", string.Empty); } set { this.Storage.Set("ITEMLVL1", value); } }

        [ColumnDefinition("ITEMLVL2")]
        public string ItemLvl2 { get { return this.Storage.Get<string>("ITEMLVL2", string.Empty); } set { this.Storage.Set("ITEMLVL2", value); } }

        [ColumnDefinition("ITEMLVL3")]
        public string ItemLvl3 { get { return this.Storage.Get<string>("ITEMLVL3", string.Empty); } set { this.Storage.Set("ITEMLVL3", value); } }

        [ColumnDefinition("EDITION")]
        public string Edition { get { return this.Storage.Get<string>("EDITION", string.Empty); } set { this.Storage.Set("EDITION", value); } }

        /// <summary>
        /// Scale is the one numeric column, read as a decimal with zero as the default, so an unset
        /// scale reads the same as a stored zero.
        /// </summary>
        [ColumnDefinition("SCALE")]
        public decimal Scale { get { return this.Storage.Get<decimal>("SCALE", decimal.Zero); } set { this.Storage.Set("SCALE", value); } }
    }
}
