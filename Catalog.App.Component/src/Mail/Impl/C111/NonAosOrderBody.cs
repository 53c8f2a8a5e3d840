/*
 * Fills an HTML mail body from a VslOrder stored on the mail. Profile placeholders such as ${imo}
 * and the departure and arrival fields are replaced with HTML-encoded values. Then
 * ${ord_item_list} is replaced with one table row per order item. Build reads only what was left
 * on the mail beforehand, so with no order the profile placeholders stay in the text and the list
 * holds only the closing table tag.
 */
using System;
using System.Net;
using System.Text;
using Catalog.App.Core;
using Catalog.Order;
using Feather.Core;

namespace Catalog.App.Component.Mail.Impl.C111
{
   [Template("111", "{C32B0C8D-4583-4DA3-B91D-823E94CDC832}", TemplateType.Body)]
   internal sealed class NonAosOrderBody : StringTemplate<NotificationMail>
   {
      public NonAosOrderBody(string tempalte) : base(tempalte)
      {
      }

      protected override void Build(StringBuilder template, NotificationMail content, ILogger logger = null)
      {
         VslOrder order = content.GetVariable<VslOrder>();

         // A missing order or profile skips the profile values, so the item list below
         // still runs without a profile.
         if (order?.Profile != null)
         {
            // HtmlEncode turns markup characters into entities, so a vessel name containing < or &
            // cannot break the layout. A null value encodes to null, and StringBuilder.Replace
            // then deletes the placeholder.
            template.Replace("${imo}", WebUtility.HtmlEncode(order.Profile.IMO));
            template.Replace("${ship_name}", WebUtility.HtmlEncode(order.Profile.VesselName));
            template.Replace("${voy_no}", WebUtility.HtmlEncode(order.Profile.Voyage));
            template.Replace("${etd}", WebUtility.HtmlEncode(order.Profile.Departure.EstimatedDate));
            template.Replace("${eta}", WebUtility.HtmlEncode(order.Profile.Arrival.EstimatedDate));
            template.Replace("${ord_dpt_lat}", WebUtility.HtmlEncode(order.Profile.Departure.Latitude));
            template.Replace("${ord_dpt_lon}", WebUtility.HtmlEncode(order.Profile.Departure.Longitude));
            template.Replace("${ord_dpt_port}", WebUtility.HtmlEncode(order.Profile.Departure.Port));
            template.Replace("${ord_arvl_lat}", WebUtility.HtmlEncode(order.Profile.Arrival.Latitude));
            template.Replace("${ord_arvl_lon}", WebUtility.HtmlEncode(order.Profile.Arrival.Longitude));
            template.Replace("${ord_arvl_port}", WebUtility.HtmlEncode(order.Profile.Arrival.Port));
            template.Replace("${rotation}", WebUtility.HtmlEncode((string)order.Profile.Rotation));
         }

         BuildItemOrderList(template, order);
      }

      private static void BuildItemOrderList(StringBuilder template, VslOrder order)
      {
         StringBuilder sb = new StringBuilder();
         // Row numbers start at 1 and rise by one per item, so the third item's first cell shows
         // 3.
         var idx = 1;
         if (order != null)
         foreach (OrderItem item in order.OrderItems)
         {
            sb.Append("<tr style='height: 32px; border-right:1px solid black; ; border-bottom:1px solid black; '>")
              .AppendFormat("<td style='text-align:center;'>{0}</td>", idx++)
              .AppendFormat("<td style='padding-left: 12px;'>{0}</td>", Encode(item.Number))
              .AppendFormat("<td>{0}</td>", Encode(item.Title))
              .AppendFormat("<td style='text-align:center;'>{0}</td>", Encode(item.Type))
              .AppendFormat("<td style='text-align:right; padding-right:12px;'>{0}</td>", Encode(item.Scale))
              .AppendFormat("<td style='text-align:center;'>{0}</td>", Encode(item.License))
              .Append("</tr>");
         }

         // The closing tag is added even when no rows were, so the opening table and header markup
         // must come from the template text before ${ord_item_list}.
         sb.Append("</table>");
         template.Replace("${ord_item_list}", sb.ToString());
      }

      /// <summary>
      /// Convert.ToString maps null to an empty string, so empty item fields give empty cells
      /// rather than an error.
      /// </summary>
      private static string Encode(object value)
      {
         return WebUtility.HtmlEncode(Convert.ToString(value));
      }


      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
         }
      }
   }
}
