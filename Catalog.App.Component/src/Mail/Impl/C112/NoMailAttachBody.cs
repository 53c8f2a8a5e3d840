/*
 * Body template for code 112 that changes nothing: Build leaves the template text exactly as
 * loaded, so any placeholders in it reach the mail unreplaced, and Dispose has nothing to release.
 */
using System.Text;
using Catalog.App.Core;
using Catalog.Code;
using Catalog.Core;
using Catalog.Domain.Owner;
using Catalog.Domain.Service;
using Catalog.Order;
using Catalog.Service.Component;
using Feather.Core;
using Feather.Core.Net;

namespace Catalog.App.Component.Mail.Impl.C112
{
   [Template("112", "{5F3C6B23-4B57-4488-B4FD-D1FCB15900D6}", TemplateType.Body)]
   internal sealed class NoMailAttachBody : StringTemplate<NotificationMail>
   {
      public NoMailAttachBody(string template) : base(template)
      {
      }

      protected override void Build(StringBuilder template, NotificationMail content, ILogger logger = null)
      {
      }

      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
         }
      }
   }
}
