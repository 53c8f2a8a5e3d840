/*
 * Fills the body for template code 330 from the DeploySetUp the initializer stored, replacing
 * ship, customer, IMO and sender placeholders without HTML encoding; with no DeploySetUp the text
 * is left unchanged.
 */
using System.Text;
using Catalog.App.Core;
using Catalog.Domain.Scheduler;
using Feather.Core;

namespace Catalog.App.Component.Mail.Impl.C330
{
   [Template("330", "{2E8FAB45-D9D3-42EC-8A84-472FA58D7941}", TemplateType.Body)]
   internal sealed class ShipRegNotificationBody : StringTemplate<NotificationMail>
   {
      public ShipRegNotificationBody(string tempalte) : base(tempalte)
      {
      }

      protected override void Build(StringBuilder template, NotificationMail content, ILogger logger = null)
      {
         DeploySetUp dsu = content.GetVariable<DeploySetUp>();

         if (dsu != null)
         {
            template.Replace("${ship_name}", dsu.ShipName)
                    .Replace("${cust_name}", dsu.CustName)
                    .Replace("${imo}", dsu.IMO)
                    .Replace("${from_addr}", dsu.EmailAddr)
                    .Replace("${from_addr_name}", string.IsNullOrEmpty(dsu.EmailAliasName) ? dsu.EmailAddr : dsu.EmailAliasName);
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
