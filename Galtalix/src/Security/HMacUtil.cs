/*
 * Computes HMAC-SHA256 tags, checks a supplied tag by recomputing it with the same key and
 * comparing every byte, and formats byte arrays as uppercase hex.
 */
namespace Galtalix.Security
{
    using System;
    using System.Linq;
    using System.Text;
    using System.Security.Cryptography;

    #region Using Directives

    #endregion

    public static class HMacUtil
    {
        public static string ByteToHex(byte[] data)
        {
            var sb = new StringBuilder(data.Length * 2);
            try
            {
                foreach (byte current in data)
                {
                    // X2 writes each byte as two uppercase hex digits, so 0x0A becomes "0A" and
                    // the result is twice the input length.
                    sb.Append(current.ToString("X2"));
                }

                return sb.ToString();
            }
            finally
            {
                sb.Clear();
                sb = null;
            }
        }

        public static byte[] CreateMac(byte[] key, byte[] data)
        {
            // A null key uses the parameterless constructor, which generates a random key.
            using (var hmac = null == key ? new HMACSHA256() : new HMACSHA256(key))
            {
                return hmac.ComputeHash(data);
            }
        }

        public static bool ValidateMac(byte[] key, byte[] data, byte[] mac)
        {
            var current = mac;
            var second = HMacUtil.CreateMac(key, data);

            // Every byte is compared, so the time taken does not tell how many leading bytes match.
            if (current.Length != second.Length) return false;
            int diff = 0;
            // XOR is nonzero only where two bytes differ, and OR-ing keeps any such bit, so diff
            // stays zero only when all bytes match.
            for (int i = 0; i < second.Length; i++) diff |= current[i] ^ second[i];
            return 0 == diff;
        }
    }
}
