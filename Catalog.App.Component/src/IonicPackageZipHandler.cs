/*
 * Zips and unzips package files with the DotNetZip (Ionic.Zip) library. Both directions first pass
 * the file prefix through the nested issuer to get a name with a "zip" extension, then resolve it
 * to a path through the setting. Unzip extracts every entry flat into the output folder,
 * overwriting existing files and tracing each extracted file. Zip puts the given files at the
 * archive root and saves them with the configured segment size. Errors thrown while extracting or
 * saving are logged as stack traces and reported as false instead of propagating.
 */
using Catalog.Package.Zip;
using Feather.Core;
using Feather.Messaging;
using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Catalog.App.Component
{
    // https://dotnetzip.codeplex.com/
    public sealed class IonicPackageZipHandler : AbstractPackageZipHandler
    {
        #region >>> ctor <<<
        /// <summary>
        /// Shared by Unzip and Zip so both derive archive names the same way, e.g. "pkg_01" becomes
        /// "pkg_01.zip" and "pkg.dat" becomes "pkg.zip".
        /// </summary>
        private IIssuer __issuer = new __ZipExtensionIssuer();

        public IonicPackageZipHandler(PackageZipSetting setting, ILogger logger = null) :
            base(setting, logger) { }
        #endregion


        #region >>> Abstract Implementation <<<
        protected override bool Unzip(PackageZip input, ILogger logger)
        {
            var _prefix = __issuer.Issue(input.FilePrefix);
            using (var _z = new ZipFile(Setting.GetInputPath(_prefix)))
            {
                try
                {
                    // Entries inside folders land directly in the output path, so two entries with
                    // the same file name in different folders overwrite each other.
                    _z.FlattenFoldersOnExtract = true;
                    _z.ExtractProgress += delegate(object s, ExtractProgressEventArgs e)
                    {
                        // The progress event is raised for several stages and for directory
                        // entries, so only events carrying a file entry are traced.
                        if (e.CurrentEntry != null && !e.CurrentEntry.IsDirectory)
                        {
                            if (logger != null)
                                logger.Trace(string.Format("{0} is extracted from {1}", e.CurrentEntry.FileName, e.ArchiveName));
                        }
                    };
                    _z.ExtractAll(Setting.OutputPath, ExtractExistingFileAction.OverwriteSilently);
                    return true;
                }
                catch (Exception e)
                {
                    if (logger != null) logger.Exception(e.StackTrace);
                    return false;
                }
            }
        }

        protected override bool Zip(string prefix, IEnumerable<string> input, ILogger logger)
        {
            using (var _z = new ZipFile())
            {
                try
                {
                    var _prefix = __issuer.Issue(prefix);
                    _z.MaxOutputSegmentSize = Setting.SegmentSize;
                    // Passing false for hierarchy and an empty archive folder places every input
                    // file at the archive root under its bare file name.
                    _z.AddFiles(input, false, string.Empty);
                    _z.Save(Setting.GetOutputPath(_prefix));
                    return true;
                }
                catch (Exception e)
                {
                    if (logger != null) logger.Exception(e.StackTrace);
                    return false;
                }
            }
        }

        /// <summary>
        /// The handler holds nothing of its own to release.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
            }
        }
        #endregion

        #region >>> ZipExtensionIssuer <<<
        private class __ZipExtensionIssuer : IIssuer
        {
            internal __ZipExtensionIssuer() { }

            public string Issue(object obj)
            {
                // A null prefix yields an empty name rather than throwing.
                if (obj == null) return string.Empty;
                return Path.ChangeExtension(obj.ToString(), __ext);
            }

            private static readonly string __ext = "zip";
        }
        #endregion
    }
}
