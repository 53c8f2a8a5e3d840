/*
 * Read side of data distribution: finds AOSDistData by index or parent index, and finds the
 * AOSRecvData for a parent index.
 */
using System;
using System.Collections.Generic;

using Catalog.Domain.Owner;

namespace Catalog.Service
{
    public interface IDataDistQueryService : IDisposable
    {
        AOSRecvData SelectRefByPIdx(Int32 pidx);
        AOSDistData Select(Int32 idx);
        IEnumerable<AOSDistData> SelectByPIdx(Int32 pidx);
    }
}
