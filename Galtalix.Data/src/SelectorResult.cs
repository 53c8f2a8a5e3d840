/*
 * Pairs a value with the selector that produced it; a null Selector with a default Value means no
 * selector gave a result.
 */
namespace Galtalix.Data
{
    public sealed class SelectorResult<T>
    {
        private T __value;
        private Selector __selector;

        internal SelectorResult(Selector selector, T value)
        {
            this.__selector = selector;
            this.__value    = value;
        }

        public Selector Selector
        {
            get { return __selector; }
        }

        public T Value
        {
            get { return __value; }
        }
    }
}
