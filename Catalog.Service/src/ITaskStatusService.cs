/*
 * Reads TaskStatus entries by criteria or all at once, and reports or changes the task's run state
 * through keep-alive, start and stop calls that each return a Boolean. The stop calls take an
 * optional description.
 */
using System;
using System.Collections.Generic;

using Feather.Core;
using Catalog.Domain.Service;

namespace Catalog.Service
{
    public interface ITaskStatusService : IDisposable, IAcceptLogger
    {
        IEnumerable<TaskStatus> Find(Criteria criteria);
        IEnumerable<TaskStatus> FindAll();

        Boolean KeepAlive();
        Boolean Running();
        Boolean Start();
        Boolean StartRequest();
        Boolean Stop(String desc = null);
        Boolean StopRequest(String desc = null);
    }
}
