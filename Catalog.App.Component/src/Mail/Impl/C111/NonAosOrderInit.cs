/*
 * Prepares a mail for template code 111 by loading the record named by the send request. It stores
 * that record, its referenced record and a converted order on the mail, where the body, subject
 * and attachment templates of the same code read them. Init keeps the mail so that Dispose can
 * dispose it later. Nothing is stored unless every step succeeds and the order manager reports
 * HasNoAos.
 */
using System;
using System.Data;
using Catalog.App.Core;
using Catalog.Core;
using Catalog.Domain.Owner;
using Catalog.Domain.Service;
using Catalog.Order;
using Catalog.Service;
using Catalog.Service.Component;
using Feather.Core;
using Feather.Core.Net;

namespace Catalog.App.Component.Mail.Impl.C111
{
   [Template("111", "{C32B0C8D-4583-4DA3-B91D-823E94CDC832}", TemplateType.Initializer)]
   internal sealed class NonAosOrderInit : IMailInitializer<NotificationMail>
   {
      private NotificationMail __instance = null;

      #region Implementation of IDisposable
      
      public void Dispose()
      {
         if (__instance != null)
         {
            try
            {
               __instance.Dispose();
            }
            catch
            {
            }
         }
      }
      #endregion

      #region Implementation of IMailInitializer<NotificationMail>

      public IMailInitializer<NotificationMail> Init(NotificationMail instance)
      {
         __instance = instance;

         MailSendRequest mr = instance.GetVariable<MailSendRequest>();

         if (mr == null)
         {
            return this;
         }

         ServerContext sc = instance.GetVariable<ServerContext>();

         try
         {
            using (IDbConnection conn = sc.NewSqlConnection("default"))
            {
               using (var svc = DataDistTaskService.NewQuery(conn))
               {
                  // int.Parse throws on a non-numeric or out-of-range RefId; the catch below
                  // absorbs it, and the mail keeps no order data.
                  AOSDistData ds = svc.Select(int.Parse(mr.RefId));
                  // The referenced record is looked up only when the first one exists, since its
                  // key is ds.PIdx.
                  AOSRecvData rs = ds != null ? svc.SelectRefByPIdx(ds.PIdx) : null;

                  if (ds != null)
                  {
                     INetworkTransferSource ts = TransferSource.ReadOnly(ds.Path);

                     if (ts.Validate().Valid)
                     {
                        var man = VslOrderManager.New(ts).Use(sc.Codes());

                        if (man.HasNoAos)
                        {
                           instance.SetVariable(ds)
                                   .SetVariable(rs)
                                   .SetVariable(man.ToNonAos());
                        }
                     }
                  }
               }
            }
         }
         catch (Exception e)
         {
            if (sc != null)
            {
               // Only the stack trace is logged. With no server context, the connection call
               // itself throws and the exception is dropped without logging.
               sc.Exception(e.StackTrace);
            }
         }
         return this;
      }

      #endregion
   }
}
