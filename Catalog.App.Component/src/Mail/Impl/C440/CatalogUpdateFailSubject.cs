/*
 * Fills the subject for code 440 with the category name, version and directory from the stored
 * CatalogDir; status and dates are left to the body. Both the CatalogDir and the ServerContext
 * must be present, or the subject keeps its placeholders.
 */
using System.Text;
using Catalog.App.Component.Mail.Impl.C410;
using Catalog.App.Core;
using Catalog.Code;
using Catalog.Domain.Scheduler;
using Feather.Core;

namespace Catalog.App.Component.Mail.Impl.C440
{
   [Template("440", "{1D4F6B8D-BB66-43D4-BA49-27AFB48A0886}", TemplateType.Subject)]
   internal sealed class CatalogUpdateFailSubject : StringTemplate<NotificationMail>
   {
      public CatalogUpdateFailSubject(string template) : base(template)
      {
      }

      protected override void Build(StringBuilder template, NotificationMail content, ILogger logger = null)
      {
         CatalogDir dir = content.GetVariable<CatalogDir>();
         ServerContext sc = content.GetVariable<ServerContext>();
         CatalogCodes codes = sc != null ? sc.Codes() : null;

         if (dir != null && sc != null)
         {
            template.Replace("${catalogue_type}", GetCatalogueName(dir.CategoryCode, codes.MessageTypes))
                    .Replace("${catalogue_version}", dir.Version.ToString())
                    .Replace("${catalogue_dir}", dir.Dir);
         }
      }

      private string GetCatalogueName(string code, MessageTypes types)
      {
         // Looks the category code up in the server's message types; an unknown code gives an
         // empty name, so the subject then shows nothing where the type was.
         CodeInfo ci = types.ByCode(code);

         if (ci != null)
         {
            return ci.Name;
         }

         return string.Empty;
      }

      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
         }
      }
   }
}
