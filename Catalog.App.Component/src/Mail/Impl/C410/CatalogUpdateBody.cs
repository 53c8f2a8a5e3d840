/*
 * Fills the body for template code 410 from the CatalogDir and ServerContext stored on the mail:
 * category name, version, status, directory and two timestamps. Both must be present, or the text
 * is left unchanged.
 */
using System;
using System.Text;
using Catalog.App.Core;
using Catalog.Code;
using Catalog.Domain.Scheduler;
using Feather.Core;

namespace Catalog.App.Component.Mail.Impl.C410
{
   [Template("410", "{7DAF64EE-5D9D-4753-AAE8-C89B1B27E5FC}", TemplateType.Body)]
   internal sealed class CatalogUpdateBody : StringTemplate<NotificationMail>
   {
      public CatalogUpdateBody(string tempalte) : base(tempalte)
      {
      }

      protected override void Build(StringBuilder template, NotificationMail content, ILogger logger = null)
      {
         CatalogDir dir = content.GetVariable<CatalogDir>();
         ServerContext sc = content.GetVariable<ServerContext>();
         CatalogCodes codes = sc != null ? sc.Codes() : null;

         if (dir != null && sc != null)
         {
            // The category code is turned into a display name through the server's message type
            // codes; an unknown code gives an empty string.
            template.Replace("${catalogue_type}", GetCatalogueName(dir.CategoryCode, codes.MessageTypes))
               .Replace("${catalogue_version}", dir.Version.ToString())
               .Replace("${catalogue_status}", dir.Status)
               .Replace("${catalogue_dir}", dir.Dir)
               .Replace("${catalogue_proc_date}", GetDateTimeString(dir.ProcDate))
               .Replace("${reg_date}", GetDateTimeString(dir.RegDate));
         }
      }

      private string GetDateTimeString(DateTime? dt)
      {
         // A value prints as four-digit year, month, day and 24-hour time to the second; a null
         // date prints as a single dash.
         return dt.HasValue ? dt.Value.ToString("yyyy-MM-dd HH:mm:ss") : "-";
      }

      private string GetCatalogueName(string code, MessageTypes types)
      {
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
