/*
 * Attachment template for code 410 that always returns an empty array, so catalogue update notices
 * carry no files and the mail's variables go unread.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Catalog.App.Core;
using Catalog.Core;
using Catalog.Domain.Service;
using Galtalix.Core;
using Feather.Core;

namespace Catalog.App.Component.Mail.Impl.C410
{
   [Template("410", "{7DAF64EE-5D9D-4753-AAE8-C89B1B27E5FC}", TemplateType.Files)]
   internal sealed class CatalogUpdateFile : ObjectTemplate<NotificationMail, IEnumerable<MailAttachment>>
   {
      public CatalogUpdateFile() : base()
      {
      }

      protected override IEnumerable<MailAttachment> Build(NotificationMail input, ILogger logger)
      {
         return new MailAttachment[0];
      }
   }
}
