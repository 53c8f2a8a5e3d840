/*
 * Takes updates as an Object. Use overloads set a data reception service, a scheduler service and
 * catalog codes, and each returns the service so calls can be chained.
 */
using System;

using Feather.Core;

using Catalog.Code;

namespace Catalog.Service
{
    public interface IUpdateReqProcTaskService :
        IUpdate<Object>,
        IDisposable,
        IAcceptLogger
    {
        IUpdateReqProcTaskService Use(IDataReceptionTaskService service);
        IUpdateReqProcTaskService Use(ISchedulerService service);
        IUpdateReqProcTaskService Use(CatalogCodes codes);
    }
}
