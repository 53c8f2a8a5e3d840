using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Catalog.Service;
using Feather.Core;
using Feather.Messaging;

namespace Catalog.App.Component
{
  /// <summary>
  /// 카탈로그 커맨드 요청 객체
  /// </summary>
  public sealed class CatalogCommandRequestor : IDisposable
  {
    /// <summary>
    /// 생성 멤버
    /// </summary>
    private CatalogCommandRequestor(MessageSource<byte[]> source)
    {
      // Each queue name from the source gets a lazy bus, so no bus is opened until a request first
      // uses that queue.
      __source = source;
      foreach (var name in source.Names) {
        // The lambda captures the loop variable; with C# 5 and later foreach semantics each Lazy
        // keeps its own name.
        __lookup.Add(name, new Lazy<MessageBus<byte[]>>( () => source.Bus(name) ));
      }
    }

    /// <summary>
    /// 인스턴스 생성 메서드
    /// </summary>
    /// <param name="source">메시지 소스</param>
    /// <returns></returns>
    public static CatalogCommandRequestor New(MessageSource<byte[]> source)
    {
      return new CatalogCommandRequestor(source);
    }

    /// <summary>
    /// 공지 갱신 적재 요청 메서드
    /// </summary>
    /// <param name="token">토큰</param>
    /// <param name="args">인수</param>
    /// <param name="builder">이진 요청문 생성기</param>
    /// <returns>결과</returns>
    public bool NoticeScheduling(
      Guid token, SchedulerArg args, IBuilder<Tuple<Guid, SchedulerArg>, byte[]> builder
      )
    {
      // An empty token or a missing builder or args is refused before any bus is looked up.
      if (null == builder || Guid.Empty == token || null == args) {
        return false;
      }
      var bus = GetMessageBus("qe_notice_cmd");
      // If this source has no "qe_notice_cmd" queue, the call returns true without sending
      // anything.
      return null == bus ? true : bus.Send( builder.Build(new Tuple<Guid, SchedulerArg>(token, args)) );
    }

    /// <summary>
    /// Inventory 강제 적재 요청 메서드
    /// </summary>
    /// <param name="token">토큰</param>
    /// <param name="args">인수</param>
    /// <param name="builder">이진 요청문 생성기</param>
    /// <returns>결과</returns>
    public bool InventoryScheduling(
      Guid token, SchedulerArg args, IBuilder<Tuple<Guid, SchedulerArg>, byte[]> builder
      )
    {
      if(null == builder || Guid.Empty == token || null == args) {
        return false;
      }
      var bus = GetMessageBus("qe_inv_cmd");
      // Unlike NoticeScheduling, a missing queue here returns false.
      return null == bus ? false : bus.Send( builder.Build(new Tuple<Guid, SchedulerArg>(token, args)) );
    }

    /// <summary>
    /// 재고 정보 갱신 요청 메서드
    /// </summary>
    /// <param name="imos">IMO 번호들</param>
    /// <param name="args">인수</param>
    /// <param name="builder">이진 요청문 생성기</param>
    /// <returns>결과</returns>
    public bool InventoryQuery(IEnumerable<string> imos, SchedulerArg args, IBuilder<Tuple<IEnumerable<string>, SchedulerArg>, byte[]> builder)
    {
      // imos must not be null: Count() would throw rather than return false. An empty list is
      // refused.
      if(null == builder || 0 == imos.Count() || null == args) {
        return false;
      }
      var bus = GetMessageBus("qe_inv_req_cmd");
      // A missing "qe_inv_req_cmd" queue returns true without sending.
      return null == bus ? true : bus.Send( builder.Build(new Tuple<IEnumerable<string>, SchedulerArg>(imos, args)) );
    }

    /// <summary>
    /// 패키지 (작업 포함 묶음 객체) 생성 요청 메서드
    /// </summary>
    /// <param name="idx">연동 시퀀스</param>
    /// <returns>패키지</returns>
    public bool PackageBuildingRequest(int idx, SchedulerType type = SchedulerType.Periodic)
    {
      // Zero is accepted here; only negative sequences are refused.
      if (0 > idx) { return false; }

     // The default Periodic type goes to the periodic queue; every other type goes to
     // "qe_send_data_cmd".
     var bus = SchedulerType.Periodic == type ? GetMessageBus("qe_send_data_periodic_cmd") : GetMessageBus("qe_send_data_cmd");
      // The payload is the four bytes of idx in machine byte order, so the receiver must read it
      // with the same order (for example 1 becomes 01 00 00 00 on little-endian).
      return null == bus ? true : bus.Send( BitConverter.GetBytes(idx) );
    }

    /// <summary>
    /// CHANGE SET 갱신 요청 메서드
    /// </summary>
    /// <param name="idx">변경요청 시퀀스</param>
    /// <returns>성공여부</returns>
    public bool ChangeSetUpdateRequest(int idx)
    {
      // Zero and negative sequences are refused.
      if (0 >= idx) { return false; }
      var bus = GetMessageBus("qe_change_set_update");
      return null == bus ? false : bus.Send(BitConverter.GetBytes(idx));
    }

    /// <summary>
    /// CHANGESET CACHE 갱신 요청 메서드
    /// </summary>
    /// <param name="idx">변경 요청 시퀀스</param>
    /// <returns></returns>
    public bool ChangeSetCacheUpdateRequest(int idx)
    {
      if (0 >= idx) { return false; }
      var bus = GetMessageBus("qe_change_set_cache_update");
      return null == bus ? false : bus.Send(BitConverter.GetBytes(idx));
    }

    /// <summary>
    /// 일괄 배포 MAP 갱신 요청 메서드
    /// </summary>
    /// <param name="idx">배치 요청 시퀀스</param>
    /// <param name="auto">자동 배포 여부</param>
    /// <returns>성공여부</returns>
    public bool SourceMapBatchRequest(int idx, bool auto = false)
    {
      if (0 >= idx) { return false; }

      var bus = GetMessageBus("qe_source_map_update");
      // The builder is created and disposed on every call, even when the bus is missing.
      using (var builder = SourceMapPayloadFactory.CreateBuilder()) {
        return null == bus ? false : bus.Send( builder.Build(new Tuple<int, bool>(idx, auto)) );
      }
    }

    /// <summary>
    /// FTP Download request message
    /// </summary>
    /// <param name="idx">카탈로그 배포 PK</param>
    /// <returns>성공 여부</returns>
    public bool DownloadFtpRequest(int idx)
    {
      if (0 >= idx) { return false; }
      var bus = GetMessageBus("qe_ukho_catalog_update_mail");
      return null == bus ? false : bus.Send( BitConverter.GetBytes(idx) );
    }

    /// <summary>
    /// 배포 메일 요청 메서드
    /// </summary>
    /// <param name="reqIdx">연동 요청 식별자</param>
    /// <param name="vslIdx">선박 식별자</param>
    /// <returns>성공여부</returns>
    public bool DeployMailRequest(int reqIdx, int vslIdx)
    {
      if (0 >= vslIdx) { return false; }
      var bus = GetMessageBus("qe_send_sch_data_mail");
      // The payload is UTF-8 text "vessel@request"; for example vslIdx 12 and reqIdx 7 give
      // "12@7". reqIdx is not checked.
      return null == bus ? false : bus.Send(System.Text.Encoding.UTF8.GetBytes(string.Format("{0}@{1}", vslIdx, reqIdx)));
    }

    /// <summary>
    /// 스케쥴러 요청 메서드
    /// </summary>
    /// <param name="reqIdx">카탈로그 배포 PK</param>
    /// <returns>성공여부</returns>
    public bool SchedulerRequest(int reqIdx)
    {
      // Zero is accepted; only negative values are refused.
      if (0 > reqIdx) return false;

      var bus = GetMessageBus("qe_sch_send_data_req");
      return null == bus ? false : bus.Send(BitConverter.GetBytes(reqIdx));
    }

    /// <summary>
    /// 배포 수신 요청 메서드
    /// </summary>
    /// <param name="idx">배포 PK</param>
    /// <returns>성공여부</returns>
    public bool DistributingRequest(int idx)
    {
      if (0 >= idx) { return false; }

      var bus = GetMessageBus("qe_validate");
      return null == bus ? false : bus.Send(BitConverter.GetBytes(idx));
    }

    /// <summary>
    /// AOS 작업 요청 메서드
    /// </summary>
    /// <param name="path">입력 폴더 경로</param>
    /// <returns>성공여부</returns>
    public bool AOSProcRequest(string path)
    {
      if (string.IsNullOrEmpty(path)) return false;

      var bus = GetMessageBus("qe_aos_delegation_req");
      // The path is sent as UTF-8 text and is not checked to exist.
      return null == bus ? false : bus.Send(System.Text.Encoding.UTF8.GetBytes(path));
    }

    /// <summary>
    /// ResourceObject를 해제한다.
    /// </summary>
    public void Dispose()
    {
      try {
      }
      catch (Exception) {
      }
    }

    private MessageBus<byte[]> GetMessageBus(string name)
    {
      // Returns null for a name the source did not list; forcing Value opens the bus once and
      // reuses it after that.
      return __lookup.ContainsKey(name) ? __lookup[name].Value : null;
    }

    /// <summary>
    /// 메시지 버스 필드
    /// </summary>
    private readonly MessageSource<byte[]> __source;
    
    /// <summary>
    /// 메시지 버스 검색 필드
    /// </summary>
    private readonly IDictionary<string, Lazy<MessageBus<byte[]>>> __lookup = new Dictionary<string, Lazy<MessageBus<byte[]>>>();
  }
}
