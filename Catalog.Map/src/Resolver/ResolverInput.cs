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
        Byte = 15,
        // Names the Catalog.App.Component, Catalog.Client and Catalog.Service.Component callers use for the internal map stream; the factory only
        // finds StreamMapResolver (Input = Byte) through them when they equal Byte.
        RESOLVER_PRODUCT_MAP_FULL = Byte,
        ALL = Byte,
        InternalStreamReader = Byte
    }
}
