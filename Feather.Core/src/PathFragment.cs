namespace Feather.Core {
    using System;
    using System.IO;

    public sealed class PathFragment {
        readonly String __parent;
        readonly String __current;

        /// <summary>
        /// A null parent becomes an empty string, because Path.Combine throws on null.
        /// </summary>
        internal PathFragment(String parent) : this(parent ?? String.Empty, String.Empty) {
        }

        internal PathFragment(String parent, String current) {
            __parent = parent;
            __current = current;
        }

        public override String ToString() {
            return Path.Combine(__parent, __current);
        }

        public PathFragment Append(String path) {
            // Appending creates a new fragment and leaves this one unchanged, so a fragment can be
            // shared.
            return new PathFragment(ToString(), path);
        }

        /// <summary>Creates and returns a new instance of the IRepositoryHanlder.</summary>
        public IRepositoryHandler NewRepository() {
            return new RepositoryHandler(ToString());
        }

        /// <summary>Returns a new instance of the PathFragment.</summary>
        /// <param name="parent">The parent path fragment.</param>
        public static PathFragment New(String parent = null) {
            return new PathFragment(parent);
        }
    }
}
