/*
 * Captures one row of a version comparison: a category code and two version numbers, read by
 * position from a data reader.
 */
namespace Catalog.Service
{
    using System;
    using System.Data;

    [Serializable]
    public sealed class VersionDiff
    {
        private readonly string __catcd;
        private readonly int __catver;
        private readonly int __sentver;

        public VersionDiff(IDataReader reader)
        {
            // Column 0 becomes null if it is DBNull or not a string. DBNull in column 1 or 2
            // becomes 0, so a missing version reads as 0.
            __catcd = reader.GetValue(0) as string;
            __catver = reader.IsDBNull(1) ? 0 : reader.GetInt32(1);
            __sentver = reader.IsDBNull(2) ? 0 : reader.GetInt32(2);
        }

        public override string ToString()
        {
            return string.Format("{0} | CatalogVer={1} | SentVer={2}", __catcd, __catver, __sentver);
        }

        public string CategoryCode { get { return __catcd; } }

        public int CatalogVer { get { return __catver; } }

        public int SentVer { get { return __sentver; } }
    }
}
