using System;
using System.Collections.Generic;
using System.Linq;

using Feather.Core;
using Feather.Core.Net;

using Catalog.Service;

using Catalog.Package;

using Catalog.Map;
using Catalog.Map.Model;

namespace Catalog.App.Component
{
  /// <summary>
  /// SOURCE MAP 패키징 작업 객체
  /// </summary>
  [PackageInvoker("{52D1B6A7-B776-44BD-BC9C-4768792AEFC3}", (int)PackageInvokerType.SourceMapSqlQuery, 0, true,
    Name = "persist_catalogue", MIN = 1, User = false
  )]
  public sealed class MapPackagePersistInvoker : PackageInvokerTaskHandler<Sequence>
  {
    /// <summary>
    /// 생성 멤버
    /// </summary>
    /// <param name="package">연동 패키지</param>
    public MapPackagePersistInvoker(DataPackage package, IPackageFactory factory, IUpdate service, ILogger logger = null) 
      : base(package, logger)
    {
      // The factory may not be null, since Execute uses it with no check. The service may be null,
      // and then Execute succeeds with nothing written.
      __factory = factory;
      __service = service;
    }

    /// <summary>
    /// 구현 메서드
    /// </summary>
    /// <returns>성공여부 및 실패 메시지</returns>
    /// <param name="package">연동 패키지</param>
    protected override Feather.Core.Net.ValidationResult Execute(Sequence obj, DataPackage package, ILogger logger = null)
    {
      using (var resolver = __factory.MapResolver(package)) {
        if(null != __service) {
          try {
            var maps = resolver.Resolve(obj);
            // An empty result writes nothing and counts as success.
            if(0 < maps.Count()) {
              return __service.Update(maps);
            }
          }
          catch(Exception e) {
            // Only resolving and updating are guarded here; a failure in making or disposing the
            // resolver is not caught.
            return ValidationResult.Failure(Name).Append(e.StackTrace);
          }
        }
        return ValidationResult.Success(Name);
      }
    }

    /// <summary>
    /// 구현 메서드
    /// </summary>
    /// <returns>작업객체 지원여부</returns>
    /// <param name="obj">시퀀스</param>
    /// <param name="package">연동 패키지</param>
    protected override bool Support(Sequence obj, DataPackage package, ILogger logger = null) {
      // Sequences with no entry are declined before Execute runs.
      return null != obj && null != obj.Entry;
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
  /// MAP 패키지 빌딩 객체
  /// </summary>
  internal sealed class MapPackageBuilder : PackageBuilder<IEnumerable<MapObject>>
  {
    /// <summary>
    /// 생성 멤버
    /// </summary>
    /// <param name="package">연동 패키지</param>
    /// <param name="provider">MAP 메타데이터 헤더 공급자</param>
    /// <param name="cmd">서비스 명령</param>
    /// <param name="logger">로거 객체 혹은 무시 여부</param>
    public MapPackageBuilder(DataPackage package, Catalog.Map.IMapMetadataHeaderProvider provider, ServiceCommand cmd = null, ILogger logger = null) : base(package, logger) {
      __provider = provider;
      // With no command given, a Posting command is used, and its MIN goes to the invoker.
      __cmd = cmd ?? ServiceCommand.New((int)ServiceCommand.ServiceType.Posting);
    }

    /// <summary>
    /// 구현 메서드
    /// </summary>
    /// <param name="maps">MAP 객체 목록</param>
    /// <param name="package">패키징 객체</param>
    protected override DataPackage Build(IEnumerable<MapObject> maps, DataPackage package, Catalog.Package.Designer.IManifestDesigner desinger, ILogger logger = null)
    {
      try {
        // 대상 컨텍스트 객체를 확보한다.
        var context = package.Context;
        // All maps go into one entry, each as its own file, and one sequence and invoker at the
        // end covers them all.
        var entry = desinger.BeginEntry(GenerateEntryId());
        foreach (var map in maps) {
          var fileid = GenerateFileId();
          // Each file is named after its file id, for example "<id>.bin", inside the context's
          // output folder.
          var fpath = string.Format("{0}.bin", fileid);
          var ofpath = context.GetOutputPath(fpath);

          package.AddFileSource(PackageFileSource.New(fileid, fpath, TransferSource.Extension.Map(map, TransferSource.Writable(ofpath), __provider.GetBuilder(Catalog.Map.Vendor.Internal))));
          // The file must be added to the package first, since GetFile looks it up by that id.
          entry.AddPackageFile(package.GetFile(fileid));
        }
        // The invoker type matches the attribute on MapPackagePersistInvoker, which connects this
        // package to that handler.
        entry.Sequence().BeginSequence(GenerateSeqId(), -1)
        .Invoker(new PackageInvoker(GenerateInvokerId(), (int)PackageInvokerType.SourceMapSqlQuery, __cmd.MIN))
        .EndSequence().EndEntry();
      }
      catch (Exception e) {
        if (null != logger) { logger.Exception(e.StackTrace); }
        // The error is logged and then thrown again, so the caller still gets it.
        throw e;
      }

      return package;
    }

    protected override void Dispose(bool disposing)
    {
      // 자원 반환
      if (disposing) {
        
      }
    }

    /// <summary>
    /// MAP 메타데이터 헤더 공급자 필드
    /// </summary>
    private readonly Catalog.Map.IMapMetadataHeaderProvider __provider;

    /// <summary>
    /// 서비스 명령 필드
    /// </summary>
    private readonly ServiceCommand __cmd;
  }
}
