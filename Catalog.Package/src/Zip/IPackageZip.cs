/*
 * Contract for compressing a data package into a named file and restoring it.
 */
using System;

namespace Catalog.Package.Zip
{
    public interface IPackageZip : IDisposable
    {
        PackageZip Compress(string fname, DataPackage package);
        DataPackage Uncompress(string fname, PackageContext context);
    }
}
