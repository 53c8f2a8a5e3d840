/*
 * Writes a map metadata header record: a one-byte length, a marker byte, type, state and category
 * bytes, length-prefixed UTF-8 edition and date stamp, then version, cell count and unit-of-sale
 * count as four bytes each, and a terminator. Edition, date stamp, state and version come from the
 * header returned by the injected IMapMetadataHeader, while type, category and both counts come
 * from the input itself.
 */
using Catalog.Map.Model;
using Feather.Core;
using Feather.Messaging;
using System;
using System.IO;
using System.Text;

namespace Catalog.Map.Builder.Impl
{
    [Builder("DEFAULT", Type = "Map")]
    internal sealed class MetadataPartBuilder
        : StreamMapPartBuilder<MapMetadataHeader>
    {
        /// <summary>
        /// Counts every fixed byte after the length byte itself: four single bytes, two 4-byte
        /// length prefixes, three 4-byte numbers and the terminator make 25, so a 3-byte edition
        /// and an 8-byte date stamp give a length byte of 36.
        /// </summary>
        private static readonly int SZ_PAYLOAD = 25;

        private static readonly byte TERMINATOR = 13;

        private readonly IMapMetadataHeader __metadata;

        public MetadataPartBuilder(IMapMetadataHeader metadata, ILogger logger = null)
            : base(logger)
        {
            __metadata = metadata;
        }

        protected sealed override void Build(MapMetadataHeader input, Stream output, ILogger logger = null)
        {
            try
            {
                var a = __metadata.SetHeader(input).Data;

                var b = GetStringTuple(a.Edition);
                var c = GetStringTuple(a.DateStamp);
               
                // The header length must fit in one byte. With 25 fixed bytes, Edition and
                // DateStamp together may take up to 230 bytes, and Convert.ToByte throws for
                // either one above 255.
                output.WriteByte((byte)(SZ_PAYLOAD + Convert.ToByte(b.Item2) + Convert.ToByte(c.Item2)));
                output.WriteByte(Convert.ToByte('M'));
                output.WriteByte(input.TypeVal);
                output.WriteByte(Convert.ToByte(a.State));                
                output.WriteByte(input.CategoryVal);
                output.Write(BitConverter.GetBytes(b.Item2), 0, 4);
                output.Write(b.Item1, 0, b.Item2);
                output.Write(BitConverter.GetBytes(c.Item2), 0, 4);
                output.Write(c.Item1, 0, c.Item2);
                output.Write(BitConverter.GetBytes(a.Version), 0, 4);                
                output.Write(BitConverter.GetBytes(input.CellCount), 0, 4);
                output.Write(BitConverter.GetBytes(input.UnitOfSaleCount), 0, 4);                
                output.WriteByte(TERMINATOR);
            }
            catch (Exception x)
            {
                // The error is logged only when a logger was passed in, then rethrown to the
                // caller.
                if (logger != null) { logger.Exception(x.StackTrace); }

                throw x;
            }
        }
        
        protected override void Dispose(bool disposing)
        {
            if (disposing) { }
        }
        
        private Tuple<byte[], int> GetStringTuple(string value)
        {
            var data = Encoding.UTF8.GetBytes(value);
            return new Tuple<byte[], int>(data, data.Length);
        }
    }
}
