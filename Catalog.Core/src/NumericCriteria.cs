/*
 * Encodes a nonzero integer into as many bytes as T occupies. The digits left after trimming zeros
 * become a mantissa, shifted left by type plus length bits. The count of trailing zeros sits just
 * above the type bits, and the lowest bits hold a size code. Support checks that the mantissa fits
 * the max after it is shifted right by the same number of bits.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Catalog.Core
{
    public sealed class NumericCriteria<T> : INumericCriteria
    {
        private const int MASK = 0xFF;
        private readonly int __max;
        private readonly int __actual;
        private readonly int __ntype;
        private readonly int __length;
        private readonly int __size;
        private readonly System.Type __type;

        public NumericCriteria(int max, int type = 0, int length = 0)
        {
            __max = max;

            __ntype = type;
            __length = length;

            __type = typeof(T);
            __size = Marshal.SizeOf(__type);
            // For example, a max of 255 with type 2 and length 3 leaves 255 >> 5 = 7 as the
            // largest mantissa.
            __actual = max >> (__ntype + __length);
        }

        public bool Support(int value)
        {
            return value == 0 || int.Parse(value.ToString().Trim('0')) <= __actual;
        }

        public IEnumerable<byte> ToBytes(int value)
        {
            if (value == 0)
            {
                yield return 0;
                yield break;
            }

            var val = value.ToString();
            var raw = val.Trim('0');
            var m = int.Parse(raw) << (__ntype + __length);
            // For 1200, raw is "12", so m is 12 << 5 = 384 and z is 2 << 2 = 8; with size code 2
            // the word is 394.
            var z = val.Length - raw.Length << __ntype;
            var _s = TypeVal(__size);
            var _bsm = m | z | _s;

            yield return System.Convert.ToByte(_bsm & MASK);
            for (var i = 0; i < __size - 1; i++)
            {
                yield return System.Convert.ToByte((_bsm = _bsm >> 8) & MASK);
            }
        }

        private int TypeVal(int size)
        {
            if (4 == size)
            {
                return 3;
            }

            return size;
        }
    }
}
