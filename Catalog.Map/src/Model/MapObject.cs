/*
 * The root map object, kept in CoreObject Storage under the keys "metadata", "cells" and
 * "unit-of-sales". The getters pass a fresh empty instance to SetWhenNull before each read, so
 * callers can add to Cells or UnitOfSales straight away. Lookups compare names, scales and ids
 * with invariant culture, ignoring case. Reorder renumbers the polygons and positions in every
 * cell in place.
 */
namespace Catalog.Map.Model
{
    using Feather.Core.Data;
    using System;
    using System.Linq;
    using System.Xml.Serialization;

    [Serializable, XmlType(Namespace = "http://Catalog.Map.torvelin.example/2017/05/Catalog.Mapue", TypeName = "map")]
    public sealed class MapObject : CoreObject
    {
        #region Public Constructors

        public MapObject() { }

        public MapObject(MapMetadata metadata, MapCellCollection cells, UnitOfSaleCollection units)
        {
            // Each argument goes to SetWhenNull under its key. Where an argument is null, the
            // property getters later fall back to new empty instances.
            Storage.SetWhenNull("metadata", metadata)
                .SetWhenNull("cells", cells)
                .SetWhenNull("unit-of-sales", units);
        }

        internal MapObject(CoreObject o) : base(o) { }

        #endregion

        #region Public Methods

        public MapObject AddCell(MapCell cell)
        {
            if (cell == null) return this;

            Cells.Add(cell);
            return this;
        }

        public MapObject AddUnitOfSale(UnitOfSale uos)
        {
            if (uos == null) return this;

            UnitOfSales.Add(uos);
            return this;
        }

        public MapCell FindCell(string name, string scale)
        {
            // Both name and scale must match, ignoring case. The first match is returned, or null
            // when none matches.
            return Cells.FirstOrDefault(c => c.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase)
                && c.Scale.Equals(scale, StringComparison.InvariantCultureIgnoreCase));
        }

        public MapCellCollection FindCells(string name)
        {
            // The new collection holds the same cell instances, not clones, so edits to the
            // results change this map's cells.
            return new MapCellCollection(Cells.Where(c => c.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase)).ToList());
        }

        public UnitOfSale FindUnitOfSale(string id)
        {
            return UnitOfSales.FirstOrDefault(uos => uos.Id.Equals(id, StringComparison.InvariantCultureIgnoreCase));
        }

        public bool RemoveCell(MapCell cell)
        {
            if (cell == null) return false;
            // Collection.Remove uses Equals. MapCell does not override it, so only the very same
            // instance is removed.
            return Cells.Remove(cell);
        }

        public bool RemoveUnitOfSale(UnitOfSale uos)
        {
            if (uos == null) return false;
            return UnitOfSales.Remove(uos);
        }

        public override string ToString()
        {
            return string.Join(" | ", Storage.Keys.Select(k => k + "=" + Storage.Get<Object>(k).ToString()).ToArray());
        }

        public MapObject Reorder()
        {
            // The counters are short, matching the No fields, so they can only number up to
            // short.MaxValue items.
            short polygonIndex = 0;
            short positionIndex = 0;

            foreach (MapCell cell in Cells)
            {
                // Polygon numbering restarts at 0 for each cell. For example, a cell with polygons
                // of 3 and 2 positions gives polygons 0 and 1, with positions 0,1,2 and 0,1.
                polygonIndex = 0;

                foreach (Polygon polygon in cell.Data.Polygons)
                {
                    polygon.No = polygonIndex++;
                    // Position numbering restarts at 0 for each polygon, so position numbers are
                    // unique only within their polygon.
                    positionIndex = 0;

                    foreach (Position position in polygon.Positions)
                    {
                        position.No = positionIndex++;
                    }
                }
            }

            return this;
        }

        #endregion

        #region Public Properties

        [XmlElement("metadata", Order = 0)]
        public MapMetadata Metadata
        {
            // Metadata comes first in the XML (Order = 0), ahead of cells and units of sale.
            get => Storage.SetWhenNull("metadata", new MapMetadata()).Get<MapMetadata>("metadata");
            set => Storage.Set("metadata", value);
        }

        /// <summary>
        /// Cells carry Order = 1 in the XML ordering, after metadata.
        /// </summary>
        [XmlArray("cells", Order = 1), XmlArrayItem("cell", Type = typeof(MapCell))]
        public MapCellCollection Cells
        {
            get => Storage.SetWhenNull("cells", new MapCellCollection()).Get<MapCellCollection>("cells");
            set => Storage.Set("cells", value);
        }

        [XmlArray("unit-of-sales", Order = 2), XmlArrayItem("unit-of-sale", Type = typeof(UnitOfSale))]
        public UnitOfSaleCollection UnitOfSales
        {
            get => Storage.SetWhenNull("unit-of-sales", new UnitOfSaleCollection()).Get<UnitOfSaleCollection>("unit-of-sales");
            set => Storage.Set("unit-of-sales", value);
        }

        [XmlIgnore]
        public bool HasCells { get => 0 < Cells.Count; }

        [XmlIgnore]
        public bool HasUnitOfSales { get => 0 < UnitOfSales.Count; }

        #endregion
    }
}
