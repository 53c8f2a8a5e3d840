/*
 * Holds which log levels are enabled and whether the timestamp and level appear in output, and
 * XmlSerializer writes these settings as attributes. The Allow* properties test the level mask bit
 * by bit, and Allow maps one level to one of them. Only a single flag can pass Allow: None or a
 * combined value returns false.
 */
using System;
using System.Xml.Serialization;

namespace Galtalix.Common.Logger
{
    [Serializable]
    public
    class LogConfig : System.ICloneable, IDisposable
    {
        #region ::  Takes :

        private LogLevel __enableLevel;
        private Boolean __showTimestamp;
        private Boolean __showLevel;

        [XmlAttribute]
        public Boolean ShowTimestamp
        {
            get { return __showTimestamp; }
            set { __showTimestamp = value; }
        }

        [XmlAttribute]
        public Boolean ShowLevel
        {
            get { return __showLevel; }
            set { __showLevel = value; }
        }

        /// <summary>
        /// Serialized under the attribute name Level rather than LogLevel.
        /// </summary>
        [XmlAttribute(AttributeName = "Level")]
        public LogLevel LogLevel
        {
            get { return __enableLevel; }
            set { __enableLevel = value; }
        }

        [XmlIgnore]
        public Boolean AllowError
        {
            // Each Allow* property is true when its bit is set in the mask; for example,
            // Trace|Warning (3) makes AllowTrace and AllowWarning true and AllowError false.
            get { return (__enableLevel & LogLevel.Error) != 0; }
        }

        [XmlIgnore]
        public Boolean AllowException
        {
            get { return (__enableLevel & LogLevel.Exception) != 0; }
        }

        [XmlIgnore]
        public Boolean AllowTrace
        {
            get { return (__enableLevel & LogLevel.Trace) != 0; }
        }

        [XmlIgnore]
        public Boolean AllowWarning
        {
            get { return (__enableLevel & LogLevel.Warning) != 0; }
        }
        #endregion


        #region ::  CTORs :

        /// <summary>
        /// XmlSerializer needs this parameterless constructor; it enables all levels and shows both
        /// the timestamp and the level.
        /// </summary>
        public LogConfig()
        {
            __enableLevel = LogLevel.All;
            __showTimestamp = true;
            __showLevel = true;
        }

        public LogConfig(LogLevel level, Boolean showTimestamp = true, Boolean showLevel = true)
        {
            __enableLevel = level;
            __showTimestamp = showTimestamp;
            __showLevel = showLevel;
        }
        #endregion


        #region ::  Allow :
        public Boolean Allow(LogLevel level)
        {
            // A combined value such as All matches no case and falls through to false, so callers
            // must pass one level.
            switch (level)
            {
                case LogLevel.Warning: return AllowWarning;
                case LogLevel.Trace: return AllowTrace;
                case LogLevel.Exception: return AllowException;
                case LogLevel.Error: return AllowError;
            }

            return false;
        }
        #endregion


        #region ::  IDispose impl :
        void IDisposable.Dispose()
        {
            Dispose(true);
        }
        #endregion
        #region ::  ICloneable impl :
        /// <summary>
        /// Shallow copy; every field is a value type, so the copy is independent of the original.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
        #endregion
        #region ::  Dispose :
        protected virtual void Dispose(bool disposable)
        {
        }
        #endregion
    }
}
