/*
 * Fills the body for template code 440, reporting a failed catalogue update with the same fields
 * as the code 410 body. The category name, version, status, directory and two timestamps are read
 * from the stored CatalogDir and the ServerContext. With either missing, the text stays unchanged.
 */
using System;
using System.Text;
using Catalog.App.Component.Mail.Impl.C410;
using Catalog.App.Core;
using Catalog.Code;
using Catalog.Domain.Scheduler;
using Feather.Core;

namespace Catalog.App.Component.Mail.Impl.C440
{
   [Template("440", "{1D4F6B8D-BB66-43D4-BA49-27AFB48A0886}", TemplateType.Body)]
   internal sealed class CatalogUpdateFailBody : StringTemplate<NotificationMail>
   {
      public CatalogUpdateFailBody(string tempalte) : base(tempalte)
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
               .Replace("${catalogue_status}", dir.Status)
               .Replace("${catalogue_dir}", dir.Dir)
               .Replace("${catalogue_proc_date}", GetDateTimeString(dir.ProcDate))
               .Replace("${reg_date}", GetDateTimeString(dir.RegDate));
         }
      }

      private string GetDateTimeString(DateTime? dt)
      {
         // Null dates print as a dash; others print as year-month-day and 24-hour time to the
         // second.
         return dt.HasValue ? dt.Value.ToString("yyyy-MM-dd HH:mm:ss") : "-";
      }

      private string GetCatalogueName(string code, MessageTypes types)
      {
         // A code not found among the message types yields an empty category name rather than
         // null.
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
