using System;

using Catalog.Code;
using Catalog.Order;
using Catalog.Domain.Scheduler;
using Catalog.Domain.Service;

namespace Catalog.Service
{
    /// <summary>
    /// Specifies coding for test to match the vessel packaging delivery
    /// </summary>
    public enum NetworkType : byte
    {
        /// <summary>
        /// Byte-backed enum; 0 means no network chosen.
        /// </summary>
        None = 0,
        Mail = 1,
        Web = 2,
        Mobile = 3,
        Satellite = 4
    }

    /// <summary>
    /// Specifies flights for scheduling to login test in the trial vessel accessing to the network
    /// </summary>
    public enum SchedulerType : byte
    {
        /// <summary>
        /// 0 means unset; stored values rely on these numbers, so they must not be renumbered.
        /// </summary>
        None = 0,
        JIT = 1,
        Scheduled = 2,
        Periodic = 3
    }

    /// <summary>
    /// Sets how version bounds are compared; Range uses both bounds and the others use a single
    /// value.
    /// </summary>
    public enum VersionSelection : byte
    {
        None = 0,
        GreaterThanEquals = 1,
        LessThanEquals = 2,
        ExactVal = 3,
        Range = 4
    }
}
