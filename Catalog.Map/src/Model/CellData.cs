/*
 * Holds a cell's polygon and panel lists for XML serialization, keeping both fields non-null
 * through the constructors and property setters. The add, remove and clear methods act on those
 * lists in place. Clone copies the object, then gives the copy its own cloned lists.
 */
namespace Catalog.Map.Model
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// Polygons and panels of a cell. Add and remove ignore null; Add returns its argument, so a
    /// null input returns null.
    /// </summary>
    [Serializable, XmlType(Namespace = "http://Catalog.Map.torvelin.example/2017/05/Catalog.Mapue", TypeName = "data")]
    public sealed class CellData : ICloneable
    {
        #region Fields

        private PolygonCollection __polygons = new PolygonCollection();
        private PanelCollection __panels = new PanelCollection();

        #endregion

        #region Public Constructors

        public CellData() { }

        public CellData(PolygonCollection collection)
        {
            // A null collection becomes a new empty one, so later calls never dereference null;
            // the panel list always starts empty here.
            __polygons = collection ?? new PolygonCollection();
        }

        #endregion

        #region Public Methods

        public Polygon AddPolygon(Polygon polygon)
        {
            if (polygon != null)
            {
                __polygons.Add(polygon);
            }

            return polygon;
        }

        public bool RemovePolygon(Polygon polygon)
        {
            if (polygon != null)
            {
                return __polygons.Remove(polygon);
            }

            return false;
        }

        public Panel AddPanel(Panel panel)
        {
            if (panel != null)
            {
                __panels.Add(panel);
            }

            return panel;
        }

        public bool RemovePanel(Panel panel)
        {
            if (panel != null)
            {
                return __panels.Remove(panel);
            }

            return false;
        }

        /// <summary>
        /// Clears the existing collection in place, so any reference already taken from Polygons
        /// also sees it empty.
        /// </summary>
        public void ClearPolygons() => __polygons.Clear();

        public void ClearPanels() => __panels.Clear();

        #endregion

        #region ICloneable Implements

        public object Clone()
        {
            CellData clone = null;

            clone = MemberwiseClone() as CellData;
            // MemberwiseClone alone would leave both objects sharing the same lists; replacing
            // them keeps later adds and removes on the copy away from the original.
            clone.__polygons = __polygons.Clone() as PolygonCollection;
            clone.__panels = __panels.Clone() as PanelCollection;

            return clone;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Order 1 and 2 put the polygons element before the panels element in the XML.
        /// </summary>
        [XmlArray("polygons", Order = 1), XmlArrayItem("polygon", Type = typeof(Polygon))]
        public PolygonCollection Polygons
        {
            get => __polygons;
            // Null becomes an empty collection, so the getter never returns null.
            set => __polygons = value ?? new PolygonCollection();
        }

        [XmlArray("panels", Order = 2), XmlArrayItem("panel", Type = typeof(Panel))]
        public PanelCollection Panels
        {
            get => __panels;
            set => __panels = value ?? new PanelCollection();
        }

        #endregion
    }
}
