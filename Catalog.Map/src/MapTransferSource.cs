/*
 * Exposes one map as a transfer source whose stream is produced by running CatalogBuilder into the
 * wrapped output source; each GetStream call builds again.
 */
using System.Collections.Generic;
using System.IO;
using Feather.Core.Net;
using Catalog.Map.Model;

namespace Catalog.Map
{
	internal sealed class MapTransferSource : INetworkTransferSource
	{
		private readonly IMapMetadataHeader __metadata;
		private readonly INetworkTransferSource __output;
		private readonly MapObject __input;

		public MapTransferSource(MapObject input, INetworkTransferSource output, IMapMetadataHeader metadata)
		{
			__metadata = metadata;
			__input = input;
			__output = output;
		}

		public Stream GetStream()
		{
			return CatalogBuilder.New(__input, __metadata).Build(__output);
		}

		public IEnumerable<Stream> GetStreams()
		{
			var stream = GetStream();
			// A null build result gives an empty sequence rather than a sequence containing null.
			return stream == null ? new Stream[0] : new Stream[] { stream };
		}

		public ValidationResult Validate()
		{
			return ValidationResult.Success(string.Empty);
		}
	}
}
