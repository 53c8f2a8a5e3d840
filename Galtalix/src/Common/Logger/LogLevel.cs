/*
 * Bit flags for log levels; None is zero and All combines all four into 15.
 */
using System;

namespace Galtalix.Common.Logger
{
    [Flags]
    public
    enum LogLevel : byte
    {
        None = 0,
        Trace = 1,
        Warning = 2,
        Error = 4,
        Exception = 8,
        All = Error | Exception | Warning | Trace
    }
}
