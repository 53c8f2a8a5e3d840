/*
 * Binds one class, named by TypeName and optionally located through an assembly file and a probing
 * folder, to the table columns of its parent ORMapping through a list of ColumnMaps. Its values
 * live in the inherited __Val store. ReadXml and WriteXml handle a map element with id and
 * type_name attributes, the two location elements and a col_maps container. GetPlainObjectType
 * turns the stored names back into a Type, and the Map methods add column pairings from property
 * selector expressions.
 */
using Galtalix.Data.Definitions.Helper;

using System;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Galtalix.Data.Definitions.XmlMap
{
    [Serializable]
    [XmlType(Namespace = "http://schemas.example/data/xml_map", TypeName="map")]
    public sealed class ObjectMap : XMap, IXmlSerializable
    {
        /// <summary>
        /// Set only by the constructor that takes a parent. An ObjectMap made with the
        /// parameterless constructor has a null ORM, which makes the column-name Map overload do
        /// nothing.
        /// </summary>
        private ORMapping __parent;

        public ObjectMap()
        {
        }

        public ObjectMap(ORMapping parent)
        {
            this.__parent = parent;
        }

        [XmlAttribute(AttributeName = "id")]
        public String ID
        {
            get => this.__Val.Get<string>("id", string.Empty);
            set => this.__Val.Set("id", value, string.Empty, true);
        }

        [XmlAttribute(AttributeName = "type_name")]
        public String TypeName
        {
            get => this.__Val.Get<string>("type_name", string.Empty);
            set => this.__Val.Set("type_name", value, string.Empty, true);
        }

        [XmlElement(ElementName = "assembly_file", Order = 1)]
        public String AssemblyFile
        {
            get => this.__Val.Optional<string>("assembly_file");
            set => this.__Val.Set("assembly_file", value);
        }

        [XmlElement(ElementName = "probing_path", Order = 2)]
        public String ProbingPath
        {
            get => this.__Val.Optional<string>("probing_path");
            set => this.__Val.Set("probing_path", value);
        }

        [XmlIgnore]
        public bool HasAssemblyFile => !string.IsNullOrWhiteSpace(this.AssemblyFile);

        /// <summary>
        /// True only when the folder exists on the current machine, not merely when a path is
        /// stored. A null path gives false.
        /// </summary>
        [XmlIgnore]
        public bool HasProbingPath => Directory.Exists(this.ProbingPath);

        [XmlArray("col_maps", Order = 3)]
        [XmlArrayItem("col_map")]
        public ColumnMapCollection ColumnMaps => this.__Val.SetWhenNull("col_maps", new ColumnMapCollection()).Get<ColumnMapCollection>("col_maps");

        [XmlIgnore]
        public bool HasColumnMaps => null != this.ColumnMaps && this.ColumnMaps.Any();

        [XmlIgnore]
        public ORMapping ORM => this.__parent;

        XmlSchema IXmlSerializable.GetSchema() => null;

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            // Every attribute is copied under its own name, so id and type_name fill ID and
            // TypeName.
            for (var ati = 0; ati < reader.AttributeCount; ati++)
            {
                reader.MoveToAttribute(ati);
                this.__Val.Set(reader.Name, reader.Value);
            }

            // The reader has to move back from the last attribute to the element first, because
            // IsEmptyElement is false while positioned on an attribute.
            reader.MoveToElement();

            // A self-closing map has no end tag, so reading on would run into the nodes of the
            // next sibling.
            if (reader.IsEmptyElement)
            {
                return;
            }

            while (reader.Read())
            {
                // col_map items are collected wherever they appear before the map's end tag. The
                // col_maps container element itself is simply passed over.
                if ("col_map" == reader.Name && reader.IsStartElement())
                {
                    IXmlSerializable IXmlColMap = new ColumnMap(this);
                    IXmlColMap.ReadXml(reader);
                    this.ColumnMaps.Add(IXmlColMap as ColumnMap);
                }
                else if ("assembly_file" == reader.Name && reader.IsStartElement())
                {
                    // Read moves onto the text node, whose Value is the element content. An empty
                    // element leaves the property unchanged.
                    if (!reader.IsEmptyElement && reader.Read())
                    {
                        this.AssemblyFile = reader.Value;
                    }
                }

                else if ("probing_path" == reader.Name && reader.IsStartElement())
                {
                    if (!reader.IsEmptyElement && reader.Read())
                    {
                        this.ProbingPath = reader.Value;
                    }
                }
                else if ("map" == reader.Name && !reader.IsStartElement())
                {
                    // Stopping on the end tag lets the ORMapping read loop carry on with the
                    // following nodes.
                    break;
                }
            }
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("map");

            // map.type_name
            writer.WriteAttributeString("type_name", this.TypeName);

            // map.id
            writer.WriteAttributeString("id", this.ID);

            // probing_path
            if (this.HasProbingPath && this.HasAssemblyFile)
            {
                // probing_path.1
                writer.WriteElementString("probing_path", this.ProbingPath);

                // assembly_file.2
                writer.WriteElementString("assembly_file", this.AssemblyFile);
            }

            // col_maps.3
            if (this.HasColumnMaps)
            {
                writer.WriteStartElement("col_maps");
                this.ColumnMaps.Cast<IXmlSerializable>().ToList().ForEach(map => map.WriteXml(writer));
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        public Type GetPlainObjectType()
        {
            // When both the folder and the file name are present, any failure to load the assembly
            // or find the type returns null, without falling back to Type.GetType below.
            if (this.HasProbingPath && this.HasAssemblyFile)
            {
                try
                {
                    var assemblyPathFileName = Path.Combine(this.ProbingPath, this.AssemblyFile);
                    var customAssembly = Assembly.LoadFrom(assemblyPathFileName);
                    if (null != customAssembly)
                    {
                        // The type lookup ignores case and throws when the type is missing, which
                        // the catch turns into null.
                        return customAssembly.GetType(this.TypeName, true, true);
                    }
                }
                catch (Exception)
                {
                    return null;
                }
            }

            try
            {
                // With a plain full name, Type.GetType searches only the calling assembly and the
                // core library. A type from another assembly resolves here only if TypeName is
                // assembly-qualified.
                return Type.GetType(this.TypeName, true, true);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public ObjectMap Map<TObject>(string columnName, Expression<Func<TObject, object>> selector) where TObject : class
        {
            if (null == this.ORM)
            {
                return this;
            }

            // The ColumnMap takes the ColumnDef's own spelling of the name, so mapping "user_name"
            // against a definition named "User_Name" stores "User_Name".
            var property = DBColumnHelper.Property(selector);
            var columnDef = this.ORM.FindColumnDef(columnName);

            if (string.IsNullOrWhiteSpace(property) || null == columnDef)
            {
                return this;
            }

            // There is no duplicate check, so mapping the same property twice adds two entries.
            this.ColumnMaps.Add(new ColumnMap(this)
            {
                PropertyName = property,
                ColumnName = columnDef.ColumnName,
            });

            return this;
        }

        public ObjectMap Map<TObject>(ColumnDef columnDef, Expression<Func<TObject, object>> selector)
            where TObject : class
        {
            // Unlike the overload above, this one needs no ORM parent and does not check that the
            // ColumnDef is defined there.
            var property = DBColumnHelper.Property(selector);

            if (string.IsNullOrWhiteSpace(property) || null == columnDef)
            {
                return this;
            }

            this.ColumnMaps.Add(new ColumnMap(this)
            {
                PropertyName = property,
                ColumnName = columnDef.ColumnName,
            });

            return this;
        }
    }
}
