/*
 * Accept takes an email address and a path and returns an Int32. A received record, selected by
 * index, can be marked invalid, or marked valid with an IMO string or a ShipRegistration.
 */
using System;

using Catalog.Order;
using Catalog.Domain.Owner;

namespace Catalog.Service
{
    public interface IDataReceptionTaskService : IDisposable
    {
        AOSRecvData Select(Int32 idx);
        Int32 Accept(String emailAddr, String path);
        Boolean InvalidData(Int32 idx);
        Boolean ValidData(Int32 idx, String imo);
        Boolean ValidData(Int32 idx, ShipRegistration registration);
    }
}
