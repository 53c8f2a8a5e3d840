using System;

using Catalog.Code;
using Catalog.Service.Domain;

namespace Catalog.Service
{
    /// <summary>
    /// Validates and lookup the object according the as-is status.
    /// </summary>
    public interface INeedFactorValidator
    {
        /// <summary>
        /// Validates and lookup the object.
        /// </summary>
        NeedFactorCollection Validate(Object target);
    }
}
