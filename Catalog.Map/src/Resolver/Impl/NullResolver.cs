/*
 * Acts as a resolver that ignores its input and returns an empty sequence of map objects. It
 * traces the call only when built with a logger, and the shared Instance is built without one.
 */
using System.Collections.Generic;
using Feather.Core;
using Feather.Core.Net;
using Feather.Messaging;

namespace Catalog.Map.Resolver.Impl
{
    internal sealed class NullResolver : IResolver<INetworkTransferSource, IEnumerable<Model.MapObject>>
    {
        static IResolver<INetworkTransferSource, IEnumerable<Model.MapObject>> __instance = new NullResolver();
        public static IResolver<INetworkTransferSource, IEnumerable<Model.MapObject>> Instance { get { return __instance; } }

        private readonly ILogger __logger;
        
        public NullResolver() {}
        public NullResolver(ILogger logger)
        {
            __logger = logger;
        }

        public IEnumerable<Model.MapObject> Resolve(INetworkTransferSource input)
        {
            if (__logger != null)
                __logger.Trace("NullMapResolver invoked.");

            // Returns a new empty array on each call, so callers can enumerate the result without
            // a null check.
            return new Model.MapObject[] { };
        }

        public void Dispose()
        {
        }
    }
}
