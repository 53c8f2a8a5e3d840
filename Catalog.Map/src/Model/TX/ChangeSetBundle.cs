/*
 * Groups the change sets for maps, cells, positions and units of sale into one XML document with a
 * version and a type. All values live in CoreObject Storage. The constructor seeds the version and
 * three of the collections, and each collection getter passes an empty instance to SetWhenNull.
 * The category properties gather the distinct category codes from each collection.
 */
namespace Catalog.Map.Model.TX
{
    using Feather.Core.Data;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;

    [Serializable, XmlType(Namespace = "http://Catalog.Map.torvelin.example/2017/05/Catalog.Mapue")]
    public sealed class ChangeSetBundle : CoreObject
    {
        #region Public Constructors

        /// <summary>
        /// The parameterless form, which XmlSerializer needs, delegates with version 0.
        /// </summary>
        public ChangeSetBundle() : this(0) { }

        public ChangeSetBundle(int version)
        {
            // Unit-of-sales is not seeded here. Its getter supplies an empty collection on first
            // read instead.
            Storage.SetWhenNull("version", version)
                .SetWhenNull("maps", new MapChangeSetCollection())
                .SetWhenNull("cells", new CellChangeSetCollection())
                .SetWhenNull("positions", new PositionChangeSetCollection());
        }

        internal ChangeSetBundle(ChangeSetBundle o) : base(o) { }

        #endregion

        #region Public Properties

        [XmlAttribute("version")]
        public int Version
        {
            get => Storage.Get<int>("version", 0);
            set => Storage.Set("version", value);
        }

        [XmlAttribute("type")]
        public string Type
        {
            get => Storage.Get<string>("type", string.Empty);
            set => Storage.Set<string>("type", value, string.Empty);
        }

        [XmlArray("maps", Order = 1), XmlArrayItem("map")]
        public MapChangeSetCollection Maps
        {
            get => Storage.SetWhenNull("maps", new MapChangeSetCollection()).Get<MapChangeSetCollection>("maps");
            set => Storage.Set("maps", value);
        }

        [XmlArray("cells", Order = 2), XmlArrayItem("cell")]
        public CellChangeSetCollection Cells
        {
            get => Storage.SetWhenNull("cells", new CellChangeSetCollection()).Get<CellChangeSetCollection>("cells");
            set => Storage.Set("cells", value);
        }

        [XmlArray("positions", Order = 3), XmlArrayItem("position")]
        public PositionChangeSetCollection Positions
        {
            get => Storage.SetWhenNull("positions", new PositionChangeSetCollection()).Get<PositionChangeSetCollection>("positions");
            set => Storage.Set("positions", value);
        }

        [XmlArray("unit-of-sales", Order = 4), XmlArrayItem("unit-of-sale")]
        public UnitOfSaleChangeSetCollection UnitOfSales
        {
            // The default collection is given to SetWhenNull, then the stored one is returned, so
            // items added to it stay in the bundle.
            get => Storage.SetWhenNull("unit-of-sales", new UnitOfSaleChangeSetCollection()).Get<UnitOfSaleChangeSetCollection>("unit-of-sales");
            set => Storage.Set("unit-of-sales", value);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// This is deferred LINQ: it reflects the current contents each time it is enumerated.
        /// Distinct keeps the first occurrence of each code, for example "A","B","A" gives "A","B".
        /// </summary>
        public IEnumerable<string> MapCategories { get => Maps.Select(f => f.CategoryCode).Distinct(); }

        public IEnumerable<string> CellCategories { get => Cells.Select(f => f.CategoryCode).Distinct(); }

        public IEnumerable<string> PositionCategories { get => Positions.Select(f => f.CategoryCode).Distinct(); }

        public IEnumerable<string> UnitOfSalesCategories { get => UnitOfSales.Select(f => f.CategoryCode).Distinct(); }

        #endregion
    }
}
