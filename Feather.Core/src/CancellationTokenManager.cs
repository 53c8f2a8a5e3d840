namespace Feather.Core {
    using System;
    using System.Collections.Concurrent;
    using System.Linq;
    using System.Threading;

    /// <summary>
    /// Manage instances of a <see cref="System.Threading.CancellationTokenSource"/>.
    /// </summary>
    public sealed class CancellationTokenManager : IDisposable {
        /// <summary>
        /// System wide cancellation token source.
        /// </summary>
        private CancellationTokenSource          __source;
        private CancellationTokenRegistration    __registration;

        /// <summary>
        /// Source index.
        /// </summary>
        private ConcurrentDictionary<String, CancellationTokenSource> __index = new ConcurrentDictionary<String, CancellationTokenSource>();

        /// <summary>Initializes a new instance of the <see cref="CancellationTokenManager"/> class.</summary>
        /// <param name="parent">The parent.</param>
        CancellationTokenManager(CancellationTokenSource parent) {
            __source = parent;
            // Cancelling the parent source fans out to every registered source through
            // CancelInternal.
            __registration = __source.Token.Register(() => CancelInternal());
        }

        /// <summary>Returns a new instance of a <see cref="Feather.Core.CancellationTokenManager"/> type.</summary>
        /// <param name="p">The parent.</param>
        public static CancellationTokenManager New(CancellationTokenSource p) {
            return new CancellationTokenManager(p);
        }

        /// <summary>Makes all registered task cancel.</summary>
        public void Cancel() {
            // Returns at once after the first call, so repeated Cancel calls do not run the
            // callback again.
            if (!__source.IsCancellationRequested) {
                __source.Cancel();
            }
        }

        /// <summary>Makes the specified registered instance cancel.</summary>
        /// <param name="name">Name of the instance.</param>
        public void Cancel(String name) {
            // Passing false means an unknown name is ignored and no source is created.
            var src = GetSource(name, false);
            if (src != null) {
                src.Cancel();
            }
        }

        /// <summary>Renews this instance.</summary>
        /// <returns>Newer instance.</returns>
        public CancellationTokenManager Renew() {
            // Renew reuses this object: it disposes the old parent and its registration, then
            // starts a fresh parent and an empty index.
            lock (this) {
                try {
                    Dispose();
                } catch {
                }

                __source = new CancellationTokenSource();
                __registration = __source.Token.Register(() => CancelInternal());
                __index.Clear();
            }
            return this;
        }

        /// <summary>Cancels this instance.</summary>
        void CancelInternal() {
            // Skips sources that are already cancelled and swallows callback errors, so one faulty
            // registration does not stop the others.
            foreach (var s in __index.Values) {
                if (s.IsCancellationRequested) {
                    continue;
                }
                try {
                    s.Cancel();
                } catch (Exception) {
                }
            }
        }

        /// <summary>Gets the source.</summary>
        /// <param name="name">Name of the registered task.</param>
        /// <param name="add">
        /// <c>true</c> to create instance <see cref="System.Threading.CancellationTokenSource" /> and
        /// adds it into index; <c>false</c> to test existence of specified index key,
        /// if no key found returns null.
        /// </param>
        internal CancellationTokenSource GetSource(String name, Boolean add = true) {
            if (add) {
                // The ContainsKey and TryAdd pair can race, but TryAdd keeps only the first
                // insert, so every caller gets the same source for a name.
                if (!__index.ContainsKey(name)) {
                    if (__index.TryAdd(name, new CancellationTokenSource())) {
                        // NOP
                    }
                }
            }
            CancellationTokenSource src = null;
            if (__index.TryGetValue(name, out src)) {
                return src;
            }
            return null;
        }

        /// <summary>Releases the registration, the parent source and the registered sources.</summary>
        public void Dispose() {
            var tmp = __registration;
            // The registration is disposed before the parent, so disposing the parent cannot run
            // CancelInternal on half-cleared state.
            tmp.Dispose();

            if (__source != null) {
                __source.Dispose();
            }

            foreach (var src in __index.Values) {
                // Sources that were already cancelled are skipped and not disposed here.
                if (src.IsCancellationRequested) {
                    continue;
                }
                try {
                    src.Dispose();
                } catch (Exception) {
                }
            }
            __index.Clear();
        }

        /// <summary>Gets the parent.</summary>
        /// <value>Cancellation source as parent.</value>
        internal CancellationTokenSource Parent {
            get {
               return __source;
            }
        }

        /// <summary>Gets a value indicating whether this instance is enable cancellation.</summary>
        /// <value><c>true</c> if this instance cancellable; otherwise, <c>false</c>.</value>
        public Boolean EnableCancellation {
            get {
                // Cancellation is enabled only when at least one source is registered and at least
                // one of them is not yet cancelled.
                return 0 < __index.Count && !CancelledAll;
            }
        }

        /// <summary>Gets a value indicating whether [cancelled all].</summary>
        /// <value><c>true</c> if [cancelled all]; otherwise, <c>false</c>.</value>
        public Boolean CancelledAll {
            get {
                lock (this) {
                    // Returns true when the index is empty, because All over no elements is true.
                    return __index.All(p => p.Value.IsCancellationRequested);
                }
            }
        }
    }
}
