/*
 * Initializer for code 112 that stores nothing on the mail and returns itself. Unlike the other
 * initializers, it keeps no reference to the mail, so its Dispose does not dispose it.
 */
using System;
using Catalog.App.Core;
using Catalog.Core;
using Catalog.Domain.Owner;
using Catalog.Domain.Service;
using Catalog.Order;
using Catalog.Service.Component;
using Galtalix.Common.Utils;
using Feather.Core;
using Feather.Core.Net;

namespace Catalog.App.Component.Mail.Impl.C112
{
   [Template("112", "{5F3C6B23-4B57-4488-B4FD-D1FCB15900D6}", TemplateType.Initializer)]
   public sealed class NoMailAttachInit : IMailInitializer<NotificationMail>
   {
      #region Implementation of IMailInitializer<NotificationMail>

      public IMailInitializer<NotificationMail> Init(NotificationMail instance)
      {
         return this;
      }

      #endregion

      #region Implementation of IDisposable

      public void Dispose()
      {
      }

      #endregion
   }
}
