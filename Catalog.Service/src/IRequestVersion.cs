using System;

namespace Catalog.Service
{
    /// <summary>
    /// Provides functions to request catalog version to operator
    /// </summary>
    public interface IRequestVersion : IDisposable
    {
        /// <summary>
        /// Sends request versions to request to operator
        /// </summary>
        /// <param name="requestor">Requestor</param>
        VersionResult Request(VersionRequestor requestor);
    }
}
