using Feather.Core.Net;
using System;

namespace Feather.Core
{
    /// <summary>
    /// Works with files inside one repository folder; the bool results report success or failure.
    /// </summary>
    public interface IRepositoryHandler
    {
        /// <summary>
        /// 지정한 파일 명의 절대경로 
        /// </summary>
        String GetPath(string path);

        /// <summary>
        /// 이 경로에 대한 절대 경로
        /// </summary>
        String GetPath(PathFragment fragment);

        /// <summary>
        /// 리포지터리가 관리하는 지정한 파일을 Target에 복사한다.
        /// </summary>
        bool CopyTo(string source, PathFragment target);

        /// <summary>
        /// 리포지터리가 관리하는 지정한 파일을 Target에 복사한다.
        /// </summary>
        bool CopyTo(string source, string target);

        /// <summary>
        /// 지정한 소스(스트림)을 Target에 복붙한다.
        /// </summary>
        bool CopyFrom(string fname, INetworkTransferSource source);

        /// <summary>
        /// 리포지터리가 관리하는 지정한 파일을 삭제한다.
        /// </summary>
        bool Delete(string source);

        /// <summary>
        /// 리포지터리 자체를 삭제한다.
        /// </summary>
        bool DeleteRepository(bool recursive);

        /// <summary>
        /// 리포지터리가 관리하는 지정한 파일을 Target으로 이동한다.
        /// </summary>
        bool MoveTo(string source, PathFragment fragment);

        /// <summary>
        /// 리포지터리가 관리하는 지정한 파일을 Target으로 이동한다.
        /// </summary>
        bool MoveTo(string source, string target);

        /// <summary>
        /// 리포지터리가 없을 경우 리포지터리를 생성한다.
        /// </summary>
        bool CreateRepository();

        /// <summary>
        /// 리포지터리 하위의 상대경로를 만든다.
        /// </summary>
        PathFragment New(string path = null);

        /// <summary>
        /// 지정한 경로를 리포지터리를 기준으로 한 상대경로로 만든다.
        /// </summary>
        PathFragment New(PathFragment fragment);
    }
}
