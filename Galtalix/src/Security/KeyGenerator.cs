/*
 * Returns length bytes from the cryptographic random number generator; a length of zero gives an
 * empty array.
 */
namespace Galtalix.Security
{
    using System.Security.Cryptography;

    #region Using Directives

    #endregion

    public static class KeyGenerator
    {
        public static byte[] Generate(int length)
        {
            using (var csp = new RNGCryptoServiceProvider())
            {
                var buffer = new byte[length];
                csp.GetBytes(buffer);

                return buffer;
            }
        }
    }
}
