/*
 * Presents an InventoryBundle as an INetworkTransferSource whose stream is the bundle as written
 * by New.InventoryBuilder into the given output source. A resolver can therefore read a bundle
 * straight from it. Each GetStream call runs the builder again.
 */
namespace Catalog.Inventory.New
{
    using Feather.Core.Net;
    using System.Collections.Generic;
    using System.IO;

    internal sealed class InventoryTransferSource : INetworkTransferSource
    {
        #region 지역변수...

        private readonly InventoryBundle __input;
        private readonly INetworkTransferSource __output;

        #endregion

        #region 생성자...

        public InventoryTransferSource(InventoryBundle input, INetworkTransferSource output)
        {
            __input  = input;
            __output = output;
        }

        #endregion

        #region INetworkTransferSource 멤버 구현

        public Stream GetStream()
        {
            // The builder validates __output and writes into its stream; it returns null when
            // __output is invalid.
            var builder = new InventoryBuilder(__output);
            return builder.Build(__input);
        }
        public IEnumerable<Stream> GetStreams()
        {
            // Exactly one stream, or none when building failed.
            var stream = GetStream();
            return stream == null ? new Stream[0] : new Stream[]{ stream };
        }

        public ValidationResult Validate()
        {
            // Validation always succeeds here; the output source is checked later, by the builder,
            // when a stream is requested.
            return ValidationResult.Success("inventory/inventory_bundle");
        }

        #endregion
    }
}
