/*
 * An Invoker definition for a logger that adds a log Level, falling back to LogLevel.None;
 * LoggerTypeCollection rewrites its inherited Ordinal whenever that list changes.
 */
using System;
using System.Xml.Serialization;

namespace Feather.Core.SetUp
{
    [Serializable]
    [XmlType(TypeName = "logger", Namespace = "http://www.galtalix.com/lwf/1.0.0.0")]
    public sealed class LoggerType : Invoker
    {
        public LoggerType() : base() { }

        public LoggerType(string id, Type type) : base(id, type) { }

        internal LoggerType(Data.CoreObject o)
            : base(o)
        {
        }

        [XmlElement(Order = 1)]
        public LogLevel Level { get { return Storage.SetWhenNull("level", LogLevel.None).Get<LogLevel>("level"); } set { Storage.Set("level", value); } }
    }
}
