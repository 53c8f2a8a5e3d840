using System.Data;

using Catalog.Service;
using Catalog.Service.Component;

using Feather.Core;
using Feather.Core.Net;
using Feather.Messaging;

namespace Catalog.App.Component
{
  /// <summary>
  /// 전송기 계열 생성 클래스
  /// </summary>
  public static class DownloaderFactory
  {
    /// <summary>
    /// SQL로부터 원격 파일 저장 원격전송기 제너레이터를 생성하는 메서드
    /// </summary>
    /// <param name="name">원격전송기 식별자</param>
    /// <param name="sqlconn">SQL 연결</param>
    /// <param name="args">파일 전송기 초기화 정보</param>
    /// <returns>SQL 파일 전송기</returns>
    public static SqlDownloader GetFileFromSql(string name, IDbConnection sqlconn, FileArgs args) {
      // Each call returns a new downloader bound to the given connection and file arguments.
      return new SqlFileDownloader(name, sqlconn, args);
    }
  }
}
