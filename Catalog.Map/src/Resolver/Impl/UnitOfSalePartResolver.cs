/*
 * Reads one unit-of-sale record from a binary catalog stream as five strings and builds a
 * UnitOfSale from them, taking its state from a suffix on the id.
 */
using System;
using System.Linq;
using System.IO;

using Feather.Core;
using Feather.Core.Data;

using Catalog.Map;
using Catalog.Map.Model;

namespace Catalog.Map.Resolver.Impl
{
    internal sealed class UnitOfSalePartResolver : StreamMapPartResolver<UnitOfSale>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitOfSalePartResolver"/> class.
        /// </summary>
        /// <param name="logger">The logger.</param>
        /// <param name="info">The info.</param>
        public UnitOfSalePartResolver(IMapMetadataHeader info, ILogger logger = null)
            : base(info, logger)
        { }

        #endregion

        #region Byte Handler

        /// <summary>
        /// The fields are read as id, title, description, cells and crcs, but the constructor takes
        /// the description before the title. The passed output is not filled in; a new object is
        /// returned.
        /// </summary>
        protected override UnitOfSale Resolve(Stream input, UnitOfSale output, IMapMetadataHeader info, ILogger logger = null)
        {
            var result = SeparateIdAndState(NextString(input));
            var title = NextString(input);
            var desc = NextString(input);
            var cells = NextString(input);
            var crcs = NextString(input);
            return new UnitOfSale(result.Item1, desc, title, cells, crcs, "Y") { State = result.Item2 };
        }

        /// <summary>
        /// "ABC|2" gives "ABC" with the state whose value is 2, while "ABC" or a null id gives
        /// Unchanged, since null is treated as "". Any other number of parts, such as "A|1|2",
        /// gives an empty id. A suffix that is not a number from 0 to 255 makes byte.Parse throw.
        /// </summary>
        private Tuple<string, DataState> SeparateIdAndState(string id)
        {
            var parts = (id ?? string.Empty).Split(new [] {'|'});
            if (2 == parts.Length)
            {
                var value = parts.ElementAt(0);
                var state = (DataState)Enum.ToObject(typeof(DataState), byte.Parse(parts.ElementAt(1)));
                return new Tuple<string,DataState>(value, state);
            }
            else if (1 == parts.Length)
            {
                return new Tuple<string, DataState>(parts.ElementAt(0), DataState.Unchanged);
            }
            return new Tuple<string, DataState>(string.Empty, DataState.Unchanged);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            { }
        }

        #endregion
    }
}
