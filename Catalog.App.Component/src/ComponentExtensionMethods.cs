using System.Linq;

using Catalog.Service;
using Catalog.Service.Component;

using Galtalix.Data;

using Feather.Core;
using Feather.Core.SetUp;
using Catalog.Code;

namespace Catalog.App.Component
{
  /// <summary>
  /// 컴포넌트 확장 메서드 집합 객체
  /// </summary>
  public static class ComponentExtensionMethods
  {
    /// <summary>
    /// Repository SET 반환 메서드
    /// </summary>
    /// <param name="context">Context 객체</param>
    /// <returns></returns>
    public static CatalogRepositorySet RepositorySet(this ServerContext context)
    {
      // The repository set is stored in the context unnamed and is found by its type alone.
      return context.GetVariable<CatalogRepositorySet>(null);
    }

    /// <summary>
    /// Catalog persistence selector
    /// </summary>
    /// <param name="context">Context 객체</param>
    /// <returns>Persistence selector</returns>
    public static PersistenceSelector Selector(this ServerContext context)
    {
      // The selector is stored under a fixed name, so whatever stores it must use the same name.
      return context.GetVariable<PersistenceSelector>("__erp_selector__");
    }

    /// <summary>
    /// 이메일 문자열로 변환 메서드
    /// </summary>
    /// <param name="context">Context 객체</param>
    /// <param name="emails">이메일 목록</param>
    /// <returns>이메일 문자열</returns>
    public static string GetEmailString(this ServerContext context, params string[] emails)
    {
      // Null and empty entries are dropped; for example "a@x", "" and null give "a@x". With none
      // left the result is an empty string.
      return string.Join(";", (emails ?? new string[0]).Where(e => !string.IsNullOrEmpty(e)));
    }

    /// <summary>
    /// 기본 수신자 조회 메서드
    /// </summary>
    /// <param name="context">Context 객체</param>
    /// <returns>기본 수신자 정보</returns>
    public static Holder DefaultHolder(this ServerContext context) { return context.GetVariable<Holder>(null); }

    /// <summary>
    /// 기본 담당자 이메일
    /// </summary>
    /// <param name="context">Context 객체</param>
    /// <returns>기본 담당자 이메일</returns>
    public static string DefaultPicAddr(this ServerContext context)
    {
      // Throws if no ServerSetUp is stored in the context; a missing "default_pic_addr" entry
      // gives an empty string.
      var setup = context.GetVariable<ServerSetUp>(null).FindData("default_pic_addr");
      return null == setup ? string.Empty : setup.Value.ToString();
    }

    /// <summary>
    /// 기초 정보 조회
    /// </summary>
    /// <param name="context">Context 객체</param>
    /// <returns>기초 정보</returns>
    public static CatalogCodes Codes(this ServerContext context) { return context.GetVariable<CatalogCodes>(null); }

    /// <summary>
    /// Returns the context's unnamed logger, or whatever GetVariable returns when none is stored.
    /// </summary>
    public static ILogger Logger(this ServerContext context) { return context.GetVariable<ILogger>(null); }
  }
}
