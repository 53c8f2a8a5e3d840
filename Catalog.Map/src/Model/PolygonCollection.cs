/*
 * A serializable list of polygons whose Clone returns a new list built from each polygon's Clone,
 * so the copies do not share positions.
 */
namespace Catalog.Map.Model
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Xml.Serialization;

    [Serializable, XmlType(Namespace = "http://Catalog.Map.torvelin.example/2017/05/Catalog.Mapue", TypeName = "polygon-coll")]
    public sealed class PolygonCollection : Collection<Polygon>, ICloneable
    {
        #region Public Constructors

        public PolygonCollection() { }

        public PolygonCollection(List<Polygon> list) : base(list) { }

        #endregion

        #region Public Methods

        /// <summary>
        /// The "as" cast yields null for any item whose Clone does not return a Polygon.
        /// </summary>
        public object Clone() => new PolygonCollection(Items.Select(i => i.Clone() as Polygon).ToList());

        #endregion
    }
}
