/*
 * Prepares a code 410 mail by parsing the request's RefId as an integer and storing on the mail
 * what the catalog service selects for that id, where the body reads it. A missing request or
 * context, or a non-numeric RefId, leaves the mail without it. Init keeps the mail so Dispose can
 * dispose it.
 */
using System;
using System.Data;
using Catalog.App.Core;
using Catalog.Domain.Service;
using Catalog.Service.Component;
using Feather.Core;

namespace Catalog.App.Component.Mail.Impl.C410
{
   [Template("410", "{7DAF64EE-5D9D-4753-AAE8-C89B1B27E5FC}", TemplateType.Initializer)]
   internal sealed class CatalogUpdateInit : IMailInitializer<NotificationMail>
   {
      private NotificationMail __instance = null;

      #region Implementation of IDisposable

      public void Dispose()
      {
         if (__instance != null)
         {
            try
            {
               // Any error while disposing the mail is swallowed.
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
