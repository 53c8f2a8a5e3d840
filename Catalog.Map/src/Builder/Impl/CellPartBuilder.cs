/*
 * Serializes one map cell into a flat binary record: a state byte, length-prefixed UTF-8 name and
 * title, scale bytes from the numeric helper, a usage byte, length-prefixed edition and unit id,
 * the cell's total position count and a terminator byte. Length and count fields come from
 * BitConverter, so they follow the machine's byte order.
 */
using Catalog.Core;
using Catalog.Map.Model;
using Feather.Core;
using Feather.Messaging;
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace Catalog.Map.Builder.Impl
{
    [Builder("DEFAULT", Type = "Cell")]
    internal sealed class CellPartBuilder
        : StreamMapPartBuilder<MapCell>
    {
        private static readonly int SZ_MIN_PAYLOAD = 27;

        private readonly ByteNumericHelper __h = ByteNumericHelper.New(2, 3);

        private static readonly byte TERMINATOR = 13;

        public CellPartBuilder(ILogger logger = null)
            : base(logger)
        { }

        protected sealed override void Build(MapCell input, Stream output, ILogger logger = null)
        {
            try
            {
                // Each string tuple holds the UTF-8 bytes and their byte count, so the prefix
                // written is the byte length, not the character count: "é" gives 2. A null string
                // throws here.
                var a = GetStringTuple(input.Name);                  
                var b = GetStringTuple(input.Title);
                // A Scale that does not parse as an integer, such as "1:50", is written as a scale
                // of 0 rather than failing the record.
                var sc = __h.ToBytes(int.TryParse(input.Scale, out var ot) ? ot : 0).ToArray();
                // The explicit cast keeps only the low eight bits of the character.
                var us = (byte)Convert.ToChar(input.Usage);                
                var c = GetStringTuple(input.Edition);
                var d = GetStringTuple(input.UnitId);

                output.WriteByte(Convert.ToByte(input.State));
                output.Write(BitConverter.GetBytes(a.Item2), 0, 4);
                output.Write(a.Item1, 0, a.Item2);
                output.Write(BitConverter.GetBytes(b.Item2), 0, 4);
                output.Write(b.Item1, 0, b.Item2);
                output.Write(sc.ToArray(), 0, sc.Count());
                output.WriteByte(us);
                output.Write(BitConverter.GetBytes(c.Item2), 0, 4);
                output.Write(c.Item1, 0, c.Item2);
                output.Write(BitConverter.GetBytes(d.Item2), 0, 4);
                output.Write(d.Item1, 0, d.Item2);
                output.Write(GetBytesFromPositionCount(input), 0 , 4);
                output.WriteByte(TERMINATOR);
            }
            catch (Exception x) 
            {
                // The error is logged only when a logger was passed to Build, then rethrown, so
                // the caller still sees it while the stream may already hold part of the record.
                if (logger != null) { logger.Exception(x.StackTrace); }

                throw x;  
            }
            
        }        

        protected override void Dispose(bool disposing)
        {
            if (disposing) { }
        }

        private byte[] GetBytesFromPositionCount(MapCell cell)
        {
            // Positions are counted across every polygon of the cell, so polygons with 4 and 5
            // positions give 9, written as four bytes; Enumerable.Sum throws OverflowException
            // past int range.
            var sum = cell.Data.Polygons.Sum(p => p.Positions.Count);

            return BitConverter.GetBytes(sum);           
        }

        /// <summary>
        /// The array is always BitConverter's full four bytes, and the second item tells how many
        /// of them matter: "300" gives 2, "-5" falls in the first test and gives 1, while "0" or
        /// text that does not parse gives an empty array and 0.
        /// </summary>
        private Tuple<byte[], byte> GetNumericTuple(string value)
        {
            int number;

            if (int.TryParse(value, out number))
            {
                if (number == 0)
                    return new Tuple<byte[], byte>(new byte[0], 0);
                else if (number <= 255)
                    return new Tuple<byte[], byte>(BitConverter.GetBytes(number), 1);
                else if (number <= 32767) //32,767
                    return new Tuple<byte[], byte>(BitConverter.GetBytes(number), 2);
                else
                    return new Tuple<byte[], byte>(BitConverter.GetBytes(number), 4); // 2,147,483,647
            }
            else
                return new Tuple<byte[], byte>(new byte[0], 0);
        }

        private Tuple<byte[], int> GetStringTuple(string value)
        {
            var data = Encoding.UTF8.GetBytes(value);
            return new Tuple<byte[], int>(data, data.Length);
        }
    }
}
