using System.Collections.Generic;
using System.IO;

namespace Feather.Core.Net.Impl
{
    /// <summary>
    /// Transfer source for a file that may not exist yet; it is opened for reading and writing.
    /// </summary>
    internal sealed class WritableFileTransferSource : INetworkTransferSource
    {
        private string __path;

        public WritableFileTransferSource(string path)
        {
            __path = path;
        }

        public Stream GetStream()
        {
            // Create makes an empty file, truncating any existing one, which is why Validate does
            // not check for one.
            return
              new BufferedStream(new FileStream(__path, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite), 20480);
        }

        public IEnumerable<Stream >GetStreams()
        {
            yield return GetStream();
        }

        public ValidationResult Validate()
        {
            // The result name drops the extension, unlike FileTransferSource, which keeps it.
            return ValidationResult.Success(Path.GetFileNameWithoutExtension(__path));
        }
    }
}
