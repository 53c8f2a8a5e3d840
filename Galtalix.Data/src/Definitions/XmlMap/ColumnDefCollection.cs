/*
 * A list of ColumnDef items under the XML type name col_defs. It adds nothing to List beyond
 * constructors for an empty list, a sized list and a copied list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Galtalix.Data.Definitions.XmlMap
{
    [Serializable]
    [XmlType(TypeName = "col_defs")]
    public sealed class ColumnDefCollection : List<ColumnDef>
    {
        public ColumnDefCollection()
        {
        }

        public ColumnDefCollection(int capacity) : base(capacity)
        {
        }

        public ColumnDefCollection(IList<ColumnDef> coll) : base(coll)
        {
        }
    }
}
