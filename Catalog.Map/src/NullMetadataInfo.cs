/*
 * A header handler that returns the header it receives unchanged and, when a logger was supplied,
 * traces each call, adding the header's category code when a header is given.
 */
using Feather.Core;
using Catalog.Map.Model;

namespace Catalog.Map
{
	internal sealed class NullMetadataInfo : IMapMetadataHeader
	{
		private readonly ILogger __logger;

		private NullMetadataInfo(ILogger logger)
		{
			__logger = logger;
		}

		public static IMapMetadataHeader Null(ILogger logger = null)
		{
			return new NullMetadataInfo(logger);
		}

		public MapMetadataHeader SetHeader(MapMetadataHeader metadata)
		{
			if(null != __logger)
			{
				if(null == metadata)
					__logger.Trace("NullMetadata is invoked");
				else
					__logger.Trace(string.Format("NullMetadata is invoked at {0}", metadata.Data.CategoryCode));
			}
			return metadata;
		}
	}
}
