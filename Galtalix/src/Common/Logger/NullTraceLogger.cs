/*
 * Provides a logger that discards every message, shared through the static Null instance.
 */
using System.Diagnostics;

namespace Galtalix.Common.Logger
{
    public
    class NullTraceLogger : ILogger
    {
        private static readonly string NULL_NAME = "NULL";

        /// <summary>
        /// A single shared instance serves all callers, because the class holds no state.
        /// </summary>
        private static readonly ILogger __null = new NullTraceLogger();

        public NullTraceLogger()
        {
        }

        #region ::  ILogger impl :

        string ILogger.LoggerName
        {
            get { return NULL_NAME; }
        }

        LogConfig ILogger.Configuration
        {
            // Builds a new config on every read, with all four levels and the timestamp and level
            // on; changing it affects nothing.
            get { return new LogConfig(LogLevel.Warning | LogLevel.Trace | LogLevel.Error | LogLevel.Exception); }
        }

        static public ILogger Null
        {
            get { return __null; }
        }
        void ILogger.WriteLine(string message) { }
        void ILogger.WriteLine(string message, LogLevel level) { }
        void ILogger.WriteException(System.Exception exception) { }
        void ILogger.WriteWarning(string message) { }
        void ILogger.WriteTrace(string message) { }
        void ILogger.WriteError(string message) { }
        #endregion
    }
}
