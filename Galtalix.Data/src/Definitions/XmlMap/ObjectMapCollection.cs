/*
 * A list of ObjectMap items, held by ORMapping.Maps and tagged with the maps XML type. Only the
 * standard List constructors are forwarded.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Galtalix.Data.Definitions.XmlMap
{
    [Serializable]
    [XmlType(Namespace = "http://schemas.example/data/xml_map", TypeName = "maps")]
    public sealed class ObjectMapCollection : List<ObjectMap>
    {
        public ObjectMapCollection()
        {
        }

        public ObjectMapCollection(int capacity) : base(capacity)
        {
        }

        public ObjectMapCollection(IList<ObjectMap> coll) : base(coll)
        {
        }
    }
}
