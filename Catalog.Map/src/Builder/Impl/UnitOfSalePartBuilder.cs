/*
 * Writes a unit of sale as five length-prefixed UTF-8 strings in a fixed order: an "Id|state"
 * pair, catalogue number, title, usage and unit type. No record length or terminator is written,
 * so a reader must take exactly five fields.
 */
using Catalog.Map.Model;
using Feather.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Catalog.Map.Builder.Impl
{
    public sealed class UnitOfSalePartBuilder
        : StreamMapPartBuilder<UnitOfSale>
    {
        public UnitOfSalePartBuilder(ILogger logger = null)
            : base(logger)
        {
        
        }

        protected override void Build(UnitOfSale input, System.IO.Stream output, ILogger logger = null)
        {
            // ToArray encodes all five fields before the first write, so if any of them fails, for
            // example a state that Convert.ToByte rejects, nothing reaches the stream.
            foreach (var tuple in GetStringTuples(input).ToArray())
            {
                output.Write(BitConverter.GetBytes(tuple.Item2), 0, 4);
                output.Write(tuple.Item1, 0, tuple.Item2);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) { }
        }

        private IEnumerable<Tuple<byte[], int>> GetStringTuples(UnitOfSale input)
        {            
            // Id 7 with state 1 gives "7|1", written as length 3 and three bytes; null fields
            // below become empty strings, written as a zero length and no bytes.
            yield return GetStringTuple(string.Format("{0}|{1}", input.Id, Convert.ToByte(input.State)));
            yield return GetStringTuple(input.CatalogueNumber ?? string.Empty);
            yield return GetStringTuple(input.Title ?? string.Empty);
            yield return GetStringTuple(input.Usage ?? string.Empty);
            yield return GetStringTuple(input.UnitType ?? string.Empty);            
        }

        private Tuple<byte[], int> GetStringTuple(string value)
        {
            var data = Encoding.UTF8.GetBytes(value);
            return new Tuple<byte[], int>(data, data.Length);
        }
    }
}
