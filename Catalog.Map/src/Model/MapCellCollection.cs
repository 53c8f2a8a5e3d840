/*
 * A serializable list of map cells whose Clone returns a new list built from each cell's own
 * Clone.
 */
namespace Catalog.Map.Model
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Xml.Serialization;

    [Serializable, XmlType(Namespace = "http://Catalog.Map.torvelin.example/2017/05/Catalog.Mapue", TypeName = "cell-coll")]
    public sealed class MapCellCollection : Collection<MapCell>, ICloneable
    {
        #region Public Constructors

        public MapCellCollection() { }

        /// <summary>
        /// Collection&lt;T&gt; wraps the given list rather than copying it, so later changes to
        /// that list show through this collection.
        /// </summary>
        public MapCellCollection(List<MapCell> list) : base(list) { }

        #endregion

        #region Public Methods

        public object Clone() => new MapCellCollection(Items.Select(i => i.Clone() as MapCell).ToList());

        #endregion
    }
}
