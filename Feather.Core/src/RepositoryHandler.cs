/*
 * Performs file and directory operations relative to a root directory, reporting failure as false
 * instead of throwing. Source names are resolved under the root through GetPath, while targets of
 * CopyTo and MoveTo are used as given. The fragment overloads build the target from the fragment
 * and the source name. New builds path fragments that start at the root.
 */
namespace Feather.Core {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Feather.Core.Net;

    /// <summary>Represets file-system handler.</summary>
    public sealed class RepositoryHandler : IRepositoryHandler {
        private readonly String         __root;
        private readonly List<String> __list = new List<string>();

        public RepositoryHandler(String root) {
            __root = root;
        }

        public override String ToString() {
            return __root;
        }

        /// <summary>
        /// Path.Combine returns the second part alone when it is rooted, so an absolute fragment or
        /// path ignores the root.
        /// </summary>
        public String GetPath(PathFragment fragment) {
            return Path.Combine(__root, fragment.ToString());
        }

        public String GetPath(String path) {
            return Path.Combine(__root, path);
        }

        /// <summary>
        /// True only when this call created the directory; an existing one gives false.
        /// </summary>
        public Boolean CreateRepository() {
            if (!Directory.Exists(__root)) {
                try {
                    Directory.CreateDirectory(__root);
                    return true;
                } catch {
                    return false;
                }
            }
            return false;
        }

        public Boolean CopyTo(String source, PathFragment fragment) {
            // Source a.txt with fragment out copies the rooted a.txt to the combined path of out
            // and a.txt, a target that is not placed under the root.
            return CopyTo(source, Path.Combine(fragment.ToString(), source));
        }

        public Boolean CopyTo(String source, String target) {
            var src = GetPath(source);
            if (!File.Exists(src)) {
                return false;
            }

            var dir = Path.GetDirectoryName(target);
            if (!Directory.Exists(dir)) {
                try {
                    Directory.CreateDirectory(dir);
                } catch (Exception) {
                    return false;
                }
            }

            try {
                // File.Copy is called without overwrite, so an existing target makes the copy fail
                // and return false.
                File.Copy(src, target);
                return true;
            } catch (Exception) {
                return false;
            }
        }

        public Boolean CopyFrom(String fname, INetworkTransferSource source) {
            var offset = 0;
            var size = 1024;
            byte[] bytes = new byte[size];
            try {
                using (var stream = source.GetStream()) {
                    // File.Create replaces an existing file of that name, and WriteThrough asks
                    // the system to write through its cache.
                    using (var fs = File.Create(GetPath(fname), 1024, FileOptions.WriteThrough)) {
                        // Read returns the count actually read, so a 2500-byte stream is written
                        // as 1024, 1024 and 452 bytes, stopping when Read returns 0.
                        while (0 < (offset = stream.Read(bytes, 0, size))) {
                            fs.Write(bytes, 0, offset);
                        }
                    }
                }
                return true;
            } catch (Exception) {
                return false;
            }
        }

        public Boolean Delete(String source) {
            if (!File.Exists(GetPath(source))) {
                return false;
            }
            try {
                File.Delete(GetPath(source));
                return true;
            } catch (Exception) {
                return false;
            }
        }

        /// <summary>
        /// A missing directory still counts as success; with recursive false a non-empty directory
        /// throws and gives false.
        /// </summary>
        public Boolean DeleteRepository(Boolean recursive = true) {
            try {
                var dir = new DirectoryInfo(ToString());
                if (dir.Exists) {
                    dir.Delete(recursive);
                }
                return true;
            } catch {
                return false;
            }
        }
        public Boolean MoveTo(String source, PathFragment fragment) {
            return MoveTo(source, Path.Combine(fragment.ToString(), source));
        }

        public Boolean MoveTo(String source, String target) {
            if (!File.Exists(GetPath(source))) {
                return false;
            }

            var dir = Path.GetDirectoryName(target);
            if (!Directory.Exists(dir)) {
                try {
                    Directory.CreateDirectory(dir);
                } catch (Exception) {
                    return false;
                }
            }
            try {
                // File.Move fails when the target already exists, which returns false.
                File.Move(GetPath(source), target);
                return true;
            } catch (Exception) {
                return false;
            }
        }

        public PathFragment New(String path = null) {
            return PathFragment.New(__root).Append(path);
        }

        public PathFragment New(PathFragment fragment) {
            return PathFragment.New(__root).Append(fragment.ToString());
        }
    }
}
