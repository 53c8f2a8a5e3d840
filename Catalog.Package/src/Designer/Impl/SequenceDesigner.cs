/*
 * Places a sequence in the manifest's ordered sequence list, binds it to the entry it was created
 * from, and sets the invoker it references. BeginSequence must run first, because the Invoker and
 * BeginInvoker methods dereference the sequence it sets. Invokers are stored once in the manifest
 * and referenced by id. The string overloads bind only ids already present, while the
 * PackageInvoker overloads first add a missing invoker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Feather.Core.SetUp;

namespace Catalog.Package.Designer.Impl
{
    internal sealed class SequenceDesigner : ISequence
    {
        readonly PackageEntry __entry;
        readonly Manifest __manifest;
        readonly ManifestDesignerContext __cxt;
        Sequence __sequence;

        internal SequenceDesigner(PackageEntry entry, ManifestDesignerContext context)
        {
            __cxt = context;
            __manifest = context.Manifest;
            __entry = entry;
        }

        public ISequence BeginSequence(string seqid, int ordinal)
        {
            if (-1 < ordinal)
            {
                // The position is clamped to the last index, counted before any removal. With 3
                // sequences, ordinal 5 gives nord 2, and with an empty list nord is 0.
                int nord = Math.Min(ordinal, Math.Max(0, __manifest.Sequences.Count - 1));
                __sequence = __manifest.Sequences.Find(seqid);
                if (null == __sequence) __sequence = new Sequence(seqid, nord);
                else __manifest.Sequences.Remove(__sequence);
                // An existing sequence with this id is moved to the new position rather than
                // inserted again.
                __manifest.Sequences.Insert(nord, __sequence);
            }
            else
            {
                var ss = __manifest.Sequences;
                // A negative ordinal appends at the end (Add numbers it by its index); an existing
                // sequence with this id is moved there rather than added a second time.
                __sequence = ss.Find(seqid);
                if (null == __sequence) __sequence = new Sequence(seqid, ordinal);
                else ss.Remove(__sequence);
                ss.Add(__sequence);
            }
            __sequence.Entry = new Ref() { Id = __entry.Id };
            // Registering under the sequence id lets PackageInvokerRefDesigner.EndInvoker find
            // this designer again.
            __cxt.Assign<ISequence>(seqid, this);
            return this;
        }

        public ISequence Invoker(PackageInvoker invoker)
        {
            if (null == invoker) return this;

            if (!__manifest.Invokers.Has(invoker.Id)) __manifest.Invokers.Add(invoker);
            // This overload sets no parameter collection, unlike the others, which start with an
            // empty one.
            __sequence.Invoker = new InvokerRef(invoker.Id, null);
            return this;
        }

        public ISequence Invoker(string invokerid)
        {
            if (__manifest.Invokers.Has(invokerid))
                __sequence.Invoker = new InvokerRef(invokerid, new ParameterCollection());
            return this;
        }

        public IPackageInvokerParameter BeginInvoker(string invokerid)
        {
            // For an unknown id the sequence keeps its current invoker reference, and the returned
            // designer edits that one.
            if (__manifest.Invokers.Has(invokerid))
                __sequence.Invoker = new InvokerRef(invokerid, new ParameterCollection());
            return new PackageInvokerRefDesigner(__sequence, __cxt);
        }

        public IPackageInvokerParameter BeginInvoker(PackageInvoker invoker)
        {
            // A null invoker yields null here, whereas Invoker(null) returns this designer.
            if (null == invoker) return null;
            if (!__manifest.Invokers.Has(invoker.Id)) __manifest.Invokers.Add(invoker);
            __sequence.Invoker = new InvokerRef(invoker.Id, new ParameterCollection());
            return new PackageInvokerRefDesigner(__sequence, __cxt);
        }

        public ISequence EndInvoker()
        {
            return this;
        }

        public IPackageEntry EndSequence()
        {
            return __cxt.Retrieve<IPackageEntry>(__entry.Id);
        }

        public IPackageEntry Remove()
        {
            try
            {
                if (null == __sequence) return EndSequence();
                if (null != __sequence.Entry)
                {
                    var colseq = __cxt.GetSequencesHasEntry(__sequence.Entry.Id);
                    // If this is the entry's only sequence, the whole entry is removed through its
                    // designer. That also removes its sequences and any single-use invokers and
                    // files.
                    if (1 == colseq.Count && __sequence.Equals(colseq.ElementAt(0)))
                        __cxt.Retrieve<IPackageEntry>(__sequence.Entry.Id).Remove();
                }

                if (null != __sequence.Invoker)
                {
                    var colseq = __cxt.GetSequencesHasInvoker(__sequence.Invoker.Id);
                    if (1 == colseq.Count && __sequence.Equals(colseq.ElementAt(0)))
                    {
                        PackageInvoker pinv = __manifest.Invokers.Find(__sequence.Invoker.Id);
                        if (null != pinv) __manifest.Invokers.Remove(pinv);
                    }
                }
                __manifest.Sequences.Remove(__sequence);
            }
            catch (Exception) { }
            return EndSequence();
        }
    }
}
