/*
 * A list of ColumnMap items, exposed by ObjectMap as its ColumnMaps property and tagged with the
 * col_maps XML type. It only forwards the List constructors for empty, sized and copied lists.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Galtalix.Data.Definitions.XmlMap
{
    [Serializable]
    [XmlType(Namespace = "http://schemas.example/data/xml_map",TypeName = "col_maps")]
    public sealed class ColumnMapCollection : List<ColumnMap>
    {
        public ColumnMapCollection()
        {
        }

        public ColumnMapCollection(int capacity) : base(capacity)
        {
        }

        public ColumnMapCollection(IList<ColumnMap> coll) : base(coll)
        {
        }
    }
}
