/*
 * Describes where a mapped table lives (server, database, schema and source name) plus a local
 * name, a view flag and the object or type it maps. Instances come from New with explicit values,
 * from From(Type) or From(object), which read TableMapperAttribute off the class, or from
 * From(string), which loads a mapping file. FullQualifiedTableName joins the location parts
 * through DefinitionHelper.FullTableName.
 */
using Galtalix.Data.Core;
using Galtalix.Data.Core.Assets;
using Galtalix.Data.Definitions.Helper;
using Galtalix.Data.Definitions.Import;
using Galtalix.Data.Definitions.XmlMap;
using System;
using System.Linq;

namespace Galtalix.Data.Definitions
{
    [Serializable]
    public class TableMapper : ITableMapper
    {
        #region members

        private string __server;
        private string __database;
        private string __schema;
        private string __source;
        private string __localName;

        private bool __view;

        private object __mapTo;

        #endregion

        #region constructors

        private TableMapper( string source, string schema, string database, string server, string localName, bool view )
        {
            Source = source;
            Schema = schema;
            Database = database;
            Server = server;
            // LocalName is set after Source because its setter falls back to the current source
            // when given a blank name; set earlier it would copy null.
            LocalName = localName;
            View = view;
        }

        #endregion

        #region methods

        public static ITableMapper New( string source, string schema = "dbo", string database = "", string server = "", string localName = "", bool view = false, object mapTo = null )
        {
            // mapTo goes straight into the field after the constructor runs; schema defaults to
            // "dbo" when not given.
            ITableMapper tm = new TableMapper( source, schema, database, server, localName, view ) { __mapTo = mapTo };
            return tm;
        }

        public static ITableMapper From( object plainObject )
        {
            // Uses the runtime type, so a derived instance is looked up by its own class.
            return From( plainObject.GetType() );
        }

        public static ITableMapper From( Type plainObjectType )
        { 
            // Only the first attribute returned is used, even though the attribute allows several
            // per class.
            var tm = plainObjectType.GetCustomAttributes( typeof( TableMapperAttribute ), true ).FirstOrDefault() as ITableMapper;
            if ( null == tm )
                throw new TableSchemaException( Words.TABLE_MAPPER_ATTR_IS_NOT_DECLARED );
            // When the attribute names no mapping, the inspected type itself becomes MapTo.
            if ( null == tm.MapTo )
                tm.MapTo = plainObjectType;
            return tm;
        }

        internal static ITableMapper From( string mappingRule )
        {
            // tentando importar do arquivo
            var file = new MappingFile( mappingRule );
            // Returns null both when the file fails validation and when it yields no map.
            if ( file.Validate() )
            {
                var map = file.GetMap();
                if ( null == map )
                    return null;
                else
                    return TableMapper.New( map.ORM.Source, map.ORM.Schema, map.ORM.Database, map.ORM.Server, map.ORM.LocalName, map.ORM.View, map.GetPlainObjectType() );
            }
            return null;
        }

        #endregion

        #region properties

        /// <summary>
        /// Retorna o nome da tabela backup qualificado. Ex. Server.Database.Schema.Source.
        /// </summary>
        public string FullQualifiedTableName
        {
            get
            {
                // Recomputed on each read. Parts are added only as a chain: database needs a
                // non-blank schema and server a non-blank database, so Server "srv", Database "",
                // Schema "dbo", Source "Users" gives "dbo.Users".
                return DefinitionHelper.FullTableName( this );
            }
        }

        /// <summary>
        /// Recupera ou sobrescreve o valor de Server.
        /// </summary>
        public string Server
        {
            get
            {
                return __server;
            }
            set
            {
                // Server alone is trimmed; Database, Schema and Source only turn null into an
                // empty string.
                __server = ( value ?? string.Empty ).Trim();
            }
        }

        /// <summary>
        /// Recupera ou sobrescreve o valor de database.
        /// </summary>
        public string Database
        {
            get
            {
                return __database;
            }
            set
            {
                __database = value ?? string.Empty;
            }
        }

        /// <summary>
        /// Recupera ou sobrescreve o valor do schema.
        /// </summary>
        public string Schema
        {
            get
            {
                return __schema;
            }
            set
            {
                __schema = value ?? string.Empty;
            }
        }

        /// <summary>
        /// Recupera ou sobrescreve o valor do source.
        /// </summary>
        public string Source
        {
            get
            {
                return __source;
            }
            set
            {
                __source = value ?? string.Empty;
            }
        }

        /// <summary>
        /// Recupera ou sobrescreve o valor do localname.
        /// </summary>
        public string LocalName
        {
            get
            {
                return __localName;
            }
            set
            {
                // The fallback copies Source as it is at the time of the call; changing Source
                // later leaves LocalName as it was.
                __localName = string.IsNullOrWhiteSpace( value ) ? __source : value.Trim();
            }
        }

        /// <summary>
        /// Recupera ou sobrescreve o valor do view.
        /// </summary>
        public bool View
        {
            get
            {
                return __view;
            }
            set
            {
                __view = value;
            }
        }

        /// <summary>
        /// Recupera ou sobrescreve o valor do mapeamento.
        /// </summary>
        public object MapTo
        {
            get
            {
                return __mapTo;
            }
            set
            {
               // May hold a Type or an instance; DefinitionHelper.MappingObjectID accepts either,
               // using an instance's runtime type.
               __mapTo = value;
            }
        }

        #endregion
    }
}
