/*
 * Fluent editing of a sequence bound to an entry: it positions the sequence, sets or parameterizes
 * its invoker, removes it, or returns to the entry.
 */
namespace Catalog.Package.Designer
{
    public interface ISequence
    {
        ISequence BeginSequence(string id, int ordinal = -1);

        ISequence Invoker(PackageInvoker invoker);
        ISequence Invoker(string id);
        IPackageInvokerParameter BeginInvoker(PackageInvoker invoker);
        IPackageInvokerParameter BeginInvoker(string id);
        ISequence EndInvoker();
        IPackageEntry Remove();
        IPackageEntry EndSequence();
    }
}
