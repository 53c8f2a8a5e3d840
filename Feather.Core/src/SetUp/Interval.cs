/*
 * Interval unit names.
 */
namespace Feather.Core.SetUp
{
    public enum Interval
    {
        Minutes = 0,

        Seconds = 60,

        MilliSeconds = 1000,

        /// <summary>
        /// Default shares zero with Minutes, so the two compare equal, and Enum.ToString on that
        /// value may return either name.
        /// </summary>
        Default = 0
    }
}
