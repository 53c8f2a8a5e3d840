/*
 * Base update contracts: IUpdate takes an untyped Object, and IUpdate<T> for reference types adds
 * a typed Update(T).
 */
using System;

using Feather.Core.Net;

namespace Catalog.Service
{
    public interface IUpdate : IDisposable
    {
        ValidationResult Update(Object input);
    }

    /// <summary>
    /// Because IUpdate&lt;T&gt; inherits IUpdate, an implementer must provide both Update(Object)
    /// and Update(T).
    /// </summary>
    public interface IUpdate<T> : IUpdate, IDisposable where T : class
    {
        ValidationResult Update(T input);
    }
}
