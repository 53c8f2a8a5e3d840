/*
 * Cloneable versioned data that adds from and to version numbers, plus a flag for the to version.
 */
using System;

namespace Catalog.Core
{
    public interface IRangeVersionData : IVersionData, ICloneable
    {
        int FromVersion { get; set; }

        int ToVerion { get; set; }

        bool HasToVersion { get; }
    }
}
