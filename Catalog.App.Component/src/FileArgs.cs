using Feather.Core;
using Feather.Core.Net;
using Feather.Messaging;

namespace Catalog.App.Component
{
  /// <summary>
  /// 파일전송 요청 인수 클래스
  /// </summary>
  public sealed class FileArgs : DownloaderArgs
  {
    /// <summary>
    /// Root 핸들러 프로퍼티
    /// </summary>
    public IRepositoryHandler Root { get { return GetVariable<IRepositoryHandler>(); } }

    /// <summary>
    /// 경로 프로퍼티
    /// </summary>
    public IIssuer Path
    { 
      // Path and File each live in their own named slot, so the unnamed Root read never returns
      // them by mistake.
      get { return GetVariable<IIssuer>(PATH); }
      // Setting null leaves the earlier path in place; setting again puts the new value first, so
      // the getter returns the latest.
      set { SetVariable<IIssuer>(PATH, value); }
    }
    /// <summary>
    /// 파일명 프로퍼티
    /// </summary>
    public IIssuer File
    {
      get { return GetVariable<IIssuer>(FILE); }
      set { SetVariable<IIssuer>(FILE, value); }
    }

    /// <summary>
    /// 기본 생성 멤버
    /// </summary>
    /// <param name="root">Root 핸들러</param>
    public FileArgs(IRepositoryHandler root) : base()
    {
      // The root goes into the default slot; a null root is not stored, and Root then returns
      // null.
      SetVariable<IRepositoryHandler>(root);
    }

    /// <summary>
    /// 경로 식별자 상수
    /// </summary>
    private const string PATH = "__dir__";

    /// <summary>
    /// 파일명 식별자 상수
    /// </summary>
    private const string FILE = "__fname__";
  }
}
