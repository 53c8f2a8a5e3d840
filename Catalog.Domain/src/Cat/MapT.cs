/*
 * Maps a CAT schema row keyed by category code and type code, which also carries edition, schema
 * version, date stamp and HCODE. Unlike the two map classes beside it, it derives from CoreObject,
 * and every setter writes straight to Storage.Set with no property selector.
 */
using System;

using Feather.Core.Data;
using Galtalix.Data.Definitions;

namespace Catalog.Domain.Cat
{
    [TableMapper("", Schema = "CAT", MapTo=typeof(MapT))]
    [Serializable]
    public sealed class MapT : CoreObject
    {
        #region Constructors & Destructor
        public MapT() : base()
        {
        }

        internal MapT(MapT obj) : base(obj)
        {
        }

        public override string ToString()
        {
            // Prints category, type and edition, for example A1 | B | 3, so the edition appears in
            // the text even though it is not part of the key.
            return string.Format("{0} | {1} | {2}", CategoryCode, TypeCode, Edition);
        }
        #endregion

        #region Properties
        [ColumnDefinition("CAT_CD", PrimaryKey=true)]
        public string CategoryCode {
            get { return Storage.Get<string>("CAT_CD"); }
            set { Storage.Set("CAT_CD", value); }
        }

        [ColumnDefinition("TYPE", PrimaryKey=true)]
        public string TypeCode {
            // Text columns other than CAT_CD fall back to an empty string, so they read as empty
            // rather than null when unset, while CategoryCode has no fallback.
            get { return Storage.Get<string>("TYPE", string.Empty); }
            set { Storage.Set("TYPE", value); }
        }

        [ColumnDefinition("EDITION")]
        public string Edition {
            get { return Storage.Get<string>("EDITION", string.Empty); }
            set { Storage.Set("EDITION", value); }
        }

        [ColumnDefinition("SCHEMA_VERSION")]
        public string SchemaVersion {
            get { return Storage.Get<string>("SCHEMA_VERSION", string.Empty); }
            set { Storage.Set("SCHEMA_VERSION", value); }
        }

        [ColumnDefinition("DATE_STAMP")]
        public string DateStamp {
            // The date is kept as plain text, and nothing here parses it or checks its format.
            get { return Storage.Get<string>("DATE_STAMP", string.Empty); }
            set { Storage.Set("DATE_STAMP", value); }
        }

        [ColumnDefinition("HCODE")]
        public int HashCode {
            get { return Storage.Get<int>("HCODE", 0); }
            set { Storage.Set("HCODE", value); }
        }
        #endregion
    }
}
