/*
 * Holds designer objects keyed by id and answers lookups over the root designer's manifest.
 * Assign, Retrieve and Dispose<T> key each entry by the id plus a suffix picked from the type
 * argument, so one id can hold one IPackageEntry designer and one designer of any other type. The
 * link and sequence queries read Manifest again on every call and cache nothing. Dispose() empties
 * the store but leaves the root alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Catalog.Package.Designer.Impl {
    /// <summary>
    /// Represents a context for <see cref="IManifestDesigner"/>.
    /// </summary>
    internal sealed class ManifestDesignerContext : IDisposable {
        private readonly IManifestDesigner __root;
        private readonly IDictionary<String, Object> __entries = new Dictionary<String, Object>();

        private ManifestDesignerContext(IManifestDesigner root) {
            __root = root;
        }

        private String GetNormalizedDesignerId<T>(String id) {
            // For id "A", T = IPackageEntry gives "@A_p" and any other T gives "@A_s", so every
            // non-IPackageEntry type shares one key per id.
            return string.Format("@{0}_{1}", id, (typeof(T) == typeof(IPackageEntry) ? "p" : "s"));
        }

        public ManifestDesignerContext Assign<T>(String id, T designer) where T : class {
            var normalizedId = GetNormalizedDesignerId<T>(id);
            // When the key already exists, the first designer is kept and the new one is ignored
            // without error.
            if (!__entries.ContainsKey(normalizedId)) {
                __entries.Add(normalizedId, designer);
            }
            return this;
        }

        public T Retrieve<T>(String id) where T : class {
            // Returns null when no key matches; Cast<T> throws if the value stored under the
            // shared key is of another type.
            return __entries
                .Where(e => e.Key.Equals(GetNormalizedDesignerId<T>(id), StringComparison.InvariantCulture))
                .Select(e => e.Value).Cast<T>()
                .SingleOrDefault();
        }

        public ManifestDesignerContext Dispose<T>(String id) where T : class {
            var normalizedId = GetNormalizedDesignerId<T>(id);
            // Removing a missing key is a no-op, so repeated calls are harmless.
            if (__entries.ContainsKey(normalizedId)) {
                __entries.Remove(normalizedId);
            }
            return this;
        }

        public IDictionary<String, RefCollection> GetLinkedFiles() {
            // Groups file references from all entries by file id, so a file referenced by two
            // entries maps to a RefCollection of two Refs.
            return __root.Manifest.Entries
                .SelectMany(entry => entry.Files)
                .GroupBy(file => file.Id)
                .ToDictionary(g => g.Key, g => new RefCollection(g.ToList()));
        }

        public IDictionary<String, Int32> GetLinkedFilesCountAll() {
            return __root.Manifest.Entries
                .SelectMany(entry => entry.Files)
                .GroupBy(file => file.Id)
                .ToDictionary(g => g.Key, g => g.Count());
        }

        public Tuple<String, Int32> GetLinkedFilesCount(String id) {
            var refFiles = GetLinkedFilesCountAll();
            // An id that no entry references yields 0 instead of throwing; an id referenced by
            // three entries yields (id, 3).
            return refFiles.ContainsKey(id)
                ? new Tuple<String, Int32>(id, refFiles[id])
                : new Tuple<String, Int32>(id, 0);
        }

        public SequenceCollection GetSequencesHasInvoker(String id) {
            // Compares invoker ids ignoring case and skips sequences with no invoker.
            return new SequenceCollection(__root.Manifest.Sequences
                .Where(s => s.Invoker != null && s.Invoker.Id.Equals(
                        id, StringComparison.InvariantCultureIgnoreCase))
                .ToList()
            );
        }

        public SequenceCollection GetSequencesHasEntry(String id) {
            return new SequenceCollection(__root.Manifest.Sequences
                .Where(s => s.Entry != null && s.Entry.Id.Equals(
                        id, StringComparison.InvariantCultureIgnoreCase))
                .ToList()
            );
        }

        public void Dispose() {
            __entries.Clear();
        }

        public Manifest Manifest {
            get {
                return __root.Manifest;
            }
        }

        public IManifestDesigner Root {
            get {
                return __root;
            }
        }

        public static ManifestDesignerContext New(IManifestDesigner root) {
            return new ManifestDesignerContext(root);
        }
    }
}
