using Catalog.Business;
using Catalog.Package.Exchange.Sender;
using Galtalix.Core;
using Catalog.Code;
using Catalog.Service;
using Catalog.Package;
using Catalog.Package.Exchange.Receiver;
using Feather.Core;

namespace Catalog.App.Component
{
    /// <summary>
    /// Holds no state and has no members.
    /// </summary>
    public sealed class PackageManager
    {
        #region >>> ctor <<<
        public PackageManager()
        {
        }
        #endregion
    }
}
