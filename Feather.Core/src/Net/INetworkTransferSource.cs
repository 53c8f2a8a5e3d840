using Feather.Core.Log;
using System.Collections.Generic;
using System.IO;

namespace Feather.Core.Net
{
    /// <summary>
    /// 네트워크 전송을 수행할 객체의 원본 소스를 제공합니다.
    /// </summary>
    public interface INetworkTransferSource
    {
        /// <summary>
        /// 객체의 유효성을 점검합니다.
        /// </summary>
        ValidationResult Validate();
        
        /// <summary>
        /// 단일 데이터의 스트림을 제공합니다.
        /// </summary>
        Stream GetStream();

        /// <summary>
        /// 다중 데이터의 스트림을 제공합니다.
        /// </summary>
        IEnumerable<Stream> GetStreams();
    }
}
