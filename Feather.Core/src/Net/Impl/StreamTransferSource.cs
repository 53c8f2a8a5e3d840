/*
 * Wraps a caller's stream as a transfer source. Validation always succeeds, and a null name
 * becomes empty.
 */
using System.Collections.Generic;
using System.IO;
namespace Feather.Core.Net.Impl
{
    sealed class StreamTransferSource : INetworkTransferSource
    {
        private readonly string  __name;
        private readonly Stream  __input;

        public StreamTransferSource(string name, Stream input)
        {
            __name  = name ?? string.Empty;
            __input = input;
            // The rewind happens only once, here. Every GetStream call returns this same instance,
            // so a consumer that reads or disposes it changes what later calls get.
            if (__input.CanSeek) __input.Seek(0, SeekOrigin.Begin);
        }
        public Stream GetStream()
        {
            return __input;
        }

        public IEnumerable<Stream> GetStreams()
        {
            return new[] { __input };
        }

        public ValidationResult Validate()
        {
            return ValidationResult.Success(__name);
        }
    }
}
