/*
 * Names one object map inside an XML mapping file, given either as an info string or as path, id
 * and type. Validity, including that the file exists, is fixed at construction. GetMap loads the
 * file into a shared cache under ProfileID on first use, then picks the map. ColumnDefs and
 * Mapping read that cache by key.
 */
using System;
using System.Linq;
using System.IO;
using Galtalix.Common.Cache;
using Galtalix.Data.Definitions.XmlMap;
using System.Text.RegularExpressions;

namespace Galtalix.Data.Definitions.Import
{
    public sealed class MappingFile
    {
        private static readonly ICache<ORMapping> __cache =
            Common.Cache.Cache.CreateManager<ORMapping>( 60, 60, CacheExpansion.Renew );

        /// <summary>
        /// Example: "path='maps/a.xml'; id=Order" gives path maps/a.xml, id Order and an empty
        /// type. Only one of id or type can be captured, and the greedy path runs to the last quote
        /// that comes before "; id=" or "; type=".
        /// </summary>
        private static readonly Regex REGEX
            = new Regex( @"path='(?<path>.+)';\s*((id=(?<id>[a-zA-Z0-9\\._]+))|(type=(?<type>[a-zA-Z0-9\\._]+)))", RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.CultureInvariant);

        private string __path;
        private string __id;
        private string __type;
        private bool __valid;

        public MappingFile(string info)
        {
            Match match = REGEX.Match( info );
            // Valid only when the regex matches and the file exists; an unmatched group yields an
            // empty string.
            if( __valid = match.Success )
            {
                __path = match.Groups["path"].Value;
                __id = match.Groups["id"].Value;
                __type = match.Groups["type"].Value;
                __valid = __valid && File.Exists( __path );
            }
            else
            {
                __path = string.Empty;
                __id = string.Empty;
                __type = string.Empty;
            }
        }

        public MappingFile( string path, string id, string type = null )
        {
            __path = path;
            __id = id;
            __type = type;
            __valid = true;
            
            // && binds tighter than ||, so this rejects a blank path, or an id and a type that are
            // both blank.
            if( string.IsNullOrWhiteSpace( path ) || string.IsNullOrWhiteSpace( __id ) && string.IsNullOrWhiteSpace( __type ) )
            {
                __valid = false;
            }

            __valid = __valid && File.Exists( path );
        }

        public ObjectMap GetMap()
        {
            if( !__valid ) { return null; }

            // The whole file is cached under ProfileID, so instances with different ids for one
            // file each load their own copy.
            if( !__cache.Contains(this.ProfileID) )
            {
                __cache.Set( this.ProfileID, ORMapping.LoadFrom( FilePath ) );
            }

            ObjectMap v = null;
            // An id takes precedence over a type. Matching is case-insensitive and the first hit
            // wins, giving null when nothing matches.
            if( !string.IsNullOrWhiteSpace( this.ID) )
            {
                v = __cache.Get(this.ProfileID).Maps.Where(m => this.ID.Equals(m.ID, StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();
            }
            else if( !string.IsNullOrWhiteSpace( this.Type ) )
            {
                v = __cache.Get(this.ProfileID).Maps.Where(m => this.Type.Equals(m.TypeName, StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();
            }

            return v;
        }

        public bool Validate()
        {
            return __valid;
        }

        public static ORMapping Mapping(string profileId)
        {
            return __cache.Get( profileId );
        }

        private string __FileName
        {
            get
            {
                return Path.GetFileName( FilePath );
            }
        }

        public string ProfileID
        {
            get
            {
                // Example: path maps/a.xml with id Order gives "a.xml:Order". Only the file name
                // counts, so same-named files in different folders share a key.
                return __FileName + 
                    (string.IsNullOrWhiteSpace(this.ID) ? string.Empty : ":" + this.ID) + 
                    (string.IsNullOrWhiteSpace(this.Type) ? string.Empty : ":" + this.Type);
            }
        }

        public ColumnDefCollection ColumnDefs
        {
            get
            {
                return __cache.Get(this.ProfileID).Columns;
            }
        }

        public string FilePath
        {
            get
            {
                return __path;
            }
        }

        public string ID
        {
            get
            {
                return __id;
            }
        }

        public string Type
        {
            get
            {
                return __type;
            }
        }
    }
}
