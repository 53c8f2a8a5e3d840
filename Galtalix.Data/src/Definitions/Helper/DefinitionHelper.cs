using Galtalix.Core;
using Galtalix.Data.Core;
using System;
using System.Linq;
using System.Collections.Generic;
using Galtalix.Data.Core.Assets;
namespace Galtalix.Data.Definitions.Helper
{
    public static class DefinitionHelper
    {
        private class _T
        {
            private ITableMapper __mapper;
            private _T( ITableMapper mapper )
            {
                __mapper = mapper;
            }

            /// <summary>
            /// This wrapper only hands back the same mapper. UniqueID therefore behaves exactly as
            /// it would with the mapper itself.
            /// </summary>
            public static _T New( ITableMapper mapper )
            {
                return new _T( mapper );
            }

            public ITableMapper Mapper
            {
                get
                {
                    return __mapper;
                }
            }
        }

        #region static methods
        /// <summary>
        /// Identificador único para alimentar o cache do <see cref="TableSchema"/>.
        /// </summary>
        public static string UniqueID( ITableMapper mapper )
        {
            mapper = _T.New( mapper ).Mapper;
            return string.Format( "{0}.{1}", FullTableName( mapper ), MappingObjectID( mapper ) );
        }

        public static string MappingObjectID( this ITableMapper mapper )
        {
            // Throws NullReferenceException when MapTo is null. An instance is identified by its
            // runtime type, so all instances of one class share an ID. The type's name is the ID:
            // Type.GUID is all zeros on Mono for a class without a GuidAttribute.
            return ( mapper.MapTo is Type ? ( mapper.MapTo as Type ) : mapper.MapTo.GetType() ).AssemblyQualifiedName;
        }

        public static string FullTableName( this ITableMapper mapper )
        {
            IList<string> list = new List<string>();
            list.Add( mapper.Source );
            // Each outer part is added only when the inner one is present. A server with no
            // database is dropped. Example: Source "Users", Schema "dbo", Server "S" and Database
            // "" give "dbo.Users".
            if ( !string.IsNullOrWhiteSpace( mapper.Schema ) )
            {
                list.Insert( 0, mapper.Schema );
                if ( !string.IsNullOrWhiteSpace( mapper.Database ) )
                {
                    list.Insert( 0, mapper.Database );
                    if ( !string.IsNullOrWhiteSpace( mapper.Server ) )
                    {
                        list.Insert( 0, mapper.Server );
                    }
                }
            }
            return string.Join( ".", list );
        }
        #endregion
    }
}
