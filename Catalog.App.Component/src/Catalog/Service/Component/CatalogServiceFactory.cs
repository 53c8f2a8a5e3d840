using System.Data;

using Catalog.Code;
using Catalog.Service;

using Feather.Core;
using Feather.Messaging;

using Catalog.Map.Model.TX;

namespace Catalog.Service.Component
{
  /// <summary>
  /// Hands out data services that all share the one connection given at creation; no service here
  /// opens or closes it, and Dispose releases nothing.
  /// </summary>
  public sealed class CatalogServiceFactory : ICatalogServiceFactory
  {
    /// <summary>
    /// 생성 멤버
    /// </summary>
    /// <param name="sqlconn">SQL 연결</param>
    private CatalogServiceFactory(IDbConnection sqlconn, CatalogCodes codes = null)
    {
      // The connection is kept as given, and every service below is built over this same instance.
      __sqlconn = sqlconn;
      // 기초정보가 NULL일 경우, 일환성 보장을 위해서 CATALOG CODE를 생성한다.
      __codes = codes ?? CatalogCodes.New(CodeQueryService.New(__sqlconn));
    }

    /// <summary>
    /// 인스턴스 생성 메서드
    /// </summary>
    /// <param name="sqlconn">SQL 연결</param>
    /// <returns></returns>
    public static ICatalogServiceFactory New(IDbConnection sqlconn, CatalogCodes codes = null) {
      // When codes is null, the catalog codes are loaded once here through a query over the
      // connection, so a valid connection is needed already at creation.
      return new CatalogServiceFactory(sqlconn, codes);
    }

    /// <summary>
    /// Call CATALOG Service Method
    /// </summary>
    /// <param name="catcd">카탈로그 코드</param>
    /// <returns></returns>
    public CatalogService Catalog(string catcd) {
      // Each call builds a new service object; nothing is cached between calls.
      return CatalogService.New(catcd, __sqlconn);
    }

    /// <summary>
    /// Call CATALOG Service Method
    /// </summary>
    /// <returns></returns>
    public ICatalogQueryService Catalog() {
      return CatalogService.New(__sqlconn);
    }

    /// <summary>
    /// Call Deploy Service Method
    /// </summary>
    /// <returns></returns>
    public IDeploySetUpService Deploy() {
      return DeploySetUpService.New(__sqlconn);
    }

    /// <summary>
    /// Call Scheduler Service Method
    /// </summary>
    /// <returns></returns>
    public ISchedulerService Scheduler() {
      // The scheduler gets the same codes object as the notice and inventory services, so all
      // three see one set of codes.
      return SchedulerService.New(__sqlconn).Use(__codes);
    }

    /// <summary>
    /// Call Notice Service Method
    /// </summary>
    /// <returns></returns>
    public INoticeService Notice() {
      return NoticeService.New(__sqlconn, __codes);
    }

    /// <summary>
    /// Call Map Service Method
    /// </summary>
    /// <returns></returns>
    public IMapService Map(MapTableSet set) {
      return MapService.New(set, __sqlconn);
    }

    /// <summary>
    /// Call Inventory Service Method
    /// </summary>
    /// <returns></returns>
    public IInventoryService Inventory() {
      return InventoryService.New(__sqlconn, __codes);
    }

    /// <summary>
    /// Call Notice Transction Service Method
    /// </summary>
    /// <returns>Notice transaction service instance</returns>
    public Service.INoticeTxService NoticeTx()
    {
      return NoticeTxService.New(__sqlconn, __codes);
    }

    /// <summary>
    /// Call Inventory Transaction Service Method
    /// </summary>
    /// <returns></returns>
    public IInventoryTxService InventoryTx()
    {
      // Unlike Inventory(), this service is built without the codes.
      return global::Catalog.Service.InventoryTxService.New(__sqlconn);
    }
    
    /// <summary>
    /// CALL Change Set Service
    /// </summary>
    /// <returns>Change Set Service</returns>
    public IChangeSet<ChangeSetBundle> ChangeSet()
    {
      // The logger is whatever Accept last set, or null if Accept was never called, so Accept must
      // come before this call for the change-set service to get a logger.
      return ChangeSetBundleService.New(__sqlconn, __logger);
    }

    /// <summary>
    /// Call DISPOSE METHOD
    /// </summary>
    public void Dispose()
    {
    }

    #region IAcceptLogger Members

    /// <summary>
    /// Only ChangeSet() passes this logger on; the other services are built without it.
    /// </summary>
    void IAcceptLogger.Accept(ILogger logger) { __logger = logger; }

    #endregion

    /// <summary>
    /// SQL 연결 필드
    /// </summary>
    private IDbConnection __sqlconn;

    /// <summary>
    /// 로그 필드
    /// </summary>
    private ILogger __logger;

    /// <summary>
    /// 카탈로그 코드 필드
    /// </summary>
    private CatalogCodes __codes;

    /// <summary>
    /// CATALOG CODE PROPERTY
    /// </summary>
    public CatalogCodes Codes { get { return __codes; } }
  }
}
