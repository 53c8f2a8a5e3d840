using System;

namespace Galtalix.Data.Definitions
{
    /// <summary>
    /// Indica que cada instância desta classe representa uma coluna e todas elas
    /// serão usadas como chave estrangeira ou chave primária. Para cada atributo declarado
    /// sera criado uma nova nova chave estrangeira.
    /// <example>
    /// <code>
    /// public class User
    /// {
    ///     [ ForeignKey( MapTo = typeof( Account )) ]
    ///     [ ForeignKey( MapTo = typeof( Group )) ]
    ///     public int ID { get }
    /// }
    /// </code>
    /// </example>
    /// </summary>
    [AttributeUsage( AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true, Inherited = true )]
    public class ForeignKeyAttribute : Attribute
    {
        #region members

        /// <summary>
        /// AllowMultiple lets one member carry several of these attributes, one for each foreign
        /// key it takes part in.
        /// </summary>
        private Type __mappingObject;

        private string __propname;
        private string __schema;
        private string __tableName;
        private string __columnName;
        /// <summary>
        /// False by default, so the key refers to ColumnName unless the primary key is asked for
        /// explicitly.
        /// </summary>
        private bool __usePrimaryKey;

        #endregion

        #region constructors

        public ForeignKeyAttribute()
        {
        }

        #endregion

        #region method

        /// <summary>
        /// The type of the table the key points at, as in the example above.
        /// </summary>
        public Type MapTo
        {
            get
            {
                return __mappingObject;
            }
            set
            {
                __mappingObject = value;
            }
        }

        public string PropertyName
        {
            get
            {
                return __propname;
            }
            set
            {
                __propname = value;
            }
        }

        public string Schema
        {
            get
            {
                return __schema;
            }
            set
            {
                __schema = value;
            }
        }

        public string TableName
        {
            get
            {
                return __tableName;
            }
            set
            {
                __tableName = value;
            }
        }

        public string ColumnName
        {
            get
            {
                return __columnName;
            }
            set
            {
                __columnName = value;
            }
        }

        public bool UsePrimaryKey
        {
            get
            {
                return __usePrimaryKey;
            }
            set
            {
                __usePrimaryKey = value;
            }
        }

        #endregion
    }
}
