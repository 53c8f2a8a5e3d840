/*
 * Attachment template for code 340 that always returns an empty array, so failure notices carry no
 * files and the mail's variables are not read.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Catalog.App.Core;
using Catalog.Core;
using Catalog.Domain.Service;
using Galtalix.Core;
using Feather.Core;

namespace Catalog.App.Component.Mail.Impl.C340
{
   [Template("340", "{2B3377C3-72F6-426B-8BDE-540239269670}", TemplateType.Files)]
   internal sealed class ShipRegFailNotificationFile : ObjectTemplate<NotificationMail, IEnumerable<MailAttachment>>
   {
      public ShipRegFailNotificationFile()
      {
      }

      protected override IEnumerable<MailAttachment> Build(NotificationMail input, ILogger logger)
      {
         return new MailAttachment[0];
      }
   }
}
