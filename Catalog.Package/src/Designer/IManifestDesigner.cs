/*
 * Root of a fluent manifest editor: it begins entries, exposes the manifest and saves it to a
 * transfer source.
 */
using Feather.Core.Net;

namespace Catalog.Package.Designer
{
    /// <summary>
    /// Catalog designer interface.
    /// </summary>
    public interface IManifestDesigner : System.IDisposable
    {
        IPackageEntry BeginEntry(string id);
        bool Save(INetworkTransferSource source);
        Manifest Manifest { get; }
    }
}
