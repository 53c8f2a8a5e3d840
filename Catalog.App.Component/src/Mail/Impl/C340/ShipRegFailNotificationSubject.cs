/*
 * Fills the subject for code 340 from the stored DeploySetUp or, when there is none, from a stored
 * VslOrder's Registration. It uses the same sources and order of preference as the body, but
 * without HTML encoding and without a reason list.
 */
using System.Text;
using Catalog.App.Core;
using Catalog.Domain.Scheduler;
using Catalog.Order;
using Feather.Core;

namespace Catalog.App.Component.Mail.Impl.C340
{
   [Template("340", "{2B3377C3-72F6-426B-8BDE-540239269670}", TemplateType.Subject)]
   internal sealed class ShipRegFailNotificationSubject : StringTemplate<NotificationMail>
   {
      public ShipRegFailNotificationSubject(string tempalte) : base(tempalte)
      {
      }

      protected override void Build(StringBuilder template, NotificationMail content, ILogger logger = null)
      {
         DeploySetUp dsu = content.GetVariable<DeploySetUp>();

         if (dsu != null)
         {
            template.Replace("${imo}", dsu.IMO)
                    .Replace("${ship_name}", dsu.ShipName)
                    .Replace("${cust_name}", dsu.CustName)
                    .Replace("${from_addr}", dsu.EmailAddr)
                    .Replace("${from_addr_name}", string.IsNullOrEmpty(dsu.EmailAliasName) ? dsu.EmailAddr : dsu.EmailAliasName);
         }
         else
         {
            // Reached only with no DeploySetUp; with no order or no registration either, the
            // subject keeps its placeholders.
            VslOrder vo = content.GetVariable<VslOrder>();

            if (vo != null && vo.Registration != null)
            {
               ShipRegistration vr = vo.Registration;

               template.Replace("${imo}",                        vr.IMO)
                       .Replace("${ship_name}",          vr.ShipName)
                       .Replace("${cust_name}",           vr.CustName)
                       .Replace("${from_addr}",       vr.EmailAddr)
                       .Replace("${from_addr_name}",          (string.IsNullOrEmpty(vr.EmailDisplayName) ?  vr.EmailAddr : vr.EmailDisplayName));
            }
         }
      }

      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
         }
      }
   }
}
