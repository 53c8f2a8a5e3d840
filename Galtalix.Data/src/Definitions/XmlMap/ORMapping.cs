/*
 * Holds one table or view description as attributes in the inherited __Val store, together with
 * its column definitions and the object maps that bind classes to those columns. A mapping is
 * built from a class's TableMapperAttribute and cached column definitions through Extract,
 * assembled by hand through the Add, Map and Merge methods, or read from XML. Save, LoadFrom,
 * LoadXml and ToXml all go through XmlSerializerUtil, which reaches the custom ReadXml and
 * WriteXml. Column definitions are kept unique by column name, ignoring case, and object maps by
 * id plus type name. The add, merge and remove paths all rely on those same Find lookups.
 */
using Galtalix.Common.Utils;
using Galtalix.Data.Core;
using Galtalix.Data.Core.Assets;
using Galtalix.Data.Definitions.Helper;
using Galtalix.Data.Definitions.Import;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Galtalix.Data.Definitions.XmlMap
{
    [Serializable]
    [XmlRoot(ElementName = "or_mapping", Namespace = "http://schemas.example/data/xml_map")]
    public sealed class ORMapping : XMap, ITableMapper, IXmlSerializable
    {
        /// <summary>
        /// Both collections are assigned at construction so that ReadXml can append to them
        /// straight away.
        /// </summary>
        public ORMapping()
        {
            this.Columns = new ColumnDefCollection();
            this.Maps = new ObjectMapCollection();
        }

        [XmlAttribute(AttributeName = "db_name")]
        public String Database
        {
            // Database is read through Optional with no default, unlike the other string
            // properties here, which fall back to an empty string.
            get => this.__Val.Optional<string>("db_name");
            set => this.__Val.Set("db_name", value);
        }

        [XmlAttribute(AttributeName = "local_name")]
        public String LocalName
        {
            get => this.__Val.Optional<string>("local_name", string.Empty);
            set => this.__Val.Set("local_name", value, string.Empty);
        }

        [XmlAttribute(AttributeName = "table_schema")]
        public String Schema
        {
            get => this.__Val.Optional<string>("table_schema", string.Empty);
            set => this.__Val.Set("table_schema", value, string.Empty, true);
        }

        [XmlAttribute(AttributeName = "server_name")]
        public String Server
        {
            get => this.__Val.Optional<string>("server_name", string.Empty);
            set => this.__Val.Set("server_name", value, string.Empty, true);
        }

        [XmlAttribute(AttributeName = "table_name")]
        public String Source
        {
            // Source is the table or view name. Merge requires it to be exactly equal, case
            // included, before two mappings are combined.
            get => this.__Val.Get<string>("table_name");
            set => this.__Val.Set("table_name", value, string.Empty, true);
        }

        [XmlAttribute(AttributeName = "view", Type = typeof(bool))]
        public Boolean View
        {
            // The flag is kept as a lowercase string so that WriteXml can emit it as an attribute
            // like the others. XmlConvert.ToBoolean accepts true, false, 1 and 0. Setting true
            // stores "true", and with no stored value the getter reads the default "False" lowered
            // to "false".
            get => XmlConvert.ToBoolean(this.__Val.Get<string>("view", bool.FalseString).ToLower());
            set => this.__Val.Set("view", value.ToString().ToLower(), bool.FalseString.ToLower());
        }

        [XmlArray("col_defs")]
        [XmlArrayItem("col_def")]
        public ColumnDefCollection Columns
        {
            // Stored under the key col_defs. WriteXml skips this key in its attribute pass and
            // writes the collection as child elements instead.
            get => this.__Val.SetWhenNull("col_defs", new ColumnDefCollection()).Get<ColumnDefCollection>("col_defs");
            set => this.__Val.Set("col_defs", value, new ColumnDefCollection());
        }

        [XmlArray("col_maps")]
        [XmlArrayItem("col_map")]
        public ObjectMapCollection Maps
        {
            // Stored under the key maps, the other key that WriteXml leaves out of its attribute
            // pass.
            get => this.__Val.SetWhenNull("maps", new ObjectMapCollection()).Get<ObjectMapCollection>("maps");
            set => this.__Val.Set("maps", value, new ObjectMapCollection());
        }

        /// <summary>
        /// An explicit interface property with its own backing field rather than a __Val entry, so
        /// WriteXml never writes it.
        /// </summary>
        object ITableMapper.MapTo { get; set; }

        #region Save & Load

        /// <summary>
        /// Writes the container element and lets each item write its own element inside it. A null
        /// or empty sequence writes nothing at all, not even an empty container.
        /// </summary>
        private void _WXml<TObject>(XmlWriter writer, string containerXmlTagName, IEnumerable<TObject> elements) where TObject : class, IXmlSerializable
        {
            if (null == elements || !elements.Any())
            {
                return;
            }

            writer.WriteStartElement(containerXmlTagName);
            foreach (var element in elements)
            {
                element.WriteXml(writer);
            }

            writer.WriteEndElement();
        }

        XmlSchema IXmlSerializable.GetSchema() => null;

        /// <summary>
        /// Every attribute on the root element is copied into __Val under its own name, so db_name,
        /// table_name and any other attribute become the matching property values.
        /// </summary>
        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            for (var ati = 0; ati < reader.AttributeCount; ati++)
            {
                reader.MoveToAttribute(ati);
                this.__Val.Set(reader.Name, reader.Value, string.Empty, true);
            }

            // The loop scans every following node, so col_def and map start elements are picked up
            // at any depth, inside or outside their containers. It stops at the or_mapping end
            // tag. ObjectMap.ReadXml reads its own subtree up to its end tag before control comes
            // back here.
            while (reader.Read())
            {
                if ("col_def" == reader.Name && reader.IsStartElement())
                {
                    IXmlSerializable IXmlCD = null;
                    IXmlCD = new ColumnDef(this);
                    IXmlCD.ReadXml(reader);
                    // AddColumnDef drops a column whose name is already defined, so a file that
                    // lists the same column twice keeps only the first.
                    this.AddColumnDef(IXmlCD as ColumnDef);
                }
                else if ("map" == reader.Name && reader.IsStartElement())
                {
                    IXmlSerializable IXmlCM = null;
                    IXmlCM = new ObjectMap(this);
                    IXmlCM.ReadXml(reader);
                    // AddObjectMap likewise keeps only the first map for a given id and type name.
                    this.AddObjectMap(IXmlCM as ObjectMap);
                }
                else if ("or_mapping" == reader.Name && !reader.IsStartElement())
                {
                    break;
                }
            }
        }

        /// <summary>
        /// No start or end element is written here, because the serializer writes the or_mapping
        /// root element around this content. The child types, by contrast, write their own tags.
        /// </summary>
        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            // <or_mapping
            foreach (var key in this.__Val.Keys)
            {
                // These two keys hold the collections, which are written as child elements below
                // rather than as attributes.
                if ("maps" == key || "col_defs" == key)
                {
                    continue;
                }

                // attributes of <or_mapping [...]
                if (string.IsNullOrWhiteSpace(this.__Val.Get<string>(key)))
                {
                    // A blank value produces no attribute, so an empty setting never appears as an
                    // empty attribute.
                    continue;
                }

                writer.WriteAttributeString(key, this.__Val.Get<string>(key));
            }

            // <or_mapping
            //      <col_defs
            this._WXml(writer, "col_defs", this.Columns);

            // <or_mapping
            //      <col_defs
            //      </col_defs>
            //      <maps
            this._WXml(writer, "maps", this.Maps);

            // <or_mapping
            //      <col_defs
            //      </col_defs>
            //      <maps
            //      </maps>
            //  </or_mapping>
        }

        public void Save(string filePath)
        {
            // File.Create replaces any file already at this path.
            using (var fileStream = File.Create(filePath))
            {
                this.Save(fileStream);
            }
        }

        public void Save(Stream output)
        {
            XmlSerializerUtil<ORMapping>.New().ToStream(this, output);
        }

        public static ORMapping LoadFrom(Stream input)
        {
            return XmlSerializerUtil<ORMapping>.New().FromStream(input);
        }

        public static ORMapping LoadFrom(string filePath)
        {
            // A missing file raises a FileNotFoundException that carries no file name, before any
            // stream is opened.
            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException();
            }

            using (var fileStream = File.OpenRead(filePath))
            {
                return LoadFrom(fileStream);
            }
        }

        public static ORMapping LoadXml(string xml)
        {
            // Null, empty or whitespace input returns null instead of reaching the serializer.
            if (string.IsNullOrWhiteSpace(xml))
            {
                return null;
            }

            return XmlSerializerUtil<ORMapping>.New().FromXml(xml);
        }

        public String ToXml()
        {
            return XmlSerializerUtil<ORMapping>.New().ToXml(this);
        }

        #endregion Save & Load

        public ORMapping AddColumnDef(ColumnDef columnDef)
        {
            if (null == columnDef)
            {
                return this;
            }

            // The lookup ignores case under the current culture, so adding "ID" when "Id" already
            // exists does nothing. The method returns this in both cases, for chaining.
            var definedColumnDef = this.FindColumnDef(columnDef.ColumnName);
            if (null == definedColumnDef)
            {
                // 如果检查不到定义则追加。
                // 否则直接舍弃
                this.Columns.Add(columnDef);
            }
            return this;
        }

        public ObjectMap AddObjectMap<TObject>(String id) where TObject : class
        {
            // An existing map with this type's full name and this id is returned as it is, and its
            // assembly info is not refreshed.
            if (null != FindMap<TObject>(id))
            {
                return FindMap<TObject>(id);
            }

            var objectMap = new ObjectMap(this)
            {
                ID = id,
                TypeName = typeof(TObject).FullName,
            };

            // Automatically setting assembly info.
            var codeBase = typeof(TObject).Assembly.CodeBase;
            if (!string.IsNullOrWhiteSpace(typeof(TObject).Assembly.CodeBase))
            {
                objectMap.AssemblyFile = Path.GetFileName(codeBase);
                // CodeBase is a file URI; LocalPath gives the folder path with escaped
                // characters restored.
                objectMap.ProbingPath = new Uri(Path.GetDirectoryName(codeBase)).LocalPath;
            }

            // This goes through the non-generic overload, so duplicates are checked by the same id
            // and type-name rule.
            return this.AddObjectMap(objectMap);
        }

        public ObjectMap AddObjectMap(ObjectMap objectMap)
        {
            if (null == objectMap)
            {
                return null;
            }

            // The id must match exactly and the type name ignoring case. The argument is returned
            // even when an existing map with the same keys caused it to be skipped, so a caller
            // may end up holding an instance that is not in Maps.
            var definedOM = FindMap(objectMap.ID, objectMap.TypeName);
            if (null == definedOM)
            {
                this.Maps.Add(objectMap);
            }
            return objectMap;
        }

        public bool RemoveColumDef(ColumnDef columnDef)
        {
            // List.Remove uses the item's Equals. The string overload instead matches by column
            // name, ignoring case.
            return this.Columns.Remove(columnDef);
        }

        public bool RemoveColumDef(String columnName)
        {
            var found = FindColumnDef(columnName);
            if (null == found)
            {
                return false;
            }
            return this.Columns.Remove(found);
        }

        public bool RemoveMap(ObjectMap objectMap)
        {
            if (null == objectMap)
            {
                return false;
            }

            // The match is by id and type name, so a different instance with the same keys still
            // removes the stored one.
            var found = FindMap(objectMap.ID, objectMap.TypeName);
            if (null != found)
            {
                return this.Maps.Remove(found);
            }
            return false;
        }

        public bool RemoveMap<T>(String id) where T : class
        {
            var found = FindMap<T>(id);
            if (null == found)
            {
                return false;
            }
            return this.Maps.Remove(found);
        }

        public bool RemoveMap(String id, String typeName = null)
        {
            // When typeName is blank, the first map with this id is removed, whatever its type.
            var found = FindMap(id, typeName);
            if (null == found)
            {
                return false;
            }
            return this.Maps.Remove(found);
        }

        public ColumnDef FindColumnDef(String columnName)
        {
            if (string.IsNullOrWhiteSpace(columnName))
            {
                return null;
            }

            // Column names are compared ignoring case under the current culture. A blank name
            // returns null without scanning.
            var found = this.Columns.FirstOrDefault(c => c.ColumnName.Equals(columnName, StringComparison.CurrentCultureIgnoreCase));

            return found;
        }

        public ObjectMap FindMap(String id, String typeName = null)
        {
            // The id is compared with plain case-sensitive Equals, so a null id matches nothing.
            // The type name is optional and compared ignoring case.
            var found = this.Maps
                .Where(m => m.ID.Equals(id) && (string.IsNullOrWhiteSpace(typeName) || typeName.Equals(m.TypeName, StringComparison.CurrentCultureIgnoreCase)))
                .FirstOrDefault();

            return found;
        }

        public ObjectMap FindMap<TObject>(String id = null) where TObject : class
        {
            // The type's full name is matched ignoring case. A blank id returns the first map of
            // that type, whatever its id.
            var found = this.Maps.Where(m => m.TypeName.Equals(typeof(TObject).FullName, StringComparison.CurrentCultureIgnoreCase) && (string.IsNullOrWhiteSpace(id) || id.Equals(m.ID))).FirstOrDefault();
            return found;
        }

        public static ORMapping Extract<TObject>(string id) where TObject : class
        {
            // Inherited attributes count too. A class without the attribute cannot be extracted at
            // all.
            var tableMapperAttr = typeof(TObject).GetCustomAttributes(typeof(TableMapperAttribute), true)
                .FirstOrDefault() as TableMapperAttribute;
            if (null == tableMapperAttr)
            {
                throw new TableSchemaException(Words.TABLE_MAPPER_ATTR_IS_NOT_DECLARED);
            }

            var ormapping = new ORMapping()
            {
                Database = tableMapperAttr.Database,
                LocalName = tableMapperAttr.LocalName,
                Server = tableMapperAttr.Server,
                Schema = tableMapperAttr.Schema,
                Source = tableMapperAttr.Source,
                View = tableMapperAttr.View
            };

            var objectMap = new ObjectMap(ormapping)
            {
                ID = id,
                TypeName = typeof(TObject).FullName
            };

            // Automatically setting assembly info.
            var codeBase = typeof(TObject).Assembly.CodeBase;
            if (!string.IsNullOrWhiteSpace(typeof(TObject).Assembly.CodeBase))
            {
                objectMap.AssemblyFile = Path.GetFileName(codeBase);
                objectMap.ProbingPath = new Uri(Path.GetDirectoryName(codeBase)).LocalPath;
            }

            // The schema is built and imported before the cache is read. The loop then takes its
            // definitions from POCOCache under the schema's mapping id; each definition is keyed
            // by a property whose Name becomes the ColumnMap's property.
            var schema = TableSchema.New(typeof(TObject), true);
            var schemaImporter = SchemaImporterProvider.New(schema, typeof(TObject));

            var columns = schemaImporter.Import();
            var cache = POCOCache.Default.Get(DefinitionHelper.MappingObjectID(schema));
            foreach (var column in cache.Definitions)
            {
                // Every cached definition gets a ColumnMap even when its ColumnDef already exists.
                // Two properties bound to one column therefore give one ColumnDef and two
                // ColumnMaps.
                if (null == ormapping.FindColumnDef(column.Value.ColumnName))
                {
                    ormapping.AddColumnDef(new ColumnDef(ormapping)
                    {
                        AutoGenerated = column.Value.AutoGenerated,
                        AutoIncremental = column.Value.AutoIncremental,
                        AutoIncrementalSeed = column.Value.AutoIncrementalSeed,
                        AutoIncrementalStep = column.Value.AutoIncrementalStep,
                        ColumnName = column.Value.ColumnName,
                        MaxSize = column.Value.MaxSize,
                        Optional = column.Value.Optional,
                        Ordinal = column.Value.Ordinal,
                        PrimaryKey = column.Value.PrimaryKey,
                        Type = column.Value.Type,
                    });
                }

                // generate column mapping
                objectMap.ColumnMaps.Add(new ColumnMap(objectMap)
                {
                    PropertyName = column.Key.Name,
                    ColumnName = column.Value.ColumnName,
                });
            }

            // The new mapping holds no maps yet, so this add is never skipped as a duplicate.
            ormapping.AddObjectMap(objectMap);
            return ormapping;
        }

        public ORMapping Merge(ORMapping ormapping)
        {
            if (null == ormapping)
            {
                return this;
            }

            // String inequality is ordinal and case-sensitive, so "Users" and "users" are rejected
            // as different sources.
            if (this.Source != ormapping.Source)
            {
                throw new TableSchemaException(Words.DATA_SOURCE_TABLE_NAME_IS_NOT_MATCHED);
            }

            // Definitions and maps from the other mapping are added as the same instances. Merged
            // ObjectMaps keep the other mapping as their ORM parent.
            foreach (ColumnDef columnDef in ormapping.Columns)
            {
                if (null == this.FindColumnDef(columnDef.ColumnName))
                {
                    this.AddColumnDef(columnDef);
                }
            }

            foreach (ObjectMap objMap in ormapping.Maps)
            {
                if (null == this.FindMap(objMap.ID, objMap.TypeName))
                {
                    this.AddObjectMap(objMap);
                }
            }

            return this;
        }

        /// <summary>
        /// The column is looked up in objectMap.ORM rather than in this mapping, so the object map
        /// need not belong here. A null object map is ignored, and this is returned for chaining.
        /// </summary>
        public ORMapping Map<TObject>(ObjectMap objectMap, string columnName, Expression<Func<TObject, object>> selector) where TObject : class
        {
            if (null == objectMap)
            {
                return this;
            }

            objectMap.Map(columnName, selector);
            return this;
        }

        /// <summary>
        /// The ColumnDef is passed straight through, without checking that this mapping defines it.
        /// </summary>
        public ORMapping Map<TObject>(ObjectMap objectMap, ColumnDef columnDef, Expression<Func<TObject, object>> selector) where TObject : class
        {
            if (null == objectMap)
            {
                return this;
            }

            objectMap.Map(columnDef, selector);
            return this;
        }
    }
}
