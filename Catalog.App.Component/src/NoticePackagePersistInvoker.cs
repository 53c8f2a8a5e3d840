/*
 * Runs the notice step of a package sequence. Execute obtains a notice resolver from the factory,
 * resolves the bundle for the sequence, and returns the update service's result. When there is no
 * service, or when the bundle does not resolve, it reports success under the invoker's name.
 * Support accepts only a sequence that has an entry.
 */
using Feather.Core.Net;
using Catalog.Package;
using Catalog.Service;
using Feather.Core;
using Galtalix.Common.Utils;
using Catalog.Notice;

namespace Catalog.App.Component
{
    [PackageInvokerAttribute("{6EF1F16F-D8D8-4379-BFCA-A3AE7D0F8C4E}", 3, 1, true,
        Name = "persist_notice", User = false)]
    public sealed class NoticePackagePersistInvoker : PackageInvokerTaskHandler<Sequence>
    {
        #region >>> ctor <<<
        private readonly IPackageFactory __factory;
        private readonly IUpdate __service;

        public NoticePackagePersistInvoker(DataPackage package, IPackageFactory factory, IUpdate service,
            ILogger logger = null)
            : base(package, logger)
        {
            __factory = factory;
            __service = service;
        }
        #endregion

        #region >>> Base Implementation <<<
        protected override ValidationResult Execute(Sequence obj, DataPackage package, ILogger logger = null)
        {
            // The resolver is disposed when Execute returns, on every path.
            using (var _r = __factory.NoticeResolver(package))
            {
                // Without a service the bundle is never resolved, so no notice files are copied.
                if (__service != null)
                {
                    var _input = _r.Resolve(obj);
                    if (_input != null)
                    {
                        // The service's own result is returned unchanged, whether it reports
                        // success or failure.
                        return __service.Update(_input);
                    }
                }
                return ValidationResult.Success(Name);
            }
        }

        protected override bool Support(Sequence obj, DataPackage package, ILogger logger = null)
        {
            return obj != null && obj.Entry != null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) { }
        }
        #endregion
    }
}
