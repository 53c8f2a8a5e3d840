using System;

namespace Catalog.Map.Resolver
{
    public enum ResolverInput : int
    {
        None = 0,
        Xml = 1,
        Excel = 2,
        Text = 3,
        Persistence = 4,
        /// <summary>
        /// The value 15 for Byte breaks the run 0 to 4 and is kept as it stands.
        /// </summary>
        Byte = 15
    }
}
