/*
 * Edits the invoker reference of one sequence, then hands control back to that sequence's designer
 * through the shared context.
 */
namespace Catalog.Package.Designer.Impl
{
    internal sealed class PackageInvokerRefDesigner : IPackageInvokerParameter
    {
        readonly ManifestDesignerContext __cxt;
        readonly Sequence __sequence;
        readonly InvokerRef __ref;

        internal PackageInvokerRefDesigner(Sequence sequence, ManifestDesignerContext cxt)
        {
            __sequence = sequence;
            // Captured once, so if the sequence's Invoker is later replaced, this designer keeps
            // editing the old reference.
            __ref = sequence.Invoker;
            __cxt = cxt;
        }

        public IPackageInvokerParameter AddParameter(string n, object v)
        {
            __ref.AddParameter(n, v);
            return this;
        }

        public IPackageInvokerParameter RemoveParameter(string n)
        {
            __ref.RemoveParameter(n);
            return this;
        }

        public ISequence EndInvoker()
        {
            return __cxt.Retrieve<ISequence>(__sequence.Id);
        }
    }
}
