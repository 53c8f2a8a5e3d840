namespace Feather.Core {
    using System;
    using System.Collections.Concurrent;

    /// <summary>Represents proxy instance of the ILogger instance that relay to a ,specified pool,logger queue.</summary>
    public sealed class LoggerProxy : ILogger {
        private readonly String __name;
        private readonly LoggerSourceAttribute __attr;
        private readonly ConcurrentQueue<Tuple<String, Object>> __queue;

        /// <summary>Initializes a new instance of the <see cref="LoggerProxy" /> class.</summary>
        /// <param name="name">Name of the logger.</param>
        /// <param name="queue">The queue.</param>
        private LoggerProxy(String name, ConcurrentQueue<Tuple<String, Object>> queue, LoggerSourceAttribute attr) {
            __name = name;
            __queue = queue;
            __attr = attr;
        }

        /// <summary>Returns a new instance of the Logger.</summary>
        /// <param name="name">The name of the logger.</param>
        /// <param name="queue">The queue.</param>
        public static ILogger New(String name, ConcurrentQueue<Tuple<String, Object>> queue, LoggerSourceAttribute attr) {
            return new LoggerProxy(name, queue, attr);
        }

        private String Write(DateTime now, String level, String log) {
            // The log line is formatted on the calling thread with the time of the call, not the
            // time the background writer runs.
            return __attr.GetString(now, level, log);
        }

        /// <summary>Writes information messages.</summary>
        /// <param name="log">The message.</param>
        void ILogger.Info(String log) {
            // Null or empty messages are dropped and never queued.
            if (String.IsNullOrEmpty(log)) {
                return;
            }
            __queue.Enqueue(new Tuple<String, Object>("I", Write(DateTime.Now, "INFO", log)));
        }

        /// <summary>Writes exception messages.</summary>
        /// <param name="log">The message.</param>
        void ILogger.Exception(String log) {
            if (String.IsNullOrEmpty(log)) {
                return;
            }
            __queue.Enqueue(new Tuple<String, Object>("X", Write(DateTime.Now, "EXCEPTION", log)));
        }

        /// <summary>Writes error  messages</summary>
        /// <param name="log">The message.</param>
        void ILogger.Error(String log) {
            if (String.IsNullOrEmpty(log)) {
                return;
            }
            __queue.Enqueue(new Tuple<String, Object>("E", Write(DateTime.Now, "ERROR", log)));
        }

        /// <summary>Writes trace messages.</summary>
        /// <param name="log">The log.</param>
        void ILogger.Trace(String log) {
            if (String.IsNullOrEmpty(log)) {
                return;
            }
            __queue.Enqueue(new Tuple<String, Object>("T", Write(DateTime.Now, "TRACE", log)));
        }

        /// <summary>Writes data message.</summary>
        /// <param name="value">The data.</param>
        void ILogger.Data(Object value) {
            if (null == value) {
                return;
            }
            __queue.Enqueue(new Tuple<String, Object>("D", value));
        }

        void ILogger.Write(Object catagory, Object log) {
            if (null == log) {
                return;
            }
            // A null category throws a NullReferenceException in the caller.
            __queue.Enqueue(new Tuple<String, Object>(catagory.ToString(), log));
        }

        /// <summary>Gets the name of the logger.</summary>
        String ILogger.Name {
            get {
                return __name;
            }
        }
    }
}
