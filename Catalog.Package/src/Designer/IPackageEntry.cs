/*
 * Fluent editing of one manifest entry: it attaches or detaches files, opens sequences and returns
 * to the manifest designer.
 */
namespace Catalog.Package.Designer
{
    public interface IPackageEntry
    {
        IPackageEntry AddPackageFile(PackageFile file);
        IPackageEntry AddPackageFileRef(string id);
        IPackageEntry RemovePackageFile(string id);


        ISequence Sequence();

        IManifestDesigner Remove();
        IManifestDesigner EndEntry();
    }
}
