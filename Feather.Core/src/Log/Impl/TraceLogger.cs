using System;

namespace Feather.Core.Log.Impl
{
    /// <summary>
    /// 정보 확인 전용 표준 출력 로거 입니다..
    /// </summary>
    public sealed class TraceLogger : ILogger
    {
        /// <summary>
        /// Used only as a prefix by Write; the level methods send the text unchanged.
        /// </summary>
        private string __name;


        public TraceLogger(string name)
        {
            __name = name;
        }

        /// <summary>
        /// 로거의 이름입니다.
        /// </summary>
        public string Name
        {
            get
            {
                return __name;
            }
        }

        /// <summary>
        /// 일반 정보를 로그합니다.
        /// </summary>
        public void Info(string log)
        {
            // Goes to every registered trace listener, so the output depends on the listeners set
            // up in configuration.
            System.Diagnostics.Trace.WriteLine(log);
        }


        /// <summary>
        /// 예외를 로그합니다.
        /// </summary>
        public void Exception(string log)
        {
            System.Diagnostics.Trace.WriteLine(log);
        }

        /// <summary>
        /// 에러를 로그합니다.
        /// </summary>
        public void Error(string log)
        {
            System.Diagnostics.Trace.WriteLine(log);
        }

        /// <summary>
        /// 트레이스를 로그합니다.
        /// </summary>
        public void Trace(string log)
        {
            System.Diagnostics.Trace.WriteLine(log);
        }

        /// <summary>
        /// 데이터 로그
        /// </summary>
        public void Data(object value)
        {
        }

        /// <summary>
        /// Writes as "[ category | name ] log " with a trailing space; a null category becomes
        /// "GEN".
        /// </summary>
        public void Write(object category, object log)
        {
            // The category is placed first through argument {2}, as in the console logger.
            System.Diagnostics.Trace.WriteLine(
                String.Format("[ {2} | {0} ] {1} ", __name, log, category ?? "GEN")
                );
        }
    }
}
