/*
 * Packs an integer into one, two or four little-endian bytes and reads it back. The constructor
 * lists criteria from narrowest to widest, so ToBytes uses the first one that fits. ToValue reads
 * the first byte with GetMeta to learn the byte count and the trailing-zero count. It then
 * rebuilds the word, shifts off the header bits and multiplies by a power of ten.
 */
using System.Collections.Generic;
using System.Linq;

namespace Catalog.Core
{
    public sealed class ByteNumericHelper : INumericCriteria
    {
        private readonly int __n;
        private readonly int __l;

        private readonly IList<INumericCriteria> __crierion = new List<INumericCriteria>();

        private ByteNumericHelper(int n = 2, int l = 3)
        {
            __n = n;
            __l = l;

            __crierion.Add(new ZeroCriteria());
            __crierion.Add(new NumericCriteria<byte>(255, n, l));
            __crierion.Add(new NumericCriteria<short>(32767, n, l));
            __crierion.Add(new NumericCriteria<int>(int.MaxValue, n, l));
        }

        // static method

        public static ByteNumericHelper New(int n = 2, int l = 3)
        {
            return new ByteNumericHelper(n, l);
        }

        public static NumericMeta GetMeta(byte p)
        {
            if (p == 0)
            {
                return new NumericMeta(0, 0);
            }

            // The low two bits hold the size code, where 3 means four bytes, and the next three
            // bits hold the count of trailing decimal zeros; for example 0x8A gives size 2 and
            // length 2.
            int a = p & 3;
            int b = (p >> 2) & 7;
            return new NumericMeta(3 == a ? 4 : a, b);
        }

        // interface method

        public bool Support(int value)
        {
            return __crierion.Where(c => c.Support(value)).Any();
        }

        public int ToValue(IEnumerable<byte> payload)
        {
            var _meta = GetMeta(payload.ElementAt(0));
            if (0 < _meta.Size)
            {
                var bytes = payload.Take(_meta.Size).ToArray();
                var val = 0;

                for (int i = 0; i < bytes.Length; i++)
                {
                    val |= (bytes[i] << (i * 8));
                }

                // With n=2 and l=3, the bytes 0x8A, 0x01 make 394; 394 >> 5 is 12, and 12 times
                // 10^2 is 1200.
                double result = (val >> (__n + __l)) * System.Math.Pow(10, _meta.Length);
                return System.Convert.ToInt32(result);
            }

            return 0;
        }

        public IEnumerable<byte> ToBytes(int value)
        {
            var c = __crierion.FirstOrDefault(f => f.Support(value));
            if (c != null)
            {
                return c.ToBytes(value).ToArray();
            }

            // When no criterion fits, a single zero byte is returned.
            return new byte[1];
        }
    }
}
