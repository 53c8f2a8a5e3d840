/*
 * Implements ILogger once for all loggers. It filters messages through the LogConfig, formats them
 * with an optional timestamp and level, and hands the finished line to the subclass ExecuteWrite.
 * The per-level methods reach the filtered WriteLine through This, an ILogger view of the object,
 * because the interface members are explicit. The unlevelled WriteLine skips both the level filter
 * and the exception handling.
 */
using System;
using System.Diagnostics;
using System.Text;

namespace Galtalix.Common.Logger
{
    public abstract
    class _Logger : ILogger
    {
        /// <summary>
        /// Format strings for WriteLine; {0,-10} pads the level name on the right to ten
        /// characters, so Trace is followed by five spaces.
        /// </summary>
        private static class FMT
        {
            /// <summary> logging format with LogTimestamp and LogLevel </summary>
            public static readonly String FMT_LOG_TXT_WITH_TIMESTAMP_LVL = "[ {0,-10}| {1:yyyy-MM-dd HH:mm:ss} ] {2}";
            /// <summary> logging format with LogTimestamp </summary>
            public static readonly String FMT_LOG_TXT_WITH_TIMESTAMP = "[ {0:yyyy-MM-dd HH:mm:ss} ] {1}";
            /// <summary> logging format with LogLevel </summary>
            public static readonly String FMT_LOG_TXT_WITH_LVL = "[ {0} ] {1}";
        }

        private readonly Object __locker = new object();
        private readonly LogConfig __config;
        private readonly String __name;

        
        #region ::  CTORs :

        protected _Logger(String name, LogConfig config)
        {
            __name = name ?? String.Empty;
            __config = config;
        }

        protected _Logger(String name)
          : this(name, new LogConfig(LogLevel.Trace | LogLevel.Warning | LogLevel.Exception, true, true))
        {
        }
        #endregion
        
        #region ::  WriteLine :

        void ILogger.WriteLine(String message)
        {
            if (__config.ShowTimestamp)
            {
                // Passes LogLevel.None because this overload has no level; the ShowLevel setting
                // has no effect here.
                WriteLog(LogLevel.None, FMT.FMT_LOG_TXT_WITH_TIMESTAMP, DateTime.Now, message);
                return;
            }

            WriteLog(LogLevel.None, "{0}", message);
        }

        void ILogger.WriteLine(String message, LogLevel level)
        {
            // Allow accepts only single flags, so a combined level such as All is dropped here.
            if (!__config.Allow(level)) { return; }

            // Any exception from formatting or ExecuteWrite is caught and discarded.
            try
            {
                // With both settings on, Warning and the message x give "[ Warning   | yyyy-MM-dd
                // HH:mm:ss ] x" in local time.
                if (__config.ShowTimestamp && __config.ShowLevel)
                {
                    WriteLog(level, FMT.FMT_LOG_TXT_WITH_TIMESTAMP_LVL, level, DateTime.Now, message);
                    return;
                }

                if (__config.ShowTimestamp)
                {
                    WriteLog(level, FMT.FMT_LOG_TXT_WITH_TIMESTAMP, DateTime.Now, message);
                    return;
                }

                if (__config.ShowLevel)
                {
                    WriteLog(level, FMT.FMT_LOG_TXT_WITH_LVL, level, message);
                    return;
                }

                WriteLog(level, "{0}", message);
            }
            catch (Exception) { }
        }
        #endregion

        #region ::  WriteException :
        void ILogger.WriteException(Exception exception)
        {
            if (exception == null) return;

            // The header and message depend on Exception being enabled, but the stack trace goes
            // through the unfiltered overload and is written either way.
            This.WriteLine("** EXCEPTION **", LogLevel.Exception);
            This.WriteLine("--------------------------------------------", LogLevel.Exception);
            This.WriteLine(exception.Message, LogLevel.Exception);
            This.WriteLine(exception.StackTrace);
            This.WriteLine("--------------------------------------------", LogLevel.Exception);
        }
        #endregion

        #region ::  WriteWarning :
        void ILogger.WriteWarning(String message)
        {
            This.WriteLine(message, LogLevel.Warning);
        }
        #endregion

        #region ::  WriteTrace :
        void ILogger.WriteTrace(String message)
        {
            This.WriteLine(message, LogLevel.Trace);
        }
        #endregion

        #region ::  WriteError :
        void ILogger.WriteError(String message)
        {
            This.WriteLine(message, LogLevel.Error);
        }
        #endregion

        #region ::  privates :
        private void WriteLog(LogLevel level, String format, params Object[] args)
        {
            // The message is passed as a format argument, not as the format itself, so braces in
            // it are written literally.
            ExecuteWrite(level, new StringBuilder().AppendFormat(format, args).ToString());
        }
        #endregion

        #region ::  abstracts :
        /// <summary>
        /// Receives the finished line; level is None when it comes from the unlevelled WriteLine.
        /// </summary>
        protected abstract void ExecuteWrite(LogLevel level, String message);
        #endregion

        #region ::  takes :
        /// <summary>
        /// Casts to ILogger so code inside the class can call the explicit interface members.
        /// </summary>
        protected ILogger This
        {
            get { return this; }
        }

        protected LogConfig Configuration
        {
            get { return __config; }
        }
        #endregion

        #region ::  ILogger impl :
        String ILogger.LoggerName
        {
            get { return __name; }
        }

        LogConfig ILogger.Configuration
        {
            get { return Configuration; }
        }
        #endregion
    }
}
