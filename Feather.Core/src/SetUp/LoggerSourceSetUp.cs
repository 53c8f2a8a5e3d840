/*
 * Holds logging configuration: two display flags that default to true and a list of logger
 * definitions, all kept in the base object's Storage. Loggers are matched by Id ignoring case, and
 * AddLogger removes any logger with the same Id before appending it, so each Id appears at most
 * once when loggers are added through it.
 */
using System;
using System.Xml.Serialization;
using System.Linq;
using System.Collections.Generic;

namespace Feather.Core.SetUp
{
    [Serializable]
    [XmlType(TypeName = "log_source", Namespace = "http://www.galtalix.com/lwf/1.0.0.0")]
    public sealed class LoggerSourceSetUp: Data.CoreObject
    {
        public LoggerSourceSetUp(): base() {}

        [XmlAttribute("show_time")]
        public bool ShowTime { get { return Storage.SetWhenNull("show_time", true).Get<bool>("show_time"); } set { Storage.Set("show_time", value); } }

        [XmlAttribute("show_level")]
        public bool ShowLevel { get { return Storage.SetWhenNull("show_level", true).Get<bool>("show_level"); } set { Storage.Set("show_level", value); } }

        internal LoggerSourceSetUp(Data.CoreObject o)
            : base(o)
        {
        }

        [XmlArray("loggers", Order = 1)]
        [XmlArrayItem("logger")]
        public LoggerTypeCollection Loggers
        {
            // SetWhenNull seeds an empty collection before the read, so callers can add to Loggers
            // directly without a null check.
            get { return Storage.SetWhenNull("loggers", new LoggerTypeCollection()).Get<LoggerTypeCollection>("loggers"); }
            set { Storage.Set("loggers", value); }
        }

        public LoggerSourceSetUp AddLogger(LoggerType setup)
        {
            if (null == setup) return this;
            // A replaced logger goes to the end of the list, and the collection renumbers every
            // Ordinal on both the removal and the insert.
            RemoveLogger(setup.Id);
            Loggers.Add(setup);
            return this;
        }
        public bool RemoveLogger(string id) { return RemoveLogger(FindLogger(id)); }
        public bool RemoveLogger(LoggerType setup) { return (null != setup) ? Loggers.Remove(setup) : false; }
        public LoggerType FindLogger(string id)
        {
            if (string.IsNullOrEmpty(id)) return null;
            return Loggers.FirstOrDefault(l => l.Id.Equals(id, StringComparison.InvariantCultureIgnoreCase));
        }
    }
}
