/*
 * Packs a notice bundle into a data package. For every file of every notice, it searches the input
 * folder tree for the file, registers it under a fresh id with a ".bin" name, writes that id and
 * the file size back into the bundle entry, and copies the file to the output folder. After the
 * files, the updated bundle is serialized to notice_bundle.xml and added, so the saved bundle
 * carries the RefIds that the resolver later matches against package files. The entry is closed
 * with one sequence holding a single invoker.
 */
using Galtalix.Common.Utils;
using Galtalix.Core;
using Catalog.Package;
using Catalog.Package.Designer;
using Catalog.Notice;
using Feather.Core;
using Feather.Core.Net;
using System;
using System.IO;
using System.Linq;

namespace Catalog.App.Component
{
    internal sealed class NoticePackageBuilder : PackageBuilder<NoticeBundle>
    {
        #region >>> ctor <<<
        private readonly ServiceCommand __cmd;

        public NoticePackageBuilder(DataPackage package, ServiceCommand cmd = null, ILogger logger = null)
            : base(package, logger)
        {
            // With no command supplied, a default made by ServiceCommand.New(1) is used, whose MIN
            // is passed to the invoker.
            __cmd = cmd ?? ServiceCommand.New(1);
        }
        #endregion

        #region >>> Base Implementation <<<
        /// <summary>
        /// Depth-first search: the file directly under root wins, otherwise each subfolder is
        /// searched in the order GetDirectories returns them, and the first hit is kept.
        /// </summary>
        private bool TryGetFilePath(string root, string fname, out string fpath)
        {
            fpath = Path.Combine(root, fname);
            if (File.Exists(fpath)) return true;

            foreach (var item in Directory.GetDirectories(root))
            {
                var _success = TryGetFilePath(item, fname, out fpath);
                if (_success) return true;
            }
            fpath = string.Empty;
            return false;
        }

        protected override DataPackage Build(NoticeBundle input,
            DataPackage package /* out */, IManifestDesigner desinger, ILogger logger = null)
        {
            var _cxt = package.Context;
            var _entry = desinger.BeginEntry(GenerateEntryId());

            var _notices = input.Notices.SelectMany(n => n.Files).ToArray();
            foreach (var f in _notices)
            {
                var _ref = GenerateFileId();
                var _fn = string.Format("{0}.bin", _ref);
                var _fp = string.Empty;
                // Files that cannot be found anywhere under the input path are skipped and keep
                // their previous RefId and size.
                if (TryGetFilePath(_cxt.InputPath, f.FileName, out _fp))
                {
                    package.AddFileSource(PackageFileSource.New(_ref, _fn, TransferSource.ReadOnly(_fp)));
                    _entry.AddPackageFile(package.GetFile(_ref));

                    f.RefId = _ref;
                    f.FileSize = package.GetFile(_ref).Size;
                    // Overwrites any file with the same generated name already in the output
                    // folder.
                    try { File.Copy(_fp, _cxt.GetOutputPath(_fn), true); }
                    catch (Exception e)
                    {
                        if (logger != null) logger.Exception(e.StackTrace);
                        // A failed copy is logged and then propagated, aborting the whole build.
                        throw e;
                    }
                }
            }

            // The bundle is serialized only after the loop so the RefIds and sizes set above are
            // included.
            var _src = TransferSource.Writable(_cxt.GetOutputPath("notice_bundle.xml"));
            using (var _s = XmlSerializerUtil<NoticeBundle>.New().ToStream(input, _src.GetStream()))
            {
                var _sref = GenerateFileId();
                package.AddFileSource(PackageFileSource.New(_sref, "notice_bundle.xml", TransferSource.Stream("notice/notice_bundle", _s)));
                _entry.AddPackageFile(package.GetFile(_sref));
            }
            _entry
                .Sequence().BeginSequence(GenerateSeqId()).Invoker(new PackageInvoker(GenerateInvokerId(), 3, __cmd.MIN)).EndSequence()
            .EndEntry();
            return package;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
            }
        }
        #endregion
    }
}
