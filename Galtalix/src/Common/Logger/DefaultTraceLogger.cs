/*
 * Writes finished log lines to System.Diagnostics.Trace. The _Logger base does all filtering and
 * formatting, and this override ignores the level argument. The name-only constructor takes the
 * base default configuration.
 */
using System.Diagnostics;

namespace Galtalix.Common.Logger
{
    public
    class DefaultTraceLogger : _Logger
    {
        #region ::  CTOR :
        public DefaultTraceLogger(string name, LogConfig config) : base(name, config)
        {
        }

        public DefaultTraceLogger(string name) : base(name)
        {
        }
        #endregion


        #region ::  Overrided _Logger members :
        protected override void ExecuteWrite(LogLevel level, string message)
        {
            Trace.WriteLine(message);
        }
        #endregion
    }
}
