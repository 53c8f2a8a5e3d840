/*
 * Builds the HTML body for template code 340, which reports a failed registration with its
 * reasons. Ship, customer and sender values come from a stored DeploySetUp when there is one, and
 * otherwise from the Registration of a stored VslOrder; all are HTML-encoded. The reason list is
 * filled in every case, from the NeedFactorCollection the initializer parsed.
 */
using System;
using System.Net;
using System.Text;
using Catalog.App.Core;
using Catalog.Domain.Scheduler;
using Catalog.Order;
using Catalog.Service.Domain;
using Feather.Core;

namespace Catalog.App.Component.Mail.Impl.C340
{
   [Template("340", "{2B3377C3-72F6-426B-8BDE-540239269670}", TemplateType.Body)]
   internal sealed class ShipRegFailNotificationBody : StringTemplate<NotificationMail>
   {
      public ShipRegFailNotificationBody(string template) : base(template)
      {
      }

      protected override void Build(StringBuilder template, NotificationMail content, ILogger logger = null)
      {
         DeploySetUp dsu = content.GetVariable<DeploySetUp>();
         NeedFactorCollection nfs = content.GetVariable<NeedFactorCollection>();

         if (dsu != null)
         {
            template.Replace("${ship_name}", WebUtility.HtmlEncode(dsu.ShipName))
                    .Replace("${cust_name}", WebUtility.HtmlEncode(dsu.CustName))
                    .Replace("${imo}", WebUtility.HtmlEncode(dsu.IMO))
                    .Replace("${from_addr}", WebUtility.HtmlEncode(dsu.EmailAddr))
                    .Replace("${from_addr_name}", WebUtility.HtmlEncode(string.IsNullOrEmpty(dsu.EmailAliasName) ? dsu.EmailAddr : dsu.EmailAliasName));
         }
         else
         {
            // Fallback source, reached only when no DeploySetUp was stored; if neither source
            // exists, the ship placeholders stay in the text.
            VslOrder vo = content.GetVariable<VslOrder>();

            if (vo != null && vo.Registration != null)
            {
               ShipRegistration vr = vo.Registration;

               template.Replace("${imo}",                        WebUtility.HtmlEncode(vr.IMO))
                       .Replace("${ship_name}",          WebUtility.HtmlEncode(vr.ShipName))
                       .Replace("${cust_name}",           WebUtility.HtmlEncode(vr.CustName))
                       .Replace("${from_addr}",       WebUtility.HtmlEncode(vr.EmailAddr))
                       .Replace("${from_addr_name}",         WebUtility.HtmlEncode(string.IsNullOrEmpty(vr.EmailDisplayName) ?  vr.EmailAddr : vr.EmailDisplayName));
            }
         }

         // This runs even when no ship data was found, so the reason placeholder never survives
         // into the mail.
         template.Replace("${reason_list}", GetNeedFactorHtml(nfs));
      }

      private string GetNeedFactorHtml(NeedFactorCollection factors)
      {
         // A null or empty collection gives a fixed sentence instead of an empty list.
         if (factors == null || factors.Count == 0)
         {
            return "No identified failure reasons";
         }

         // Each description becomes an encoded list item: descriptions A and B&C give
         // <ol><li>A</li><li>B&amp;C</li></ol>.
         var html = new StringBuilder("<ol>");

         foreach (NeedFactor nf in factors)
         {
            html.AppendFormat("<li>{0}</li>", WebUtility.HtmlEncode(Convert.ToString(nf.Description)));
         }

         html.Append("</ol>");

         return html.ToString();
      }

      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
         }
      }
   }
}
