/*
 * Prepares a code 440 mail the same way as the code 410 initializer: a numeric RefId selects a
 * record through the catalog service and stores it on the mail for the body and subject. A missing
 * request or context, or a RefId that is not an integer, stores nothing. The mail is kept so
 * Dispose can dispose it.
 */
using System;
using System.Data;
using Catalog.App.Component.Mail.Impl.C410;
using Catalog.App.Core;
using Catalog.Domain.Service;
using Catalog.Service.Component;
using Feather.Core;
using Feather.Messaging;

namespace Catalog.App.Component.Mail.Impl.C440
{
   [Template("440", "{1D4F6B8D-BB66-43D4-BA49-27AFB48A0886}", TemplateType.Initializer)]
   internal sealed class CatalogUpdateFailInit : IMailInitializer<NotificationMail>
   {
      private NotificationMail __instance = null;

      #region Implementation of IDisposable

      public void Dispose()
      {
         if (__instance != null)
         {
            try
            {
               // Exceptions from disposing the mail are swallowed, so this Dispose does not throw.
               __instance.Dispose();
            }
            catch (Exception)
            {
            }
         }
      }

      #endregion


      #region Implementation of IMailInitializer<NotificationMail>

      public IMailInitializer<NotificationMail> Init(NotificationMail instance)
      {
         __instance = instance;

         MailSendRequest request = instance.GetVariable<MailSendRequest>();
         ServerContext sc = instance.GetVariable<ServerContext>();

         if (request != null && sc != null)
         {
            int id;

            if (int.TryParse(request.RefId, out id))
            {
               using (IDbConnection conn = sc.NewSqlConnection("default"))
               {
                  using (var svc = CatalogServiceFactory.New(conn, sc.Codes()).Catalog())
                  {
                     instance.SetVariable(svc.Select(id));
                  }
               }
            }
         }

         return this;
      }

      #endregion
   }
}
