using System;
using System.Linq;
using System.Collections.Generic;

using Feather.Core;

namespace Catalog.App.Component
{
  /// <summary>
  /// 카탈로그 서비스 저장소 집합 객체
  /// </summary>
  public sealed class CatalogRepositorySet : IDisposable, IRepositorySet
  {
    /// <summary>
    /// 생성 멤버
    /// </summary>
    private CatalogRepositorySet(IEnumerable<string> pathes, ILogger logger = null)
    {
      // The logger is optional; with none, folder creation is simply not traced.
      __proxy = logger;
      // Each entry must have the form "key:relative-path". An entry with no colon makes
      // ElementAt(1) throw, a repeated key makes ToDictionary throw, and a colon inside the path
      // cuts the path at that colon.
      __pathes = pathes
        .Select(path => path.Split(new char[] { ':' }))
        .ToDictionary(
          segments => segments.ElementAt(0),
          segments => segments.ElementAt(1)
        );
    }
    /// <summary>
    /// 인스턴스 생성 메서드
    /// </summary>
    /// <param name="path">경로 정보들</param>
    /// <param name="logger">로그</param>
    /// <returns>카탈로그 저장소 집합 인스턴스</returns>
    public static CatalogRepositorySet New(IEnumerable<string> path, ILogger logger = null)
    {
      return new CatalogRepositorySet(path, logger);
    }

    /// <summary>
    /// ROOT 저장소 프로퍼티
    /// </summary>
    public IRepositoryHandler Root { get { return Get(KEY_ROOT); } }
    /// <summary>
    /// INPUT (DATA_IN) 저장소 프로퍼티
    /// </summary>
    public IRepositoryHandler Input { get { return Get("data_recv"); } }
    /// <summary>
    /// Ship STOCK (DATA_STOCK) 저장소 프로퍼티
    /// </summary>
    public IRepositoryHandler ShipStock { get { return Get("data_stock"); } }
    /// <summary>
    /// Ship ORDERING (DATA_ORDER) 저장소 프로퍼티
    /// </summary>
    public IRepositoryHandler ShipOrder { get { return Get("data_order"); } }
    /// <summary>
    /// UPDATE REQUEST (DATA_REQ) 저장소 프로퍼티
    /// </summary>
    public IRepositoryHandler UpdateRequest { get { return Get("data_req"); } }
    /// <summary>
    /// CATALOG UKHO (CATALOG/UKHO) 저장소 프로퍼티
    /// </summary>
    public IRepositoryHandler CatalogUKHO { get { return Get("101"); } }
    /// <summary>
    /// CATALOG KOREA (CATALOG/KOREA) 저장소 프로퍼티
    /// </summary>
    public IRepositoryHandler CatalogKorea { get { return Get("102"); } }
    /// <summary>
    /// CATALOG JAPAN (CATALOG/JAPAN) 저장소 프로퍼티
    /// </summary>
    public IRepositoryHandler CatalogJapan { get { return Get("103"); } }
    /// <summary>
    /// CATALOG AUSTRALIA (CATALOG/AUSTRALIA) 저장소 프로퍼티
    /// </summary>
    public IRepositoryHandler CatalogAustralia { get { return Get("104"); } }
    /// <summary>
    /// CATALOG NOAA (CATALOG/NOAA) 저장소 프로퍼티
    /// </summary>
    public IRepositoryHandler CatalogNoaa { get { return Get("105"); } }
    /// <summary>
    /// CATALOG DOMESTIC (CATALOG/DOMESTIC) 저장소 프로퍼티
    /// </summary>
    public IRepositoryHandler CatalogDomestic { get { return Get("110"); } }
    /// <summary>
    /// CATALOG FOREIGN (CATALOG/FOREIGN) 저장소 프로퍼티
    /// </summary>
    public IRepositoryHandler CatalogForeign { get { return Get("120"); } }
    /// <summary>
    /// DEPLOY (DEPLOY) 저장소 프로퍼티
    /// </summary>
    public IRepositoryHandler Deployment { get { return Get("deploy"); } }
    /// <summary>
    /// PATCH CUST (PATCH/CUST) 저장소 프로퍼티
    /// </summary>
    public IRepositoryHandler PatchCust { get { return Get("402"); } }
    /// <summary>
    /// PATCH TORVELIN (PATCH/TORVELIN) 저장소 프로퍼티
    /// </summary>
    public IRepositoryHandler PatchTORVELIN { get { return Get("401"); } }
    /// <summary>
    /// PATCH SHIP (PATCH/SHIP) 저장소 프로퍼티
    /// </summary>
    public IRepositoryHandler PatchShip { get { return Get("403"); } }
    /// <summary>
    /// PACKAGE (PACKAGE) 저장소 프로퍼티
    /// </summary>
    public IRepositoryHandler Package { get { return Get("pkg"); } }
    /// <summary>
    /// NOTICE CUST (NOTICE/CUST) 저장소 프로퍼티
    /// </summary>
    public IRepositoryHandler NoticeCust { get { return Get("304"); } }
    /// <summary>
    /// NOTICE SHIP (NOTICE/SHIP) 저장소 프로퍼티
    /// </summary>
    public IRepositoryHandler NoticeShip { get { return Get("305"); } }
    /// <summary>
    /// NOTICE TORVELIN (NOTICE/TORVELIN) 저장소 프로퍼티
    /// </summary>
    public IRepositoryHandler NoticeTORVELIN { get { return Get("300"); } }
    /// <summary>
    /// INVENTORY (Inventory) 저장소 프로퍼티
    /// </summary>
    public IRepositoryHandler Inventory { get { return Get("201"); } }

    /// <summary>
    /// Like every property here, this returns null until SetRoot has run or when the key is missing
    /// from the configured entries.
    /// </summary>
    public IRepositoryHandler Template {get {return Get("template"); }}

    /// <summary>
    /// 저장소 경로 저장소 조회 메서드
    /// </summary>
    /// <param name="id">식별자</param>
    /// <returns>저장소 핸들러</returns>
    public IRepositoryHandler Get(string id)
    {
      // An unknown id returns null rather than throwing, so callers must check before use.
      return __handlers.ContainsKey(id) ? __handlers[id] : null;
    }

    /// <summary>
    /// ROOT 디렉토리 설정
    /// </summary>
    /// <param name="root">ROOT 디렉토리 경로</param>
    public IRepositorySet SetRoot(string root)
    {
      // May be called only once: a second call throws when the root key is added again.
      this.__root = root;

      __handlers.Add(CatalogRepositorySet.KEY_ROOT, new RepositoryHandler(__root));
      // CreateRepository seems to return true only when it made a folder; the trace is written
      // only then.
      if (Get(CatalogRepositorySet.KEY_ROOT).CreateRepository() && null != __proxy) {
        __proxy.Trace(string.Format("{0} directory is created.", __root));
      }

      foreach (var info in __pathes) {
        // Skips the root key so a configured "__root__" entry cannot replace the root handler.
        if (__handlers.ContainsKey(info.Key)) { continue; }

        // Every folder is made under the root, so the configured paths act as relative paths.
        var handler = Get(CatalogRepositorySet.KEY_ROOT)
          .New(info.Value).NewRepository();
        
        if (handler.CreateRepository() && null != __proxy) {
          __proxy.Trace(string.Format("{0} directory is created.", handler));
        }
        // The handler is registered even when its folder already existed.
        __handlers.Add(info.Key, handler);
      }
      return this;
    }

    /// <summary>
    /// RESOURCE OBJECT를 소멸한다.
    /// </summary>
    public void Dispose()
    {
      // After disposal every Get returns null and Keys is empty.
      __handlers.Clear();
      __pathes.Clear();
    }

    /// <summary>
    /// KEYS PROPERTY
    /// </summary>
    public IEnumerable<string> Keys {
      get {
        // A copy of the keys, so callers cannot change the stored map through it.
        return __pathes.Keys.ToArray();
      }
    }

    /// <summary>
    /// ROOT 디렉토리 식별자 상수
    /// </summary>
    private static readonly string KEY_ROOT = "__root__";

    /// <summary>
    /// 로그 프록시 필드
    /// </summary>
    private readonly ILogger __proxy;

    /// <summary>
    /// ROOT 디렉토리 경로 필드
    /// </summary>
    private string __root;
    /// <summary>
    /// 저장소 경로 검색 필드
    /// </summary>
    private readonly IDictionary<string, string> __pathes = new Dictionary<string, string>();
    /// <summary>
    /// 저장소 핸들러 검색 필드
    /// </summary>
    private readonly IDictionary<string, IRepositoryHandler> __handlers = new Dictionary<string, IRepositoryHandler>();
  }
}
