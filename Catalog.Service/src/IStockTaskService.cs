/*
 * Updates stock from a record index or from a VslOrder whose optional index defaults to -1, and
 * exposes a read-only Name.
 */
using System;

using Feather.Core;
using Feather.Core.Net;

using Catalog.Order;

namespace Catalog.Service
{
    public interface IStockTaskService : IDisposable, IAcceptLogger
    {
        ValidationResult Update(Int32 idx);
        ValidationResult Update(VslOrder ord, Int32 idx = -1);

        String Name { get; }
    }
}
