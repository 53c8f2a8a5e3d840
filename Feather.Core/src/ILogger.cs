using System;

namespace Feather.Core
{
    /// <summary>
    /// 기본 로거 인터페이스
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// 예외 로그
        /// </summary>
        void Exception(string log);

        /// <summary>
        /// 에러 로그
        /// </summary>
        void Error(string log);

        /// <summary>
        /// 트레이스 로그
        /// </summary>
        void Trace(string log);

        /// <summary>
        /// 정보 로그
        /// </summary>
        void Info(string log);

        /// <summary>
        /// 데이터 로그
        /// </summary>
        void Data(object value);

        /// <summary>
        /// 사용자가 원하는 대로의 로그 정보
        /// </summary>
        void Write(object catagory, object log);

        /// <summary>
        /// 로거의 이름
        /// </summary>
        String Name { get; }
    }
}
