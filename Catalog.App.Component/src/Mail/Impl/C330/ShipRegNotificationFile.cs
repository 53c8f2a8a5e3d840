/*
 * Attachment template for code 330 that ignores the mail it is given and always returns an empty
 * list, so these notifications go out without files.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Catalog.App.Core;
using Catalog.Core;
using Catalog.Domain.Service;
using Galtalix.Core;
using Feather.Core;

namespace Catalog.App.Component.Mail.Impl.C330
{
   [Template("330", "{2E8FAB45-D9D3-42EC-8A84-472FA58D7941}", TemplateType.Files)]
   internal sealed class ShipRegNotificationFile : ObjectTemplate<NotificationMail, IEnumerable<MailAttachment>>
   {
      public ShipRegNotificationFile()
      {
      }

      protected override IEnumerable<MailAttachment> Build(NotificationMail input, ILogger logger)
      {
         return new List<MailAttachment>(0);
      }
   }
}
