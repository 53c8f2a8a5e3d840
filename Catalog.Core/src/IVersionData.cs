/*
 * Cloneable data identified by a code and carrying a settable version number.
 */
using System;

namespace Catalog.Core
{
    public interface IVersionData : ICloneable
    {
        string Code { get; }

        int Version { get; set; }
    }
}
