/*
 * Hands the key and fallback, default(T) when omitted, to Get.
 */
namespace Galtalix.Core
{
    public partial class ValueStorage
    {
        public T Optional<T>(string key, T @default = default(T))
        {
            return this.Get<T>(key, @default);
        }
    }
}
