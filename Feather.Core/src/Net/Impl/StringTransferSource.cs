/*
 * Supplies a string as a transfer source by encoding it into an in-memory stream. The encoding is
 * UTF-8 unless another one is given.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Feather.Core.Net.Impl
{
    internal sealed class StringTransferSource : INetworkTransferSource
    {
        static readonly string KEY_NAME = "StringTransferSource";

        private readonly string __name;
        private readonly string __msg;
        private Encoding __encoding;

        public StringTransferSource(string name, string msg, Encoding encoding = null)
        {
            // A null name falls back to KEY_NAME.
            __name = name ?? KEY_NAME;
            __msg = msg;
            __encoding = encoding ?? Encoding.UTF8;
        }

        public ValidationResult Validate()
        {
            // Null or empty messages fail and report the configured name. Call Validate before
            // GetStream, because GetBytes throws on a null string.
            if (String.IsNullOrEmpty(__msg))
            {
                return ValidationResult.Failure(__name).Append("널(NULL)이나 빈 문자열은 전송할 수 없습니다.");
            }

            // A success result carries KEY_NAME even when a different name was given.
            return ValidationResult.Success(KEY_NAME);
        }

        public Stream GetStream()
        {
            // A new MemoryStream is created on each call, so every reader starts at position zero.
            // Encoding.UTF8.GetBytes adds no byte-order mark.
            return new MemoryStream(__encoding.GetBytes(__msg));
        }

        public IEnumerable<Stream >GetStreams()
        {
            return new Stream[] {GetStream()};
        }
    }
}
