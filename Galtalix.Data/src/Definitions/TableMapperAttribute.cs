/*
 * Class attribute carrying the same table description as TableMapper, read by
 * TableMapper.From(Type). Unlike TableMapper nothing gets a default: unset Schema, Database,
 * Server and LocalName stay null, which FullTableName treats as absent.
 */
using Galtalix.Data.Definitions.Helper;
using System;

namespace Galtalix.Data.Definitions
{
    /// <summary>
    /// Inherited = false means reflection does not report a base class's attribute on a subclass,
    /// so each mapped class needs its own.
    /// </summary>
    [AttributeUsage( AttributeTargets.Class, AllowMultiple = true, Inherited = false )]
    public class TableMapperAttribute : Attribute, ITableMapper
    {
        #region members

        private string __source;
        private string __localName;
        private string __schema;
        private string __database;
        private string __server;

        private bool __view;

        private object __instanceType;

        #endregion

        #region constructors

        public TableMapperAttribute( string source )
        {
            // Only the constructor trims the source; the Source setter keeps surrounding spaces.
            __source = ( source ?? string.Empty ).Trim();
        }

        #endregion

        #region properties

        public string FullQualifiedTableName
        {
            get
            {
                // With Source "Users" and Schema "dbo" this gives "dbo.Users"; with Schema unset,
                // just "Users".
                return DefinitionHelper.FullTableName( this );
            }
        }

        public string Server
        {
            get
            {
                return __server;
            }
            set
            {
                __server = ( value ?? string.Empty ).Trim();
            }
        }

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

        public string LocalName
        {
            get
            {
                return __localName;
            }
            set
            {
                // Named properties are applied after the constructor, so a blank LocalName falls
                // back to the source already stored; e.g. [TableMapper("Users", LocalName = " ")]
                // yields "Users".
                __localName = string.IsNullOrWhiteSpace( value ) ? __source : value.Trim();
            }
        }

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
                return __instanceType;
            }
            set
            {
                // Left null unless set on the attribute; TableMapper.From(Type) then fills in the
                // decorated type.
                __instanceType = value;
            }
        }

        #endregion
    }
}
