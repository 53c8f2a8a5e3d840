/*
 * Serves a byte array as a transfer source. Validate fails with code 800 when the array is null or
 * empty, and a null name falls back to the class's key name.
 */
using System.Collections.Generic;
using System.IO;

namespace Feather.Core.Net.Impl
{
    sealed class ByteArrayTransferSource : INetworkTransferSource
    {
        private static readonly string KEY_NAME = "ByteArrayTransferSource";
        private string __name;
        private byte[] __payload;

        public ByteArrayTransferSource(string name, byte[] payload)
        {
            __name    = name ?? KEY_NAME;
            __payload = payload;
        }
        public ValidationResult Validate()
        {
            if (null == __payload || 0 == __payload.Length)
            { return ValidationResult.Failure(__name).Append("페이로드(Payload)가 설정되지 않았습니다.").FailureCode(800); }

            return ValidationResult.Success(__name);
        }

        public Stream GetStream()
        {
            // Each call wraps the same array in a new stream positioned at zero, so a retry reads
            // it again from the start.
            return new MemoryStream(__payload);
        }

        public IEnumerable<Stream> GetStreams()
        {
            return new[] { GetStream() };
        }
    }
}
