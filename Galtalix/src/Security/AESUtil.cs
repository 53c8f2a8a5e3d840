/*
 * Encrypts and decrypts bytes, files and streams with Rijndael using the caller's key and IV and
 * the provider's default CBC mode and PKCS7 padding. Every method is static and synchronized, so
 * calls take a lock on the type and run one at a time. With the default 16-byte block, output
 * rounds up to the next block and a full block is added when input is already aligned, so 20 bytes
 * give 32 and 16 bytes also give 32. Data from any encrypt method can be read back by any decrypt
 * method with the same key and IV.
 */
namespace Galtalix.Security
{
    using System.IO;
    using System.Security.Cryptography;
    using System.Runtime.CompilerServices;

    #region Using Directives

    #endregion

    public class AESUtil
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static byte[] Encrypt(byte[] key, byte[] IV, byte[] data)
        {
            using (var cryptoProvider = new RijndaelManaged())
            using (var encryptor = cryptoProvider.CreateEncryptor(key, IV))
            using (var stream = new MemoryStream())
            using (var crypto = new CryptoStream(stream, encryptor, CryptoStreamMode.Write))
            {
                crypto.Write(data, 0, data.Length);
                // Writes the last padded block; without it the final bytes would be missing from
                // the stream.
                crypto.FlushFinalBlock();

                return stream.ToArray();
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static void EncryptToFile(byte[] key, byte[] IV, byte[] data, string filePath)
        {
            // File.Create overwrites any existing file at the path.
            using (var cryptoProvider = new RijndaelManaged())
            using (var encryptor = cryptoProvider.CreateEncryptor(key, IV))
            using (var stream = new BufferedStream(File.Create(filePath), 10 * 1024))
            using (var crypto = new CryptoStream(stream, encryptor, CryptoStreamMode.Write))
            {
                crypto.Write(data, 0, data.Length);
                crypto.FlushFinalBlock();
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static void EncryptToFile(byte[] key, byte[] IV, Stream input, string filePath)
        {
            using (var output = new BufferedStream(File.Create(filePath), 10 * 1024))
                AESUtil.EncryptToStream(key, IV, input, output);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static void EncryptToStream(byte[] key, byte[] IV, Stream input, Stream output)
        {
            var @decimal = 0;
            var buffer = new byte[10 * 1024];

            // Disposing the CryptoStream also closes output, so the caller's stream is closed when
            // this returns.
            using (var cryptoProvider = new RijndaelManaged())
            using (var encryptor = cryptoProvider.CreateEncryptor(key, IV))
            using (var crypto = new CryptoStream(output, encryptor, CryptoStreamMode.Write))
            {
                while ((@decimal = input.Read(buffer, 0, buffer.Length)) != 0)
                {
                    crypto.Write(buffer, 0, @decimal);
                }

                crypto.FlushFinalBlock();
                // Pushes buffered bytes through, e.g. to the file when output is a BufferedStream.
                output.Flush();
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static byte[] Decrypt(byte[] key, byte[] IV, byte[] data)
        {
            using (var cryptoProvider = new RijndaelManaged())
            using (var encryptor = cryptoProvider.CreateDecryptor(key, IV))
            using (var stream = new MemoryStream())
            using (var crypto = new CryptoStream(stream, encryptor, CryptoStreamMode.Write))
            {
                crypto.Write(data, 0, data.Length);
                // Removes the padding; a wrong key or corrupt data usually fails here with a
                // CryptographicException.
                crypto.FlushFinalBlock();

                return stream.ToArray();
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static Stream DecryptFromFile(byte[] key, byte[] IV, string filePath)
        {
            using (var input = File.OpenRead(filePath))
            {
                // The whole file is decrypted into memory before the file is closed, so the
                // returned stream does not depend on it.
                return AESUtil.DecryptFromStream(key, IV, input);
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static Stream DecryptFromStream(byte[] key, byte[] IV, Stream input)
        {
            using (var cryptoProvider = new RijndaelManaged())
            using (var decryptor = cryptoProvider.CreateDecryptor(key, IV))
            {
                int @decimal;
                var buffer = new byte[10 * 1024];
                // The CryptoStream is never disposed, so this stream stays open; it is returned
                // rewound and the caller must dispose it.
                var output = new BufferedStream(new MemoryStream());

                var crypto = new CryptoStream(output, decryptor, CryptoStreamMode.Write);
                while ((@decimal = input.Read(buffer, 0, buffer.Length)) != 0)
                {
                    crypto.Write(buffer, 0, @decimal);
                }

                crypto.FlushFinalBlock();
                output.Seek(0L, SeekOrigin.Begin);

                return output;
            }
        }
    }
}
