/*
 * Represents one pairing of a property with a column inside an ObjectMap, kept as two attributes
 * in the inherited __Val store. ObjectMap creates it, passing itself as the parent, either while
 * reading XML or when mapping a selector. The own ReadXml and WriteXml let ObjectMap read and
 * write it as a single col_map element carrying property and column attributes.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Galtalix.Data.Definitions.XmlMap
{
    [Serializable]
    [XmlType(Namespace = "http://schemas.example/data/xml_map",TypeName = "col_map")]
    public sealed class ColumnMap : XMap, IXmlSerializable
    {
        private readonly ObjectMap __parent;

        public ColumnMap(ObjectMap parent)
        {
            this.__parent = parent;
        }

        [XmlAttribute(AttributeName = "property")]
        public String PropertyName
        {
            get => this.__Val.Get<string>("property", string.Empty);
            set => this.__Val.Set("property", value, string.Empty, true);
        }

        [XmlAttribute(AttributeName = "column")]
        public String ColumnName
        {
            get => this.__Val.Get<string>("column", string.Empty);
            set => this.__Val.Set("column", value, string.Empty, true);
        }

        /// <summary>
        /// A name made only of whitespace counts as absent, for this flag and for HasColumnName.
        /// </summary>
        [XmlIgnore]
        public bool HasPropertyName => !string.IsNullOrWhiteSpace(this.PropertyName);

        [XmlIgnore]
        public bool HasColumnName => !string.IsNullOrWhiteSpace(this.ColumnName);

        XmlSchema IXmlSerializable.GetSchema() => null;

        /// <summary>
        /// Only the two attributes are read, and the reader is left on the col_map element, so the
        /// caller's read loop goes on advancing past it. A missing attribute gives null from
        /// GetAttribute.
        /// </summary>
        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            this.PropertyName = reader.GetAttribute("property");
            this.ColumnName = reader.GetAttribute("column");
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            // The element tag is written here rather than by the caller, because
            // ObjectMap.WriteXml opens only the col_maps container and then calls this for each
            // item.
            writer.WriteStartElement("col_map");

            //col_map.property
            writer.WriteAttributeString("property", this.PropertyName);

            //col_map.column
            writer.WriteAttributeString("column", this.ColumnName);

            writer.WriteEndElement();
        }
    }
}
