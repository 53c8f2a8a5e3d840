/*
 * Hands out the builders and resolvers for inventory, map and notice packages. Every call creates
 * a new object bound to the given package and to the logger held by the factory. The map builder
 * and resolver also receive the header provider passed to New.
 */
using Galtalix.Data.Builder;
using Catalog.Inventory.New;
using Catalog.Map.Model;
using Catalog.Notice;
using Catalog.Map;
using Catalog.Package;
using Feather.Core;
using System.Collections.Generic;

namespace Catalog.App.Component
{
    public sealed class PackageFactory : IPackageFactory
    {
        #region >>> ctor <<<
        private readonly IMapMetadataHeaderProvider __provider;
        private readonly ILogger __logger;
        private PackageFactory(IMapMetadataHeaderProvider provider, ILogger logger = null)
        {
            __provider = provider;
            __logger = logger;
        }

        /// <summary>
        /// The constructor is private, so New is the only way to obtain a factory.
        /// </summary>
        public static IPackageFactory New(IMapMetadataHeaderProvider provider, ILogger logger = null)
        {
            return new PackageFactory(provider, logger);
        }
        #endregion

        #region Inventory
        /// <summary>
        /// cmd may be null and is passed through unchanged; each builder decides its own default.
        /// </summary>
        public PackageBuilder<IEnumerable<InventoryBundle>> InventoryBuilder(DataPackage package, ServiceCommand cmd = null)
        {
            var _package = package;
            var _logger = __logger;
            return new InventoryPackageBuilder(_package, cmd, _logger);
        }

        public PackageResolver<IEnumerable<InventoryBundle>> InventoryResolver(DataPackage package)
        {
            return new InventoryPackageResolver(package, __logger);
        }
        #endregion

        #region Map
        public PackageBuilder<IEnumerable<MapObject>> MapBuilder(DataPackage package, ServiceCommand cmd = null)
        {
            var _package = package;
            var _provider = __provider;
            var _logger = __logger;
            // The map builder gets the shared header provider so headers are filled the same way
            // for every package.
            return new MapPackageBuilder(_package, _provider, cmd, _logger);
        }

        public PackageResolver<IEnumerable<MapObject>> MapResolver(DataPackage package)
        {
            return new MapPackageResolver(package, __provider, __logger);
        }
        #endregion

        #region Notice
        public PackageBuilder<NoticeBundle> NoticeBuilder(DataPackage package, ServiceCommand cmd = null)
        {
            var _package = package;
            var _logger = __logger;
            return new NoticePackageBuilder(_package, cmd, _logger);
        }

        public PackageResolver<NoticeBundle> NoticeResolver(DataPackage package)
        {
            return new NoticePackageResolver(package, __logger);
        }
        #endregion
    }
}
