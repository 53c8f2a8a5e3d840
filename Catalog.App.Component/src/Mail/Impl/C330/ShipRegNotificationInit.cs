/*
 * Loads the deployment setup and its properties named by the send request's RefId and stores both
 * on the mail for the code 330 templates. It keeps the mail so Dispose can dispose it. Nothing is
 * loaded without both a request and a server context, or when RefId is not an integer.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Catalog.App.Core;
using Catalog.Domain.Scheduler;
using Catalog.Domain.Service;
using Catalog.Service.Component;
using Feather.Core;

namespace Catalog.App.Component.Mail.Impl.C330
{
   [Template("330", "{2E8FAB45-D9D3-42EC-8A84-472FA58D7941}", TemplateType.Initializer)]
   internal sealed class ShipRegNotificationInit : IMailInitializer<NotificationMail>
   {
      private NotificationMail __instance = null;

      #region Implementation of IMailInitializer<NotificationMail>

      public IMailInitializer<NotificationMail> Init(NotificationMail instance)
      {
         __instance = instance;

         MailSendRequest request = instance.GetVariable<MailSendRequest>();
         ServerContext sc = instance.GetVariable<ServerContext>();

         if (request != null && sc != null)
         {
            int deploySetUpSeq = 0;

            if (int.TryParse(request.RefId, out deploySetUpSeq))
            {
               using (IDbConnection conn = sc.NewSqlConnection("default"))
               {
                  using (var svc = DeploySetUpService.New(conn))
                  {
                     instance.SetVariable(svc.SelectSetUp(deploySetUpSeq));
                     // The explicit type argument stores the properties as
                     // IEnumerable<DeploySetUpProperty> rather than as the static type
                     // SelectSetUpProperties returns.
                     instance.SetVariable<IEnumerable<DeploySetUpProperty>>(svc.SelectSetUpProperties(deploySetUpSeq));
                  }
               }
            }
         }

         return this;
      }

      #endregion


      #region Implementation of IDisposable

      public void Dispose()
      {
         if (__instance != null)
         {
            try
            {
               // Errors while disposing the mail are swallowed, so disposing the initializer does
               // not throw.
               __instance.Dispose();
            }
            catch (Exception)
            {
            }
         }
      }

      #endregion
   }
}
