/*
 * Supplies a file on disk as a transfer source. Validate succeeds when the file exists; otherwise
 * it returns a failure with code 999 and a message naming the file. GetStream opens the file for
 * buffered reading, and GetStreams wraps that single stream in an array.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Feather.Core.Net.Impl
{
    internal sealed class FileTransferSource : INetworkTransferSource
    {
        private string __path;

        public FileTransferSource(string path)
        {
            __path = path;
        }

        public ValidationResult Validate()
        {
            var fname = Path.GetFileName(__path);

            // A missing file fails here, and so does a path naming a directory, since File.Exists
            // is false for both.
            if (File.Exists(__path))
            {
                return ValidationResult.Success(fname);
            }

            else return ValidationResult.Failure(fname).Append(String.Format(" [{0}] 전송 대상 파일이 존재하지 않습니다.", fname))
                                                       .FailureCode(999);
        }

        public Stream GetStream()
        {
            // The file is opened for reading but with FileShare.ReadWrite, so other readers and
            // writers are not locked out. The caller must dispose the returned stream to release
            // the file handle.
            return
              new BufferedStream(new FileStream(__path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), 20480);
        }

        public IEnumerable<Stream >GetStreams()
        {
            // Opens the file immediately rather than lazily, and each call opens a new handle.
            return new Stream[] {GetStream()};
        }
    }
}
