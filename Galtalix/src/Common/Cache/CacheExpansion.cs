/*
 * Chooses a cache expansion mode; Default is an alias for Interval.
 */
namespace Galtalix.Common.Cache
{
    public enum CacheExpansion : byte
    {
        Renew = 1, Interval = 2, Default = Interval
    }
}
