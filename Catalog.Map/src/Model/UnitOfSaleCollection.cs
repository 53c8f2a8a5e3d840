/*
 * A serializable list of units of sale, under its own XML type name, whose Clone returns a new
 * list built from each unit's Clone.
 */
namespace Catalog.Map.Model
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Xml.Serialization;

    [Serializable, XmlType("unit-of-sale-coll", Namespace = "http://Catalog.Map.torvelin.example/2017/05/Catalog.Mapue")]
    public sealed class UnitOfSaleCollection : Collection<UnitOfSale>, ICloneable
    {
        #region Public Constructors

        public UnitOfSaleCollection() { }

        /// <summary>
        /// It accepts any IList, and Collection&lt;T&gt; wraps that list rather than copying it, so
        /// the two share their contents.
        /// </summary>
        public UnitOfSaleCollection(IList<UnitOfSale> list) : base(list) { }

        #endregion

        #region Public Methods

        public object Clone() => new UnitOfSaleCollection(Items.Select(i => i.Clone() as UnitOfSale).ToList());

        #endregion
    }
}
