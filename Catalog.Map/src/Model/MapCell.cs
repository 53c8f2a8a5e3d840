/*
 * Holds one map cell: its text attributes, the geometry inside CellData, a hash and a data state.
 * The XML attributes and Order values fix how it serializes. The string setters turn null into a
 * default, so the getters never return null for those fields, except CancelStatus. AddPolygon and
 * RemovePolygon edit the polygon list held in Data and return the same cell, so calls can be
 * chained. Normalize fills an empty unit id and an empty scale from other values already on the
 * cell. Clone copies the cell together with its hash and data.
 */
namespace Catalog.Map.Model
{
    using Feather.Core.Data;
    using System;
    using System.Xml.Serialization;

    [Serializable, XmlType(Namespace = "http://Catalog.Map.torvelin.example/2017/05/Catalog.Mapue", TypeName = "cell")]
    public sealed class MapCell : ICloneable, IDataState, IMapHash
    {
        #region Fields

        private string __name = string.Empty;
        private string __title = string.Empty;
        private string __edition = string.Empty;
        private string __scale = string.Empty;
        private string __unitId = string.Empty;
        private string __catno = string.Empty;
        /// <summary>
        /// Usage starts as "0", and its setter turns null back into "0" rather than into an empty
        /// string.
        /// </summary>
        private string __usage = "0";
        /// <summary>
        /// Backs CancelStatus. Unlike the other string fields, its setter stores null unchanged.
        /// IsCancelled reads this field.
        /// </summary>
        private string __se = string.Empty;
        private DataState __state = DataState.Unchanged;
        private CellData __data = new CellData();
        private MapHash __hash = new MapHash(0);

        #endregion

        #region Public Constructors

        public MapCell() { }

        public MapCell(string name, string title)
        {
            __name = name;
            __title = title;
        }

        #endregion

        #region Public Methods

        public MapCell AddPolygon(Polygon polygon)
        {
            // A null polygon is ignored. The cell is still returned so that chained calls keep
            // working.
            if (polygon == null) return this;

            Data.Polygons.Add(polygon);
            return this;
        }

        public MapCell RemovePolygon(Polygon polygon)
        {
            if (polygon == null) return this;

            // The removal goes through the list's equality check. Polygon overrides Equals to
            // compare positions, so if the list uses it, the first polygon with the same points is
            // removed, even if it is a different instance.
            Data.Polygons.Remove(polygon);
            return this;
        }

        public override string ToString() => string.Format("{0} | {1} | {2}", __name, __scale, __title);

        #endregion

        #region ICloneable Implements

        public object Clone()
        {
            // MemberwiseClone copies the strings and the state by reference, which is harmless
            // because strings are immutable. The two object fields are then replaced, so the clone
            // does not share the hash or the data objects with this cell.
            MapCell clone = MemberwiseClone() as MapCell;

            clone.__hash = __hash.Clone() as MapHash;
            clone.__data = __data.Clone() as CellData;

            return clone;
        }

        #endregion

        #region Internal Methods

        internal MapCell Normalize()
        {
            // An empty unit id falls back to the catalogue number. For example, with UnitId "" and
            // CatalogueNumber "X1", UnitId becomes "X1". A unit id that is already set is kept.
            __unitId = string.IsNullOrEmpty(__unitId) ? __catno : __unitId;

            if (string.IsNullOrEmpty(__scale))
            {
                // Only an empty scale is replaced, taking the panels' MaxScale from the cell data.
                // A scale that is already set wins.
                __scale = __data.Panels.MaxScale;
            }

            return this;
        }

        #endregion

        #region Public Properties

        [XmlAttribute("name")]
        public string Name
        {
            get => __name;
            set => __name = value ?? string.Empty;
        }

        [XmlElement("title", Order = 1)]
        public string Title
        {
            get => __title;
            set => __title = value ?? string.Empty;
        }

        [XmlElement("edition", Order = 2)]
        public string Edition
        {
            get => __edition;
            set => __edition = value ?? string.Empty;
        }

        [XmlElement("scale", Order = 3)]
        public string Scale
        {
            get => __scale;
            set => __scale = value ?? string.Empty;
        }

        [XmlElement("usage", Order = 4)]
        public string Usage
        {
            get => __usage;
            set => __usage = value ?? "0";
        }

        [XmlElement("id", Order = 5)]
        public string UnitId
        {
            get => __unitId;
            set => __unitId = value ?? string.Empty;
        }

        [XmlElement("data", Order = 6)]
        public CellData Data
        {
            get => __data;
            set => __data = value ?? new CellData();
        }

        [XmlElement("hash", Order = 7)]
        public MapHash Hash
        {
            get => __hash;
            set => __hash = value ?? new MapHash();
        }

        [XmlElement("data-state", Order = 8)]
        public DataState State
        {
            get => __state;
            set => __state = value;
        }

        [XmlIgnore]
        public string CancelStatus
        {
            get => __se;
            set => __se = value;
        }

        /// <summary>
        /// CatalogueNumber is marked XmlIgnore, so it is not written out. A deserialized cell
        /// therefore has it empty until it is set again, and Normalize then has nothing to copy.
        /// </summary>
        [XmlIgnore]
        public string CatalogueNumber
        {
            get => __catno;
            set => __catno = value ?? string.Empty;
        }

        [XmlIgnore]
        public bool IsCancelled { get => "Y".Equals(__se); }

        #endregion
    }
}
