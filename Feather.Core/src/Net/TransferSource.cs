using System.Data;
using System.IO;
using System.Text;
using Galtalix.Data.Builder;
using Feather.Core.Net.Impl;
namespace Feather.Core.Net
{
    /// <summary>
    /// 네트워크 전송을 위한 소스( <see cref="INetworkTransferSource"/>)를 생성하는, <see cref="TransferSource"/> 클래스 입니다.
    /// </summary>
    public static class TransferSource
    {
        private static readonly Extension __ext = new Extension();

        /// <summary>
        /// 읽기 권한에 대한 데이터 전송 소스를 반환합니다.
        /// </summary>
        /// <param name="path">읽기 권한의 대상이 되는 파일에 대한 절대 경로</param>
        /// <returns>읽기 권한에 대한 데이터 전송 소스</returns>
        public static INetworkTransferSource ReadOnly(string path)
        {
            return new FileTransferSource(path);
        }

        /// <summary>
        /// 쓰기 권한에 대한 전송 소스를 반환합니다.
        /// </summary>
        /// <param name="path">쓰기 권한의 대상이 되는 파일에 대한 절대 경로</param>
        /// <returns>쓰기 권한에 대한 데이터 전송 소스</returns>
        public static INetworkTransferSource Writable(string path)
        {
            // Any existing file is deleted first. A failed delete is ignored, and the writable
            // source then works with the file as it is.
            if (File.Exists(path))
            {
                try { File.Delete(path); }
                catch (System.Exception) { }
            }
            return new WritableFileTransferSource(path);
        }

        /// <summary>
        /// 스트림 형태의 전송 소스를 반환합니다.
        /// </summary>
        /// <param name="name">식별되는 이름</param>
        /// <param name="input">스트림</param>
        /// <returns>데이터 전송 소스</returns>
        public static INetworkTransferSource Stream(string name, Stream input)
        {
            return new StreamTransferSource(name, input);
        }

        /// <summary>
        /// 문자열 페이로드(Payload) 의 전송 소스를 반환합니다.
        /// </summary>
        /// <param name="name">식별되는 이름</param>
        /// <param name="value">전송할 문자열</param>
        /// <param name="encoding">인코딩 정의자</param>
        /// <returns>데이터 전송 소스</returns>
        public static INetworkTransferSource String(string name, string value, Encoding encoding = null)
        {
            return new StringTransferSource(name, value, encoding);
        }

        /// <summary>
        /// 바이트(Bytes) 페이로드의 전송 소스를 반환합니다.
        /// </summary>
        /// <param name="name">식별되는 이름</param>
        /// <param name="payload">전송할 바이트</param>
        /// <returns>데이터 전송 소스</returns>
        public static INetworkTransferSource Bytes(string name, byte[] payload)
        {
            return new ByteArrayTransferSource(name, payload);
        }

        /// <summary>
        /// 데이터베이스로 부터 검색된 페이로드의 전송 소스를 반환합니다.
        /// </summary>
        /// <param name="name">식별되는 이름</param>
        /// <param name="sqlconn">검색할 데이터베이스에 대한 연결 정보자</param>
        /// <param name="sql">SQL 검색 정의자</param>
        /// <returns>데이터 전송 소스</returns>
        public static INetworkTransferSource Persistence(string name, IDbConnection sqlconn, SelectSqlQueryBuilder sql)
        {
            return new PersistenceDataTransferSource(name, sqlconn, sql);
        }

        /// <summary>
        /// 지원하는 확장 기능을 반환합니다.
        /// </summary>
        public static Extension Extension
        {
            get { return __ext; }
        }
    }

    /// <summary>
    /// <see cref="INetworkTransferSource"/>에 대한 확장 기능을 제공합니다.
    /// </summary>
    public sealed class Extension
    {
        internal Extension()
        { }
    }
}
