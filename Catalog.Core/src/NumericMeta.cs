/*
 * Immutable pair read from an encoded header byte: how many bytes the value takes and how many
 * decimal zeros follow its mantissa.
 */
namespace Catalog.Core
{
    public sealed class NumericMeta
    {
        private readonly int __size;
        private readonly int __length;

        internal NumericMeta(int size, int length)
        {
            __size = size;
            __length = length;
        }

        public int Size
        {
            get
            {
                return __size;
            }
        }

        public int Length
        {
            get
            {
                return __length;
            }
        }
    }
}
