/*
 * Sends each log call on to a set of child loggers, each registered with a level mask that decides
 * which kinds of call reach it. Loggers are added once per name, and an exception from one child
 * is swallowed so the others still get the message. One shared LoggerSourceAttribute holds the
 * time and level switches and builds the bracketed prefix for a line.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;

namespace Feather.Core
{
    public sealed class LoggerSource : ILogger, IAcceptLogger, IDisposable
    {
        /// <summary>
        /// Children in registration order; also the lock object for Add and Contains.
        /// </summary>
        IList<ILogger> __coll = new List<ILogger>();
        /// <summary>
        /// Level mask per child, keyed by the child's GetHashCode rather than by its name.
        /// </summary>
        IDictionary<int, LogLevel> __levels = new Dictionary<int, LogLevel>();
        /// <summary>
        /// Starts with both time and level shown; ShowTime and ShowLevel write straight into this
        /// one instance.
        /// </summary>
        LoggerSourceAttribute __attr = new LoggerSourceAttribute(true, true);

        public LoggerSource()
        {
        }

        public LoggerSource Add(ILogger logger, LogLevel level = LogLevel.All)
        {
            // A null logger, or a name already present (ignoring case), is skipped without error,
            // and this is returned either way so calls can be chained.
            if (null == logger || Contains(logger.Name)) return this;

            lock (__coll)
            {
                __coll.Add(logger);
                __levels.Add(logger.GetHashCode(), level);
            }

            return this;
        }

        public bool Contains(string name)
        {
            if (string.IsNullOrEmpty(name)) return false;

            lock (__coll)
            {
                // The comparison ignores case under the invariant culture, so "File" and "file"
                // count as the same logger.
                return __coll.Any(c => c.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase));
            }
        }

        public bool ShowTime
        {
            get { return __attr.ShowTime; }
            set { __attr.ShowTime = value; }
        }

        public bool ShowLevel
        {
            get { return __attr.ShowLevel; }
            set { __attr.ShowLevel = value; }
        }

        public void Info(string log)
        {
            foreach (var item in __coll)
            {
                try
                {
                    // Bitwise test of the child's mask: with the default LogLevel.All the flag is
                    // set and the call goes through, and a mask without Info skips this child. The
                    // catch keeps one throwing child from stopping the rest.
                    if ((__levels[item.GetHashCode()] & LogLevel.Info) == 0) continue;
                    item.Info(log);
                }
                catch { }
            }
        }

        public void Exception(string log)
        {
            foreach (var item in __coll)
            {
                try
                {
                    if ((__levels[item.GetHashCode()] & LogLevel.Exception) == 0) continue;
                    item.Exception(log);
                }
                catch { }
            }
        }

        public void Error(string log)
        {
            foreach (var item in __coll)
            {
                try
                {
                    if ((__levels[item.GetHashCode()] & LogLevel.Error) == 0) continue;
                    item.Error(log);
                }
                catch { }
            }
        }

        public void Trace(string log)
        {
            foreach (var item in __coll)
            {
                try
                {
                    if ((__levels[item.GetHashCode()] & LogLevel.Trace) == 0) continue;
                    item.Trace(log);
                }
                catch { }
            }
        }

        public void Data(object value)
        {
            foreach (var item in __coll)
            {
                try
                {
                    if ((__levels[item.GetHashCode()] & LogLevel.Data) == 0) continue;
                    item.Data(value);
                }
                catch { }
            }
        }

        /// <summary>
        /// Unlike the level-specific methods, Write checks no mask and reaches every child.
        /// </summary>
        public void Write(object category, object log)
        {
            foreach (var item in __coll)
            {
                try
                {
                    item.Write(category, log);
                }
                catch { }
            }
        }

        /// <summary>
        /// Clears the children and releases the list, so the instance holds no child list
        /// afterwards; exceptions from Clear are swallowed.
        /// </summary>
        public void Dispose()
        {
            try
            {
                __coll.Clear();
            }
            catch (Exception) { }
            finally
            {
                __coll = null;
            }
        }

        void IAcceptLogger.Accept(ILogger proxy)
        {
            // Hands the proxy to each child that itself implements IAcceptLogger; other children
            // are skipped.
            foreach (var item in __coll)
            {
                IAcceptLogger acceptLogger = item as IAcceptLogger;
                if (null == acceptLogger) continue;
                acceptLogger.Accept(proxy);
            }
        }

        internal LoggerSourceAttribute Attributes { get { return __attr; } }
        public string Name
        {
            get { return "__src_log"; }
        }
    }

    [Serializable]
    public sealed class LoggerSourceAttribute
    {
        /// <summary>
        /// HH gives a 24-hour clock, e.g. 13:05:09 rather than 1:05:09.
        /// </summary>
        readonly static string TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";

        bool __showTime;
        bool __showLevel;

        public LoggerSourceAttribute()
            : this(true, true)
        {
        }

        public LoggerSourceAttribute(bool showTime, bool showLevel)
        {
            __showTime = showTime;
            __showLevel = showLevel;
        }

        public string GetString(DateTime now, string level, string log)
        {
            // all decides whether the " | " separator goes between level and time; isa decides
            // whether brackets appear at all.
            bool all = __showTime && __showLevel;
            bool isa = __showTime || __showLevel;
            var builder = new System.Text.StringBuilder();

            // With level "INFO" and log "x": both switches on gives "[INFO | time] x", level only
            // gives "[INFO] x", time only gives "[time] x", and neither gives just "x".
            if (isa) builder.Append("[");
            if (__showLevel) builder.Append(level);

            if (all) builder.Append(" | ");

            if (__showTime) builder.Append(now.ToString(TIME_FORMAT));
            if (isa) builder.Append("] ");
            
            builder.Append(log);

            return builder.ToString();
        }

        public bool ShowTime { get { return __showTime; } set { __showTime = value; } }
        public bool ShowLevel { get { return __showLevel; } set { __showLevel = value; } }
    }
}
