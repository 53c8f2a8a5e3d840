using System;
using System.Collections.Generic;


using Feather.Core;
using Feather.Core.Net;
using Feather.Messaging;

using Catalog.Service;
using Catalog.Package;

using Catalog.Map.Model;
using Catalog.Inventory.New;
using Catalog.External;

namespace Catalog.App.Component
{
  /// <summary>
  /// MAP PACKAGE RESOLVER
  /// </summary>
  internal sealed class MapPackageResolver : PackageResolver<IEnumerable<MapObject>>
  {
    /// <summary>
    /// 생성 멤버
    /// </summary>
    public MapPackageResolver(DataPackage package, 
      Catalog.Map.IMapMetadataHeaderProvider provider, ILogger logger = null
    ) : base(package, logger)
    {
      // The factory keeps the provider and logger, and each Resolve call opens and disposes a
      // fresh resolver from it.
      __factory = Catalog.Map.CatalogResolverFactory.New(provider, logger);
    }

    protected override IEnumerable<MapObject> Resolve(Sequence input, DataPackage package, PackageFileCollection files, ILogger logger = null)
    {
      var outputs = new List<MapObject>();
      using (var resolver = __factory.New(Catalog.Map.Vendor.Internal, Catalog.Map.Resolver.ResolverInput.RESOLVER_PRODUCT_MAP_FULL)) {
        // A failed file is logged and skipped, so the result holds the maps of every file that did
        // resolve.
        foreach (var file in files) {
          var source = package.GetSource(file.Id);
          // Files that have no source in the package are skipped quietly.
          if (null != source) {
            try {
              outputs.AddRange(resolver.Resolve(source.Source));
            }
            catch (Exception e) {
              // Only the stack trace is logged, without the exception message.
              if (null != logger) { logger.Exception(e.StackTrace); }
            }
          }
        }
        return outputs;
      }
    }

    protected override void Dispose(bool disposing)
    {
      // 자원 반환
      if (disposing) {
      }
    }

    /// <summary>
    /// 카탈로그 해석기 생성 객체 필드
    /// </summary>
    private readonly Catalog.Map.CatalogResolverFactory __factory;
  }

  /// <summary>
  /// INVENTORY PACKAGE RESOLVER
  /// </summary>
  internal sealed class InventoryPackageResolver : PackageResolver<IEnumerable<InventoryBundle>>
  {
    /// <summary>
    /// 생성 멤버
    /// </summary>
    /// <param name="package">연동 패키지</param>
    /// <param name="logger">로거 객체 혹은 무시 여부</param>
    public InventoryPackageResolver(DataPackage package, ILogger logger = null) : base(package, logger) {
      
    }

    /// <summary>
    /// INVENTORY 데이터 풀기 메서드
    /// </summary>
    /// <param name="input">시퀀스</param>
    /// <param name="package">진행 패키지</param>
    /// <param name="files">패키지 파일 목록</param>
    /// <param name="logger">로그 객체 혹은 무시 여부</param>
    /// <returns>INVENTORY 객체들</returns>
    protected override IEnumerable<InventoryBundle> Resolve(Sequence input, DataPackage package, 
      PackageFileCollection files, ILogger logger = null
    ) {
      var outputs = new List<InventoryBundle>();
      // Unlike the map resolver, the first failing file stops the loop; bundles gathered before it
      // are still returned.
      try {
        using (var resolver = new InventoryResolver()) {
          foreach (var file in files) {
            var source = package.GetSource(file.Id);
            if (null != source) {
              // Each file gives exactly one bundle.
              outputs.Add(resolver.Resolve(source.Source));
            }
          }
        }
        return outputs;
      } catch (Exception e) {
        if (null != logger) { logger.Exception(e.StackTrace); }
      }
      return outputs;
    }

    protected override void Dispose(bool disposing)
    {
      // 자원 반환
      if(disposing) {

      }
    }
  }
}
