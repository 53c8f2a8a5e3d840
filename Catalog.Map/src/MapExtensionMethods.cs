/*
 * Extension helpers: Map wraps a map, target source and metadata in a MapTransferSource without
 * building anything yet, and ToInvariantString formats integers with the invariant culture.
 */
using Feather.Core.Net;
using Catalog.Map.Model;

namespace Catalog.Map
{
	public static class MapExtensionMethods
	{
		public static INetworkTransferSource Map(this Extension ext, MapObject input, INetworkTransferSource output, IMapMetadataHeader metadata)
		{
			return new MapTransferSource(input, output, metadata);
		}

		public static string ToInvariantString(this int value)
		{
			return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
