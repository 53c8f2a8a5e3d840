/*
 * Pairs a discount type name with a percentage, serialized as the type and value attributes.
 * DecimalPoint derives from the percentage the fraction used in arithmetic.
 */
using System;
using System.Xml.Serialization;
using Feather.Core.Data;
using Fea = Feather.Core.Data;

namespace Catalog.External.Domain
{
    /// <summary>
    ///     <discount type="royalty" value="50">
    /// </summary>
    [XmlType(Namespace="http://catalog.example/2017/06/domain/erp")]
    [Serializable]
    public sealed class UnitDiscountRate : Fea.NotifierObject
    {
        public UnitDiscountRate() : base() { }
        /// <summary>
        /// Seeds the type and the percentage through chained SetWhenNull calls on Storage.
        /// </summary>
        public UnitDiscountRate(string type, decimal val) : base()
        {
            Storage
                .SetWhenNull("type", type)
                .SetWhenNull("value", val)
                ;
        }

        internal UnitDiscountRate(UnitDiscountRate o) : base(o) { }

        public override string ToString()
        {
            // Pads the type left-aligned to 8 characters and both numbers right-aligned to 10, so
            // a list of rates prints as fixed-width columns.
            return string.Format("{0,-8}|{1,10}|{2,10}", Type, Percent, DecimalPoint);
        }

        [XmlAttribute("type")]
        public string Type
        {
            get { return Storage.Get<string>("type", string.Empty); }
            set { this.SetValue<UnitDiscountRate>("type", value, (o) => o.Type); }
        }

        [XmlAttribute("value")]
        public decimal Percent
        {
            // The property is named Percent but is stored and serialized under "value", matching
            // the XML attribute.
            get { return Storage.Get<decimal>("value", Decimal.Zero); }
            set { this.SetValue<UnitDiscountRate>("value", value, (o) => o.Percent); }
        }

        [XmlIgnore]
        public decimal DecimalPoint
        {
            // Converts the percentage to a fraction: 50 gives 0.50, and 12.5 gives 0.125.
            get { return Percent * 0.01M;  }
        }
    }
}
