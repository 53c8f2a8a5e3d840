/*
 * Prepares a code 340 mail. It parses the failure reasons from the request's RefData, then uses
 * RefId in one of two ways: as a numeric key to load a DeploySetUp from the database, or, when not
 * numeric, as the source of a transfer to read an order registration from. The body and subject
 * templates prefer the DeploySetUp and fall back to the registration. Init keeps the mail so
 * Dispose can dispose it.
 */
using System;
using System.Data;
using Catalog.App.Core;
using Catalog.Domain.Scheduler;
using Catalog.Domain.Service;
using Catalog.Order;
using Catalog.Service.Domain;
using Catalog.Service.Component;
using Galtalix.Common.Utils;
using Feather.Core;
using Feather.Core.Net;
using Feather.Messaging;

namespace Catalog.App.Component.Mail.Impl.C340
{
   [Template("340", "{2B3377C3-72F6-426B-8BDE-540239269670}", TemplateType.Initializer)]
   public sealed class ShipRegFailNotificationInit : IMailInitializer<NotificationMail>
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
            // Reasons are stored before the RefId branch, so they reach the body even when neither
            // ship source can be found.
            __instance.SetVariable(GetNeedFactors(request.RefData));

            int deploySetUpSeq;

            if (int.TryParse(request.RefId, out deploySetUpSeq))
            {
               using (IDbConnection conn = sc.NewSqlConnection("default"))
               {
                  using (var svc = DeploySetUpService.New(conn))
                  {
                     instance.SetVariable(svc.SelectSetUp(deploySetUpSeq));
                  }
               }
            }
            else
            {
               // A non-numeric RefId is handed to TransferSource as is; if validation fails,
               // nothing more is stored.
               INetworkTransferSource ts = TransferSource.ReadOnly(request.RefId);

               if (ts.Validate().Valid)
               {
                  var man = VslOrderManager.New(ts).Use(sc.Codes());

                  instance.SetVariable(man.ToRegistration());
               }
            }
         }

         return this;
      }

      #endregion

      /// <summary>
      /// Empty XML or any deserialization error yields the shared empty collection rather than null
      /// or an exception.
      /// </summary>
      private NeedFactorCollection GetNeedFactors(string xml)
      {
         try
         {
            if (!string.IsNullOrEmpty(xml))
            {
               return XmlSerializerUtil<NeedFactorCollection>.New().FromXml(xml);
            }
            return __empty;
         }
         catch (Exception)
         {
            return __empty;
         }
      }

      /// <summary>
      /// One instance is shared by every mail, so code that receives it must not add to it.
      /// </summary>
      private static readonly NeedFactorCollection __empty = new NeedFactorCollection();
   }
}
