/*
 * Declares an empty class that has only a parameterless constructor, with no state or behaviour.
 */
using Galtalix.Core;
using Catalog.Code;
using Catalog.Service;
using Catalog.Package;
using Feather.Core;

namespace Catalog.App.Component
{
    public sealed class PackageManager
    {
        #region >>> ctor <<<
        public PackageManager()
        {
        }
        #endregion
    }
}
