/*
 * A serializable list of positions whose Clone returns a new list built from each position's
 * Clone.
 */
namespace Catalog.Map.Model
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Xml.Serialization;

    [Serializable, XmlType(Namespace = "http://Catalog.Map.torvelin.example/2017/05/Catalog.Mapue", TypeName = "position-coll")]
    public sealed class PositionCollection : Collection<Position>, ICloneable
    {
        #region Public Constructors

        public PositionCollection() { }

        public PositionCollection(List<Position> list) : base(list) { }

        #endregion

        #region Public Methods

        /// <summary>
        /// Each copy gets its own MapHash through Position.Clone, so hashes are not shared between
        /// the lists.
        /// </summary>
        public object Clone() => new PositionCollection(Items.Select(i => i.Clone() as Position).ToList());

        #endregion
    }
}
