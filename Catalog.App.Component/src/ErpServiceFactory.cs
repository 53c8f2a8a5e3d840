using System.Data;

using Feather.Core;
using Feather.Messaging;

using Catalog.Code;

using Catalog.External;
using Catalog.External.Impl;

namespace Catalog.App.Component
{
  /// <summary>
  /// 설계서SVC 요청 서비스 클래스 집합 클래스
  /// </summary>
  public sealed class ErpServiceFactory : IErpServiceFactory
  {
    /// <summary>
    /// 생성 멤버
    /// </summary>
    /// <param name="sqlconn">SQL 연결 개체</param>
    private ErpServiceFactory(IDbConnection sqlconn, ILogger logger = null)
    {
      // The logger may be null; each service then gets null too.
      __logger = logger;
      __sqlconn = sqlconn;
    }

    /// <summary>
    /// 인스턴스 반환 메서드
    /// </summary>
    /// <param name="sqlconn">SQL 연결 개체</param>
    /// <param name="logger">로거 객체 혹은 무시 여부</param>
    /// <returns>인스턴스</returns>
    public static IErpServiceFactory New(IDbConnection sqlconn, ILogger logger = null)
    {
      // Every service method builds a new object over this one connection; the factory neither
      // opens nor closes it.
      return new ErpServiceFactory(sqlconn, logger);
    }

    /// <summary>
    /// CALL CUSTOMER QUERY SERVICE
    /// </summary>
    /// <returns>
    /// 고객 조회 서비스
    /// </returns>
    public ICustQueryServce Customer() { return CustQueryService.New(__sqlconn, __logger); }
    /// <summary>
    /// CALL DISCOUNT RATE SERVICE
    /// </summary>
    /// <returns>
    /// 지도 할인율 서비스
    /// </returns>
    public IDiscountRateService DiscountRate() { return DiscountRateService.New(__sqlconn, __logger); }

    /// <summary>
    /// CALL CUSTOMER PERSON IN CHARGE SERVICE
    /// </summary>
    /// <returns>고객사 담당자 서비스</returns>
    public ICustPersonService PersonInCharge()
    {
      return CustPersonService.New(__sqlconn, __logger);
    }

    /// <summary>
    /// CALL MAP UNIT PRICE
    /// </summary>
    /// <returns>
    /// 지도 단가 서비스
    /// </returns>
    public IMapUnitPriceService UnitPrice() { return MapUnitPriceService.New(__sqlconn, __logger); }

    /// <summary>
    /// CALL SHIP QUERY SERVICE
    /// </summary>
    /// <returns>
    /// 선박 조회 서비스
    /// </returns>
    public IShipQueryService Ship() { return ShipQueryService.New(__sqlconn, __logger); }

    /// <summary>
    /// CALL X-RATE 
    /// </summary>
    /// <returns>X-RATE SERVICE</returns>
    public IXRateService XRate() { return XRateService.New(__sqlconn, __logger); }

    /// <summary>
    /// CALL INVENTORY QUERY SERVICE
    /// </summary>
    /// <returns>INVENTORY QUERY SERVICE OBJECT</returns>
    public IInventoryService Inventory() { return Catalog.External.Impl.InventoryService.New(__sqlconn); }

    /// <summary>
    /// ResourceObject를 해제한다.
    /// </summary>
    public void Dispose() {
      
    }

    #region IAcceptLogger 멤버

    void IAcceptLogger.Accept(ILogger logger)
    {
      // Services made after this call get the new logger; services already handed out keep the old
      // one.
      __logger = logger;
    }

    #endregion

    /// <summary>
    /// SQL 연결 객체 필드
    /// </summary>
    private readonly IDbConnection __sqlconn;

    /// <summary>
    /// 로거 객체 필드
    /// </summary>
    private ILogger __logger;
  }
}
