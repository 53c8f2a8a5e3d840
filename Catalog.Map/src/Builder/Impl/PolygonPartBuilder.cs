/*
 * Writes one 13-byte record per position of a polygon: a state byte, the polygon number and
 * position number as 16-bit integers, then latitude and longitude as 32-bit integers scaled by one
 * million. A polygon without positions writes nothing.
 */
using Catalog.Map.Model;
using Feather.Core;
using Feather.Messaging;
using System;
using System.IO;

namespace Catalog.Map.Builder.Impl
{
    [Builder("DEFAULT", Type = "Polygon")]
    internal sealed class PolygonPartBuilder
        : StreamMapPartBuilder<Polygon>
    {
        public PolygonPartBuilder(ILogger logger = null)
            : base(logger)
        { }

        protected sealed override void Build(Polygon input, Stream output, ILogger logger = null)
        {
            if (input.Positions.Count == 0)
                return;

            foreach (var p in input.Positions)
            {
                try
                {
                    var lat = GetTupleFromPosition(p.Latitude, 1000000);
                    var lon = GetTupleFromPosition(p.Longitude, 1000000);

                    output.WriteByte(Convert.ToByte(p.State));
                    // Convert.ToInt16 throws for numbers above 32767, and because each position is
                    // written as soon as it is built, records already written stay in the stream
                    // when a later one fails.
                    output.Write(BitConverter.GetBytes(Convert.ToInt16(input.No)), 0, 2);
                    output.Write(BitConverter.GetBytes(Convert.ToInt16(p.No)), 0, 2);
                    output.Write(lat.Item1, 0, lat.Item2);
                    output.Write(lon.Item1, 0, lat.Item2);
                }
                catch (Exception x)
                {
                    if (logger != null) { logger.Exception(x.StackTrace); }

                    throw x;
                }                
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) { }
        }

        private Tuple<byte[], int> GetTupleFromPosition(decimal value, int scale = 1000000)
        {
            // Scaling turns 51.5 into 51500000; Convert.ToInt32 rounds any remaining fraction and
            // throws OverflowException for magnitudes above about 2147.48.
            return new Tuple<byte[], int>(BitConverter.GetBytes(Convert.ToInt32(value * scale)), 4);
        }
    }
}
