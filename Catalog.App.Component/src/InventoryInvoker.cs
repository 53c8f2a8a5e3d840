/*
 * Writes inventory bundles into a data package and later reads them back to persist them.
 * InventoryPackageBuilder turns each bundle into its own .bin file in the package's output path.
 * It gives each file a manifest entry whose single sequence carries an InventoryServicePost
 * invoker. InventoryPackagePersistInvoker, registered under that same invoker type, resolves a
 * sequence's files back into bundles through the package factory and passes them to the update
 * service.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Feather.Core;
using Feather.Core.Net;

using Catalog.Service;

using Catalog.Package;

using Catalog.Inventory.New;

namespace Catalog.App.Component
{
  /// <summary>
  /// INVENTORY 패키딩 작업 객체
  /// </summary>
  [PackageInvoker("{1744C45D-780C-446E-A152-4E05D472756B}", (int)PackageInvokerType.InventoryServicePost, 0, true,
    Name = "persist_inventory", MIN = 1, User = false
  )]
  public sealed class InventoryPackagePersistInvoker : PackageInvokerTaskHandler<Sequence>
  {
    /// <summary>
    /// 생성 멤버
    /// </summary>
    /// <param name="package">연동 패키지</param>
    public InventoryPackagePersistInvoker(DataPackage package, IPackageFactory factory, IUpdate service, ILogger logger = null)
      : base(package, logger)
    {
      __factory = factory;
      __service = service;
    }

    /// <summary>
    /// 구현 메서드
    /// </summary>
    /// <returns>성공여부 및 실패 메시지</returns>
    /// <param name="sequence">시퀀스</param>
    /// <param name="package">연동 패키지</param>
    protected override ValidationResult Execute(Sequence sequence, DataPackage package, ILogger logger = null)
    {
      // The resolver is disposed when the method returns, on every branch.
      using (var resolver = __factory.InventoryResolver(package)) {
        // With no update service, or when the sequence resolves to no bundles, nothing is updated
        // and a success result carrying the invoker name is returned.
        if(null != __service) {
          var bundles = resolver.Resolve(sequence);
          if(0 < bundles.Count()) {
            return __service.Update(bundles);
          }
        }
        return ValidationResult.Success(Name);
      }
    }

    /// <summary>
    /// 구현 메서드
    /// </summary>
    /// <returns>작업객체 지원여부</returns>
    /// <param name="sequence">시퀀스</param>
    /// <param name="package">연동 패키지</param>
    protected override bool Support(Sequence sequence, DataPackage package, ILogger logger = null) {
      // A null sequence, or one not attached to an entry, is declined.
      return null != sequence && null != sequence.Entry;
    }

    protected override void Dispose(bool disposing)
    {
      // 자원 반환
      if (disposing) {
      }
    }

    /// <summary>
    /// 패키지 생성 객체 필드
    /// </summary>
    private readonly IPackageFactory __factory;

    /// <summary>
    /// 갱신 서비스 필드
    /// </summary>
    private readonly IUpdate __service;
  }

  /// <summary>
  /// INVENTORY PACKAGE BUILDER
  /// </summary>
  internal sealed class InventoryPackageBuilder : PackageBuilder<IEnumerable<InventoryBundle>>
  {
    /// <summary>
    /// 생성 멤버
    /// </summary>
    public InventoryPackageBuilder(DataPackage package, ServiceCommand cmd = null, ILogger logger = null) : base(package, logger) {
      // Without a command, a Posting command is used; its MIN becomes the minimum passed to each
      // invoker the builder adds.
      __cmd = cmd ?? ServiceCommand.New((int)ServiceCommand.ServiceType.Posting);
    }

    protected override DataPackage Build(IEnumerable<InventoryBundle> bundles, DataPackage package, Catalog.Package.Designer.IManifestDesigner designer, ILogger logger = null)
    {
      try {
        // 대상 컨텍스트 객체를 확보한다.
        var context = package.Context;
        // Each bundle gets its own entry, file and sequence, so three bundles yield three entries
        // with one file and one invoker each; an empty collection returns the package unchanged.
        foreach (var bundle in bundles) {
          var fileid = GenerateFileId();
          // The generated file id names both the package file and its output file, so id X is
          // written to X.bin.
          var fpath = string.Format("{0}.bin", fileid);
          INetworkTransferSource destination = TransferSource.Writable(context.GetOutputPath(fpath));

          INetworkTransferSource source = TransferSource.Extension.Inventory(bundle, destination);
          // The invoker type here is the one InventoryPackagePersistInvoker is registered under.
          PackageInvoker invoker = package.AddFileSource(PackageFileSource.New(fileid, fpath, source))
                                          .AddInvoker(GenerateInvokerId(), (int)PackageInvokerType.InventoryServicePost, __cmd.MIN);


          designer.BeginEntry(GenerateEntryId()).AddPackageFile(package.GetFile(fileid)).Sequence().BeginSequence(GenerateSeqId(), -1).Invoker(invoker).EndSequence().EndEntry();
        }
        return package;
      }
      catch (Exception e) {
        // The failure is logged when a logger is given, then rethrown so the build still fails for
        // the caller.
        if (null != logger) { logger.Exception(e.StackTrace); }
        throw e;
      }
    }

    protected override void Dispose(bool disposing)
    {
      // 자원 반환
      if (disposing) {
      }
    }

    /// <summary>
    /// 서비스 명령 필드
    /// </summary>
    private readonly ServiceCommand __cmd;
  }
}
