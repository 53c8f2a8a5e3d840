/*
 * A flag set of log categories that can be combined bitwise.
 */
namespace Feather.Core
{
    /// <summary>
    /// 로그 레벨을 정의합니다.
    /// </summary>
    [System.Flags]
    public enum LogLevel
    {
        None = 0,
        Trace = 1,
        Info = 2,
        Exception = 4,
        Error = 8,
        Data = 16,
        Etc = 32,
        /// <summary>
        /// All equals 63, the union of the six flags. For example, Trace | Error is 9, and
        /// HasFlag(LogLevel.Error) on that value is true.
        /// </summary>
        All = Trace | Info | Exception | Error | Data | Etc
    }
}
