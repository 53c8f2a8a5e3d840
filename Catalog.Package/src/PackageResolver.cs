/*
 * Turns a manifest Sequence into an output object of the subclass's choosing. The public Resolve
 * gathers the manifest files that the sequence's entry references, then hands them with the
 * package and logger to the abstract Resolve. Exceptions are logged and rethrown. Dispose runs the
 * subclass cleanup at most once, and the finalizer calls it with false.
 */
using Feather.Core;
using Feather.Messaging;
using System;
using System.Linq;

namespace Catalog.Package {
    /// <summary>
    /// Provides a resolver for building <see cref="PackageInvoker"/>.
    /// </summary>
    public abstract class PackageResolver<TOut> : IResolver<Sequence, TOut>, IDisposable where TOut : class {
        #region Invariants

        private readonly DataPackage __package;
        private readonly ILogger __logger;

        #endregion

        #region Invariant methods
        /// <summary>
        /// Returns an empty collection when the sequence, its entry reference or the matching
        /// manifest entry is missing, so callers never get null.
        /// </summary>
        private PackageFileCollection GetPackageFiles(Sequence sequence, DataPackage package) {
            switch(sequence == null || sequence.Entry == null) {
                case true:
                    return new PackageFileCollection();
                default:
                    var entry = __package.Manifest.Entries.Find(sequence.Entry.Id);
                    switch(entry == null) {
                        case true: return new PackageFileCollection();
                        default: {
                            // Keeps the manifest file objects whose ids match the entry's refs, in
                            // the entry's order; a ref with no matching manifest file is dropped.
                            var files = entry.Files.Join(
                                package.Manifest.Files, o => o.Id, i => i.Id, (o, i) => i).ToList();
                            return new PackageFileCollection(files);
                        }
                    }
            }
        }

        private PackageInvoker GetInvoker(Sequence sequence, DataPackage package) {
            // Yields null when there is no invoker reference; otherwise the result of the manifest
            // lookup by id.
            switch(sequence == null || sequence.Invoker == null) {
                case true:
                    return null;
                default:
                    return package.Manifest.Invokers.Find(sequence.Invoker.Id);
            }
        }
        #endregion

        protected PackageResolver(DataPackage package, ILogger logger = null) {
            __logger = logger;
            __package = package;
        }

        ~PackageResolver() {
            Dispose(false);
        }

        #region IResolver implementation

        /// <summary>
        /// Resolve abstract target using sequencer.
        /// </summary>
        /// <param name="sequence"></param>
        /// <returns></returns>
        public TOut Resolve(Sequence sequence) {
            try {
                // A null sequence returns null without calling the subclass.
                return sequence != null
                    ? Resolve(sequence, __package, GetPackageFiles(sequence, __package), __logger)
                    : default(TOut);
            }
            catch(Exception e) {
                // The stack trace is logged before the exception propagates to the caller.
                if (__logger != null) __logger.Exception(e.StackTrace);
                throw e;
            }
        }
        #endregion

        #region Abstract methods
        /// <summary>
        /// Resolve abstract target.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        protected abstract TOut Resolve(Sequence input, DataPackage package, PackageFileCollection files, ILogger logger = null);
        #endregion

        #region Dispose implementation
        private Boolean __disposed = false;

        public void Dispose() {
            // The flag is set even when Dispose(true) throws, so a second call never retries the
            // cleanup.
            if (!__disposed) {
                try {
                    Dispose(true);
                }
                catch {
                    /*
		             * Ignore.
		             */
                }

                __disposed = true;
            }
        }

        protected abstract void Dispose(Boolean disposing);
        #endregion
    }
}
