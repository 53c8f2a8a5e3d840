using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Feather.Core;
using Feather.Core.Net;

namespace Catalog.Package.Zip {
    /// <summary>
    /// Represents an abstract base class for <see cref="IPackageZip"/>.
    /// </summary>
    public abstract class AbstractPackageZipHandler : IPackageZip, IDisposable {
        /// <summary>
        /// Uncompress the package.
        /// </summary>
        /// <param name="fname">The file name of the package.</param>
        /// <returns>Returns a <see cref="DataPackage"/> if the archive was successfully decompressed, null otherwise.</returns>
        public DataPackage Uncompress(String fname, PackageContext setting) {
            try {
                // The archive parts are gathered from Setting.InputPath by file prefix, not from
                // the PackageContext argument.
                var input = GetPackageZip(fname);
                switch(Unzip(input, __logger)) {
                    case true: {
                        // The manifest is looked for in the zip setting's output path, where Unzip
                        // is expected to extract it.
                        var manifest = __setting.GetOutputPath(KEY_MANIFEST);
                        // A missing manifest after a successful unzip gives null, the same as a
                        // failed unzip.
                        return File.Exists(manifest)
                            ? DataPackage.Load(TransferSource.ReadOnly(manifest), setting)
                            : null;
                    }                        
                    default: return null;
                }
            }
            catch(Exception e) {
                if (__logger != null) __logger.Exception(e.StackTrace);
                // Every failure is logged and reported as null; callers cannot tell the cause
                // apart.
                return null;
            }
        }

        /// <summary>
        /// Compress the package into the package file.
        /// </summary>
        /// <param name="fname">The file name of the package.</param>
        /// <param name="package">The package contain references object.</param>
        /// <returns>Returns a compressed <see cref="PackageZip"/> if the package was successfully compressed, null otherwise.</returns>
        public PackageZip Compress(String fname, DataPackage package) {
            try {
                var prefix = Path.GetFileNameWithoutExtension(fname);
                switch(Zip(prefix, GetPackageFiles(package), __logger)) {
                    case true:
                        // After zipping, the parts are read back from InputPath, so Zip must write
                        // its output there for the result to list them.
                        return GetPackageZip(fname);                            
                    default:
                        return null;
                }
            }
            catch(Exception e) {
                if (__logger != null) __logger.Exception(e.StackTrace);
                return null;
            }
        }
        
        #region Invariant methods
        private PackageZip GetPackageZip(String fname) {
            var fprefix = Path.GetFileNameWithoutExtension(fname);
            // SegmentSize is 0 when segmenting is off.
            var output = new PackageZip(Setting.SegmentSize, new PackageZipFileCollection()) {
                FilePrefix = fprefix,
            };

            // The pattern "prefix.*" picks up every file named prefix plus any extension,
            // including unrelated ones with the same base name.
            var fileInfo = Directory
                .EnumerateFiles(Setting.InputPath, string.Format("{0}.*", fprefix))
                .Select(f => new FileInfo(f))
                .ToArray();

            // Convert.ToInt32 throws OverflowException for any part of 2 GiB or more.
            foreach(var info in fileInfo) output.Append(new PackageZipFile(info.FullName, Convert.ToInt32(info.Length)));
            return output;
        }

        private IEnumerable<String> GetPackageFiles(DataPackage package) {
            var setting = package.Context;
            // Files are taken from the probing path by name only, so two package files with the
            // same name map to one path.
            foreach(var file in package.Files.Select(file => setting.GetProbingPath(file.Name))) {
                yield return file;
            }
            // The manifest is always yielded last, after all package files.
            yield return setting.GetProbingPath(KEY_MANIFEST);
        }
        #endregion

        #region Disposable implementation
        private Boolean __disposed;

        ~AbstractPackageZipHandler() {
            Dispose(false);
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, 
        /// releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose() {
            if (!__disposed) {
                try {
                    // The flag is set only on success, so a failed Dispose can be retried, unlike
                    // the other handler bases.
                    Dispose(true);
                    __disposed = true;
                }
                catch (Exception e) {
                    if (__logger != null) __logger.Exception(e.StackTrace);
                }
            }
        }
        
        /// <summary>
        /// Performs custom finalize process.
        /// </summary>
        /// <param name="disposing"></param>
        protected abstract void Dispose(bool disposing);
        #endregion

        #region Abstract methods

        /// <summary>
        /// Unzip the specified archive.
        /// </summary>
        /// <param name="input">The input zip.</param>
        /// <param name="logger">The logger instance.</param>
        /// <returns></returns>
        protected abstract Boolean Unzip(PackageZip input, ILogger logger);
        
        /// <summary>
        /// Zip the specified files.
        /// </summary>
        /// <param name="input">The input files.</param>
        /// <param name="prefix">The filename prefix to use.</param>
        /// <param name="logger">The logger instance.</param>
        /// <returns></returns>
        protected abstract Boolean Zip(String prefix, IEnumerable<String> input, ILogger logger);

        #endregion

        #region Invariants
        private readonly PackageZipSetting    
            __setting;

        private readonly ILogger 
            __logger;

        protected PackageZipSetting Setting {
            get {
                return __setting;
            }
        }
        #endregion

        protected AbstractPackageZipHandler(PackageZipSetting setting, ILogger logger = null) {
            __setting = setting;
            __logger = logger;
        }

        #region Invariant fields
        private static readonly String
            KEY_MANIFEST = "manifest.xml";
        #endregion
    }
}
