/*
 * Edits the named parameters of a sequence's invoker reference, then returns to that sequence.
 */
namespace Catalog.Package.Designer
{
    public interface IPackageInvokerParameter
    {
        IPackageInvokerParameter AddParameter(string n, object v);
        IPackageInvokerParameter RemoveParameter(string n);
        ISequence EndInvoker();
    }
}
