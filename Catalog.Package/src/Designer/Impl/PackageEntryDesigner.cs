/*
 * Edits one PackageEntry inside the shared manifest and keeps the manifest's file and invoker
 * lists in step with it. Construction either adds the entry or adopts an existing one with the
 * same id. It then registers this designer in the context so sequence designers can come back to
 * it. Files are stored once in the manifest and referenced by id from entries. A removal drops a
 * file or invoker only when the context reports a single user.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Catalog.Package.Designer.Impl
{
    internal sealed class PackageEntryDesigner : IPackageEntry
    {
        readonly ManifestDesignerContext __cxt;
        Manifest __manifest;
        PackageEntry __entry;

        internal PackageEntryDesigner(PackageEntry entry, ManifestDesignerContext context)
        {
            Init(__entry = entry, __cxt = context);
        }

        private void Init(PackageEntry entry, ManifestDesignerContext context)
        {
            __manifest = context.Manifest;
            // An entry with the same id is edited in place rather than added twice, and the passed
            // object is then not stored.
            if (!__manifest.Entries.Has(entry.Id))
            {
                __entry = entry;
                __manifest.Entries.Add(__entry);
            }
            else __entry = __manifest.Entries.Find(entry.Id);
            context.Assign<IPackageEntry>(entry.Id, this);
        }

        public IPackageEntry AddPackageFileRef(string id)
        {
            if (!__manifest.Files.Has(id)) return this;             // Reference without linked some file will not saved.
            if (__entry.HasFileRef(id)) return this;                // Duplicate reference by file id will not saved.
            __entry.AddFileRef(id);
            return this;
        }

        public IPackageEntry AddPackageFile(PackageFile file)
        {
            if (null == file) return this;
            // If a file with this id is already in the manifest, that file is kept and the passed
            // object is not stored; only the reference is ensured.
            if (!__manifest.Files.Has(file.Id)) __manifest.Files.Add(file);

            Ref @ref = __entry.FindFileRef(file.Id);
            if (null == @ref) __entry.AddFileRef(file.Id);
            return this;
        }

        public IPackageEntry RemovePackageFile(string id)
        {
            Ref @ref = __entry.FindFileRef(id);
            if (null == @ref) return this;

            Tuple<string, int> r = __cxt.GetLinkedFilesCount(id);
            // The file itself is deleted only when the context reports a link count of 1. The
            // entry's reference is removed either way.
            if (1 == r.Item2)
            {
                PackageFile @file = __manifest.Files.Where(f => f.Id.Equals(id, StringComparison.InvariantCultureIgnoreCase)).SingleOrDefault();
                if (null != @file) __manifest.Files.Remove(@file);
            }

            __entry.RemoveFileRef(@ref);
            return this;
        }

        public IManifestDesigner Remove()
        {
            IEnumerable<PackageFile> list =
                (from p in __cxt.GetLinkedFilesCountAll().Where(p => 1 == p.Value && __entry.HasFileRef(p.Key))
                 join q in __manifest.Files on p.Key equals q.Id
                 select q);

            // ToArray materializes the lazy join first, so Files is not changed while the query
            // still enumerates it.
            if (0 < list.Count())
            {
                foreach (PackageFile f in list.ToArray()) __manifest.Files.Remove(f);
            }
            __manifest.Entries.Remove(__entry);

            foreach (Sequence s in __cxt.GetSequencesHasEntry(__entry.Id))
            {
                if (null != s.Invoker)
                {
                    var colseq = __cxt.GetSequencesHasInvoker(s.Invoker.Id);
                    // An invoker is deleted only when this sequence is the only one using it.
                    if (1 == colseq.Count() && s.Equals(colseq.ElementAt(0)))
                    {
                        PackageInvoker pi = __manifest.Invokers.Find(s.Invoker.Id);
                        if (null != pi) __manifest.Invokers.Remove(pi);
                    }
                }
                __manifest.Sequences.Remove(s);
            }

            return __cxt.Root;
        }

        public IManifestDesigner EndEntry()
        {
            return __cxt.Root;
        }

        public ISequence Sequence()
        {
            return new SequenceDesigner(__entry, __cxt);
        }
    }
}
