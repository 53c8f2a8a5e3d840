/*
 * Restores a notice bundle from a package. It reads notice_bundle.xml back into a bundle. Then,
 * for each other package file, it finds the notice file whose RefId equals that file's Id and
 * copies the probed file to the output folder under the notice's original file name. Only relative
 * names without dot-only segments are copied. A failure on one file is logged and the loop
 * continues, while a failure reading the bundle yields null. A package without the bundle source
 * also yields null.
 */
using Galtalix.Common.Utils;
using Catalog.Package;
using Catalog.Notice;
using Feather.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Catalog.App.Component
{
    internal sealed class NoticePackageResolver : PackageResolver<NoticeBundle>
    {
        #region >>> ctor <<<
        public NoticePackageResolver(DataPackage package, ILogger logger = null)
            : base(package, logger) { }
        #endregion

        #region >>> Base Implementation <<<
        private static readonly string NM_NOTICE_BUNDLE = "notice_bundle.xml";

        private IEnumerable<PackageFile> GetNoticeFiles(PackageFileCollection files)
        {
            // The bundle file itself is excluded by comparing each file's Id, ignoring case, with
            // the bundle file name.
            return files.Where(f => !NM_NOTICE_BUNDLE.Equals(f.Id, StringComparison.InvariantCultureIgnoreCase)).ToArray();
        }

        /// <summary>
        /// Examples: "docs/a.pdf" is true, "./a.pdf" is true since "." has length 1, "../a.pdf" and
        /// "a/ .. /b" are false after trimming, a rooted "/tmp/a" is false, and empty is false.
        /// </summary>
        private static bool IsRelativeFileName(string fname)
        {
            if (string.IsNullOrEmpty(fname) || Path.IsPathRooted(fname)) return false;
            return !fname.Split(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                .Select(p => p.Trim())
                .Any(p => p.Length > 1 && p.All(c => c == '.'));
        }

        protected override NoticeBundle Resolve(Sequence sequence,
            DataPackage package, PackageFileCollection files, ILogger logger = null)
        {
            var _output = null as NoticeBundle;
            try
            {
                var _cxt = package.Context;
                var _nbsrc = package.GetSourceByName(NM_NOTICE_BUNDLE);
                if (_nbsrc != null)
                {
                    using (var _s = _nbsrc.Source.GetStream())
                    {
                        _output = XmlSerializerUtil<NoticeBundle>.New().FromStream(_s);
                        foreach (var file in GetNoticeFiles(files))
                        {
                            try
                            {
                                // RefId is compared ignoring case, and only the first matching
                                // notice file is used.
                                var _notice = _output.Notices.SelectMany(n => n.Files).Where(f => file.Id.Equals(f.RefId, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                                if (_notice != null && IsRelativeFileName(_notice.FileName))
                                {
                                    // Overwrites an existing output file, and subfolders in the
                                    // relative name are not created here.
                                    File.Copy(_cxt.GetProbingPath(file.Name), _cxt.GetOutputPath(_notice.FileName), true);
                                }
                            }
                            catch (Exception e)
                            {
                                if (logger != null) logger.Exception(e.StackTrace);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any partially read bundle is discarded, so callers see either a full result or
                // null.
                _output = null;
                if (logger != null) logger.Exception(e.StackTrace);
            }

            return _output;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) { }
        }
        #endregion
    }
}
