/*
 * Creates cache managers through a static factory; the interval and threshold both default to 60
 * seconds, and renewal defaults to CacheExpansion.Renew.
 */
namespace Galtalix.Common.Cache
{
    public
    static class Cache
    {
        internal const int DEFAULT_THRESHOLD_SECONDS = 60;
        internal const int DEFAULT_INTERVAL_SECONDS = 60;
        internal const int DISABLE_INTERVAL = -1;
        internal const int DISABLE_THRESHOLD = -1;

        /// <summary>
        /// Passes all three arguments through unchanged; the renew default is Renew, not
        /// CacheExpansion.Default, which equals Interval.
        /// </summary>
        public static ICache<CType> CreateManager<CType>(int interval = DEFAULT_INTERVAL_SECONDS, int threshold = DEFAULT_THRESHOLD_SECONDS, CacheExpansion renew = CacheExpansion.Renew) where CType : class
        {
            return new CacheManager<CType>(interval, threshold, renew);
        }
    }
}
