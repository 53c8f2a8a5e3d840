/*
 * Converts objects of a reference type to bytes with BinaryFormatter and back, with optional GZip
 * compression on top. ToRawAsZip feeds the output of ToRaw into a compressor, and ToObjectAsZip
 * decompresses before deserializing, so zipped data must be read back with ToObjectAsZip.
 * Instances carry no state and are made through New.
 */
namespace Galtalix.Common.Utils
{
    using System;
    using System.IO;
    using System.Linq;
    using System.IO.Compression;
    using System.Collections.Generic;
    using System.Runtime.Serialization.Formatters.Binary;

    #region Using Directives

    #endregion

    public class BinSerializerUtil<TSource>
        where TSource : class
    {
        #region Constructors

        private BinSerializerUtil()
        {
        }

        public static BinSerializerUtil<TSource> New()
        {
            return new BinSerializerUtil<TSource>();
        }

        #endregion

        #region Serializer & Deserializer

        /// <summary>
        /// Built with yield, so serialization runs only when the result is enumerated, and again on
        /// each enumeration; a null instance gives an empty sequence.
        /// </summary>
        public IEnumerable<byte> ToRaw(TSource instance)
        {
            if (null != instance)
            {
                using (var output = new BufferedStream(new MemoryStream(), 10 * 1024))
                {
                    new BinaryFormatter().Serialize(output, instance);

                    // Rewinds to read back what the formatter wrote, one byte at a time.
                    if (output.CanSeek) output.Seek(0L, SeekOrigin.Begin);

                    int current;
                    while (-1 != (current = output.ReadByte()))
                    {
                        yield return (byte)current;
                    }
                }
            }
            else
            {
                foreach (var buffer in new byte[0])
                {
                    yield return (byte)buffer;
                }
            }
        }

        /// <summary>
        /// A null instance produces a valid GZip stream holding no data.
        /// </summary>
        public byte[] ToRawAsZip(TSource instance)
        {
            using (var poutput = new MemoryStream())
            {
                using (var input = new MemoryStream(this.ToRaw(instance).ToArray()))
                using (var output = new GZipStream(poutput, CompressionMode.Compress, false))
                {
                    int @decimal;
                    byte[] buffer = new byte[1 * 1024];

                    while ((@decimal = input.Read(buffer, 0, buffer.Length)) != 0)
                    {
                        output.Write(buffer, 0, @decimal);
                    }
                }

                // Read only after the GZip stream is disposed, because disposing writes the final
                // compressed block and footer; ToArray still works on the closed MemoryStream.
                return poutput.ToArray();
            }
        }

        public TSource ToObject(IEnumerable<byte> raw)
        {
            using (var input = new BufferedStream(new MemoryStream(), 10 * 1024))
            {
                var buffer = raw.ToArray();
                input.Write(buffer, 0, buffer.Length);
                if (input.CanSeek) input.Seek(0L, SeekOrigin.Begin);

                // Exceptions from bad data propagate here; a result of another type comes back as
                // null.
                return new BinaryFormatter().Deserialize(input) as TSource;
            }
        }

        public TSource ToObjectAsZip(IEnumerable<byte> raw)
        {
            // Sized to the compressed length as a first guess; raw is enumerated twice, here and
            // below.
            using (var output = new MemoryStream(raw.Count()))
            {
                try
                {
                    using (var input = new GZipStream(new MemoryStream(raw.ToArray()), CompressionMode.Decompress, false))
                    {
                        int @decimal;
                        byte[] buffer = new byte[1 * 1024];

                        while ((@decimal = input.Read(buffer, 0, buffer.Length)) != 0)
                        {
                            output.Write(buffer, 0, @decimal);
                        }

                        input.Flush();
                    }

                    // When nothing was decompressed the stream stays empty, deserialization throws
                    // and the catch returns null.
                    if (0 != output.Position)
                    {
                        if (output.CanSeek) output.Seek(0L, SeekOrigin.Begin);
                    }

                    return new BinaryFormatter().Deserialize(output) as TSource;
                }
                catch (Exception ex)
                {
                    // Any failure, such as corrupt data, is traced and turned into null.
                    System.Diagnostics.Trace.WriteLine(ex.ToString());
                    return null;
                }
            }
        }

        #endregion
    }
}
