/*
 * Supplies the attachments for template code 111. When the initializer stored an AOSDistData, its
 * Path becomes the single attachment; otherwise an empty list is returned, never null.
 */
using System.Collections.Generic;
using Catalog.App.Core;
using Catalog.Domain.Owner;
using Feather.Core;

namespace Catalog.App.Component.Mail.Impl.C111
{
   [Template("111", "{C32B0C8D-4583-4DA3-B91D-823E94CDC832}", TemplateType.Files)]
   internal sealed class NonAosOrderFile : ObjectTemplate<NotificationMail, IEnumerable<MailAttachment>>
   {
      public NonAosOrderFile()
      {
      }

      protected override IEnumerable<MailAttachment> Build(NotificationMail content, ILogger logger)
      {
         AOSDistData ds = content.GetVariable<AOSDistData>();

         if (ds != null)
         {
            return new List<MailAttachment>
            {
               new MailAttachment(ds.Path)
            };
         }

         return new List<MailAttachment>(0);
      }
   }
}
