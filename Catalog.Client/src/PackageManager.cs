/*
 * Loads client packages exported by a server and stores their contents in the client database, or
 * reads the contents back without storing them. The constructor builds a chain on the given
 * connection: a code service feeds the catalog codes, which feed the map metadata provider that
 * the factories use. Import turns a zip file or a network manifest into a DataPackage. Update then
 * walks the manifest's sequences, picks a resolver and a storage service by each invoker's SIN
 * value, and stores what it resolves. Disposing closes the connection passed in.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Catalog.App;
using Catalog.App.Component;
using Catalog.Code;
using Catalog.Inventory.New;
using Catalog.Map;
using Catalog.Map.Hash;
using Catalog.Map.Model;
using Catalog.Notice;
using Catalog.Package;
using Catalog.Package.Zip;
using Catalog.Service;
using Feather.Core;
using Feather.Core.Net;

namespace Catalog.Client
{
    /// <summary> 2016.10.03 API 서버에서 Export 된 Client 용 패키지를 읽고 쓰기 위한 구현체 </summary>
    public sealed class PackageManager : IAcceptLogger, IUpdate<DataPackage>, IUpdate, IDisposable
    {
        private bool __disposed = false;
        private ILogger __logger;
        private readonly CatalogCodes __codes;
        private readonly CatalogResolverFactory __factory2;
        private readonly PackageContext __context;
        private readonly ICodeService __codeserv;
        private readonly IDbConnection __sqlconn;

        private readonly IMapObjectHashCalculator __calculator;
        private readonly IMapMetadataHeaderProvider __metaprovider;
        private readonly IPackageFactory __factory1;

        private PackageManager(PackageContext context, IDbConnection sqlconn, ILogger logger = null)
        {
            // The logger may be null; each direct call on it in this class checks for null first.
            __logger = logger;
            __sqlconn = sqlconn;
            __codeserv = ClientCodeService.New(sqlconn);
            __codes = CatalogCodes.New(__codeserv, __logger);
            __metaprovider = MapMetadataHeaderProvider.New(__codes);
            __factory1 = PackageFactory.New(__metaprovider, __logger);
            __factory2 = CatalogResolverFactory.New(__metaprovider, __logger);
            __calculator = MapObjectHashCalculator.New(null);
            __context = context;
        }
        ~PackageManager() 
        {
            Dispose(false);
        }

        /// <summary> 패키지 매니저를 생성한다. </summary>
        public static PackageManager New(PackageContext context, IDbConnection sqlconn, ILogger logger = null) 
        { return new PackageManager(context, sqlconn, logger); }

        /// <summary>
        /// Client 용으로 Export 된 package 를 해제하여 해당 디렉토리로 설치하게 한다.
        /// </summary>
        /// <param name="fname">Export된 패키지 쾌속 파일명</param>
        /// <returns>설치된 Package 작업 디렉토리</returns>
        public DataPackage Import(String fname, PackageZipSetting setting)
        {
            // The zip handler is disposed as soon as uncompressing ends, whether it returns or
            // throws.
            using (var compressor = new IonicPackageZipHandler(setting, __logger))
            {
                return compressor.Uncompress(fname, __context);
            }
        }
        /// <summary> Actual Zip 의 경우 파일 시스템 전제하게 되면 OS 별 조작이 필요함으로 이 방법은 배제하였다. </summary>
        public DataPackage Import(INetworkTransferSource manifest)
        {
            return DataPackage.Load(manifest, __context);
        }

        public ValidationResult Update(DataPackage input) 
        {
            // Validation 검사를 수행해 본다.
            if (null == input)
            { return ValidationResult.Failure(KEY_NM).Append("Argument input must not be null."); }
            // valid starts true and is ANDed with each sequence's result, so one failure fails the
            // whole call while later sequences still run. For example, a manifest with a map
            // sequence and a notice sequence where only the notice store fails gives true & false
            // = false, and Failure is returned after the maps are stored.
            Boolean valid = true;

            // 각 아이템을 복원/변환하여 적재한다.
            foreach (Sequence sequence in input.Manifest.Sequences)
            {
                PackageInvoker invoker = input.GetInvoker(sequence.Invoker.Id);
                // Sequences whose invoker is not found are skipped, as are invokers whose SIN is
                // not 1, 2 or 3.
                if (null == invoker) continue;
                if (3 == invoker.SIN)         // ENC Unit
                {
                    // A new resolver and a new storage service are created for each sequence,
                    // because Update<T> disposes the service it is given.
                    using (var resolver = __factory1.NoticeResolver(input))
                    {
                        NoticeBundle target = resolver.Resolve(sequence);
                        // Failures are traced to the logger, and Update then reports failure
                        // after the remaining sequences are processed.
                        var result = Update<NoticeBundle>(SqlNoticeService.New(__sqlconn), target);
                        valid &= result;
                    }
                } 
                else if (1 == invoker.SIN)         // Map
                {
                    using (var resolver = __factory1.MapResolver(input))
                    {
                        IEnumerable<MapObject> target = resolver.Resolve(sequence);
                        // Selector picks the map service by the invoker's MIN. Each map passes
                        // through the hash calculator lazily, as the service enumerates the
                        // sequence.
                        var result = Update<IEnumerable<MapObject>>(Selector(invoker), target.Select(map => __calculator.Compute(map)));
                        valid &= result;
                    }
                }
                else if (2 == invoker.SIN)     // Inventory
                {
                    using (var resolver = __factory1.InventoryResolver(input))
                    {
                        IClientInventoryService service = SqlInventoryService.New(__sqlconn, __logger);
                        IEnumerable<InventoryBundle> target = resolver.Resolve(sequence);
                        var result = Update<IEnumerable<InventoryBundle>>(service, target);
                        valid &= result;
                    }
                } 
            }
            if (!valid)
            { return ValidationResult.Failure(KEY_NM).Append("One or more sequences failed to update."); }
            return ValidationResult.Success(KEY_NM);
        }

        /// <summary>
        /// This method runs lazily: nothing is resolved until enumeration starts, and each map
        /// sequence's resolver stays open until its maps are all yielded or the enumerator is
        /// disposed.
        /// </summary>
        public IEnumerable<MapObject> GetMaps(DataPackage input)
        {
            // 각 아이템을 복원/변환하여 적재한다.
            foreach (Sequence sequence in input.Manifest.Sequences)
            {
                PackageInvoker invoker = input.GetInvoker(sequence.Invoker.Id);
                if (1 == invoker.SIN)         // Map
                {
                    using (var resolver = __factory1.MapResolver(input))
                    {
                        IEnumerable<MapObject> target = resolver.Resolve(sequence);
                        foreach (MapObject item in target) yield return item;
                    }
                }
            }
        }

        public IEnumerable<InventoryBundle> GetInventoryBundles(DataPackage input)
        {
            // One resolver serves every inventory sequence. Because the method is an iterator, the
            // resolver is created on the first MoveNext and disposed when enumeration ends.
            using (var resolver = __factory1.InventoryResolver(input))
            {
                foreach (Sequence sequence in input.Manifest.Sequences)
                {
                    PackageInvoker invoker = input.GetInvoker(sequence.Invoker.Id);
                    if (2 == invoker.SIN)     // Inventory
                    {
                        foreach (InventoryBundle item in resolver.Resolve(sequence)) yield return item;
                    }
                }
            }
        }

        /// <summary>
        /// Only the first notice sequence (SIN 3) is resolved and returned; later ones are ignored,
        /// and null comes back when there is none.
        /// </summary>
        public NoticeBundle GetNoticeBundle(DataPackage input)
        {
            // 각 아이템을 복원/변환하여 적재한다.
            foreach (Sequence sequence in input.Manifest.Sequences)
            {
                PackageInvoker invoker = input.GetInvoker(sequence.Invoker.Id);
                if (3 == invoker.SIN)         // ENC Unit
                {
                    using (var resolver = __factory1.NoticeResolver(input))
                    {
                        return resolver.Resolve(sequence);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The flag is set only if Dispose(true) finishes. If closing throws, the stack trace is
        /// logged and a later Dispose call tries again.
        /// </summary>
        public void Dispose()
        {
            if (!__disposed)
            {
                try
                {
                    Dispose(true);
                    __disposed = true;
                }
                catch (Exception e)
                {
                    if (null != __logger) __logger.Exception(e.StackTrace);
                }
            }
        }

        /// <summary>
        /// Input that is not a DataPackage becomes null through the cast and so gets the
        /// null-argument failure.
        /// </summary>
        ValidationResult IUpdate.Update(Object input)
        {
            return Update(input as DataPackage);
        }

        /// <summary>
        /// Replaces the logger for later calls; the code service, codes and factories built in the
        /// constructor keep the logger they received then.
        /// </summary>
        void IAcceptLogger.Accept(ILogger proxy)
        {
            __logger = proxy;
        }

        /// <summary>
        /// MIN 0 selects SqlMapService and MIN 1 selects SqlMapBatchService; any other value yields
        /// null.
        /// </summary>
        private IUpdate<IEnumerable<MapObject>> Selector(PackageInvoker invoker)
        {
            if (0 == invoker.MIN)
            { return SqlMapService.New(__sqlconn, __logger); }
            else if(1 == invoker.MIN) 
            { return SqlMapBatchService.New(__sqlconn, false); }

            return null;
        }

        private Boolean Update<T>(IUpdate<T> service, T instance) where T : class
        {
            // The using disposes the service after its single update, so a service cannot be
            // reused across calls.
            using (service)
            {
                var validation = service.Update(instance);
                if (!validation.Valid)
                {
                    if (null != __logger) __logger.Trace(validation.ToString());
                }
                return validation.Valid;
            }
        }
        /// <summary>
        /// The finalizer path (disposing false) does nothing; only an explicit Dispose closes the
        /// connection, which the caller supplied to New.
        /// </summary>
        private void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                __sqlconn.Close();
            }
        }
        /// <summary>
        /// Key that identifies this manager in every ValidationResult that Update builds.
        /// </summary>
        private static readonly String KEY_NM = "@client/package_manager";


    }

}
