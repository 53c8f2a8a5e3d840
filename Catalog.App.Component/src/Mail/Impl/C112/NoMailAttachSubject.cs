/*
 * Subject template for code 112 whose Build is empty, so the subject text is sent exactly as the
 * template supplies it, placeholders included.
 */
using System.Text;
using Catalog.App.Core;
using Catalog.Domain.Service;
using Catalog.Order;
using Catalog.Service.Component;
using Feather.Core;

namespace Catalog.App.Component.Mail.Impl.C112
{
   [Template("112", "{5F3C6B23-4B57-4488-B4FD-D1FCB15900D6}", TemplateType.Subject)]
   internal sealed class NoMailAttachSubject : StringTemplate<NotificationMail>
   {
      public NoMailAttachSubject(string template) : base(template)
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
