/*
 * Creates Trace-backed loggers; without a config, trace, warning and exception are enabled but
 * error is not.
 */
namespace Galtalix.Common.Logger
{
    public
    static class LoggerFactory
    {
        public static ILogger NewLogger(string name, LogConfig config = null)
        {
            return new DefaultTraceLogger(name, config ?? new LogConfig(LogLevel.Trace | LogLevel.Warning | LogLevel.Exception, true, true));
        }
    }
}
