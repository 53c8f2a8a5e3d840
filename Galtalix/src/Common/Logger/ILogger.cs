/*
 * Declares the logging contract: a name, a configuration, an unfiltered line writer, a
 * level-tagged writer and one shortcut per level.
 */
using System;

namespace Galtalix.Common.Logger
{
    public interface ILogger
    {
        String LoggerName { get; }
        LogConfig Configuration { get; }
        
        void WriteLine(String message);
        void WriteLine(String message, LogLevel level);
        void WriteException(Exception exception);
        void WriteWarning(String message);
        void WriteTrace(String message);
        void WriteError(String message);
    }
}
