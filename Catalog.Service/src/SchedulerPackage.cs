/*
 * Describes a package file on disk and finds its segment files. The prefix is the package file
 * name without its extension, and the segments are the files in the same directory named with that
 * prefix plus any extension.
 */
namespace Catalog.Service
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    public sealed class SchedulerPackage : IDisposable
    {
        private string __path;
        private string __prefix;
        private int __cnt;

        private SchedulerPackage(string path, int cnt, string pkgtype = "zip")
        {
            __path = path;
            __prefix = Path.GetFileNameWithoutExtension(path);
            // The count is kept as given to New and is not derived from the files that
            // GetPackageSegement finds.
            __cnt = cnt;
        }

        public static SchedulerPackage New(string path, int cnt, string pkgtype = "zip")
        {
            return new SchedulerPackage(path, cnt, pkgtype);
        }

        public IEnumerable<string> GetPackageSegement()
        {
            // A bare file name has an empty directory, which becomes "." so the search runs in the
            // current directory. For "out/pkg.zip" the pattern is "pkg.*", which matches pkg.zip
            // itself as well as names like pkg.z01. The directory is read only when enumeration
            // starts.
            var dir = Path.GetDirectoryName(this.__path);
            if (dir == string.Empty)
                dir = ".";
            var IL = Directory.GetFiles(dir, string.Format("{0}.*", this.__prefix));
            foreach (var elem in IL)
                yield return elem;
        }

        public void Dispose()
        {
        }
        
        /// <summary>
        /// Gets no of package segements
        /// </summary>
        public int Count { get { return __cnt; } }

        /// <summary>
        /// Ge package type
        /// </summary>
        public string PackageType { get { return null; } }
        
        /// <summary>
        /// Gets path of package
        /// </summary>
        public string PackagePath { get { return __path; } }

        /// <summary>
        /// Gets prefix of package file
        /// </summary>
        public string Prefix { get { return __prefix; } }
    }
}
