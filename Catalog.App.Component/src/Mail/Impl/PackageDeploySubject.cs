/*
 * Builds the subject part of the template with code "220" and the matching name. Build fills the
 * ${imo}, ${ship_name} and ${no} placeholders from the DeploySetUp and MailNumber values stored on
 * the mail.
 */
using System;
using Catalog.App.Core;
using System.Text;
using Catalog.External;
using Catalog.Package;
using Catalog.Core;
using Catalog.Map;
using Feather.Core;
using Catalog.Service;
using Catalog.Notice;
using Catalog.Code;
using Catalog.Domain.Scheduler;

namespace Catalog.App.Component.Mail.Impl {
  /// <summary>
  /// A subject of PackageDeploy mail.
  /// </summary>
  [Template("220", "{10AEF137-BBC1-497F-89DF-5A3DBC25936D}", TemplateType.Subject)]
  public sealed class PackageDeploySubject : StringTemplate<PackageDeployMail> {
    #region [ Constructor(s) ]
    /// <summary>
    /// Initializes a new instance of the PackageDeploySubject class.
    /// </summary>
    /// <param name="tempalte">certain string template.</param>
    public PackageDeploySubject(string tempalte)
      : base(tempalte) {
    }
    #endregion



    #region [ Overridden Method(s) ]

    protected override void Build(StringBuilder template, PackageDeployMail content, ILogger logger = null) {
      DeploySetUp ship = content.GetVariable<DeploySetUp>() as DeploySetUp;
      MailNumber no = content.GetVariable<MailNumber>();

      // With no DeploySetUp stored, nothing is replaced, so the subject keeps its raw
      // placeholders.
      if (ship != null) {
        template.Replace("${imo}", ship.IMO)
                .Replace("${ship_name}", ship.ShipName)
                .Replace("${no}", no == null ? string.Empty : string.Format("({0}/{1})", no.No, no.Total))
        ;
      }
    }
    #endregion





    #region [ Protected Override Method(s) ]
    protected override void Dispose(bool disposing) {
      if (disposing) {
      }
    }
    #endregion
  }
}
