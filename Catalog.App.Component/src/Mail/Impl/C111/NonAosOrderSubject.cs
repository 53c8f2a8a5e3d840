/*
 * Fills the subject line for template code 111 with the IMO, vessel name and voyage from the
 * stored VslOrder's profile. Unlike the body, values go in without HTML encoding, and with no
 * order or profile the placeholders are left as they are.
 */
using System.Text;
using Catalog.App.Core;
using Catalog.Order;
using Feather.Core;

namespace Catalog.App.Component.Mail.Impl.C111
{
   [Template("111", "{C32B0C8D-4583-4DA3-B91D-823E94CDC832}", TemplateType.Subject)]
   internal sealed class NonAosOrderSubject : StringTemplate<NotificationMail>
   {
      public NonAosOrderSubject(string tempalte) : base(tempalte)
      {
      }

      protected override void Build(StringBuilder template, NotificationMail content, ILogger logger = null)
      {
         VslOrder order = content.GetVariable<VslOrder>();

         if (order != null && order.Profile != null)
         {
            template.Replace("${imo}", order.Profile.IMO);
            template.Replace("${ship_name}", order.Profile.VesselName);
            template.Replace("${voy_no}", order.Profile.Voyage);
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
