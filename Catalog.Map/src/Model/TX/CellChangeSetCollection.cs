/*
 * A serializable list of cell change sets whose Clone returns a new list built from each item's
 * Clone.
 */
namespace Catalog.Map.Model.TX
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Xml.Serialization;

    [Serializable, XmlType(Namespace = "http://Catalog.Map.torvelin.example/2017/05/Catalog.Mapue")]
    public sealed class CellChangeSetCollection : Collection<CellChangeSet>, ICloneable
    {
        #region Public Constructors

        public CellChangeSetCollection() { }

        public CellChangeSetCollection(List<CellChangeSet> list) : base(list) { }

        #endregion

        #region Public Methods

        /// <summary>
        /// Each item is cloned through the base ChangeSet.Clone and cast with "as". An item whose
        /// clone is not a CellChangeSet ends up as null in the new list.
        /// </summary>
        public object Clone() => new CellChangeSetCollection(Items.Select(i => i.Clone() as CellChangeSet).ToList());

        #endregion
    }
}
