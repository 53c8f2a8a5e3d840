/*
 * Fills the subject line of mail kind 410 from the CatalogDir that the initializer of the same
 * kind stores on the mail. It replaces the type, version and directory placeholders, and the type
 * is shown as the name looked up among the server's message types.
 */
using System.Text;
using Catalog.App.Core;
using Catalog.Code;
using Catalog.Domain.Scheduler;
using Feather.Core;

namespace Catalog.App.Component.Mail.Impl.C410
{
   /// <summary>
   /// Subject builder for catalogue updates.
   /// </summary>
   [Template("410", "{7DAF64EE-5D9D-4753-AAE8-C89B1B27E5FC}", TemplateType.Subject)]
   internal sealed class CatalogUpdateSubject : StringTemplate<NotificationMail>
   {
      public CatalogUpdateSubject(string tempalte) : base(tempalte)
      {
      }

      protected override void Build(StringBuilder template, NotificationMail content, ILogger logger = null)
      {
         CatalogDir dir = content.GetVariable<CatalogDir>();
         ServerContext sc = content.GetVariable<ServerContext>();
         // When the server context is missing, codes is null. It is dereferenced only inside the
         // check below, which requires the context.
         CatalogCodes codes = sc?.Codes();
         
         if (dir != null && sc != null)
         {
            // Runs only when both the catalogue record and server context were found; otherwise
            // the subject text is left as given.
            template.Replace("${catalogue_type}", GetCatalogueName(dir.CategoryCode, codes.MessageTypes))
                    .Replace("${catalogue_version}", dir.Version.ToString())
                    .Replace("${catalogue_dir}", dir.Dir);
         }
      }

      private string GetCatalogueName(string code, MessageTypes types)
      {
         CodeInfo ci = types.ByCode(code);

         if(ci != null)
         {
            return ci.Name;
         }

         // An unknown category code gives an empty string, so the type placeholder disappears
         // instead of showing the raw code.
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
