using Galtalix.Data.Builder;
using Galtalix.Data.Columns;
using Galtalix.Data.Core;
using Galtalix.Data.Core.Assets;
using Galtalix.Data.Definitions.Helper;
using Galtalix.Data.Definitions.Import;
using Galtalix.Data.Definitions.XmlMap;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Galtalix.Data.Definitions
{
    public class TableSchemaException : Exception
    {
        public TableSchemaException()
        {
        }

        public TableSchemaException( string message )
            : base( message )
        {
        }

        public TableSchemaException( string message, Exception innerException )
            : base( message, innerException )
        {
        }
    }

    
    public class TableSchema : ITableMapper
    {
        #region members

        private ITableMapper __mapper;
        private IList<IColumnDefinition> __columns;
        private IDictionary<string, IColumnDefinition> __indexing = new Dictionary<string, IColumnDefinition>();
        #endregion

        #region constructors

        /// <summary>
        /// The Mapper setter already throws on null, so the check below never fires when mapper is
        /// null.
        /// </summary>
        private TableSchema( ITableMapper mapper )
        {
            Mapper = mapper;
            if ( null == Mapper )
                throw new TableSchemaException( Words.TABLE_MAPPER_SHOULD_BE_DEFINED );
            Initialize( mapper );
        }

        private TableSchema( Type type )
        {
            Mapper = TableMapper.From( type );
            Initialize( Mapper );
        }

        /// <summary>
        /// Mapper is never assigned on this path, so every mapper-backed property would throw
        /// NullReferenceException.
        /// </summary>
        private TableSchema( object instance )
        {
            Initialize( TableMapper.From( instance ) );
        }
        #endregion

        #region initialize

        public static TableSchema Extract( SqlQueryBuilder builder )
        {
            if ( null == builder )
                return null;
            return builder.TableSchema;
        }

        /// <summary>
        /// Cria uma nova instancia do <see cref="TableSchema"/> 
        /// e efetua o mapeamento de forma imediata a partir do <see cref="ITableMapper"/> fornecido.
        /// 
        /// O parâmetro <see cref="cache"/> indica se esta instância deve ser mantida no cache, isto é, para evitar
        /// que vários objetos que fazem o mapeamento do mesmo objeto não execute o mapeamento novamente,
        /// pois é custoso.
        /// </summary>
        /// <param name="mapper">Implementação do <see cref="ITableMapper"/></param>
        /// <param name="cache">[Opcional] Se true, este objeto será mantido no cache da aplicação, caso contratio false</param>
        /// <returns>Retorna uma nova <see cref="TableSchema"/></returns>
        public static TableSchema New( ITableMapper mapper, bool cache = true )
        {
            var ts = new TableSchema( mapper );
            if ( !cache )
                return ts;
            #region caching
            // The key combines the qualified table name with the GUID of the mapped type. Two
            // mappings of the same type to the same table share one entry. Example:
            // "dbo.Users.{guid}".
            var uid = DefinitionHelper.UniqueID( ts );
            if ( !TableSchemaCache.Instance.Contains( uid ) )
               TableSchemaCache.Instance.Set( uid, ts );
            // Contains and Set are separate calls. Returning Get means every caller receives
            // whichever instance ended up cached, even when the instance built here was discarded.
            return TableSchemaCache.Instance.Get( uid );
            #endregion
        }

        /// <summary>
        /// Cria uma nova instancia do <see cref="TableSchema"/> 
        /// e efetua o mapeamento de forma imediata a partir do <see cref="ITableMapper"/> fornecido.
        /// 
        /// O parâmetro <see cref="cache"/> indica se esta instância deve ser mantida no cache, isto é, para evitar
        /// que vários objetos que fazem o mapeamento do mesmo objeto não execute o mapeamento novamente,
        /// pois é custoso.
        /// </summary>
        /// <param name="plainObject">Instância criada de um objeto específico</param>
        /// <param name="cache">[Opcional] Se true, este objeto será mantido no cache da aplicação, caso contratio false</param>
        /// <returns>Retorna uma nova <see cref="TableSchema"/></returns>
        public static TableSchema New( object plainObject, bool cache = true )
        {
            return New( TableMapper.From( plainObject ), cache );
        }

        /// <summary>
        /// Cria uma nova instancia do <see cref="TableSchema"/> 
        /// e efetua o mapeamento de forma imediata a partir do <see cref="ITableMapper"/> fornecido.
        /// 
        /// O parâmetro <see cref="cache"/> indica se esta instância deve ser mantida no cache, isto é, para evitar
        /// que vários objetos que fazem o mapeamento do mesmo objeto não execute o mapeamento novamente,
        /// pois é custoso.
        /// </summary>
        /// <param name="plainObjectType">Tipo do objeto afim de obter o seu mapeamento atraves do mesmo.</param>
        /// <param name="cache">[Opcional] Se true, este objeto será mantido no cache da aplicação, caso contratio false</param>
        /// <returns>Retorna uma nova <see cref="TableSchema"/></returns>
        public static TableSchema New( Type plainObjectType, bool cache = true )
        {
            return New( TableMapper.From( plainObjectType ), cache );
        }

        private void Initialize( ITableMapper mapper )
        {
            InnerColumns = SchemaImporterProvider.New( this, mapper.MapTo ).Import();
            // ToDictionary throws ArgumentException when two columns share a name. Lookups here
            // are case-sensitive, unlike ColumnDefinitionProperty.
            __indexing = InnerColumns.ToDictionary( col => col.ColumnName, col => col );
        }

        #endregion

        #region methods

        public SelectSqlQueryBuilder SelectBuilder( string tableAliasName = "", string sqlProviderName = "System.Data.SqlClient" )
        {
            return new SelectSqlQueryBuilder( this, tableAliasName, sqlProviderName );
        }

        public SelectJoinSqlQueryBuilder SelectJoinBuilder( string tableAliasName = "", string sqlProviderName = "System.Data.SqlClient" )
        {
            return new SelectJoinSqlQueryBuilder( this, tableAliasName, sqlProviderName );
        }

        public SelectSqlQueryBuilder SelectBuilder( SelectSqlQueryBuilder inner, string tableAliasName = "", string sqlProviderName = "System.Data.SqlClient" )
        {
            return new WrapSqlQueryBuilder( inner, tableAliasName, sqlProviderName );
        } 

        public SelectSqlQueryBuilder UniqueSelectBuilder( string tableAliasName = "" )
        {
            return new SingleSelectSqlQueryBuilder( this, tableAliasName );
        }

        public SqlQueryBuilder Truncate()
        {
            return new TruncateTableBuilder( this, "");
        }

        public SqlQueryBuilder InsertBuilder( string sqlProviderName = "System.Data.SqlClient" )
        {
            return new InsertSqlQueryBuilder( this, sqlProviderName );
        }

        public SqlQueryBuilder UpdateBuilder( string sqlProviderName = "System.Data.SqlClient" )
        {
            return new UpdateSqlQueryBuilder( this, sqlProviderName );
        }

        public SqlQueryBuilder DeleteBuilder( string sqlProviderName = "System.Data.SqlClient" )
        {
            return new DeleteSqlQueryBuilder( this, sqlProviderName );
        }

        /// <summary>
        /// Retorna o índice da coluna especificada.
        /// </summary>
        public int Index( string columnName )
        {
            try
            {
                // Returns -1 when the column is missing. The catch covers a null __columns.
                return __columns.IndexOf( ByColumnName( columnName ) );
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Retorna a coluna especificada.
        /// </summary>
        public IColumnDefinition ByColumnName( string columnName )
        {
            // A null name is looked up as an empty string, so it returns null instead of throwing.
            return __indexing.ContainsKey( columnName ?? string.Empty ) ? __indexing[columnName] : null;
        }

        /// <summary>
        /// Retorna True or False caso o atributo de ligação exista.
        /// </summary>
        public bool HasColumnName( string columnName )
        {
            return __indexing.ContainsKey( columnName ?? string.Empty );
        }

        /// <summary>
        /// Retorna True or False caso o atributo de ligação exista.
        /// </summary>
        public bool HasColumn( DBColumn column )
        {
            return null != column && HasColumnName( column.ColumnName );
        }

        #endregion 

        #region properties

        /// <summary>
        /// Retorna o schema que descreve esta tabela.
        /// </summary>
        public ITableMapper Mapper
        {
            get
            {
                return __mapper;
            }
            set
            {
                if ( null == value )
                    throw new TableSchemaException( Words.TABLE_MAPPER_SHOULD_BE_DEFINED, new NotImplementedException() );
                __mapper = value;
            }
        }

        /// <summary>
        /// Retorna a 'interface' de propriedades atreladas a este schema.
        /// </summary>
        protected IList<IColumnDefinition> InnerColumns
        {
            get
            {
                return __columns;
            }
            private set
            {
                __columns = value;
            }
        }

        /// <summary>
        /// Retorna a lista de colunas que foram mapeadas.
        /// </summary>
        public ReadOnlyCollection<IColumnDefinition> Columns
        {
            get
            {
                // The view wraps the live list, so later calls to Initialize are not reflected
                // here. Each call returns a new wrapper.
                return new ReadOnlyCollection<IColumnDefinition>(__columns);
            }
        }

        /// <summary>
        /// Recupera ou redefiner o valor <see cref="ITableMapper"/>
        /// </summary>
        public string Database
        {
            get
            {
                return __mapper.Database;
            }
            set
            {
                __mapper.Database = value;
            }
        }

        /// <summary>
        /// Recupera ou redefiner o valor <see cref="ITableMapper"/>
        /// </summary>
        public string LocalName
        {
            get
            {
                return __mapper.LocalName;
            }
            set
            {
                __mapper.LocalName = value;
            }
        }

        /// <summary>
        /// Recupera ou redefiner o valor <see cref="ITableMapper"/>
        /// </summary>
        public string Schema
        {
            get
            {
                return __mapper.Schema;
            }
            set
            {
                __mapper.Schema = value;
            }
        }

        /// <summary>
        /// Recupera ou redefiner o valor <see cref="ITableMapper"/>
        /// </summary>
        public string Server
        {
            get
            {
                return __mapper.Server;
            }
            set
            {
                __mapper.Server = value;
            }
        }
        /// <summary>
        /// Recupera ou redefiner o valor <see cref="ITableMapper"/>
        /// </summary>
        public string Source
        {
            get
            {
                return __mapper.Source;
            }
            set
            {
                __mapper.Source = value;
            }
        }
        /// <summary>
        /// Recupera ou redefiner o valor <see cref="ITableMapper"/>
        /// </summary>
        public bool View
        {
            get
            {
                return __mapper.View;
            }
            set
            {
                __mapper.View = value;
            }
        }
        /// <summary>
        /// Recupera ou redefiner o valor <see cref="ITableMapper"/>
        /// </summary>
        public object MapTo
        {
            get
            {
                return __mapper.MapTo;
            }
            set
            {
                __mapper.MapTo = value;
                // Assigning a new MapTo re-imports the columns and rebuilds the index. A null
                // value keeps the existing columns.
                if ( null != value )
                    Initialize( __mapper );
            }
        }

        #endregion
    }
}
