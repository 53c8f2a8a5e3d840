namespace Catalog.Service.Component {
  using Catalog.Code;
  using Catalog.Domain.Service;

  public static class ServiceExtensions {
    /// <summary>
    /// The checks run in the order JIT, Scheduled, Periodic. A code that matches none of them maps
    /// to None.
    /// </summary>
    public static SchedulerType ToFlag(this SchedulerTypes types, string code) {
      if (types.IsJIT(code)) {
        return SchedulerType.JIT;
      } else if (types.IsScheduled(code)) {
        return SchedulerType.Scheduled;
      } else if (types.IsPeriodic(code)) {
        return SchedulerType.Periodic;
      } else {
        return SchedulerType.None;
      }
    }

    public static string ToString(this SchedulerTypes types, SchedulerType val = SchedulerType.None) {
      switch (val) {
        case SchedulerType.JIT: return types.JIT.Code;
        case SchedulerType.Scheduled: return types.Scheduled.Code;
        case SchedulerType.Periodic: return types.Periodic.Code;
        // "000" is returned for None and for any value outside the three known types.
        default: return "000";
      }
    }
  }
}
