using System;

namespace Feather.Core.Log.Impl
{
    /// <summary>
    /// 정보 확인 전용 표준 출력 로거 입니다..
    /// </summary>
    public sealed class ConsoleTraceLogger : ILogger
    {
        /// <summary>
        /// Used only as a prefix by Write; the level methods print the text unchanged.
        /// </summary>
        private string __name;

        public ConsoleTraceLogger(string name)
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
            // All four level methods write to standard output the same way, so the level cannot be
            // told apart in the output.
            Console.WriteLine(log);
        }


        /// <summary>
        /// 예외를 로그합니다.
        /// </summary>
        public void Exception(string log)
        {
            Console.WriteLine(log);
        }

        /// <summary>
        /// 에러를 로그합니다.
        /// </summary>
        public void Error(string log)
        {
            Console.WriteLine(log);
        }

        /// <summary>
        /// 트레이스를 로그합니다.
        /// </summary>
        public void Trace(string log)
        {
            Console.WriteLine(log);
        }

        /// <summary>
        /// 데이터 로그
        /// </summary>
        public void Data(object value)
        {
        }

        /// <summary>
        /// Writes as "[ category | name ] log", with "GEN" for a null category.
        /// </summary>
        public void Write(object catagory, object log)
        {
            // The format arguments are out of order on purpose: {2} is the category and comes
            // first.
            Console.WriteLine("[ {2} | {0} ] {1}", __name, log, catagory ?? "GEN");
        }
    }
}
