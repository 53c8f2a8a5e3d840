using System;
using System.IO;
using Feather.Core;
using Feather.Messaging;

namespace Catalog.Map.Builder
{
    /// <summary>
    /// 스트림으로 부터  파일생성빌더
    /// </summary>
    public abstract class StreamMapPartBuilder<T>
        : IBuilder<Tuple<T, Stream>, Stream>
        , IDisposable
    {
        /// <summary>
        /// <see cref="ILogger"/>
        /// </summary>
        readonly ILogger __logger;

        bool __disposed;

        /// <summary>
        /// <see cref="StreamMapPartBuilder{T}"/>
        /// </summary>
        protected StreamMapPartBuilder(ILogger logger = null)
        {
            __logger = logger;
        }

        #region Dispose pattern
        /// <summary>
        /// 소멸
        /// </summary>
        ~StreamMapPartBuilder() { Dispose(false); }
        /// <summary>
        /// 소멸 or 해제
        /// </summary>
        /// <param name="disposing"><c>true</c> 이면 관리되는 리소스 까지 해제</param>
        protected abstract void Dispose(bool disposing);
        #endregion

        public Stream Build(Tuple<T, Stream> input)
        {
            // Any exception from the derived Build has its stack trace logged and is then rethrown.
            // The output stream is returned only when writing completes.
            try { Build(input.Item1, input.Item2, __logger); }
            catch(Exception e) { if (__logger != null) __logger.Exception(e.StackTrace); throw; }

            return input.Item2;
        }

        public void Dispose()
        {
            if(!__disposed)
            {
                try
                {
                    // As in the map builder, a failed release leaves the builder not yet disposed
                    // and the error hidden.
                    Dispose(true);
                    __disposed = true;
                }
                catch { }
            }
        }

        /// <summary>
        /// 셀 내용 스트림에 생성
        /// </summary>
        /// <param name="input">입력 셀</param>
        /// <param name="output">출력 스트림</param>
        protected abstract void Build(T input, Stream output, ILogger logger = null);
    }
}
