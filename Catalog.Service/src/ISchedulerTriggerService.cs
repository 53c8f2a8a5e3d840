/*
 * Reads VersionDiffResult values for all targets, for one IMO, or as the version table of one IMO.
 */
using System;
using System.Collections.Generic;

using Feather.Core;

namespace Catalog.Service
{
    public interface ISchedulerTriggerService : IDisposable, IAcceptLogger
    {
        IEnumerable<VersionDiffResult> SelectTargets();
        VersionDiffResult SelectTarget(String imo);
        VersionDiffResult SelectVersionTable(String imo);
    }
}
