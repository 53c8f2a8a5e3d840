using System;
using System.Linq;
using Catalog.App.Core;
using System.Data;
using Feather.Core;
using Catalog.Service;
using Catalog.Code;
using Catalog.External;
using Catalog.Package;
using Galtalix.Data;
using Catalog.Domain.Scheduler;
using Catalog.External.Domain;

namespace Catalog.App.Component.Mail.Impl {
  /// <summary>
  /// A Package-Deploy mail initializer.
  /// </summary>
  [Template("220", "{10AEF137-BBC1-497F-89DF-5A3DBC25936D}", TemplateType.Initializer)]
  internal sealed class PackageDeployInit : IMailInitializer<PackageDeployMail>, IDisposable {
    #region [ Field(s) ]
    /// <summary>
    /// mail Template
    /// </summary>
    private PackageDeployMail __instance;

    /// <summary>
    /// Func &lt; IDbConnection, object, ShipInfo &gt;
    /// </summary>
    private readonly Func<IDbConnection, object, ShipInfo> __callback = (sqlconn, value) => ErpServiceFactory.New(sqlconn, null).Ship().GetShip(value as ShipCriteria).FirstOrDefault();
    #endregion





    #region [ Constructor(s) ]
    /// <summary>
    /// Initializes a new instance of the PackageDeployInit class.
    /// </summary>
    public PackageDeployInit() {
    }
    #endregion





    #region [ Implemented Interface ]
    #region IDisposable
    /// <summary>
    /// Releases all resources used by the Component.
    /// </summary>
    public void Dispose() {
      // This initializer disposes the mail passed to its last Init call, so that mail must not be
      // used after this.
      if (__instance != null) {
        try {
          __instance.Dispose();
        } catch {
        }
      }
    }
    #endregion

    #region IMailInitializer
    /// <summary>
    /// Initializes a mail object.
    /// </summary>
    /// <param name="instance">a mail object.</param>
    public IMailInitializer<PackageDeployMail> Init(PackageDeployMail instance) {
      __instance = instance;

      var ctx = instance.GetVariable<ServerContext>();
      var svc = instance.GetVariable<ISchedulerService>();
      var setup = instance.GetVariable<IDeploySetUpService>();

      // Without an ISchedulerService variable nothing is loaded, and CanSend then refuses the
      // mail.
      if (svc != null) {
        // Values already on the mail are kept; the service is queried only for missing ones. This
        // matters because GetVariable returns the first value stored.
        instance.SetVariable(Get<Scheduler>(instance, () => svc.Select(instance.ReqIdx, true)))
                .SetVariable(Get<SchedulerTarget>(instance, () => svc.SelectTarget(instance.VslIdx)))
                .SetVariable(Get<SchedulerPackage>(instance, () => svc.SelectPackage(instance.ReqIdx, instance.VslIdx)))
        ;

        SchedulerTarget target = instance.GetVariable<SchedulerTarget>();

        if (target != null) {
          // IDeploySetUpService must be set whenever a target is found. The ship setup is looked
          // up by the target's IMO.
          DeploySetUp ship = setup.SelectSetUp(target.IMO);

          if (ship != null) {
            instance.SetVariable(ship);
          }
        }
      }
      return this;
    }
    #endregion
    #endregion





    #region [ method(s) ]
    /// <summary>
    /// Same as instance.Has&lt;T&gt;() ? instance.GetVariable&lt;T&gt;() : second.Invoke()
    /// </summary>
    private T Get<T>(PackageDeployMail instance, Func<T> second) {
      return instance.Has<T>() ? instance.GetVariable<T>() : second.Invoke();
    }
    #endregion
  }
}
