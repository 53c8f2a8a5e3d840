/*
 * Holds one row of the version table: a category code and a code that together form the primary
 * key, plus an integer version. Values live in the inherited Storage under their column names,
 * which both the column definitions and the value constructor use.
 */
using System;
using System.Xml.Serialization;

using Feather.Core;
using Feather.Core.Data;
using Galtalix.Data.Definitions;

namespace Catalog.Client
{
    [Serializable]
    [TableMapper("TB_INFO_VERSION", MapTo=typeof(_VersionInfo))]
    [XmlType(Namespace = "http://catalog.example/2017/05/domain")]
    public sealed class _VersionInfo : CoreObject
    {
        public _VersionInfo()
        { }

        public _VersionInfo(string catcd, string code, int version)
        {
            Storage.SetWhenNull("CAT_CD", catcd)
                .SetWhenNull("CODE", code)
                .SetWhenNull("VERSION", version);
        }

        internal _VersionInfo(_VersionInfo ver)
            : base(ver)
        { }

        [ColumnDefinition("CAT_CD", PrimaryKey = true, Ordinal = 1)]
        public string CategoryCode
        {
            // Reading a property that was never set stores its default first. A fresh object
            // therefore reports an empty value or version 0 and keeps that value in Storage.
            get { return Storage.SetWhenNull("CAT_CD", string.Empty).Get<string>("CAT_CD"); }
            set { Storage.Set("CAT_CD", value); }
        }

        [ColumnDefinition("CODE", PrimaryKey = true, Ordinal = 2)]
        public string Code
        {
            get { return Storage.SetWhenNull("CODE", string.Empty).Get<string>("CODE"); }
            set { Storage.Set("CODE", value); }
        }

        [ColumnDefinition("VERSION", Ordinal = 3)]
        public int Version
        {
            get { return Storage.SetWhenNull("VERSION", 0).Get<int>("VERSION"); }
            set { Storage.Set("VERSION", value); }
        }
    }
}
