/*
 * Attachment template for code 112 that always returns an empty array, so mails of this code carry
 * no files whatever the mail holds.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Catalog.App.Core;
using Catalog.Core;
using Catalog.Domain.Service;
using Galtalix.Core;
using Feather.Core;

namespace Catalog.App.Component.Mail.Impl.C112
{
   [Template("112", "{5F3C6B23-4B57-4488-B4FD-D1FCB15900D6}", TemplateType.Files)]
   internal sealed class NoMailAttachFile: ObjectTemplate<NotificationMail, IEnumerable<MailAttachment>>
   {
      public NoMailAttachFile()
      {
      }

      protected override IEnumerable<MailAttachment> Build(NotificationMail input, ILogger logger)
      {
         return new MailAttachment[0];
      }
   }
}
