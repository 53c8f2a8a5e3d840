/*
 * Marks types that expose a settable logger for their output.
 */
namespace Galtalix.Common.Logger
{
    public interface ILoggable
    {
        ILogger Log { get; set; }
    }
}
