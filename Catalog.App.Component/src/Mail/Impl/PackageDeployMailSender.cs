/*
 * Sends package-deploy mails through the MailSender base. OnSendInit picks a MailTemplate from the
 * factory by the mail's MailType, stores it on the mail and passes the mail to template.Init.
 * CanSend accepts a mail only when its DeploySetUp, Scheduler and template variables are all
 * present. The two Configure overrides then build the message and its attachment groups from those
 * stored variables. The status hooks report sending, completion, timeout, cancellation and
 * exceptions to the scheduler service under one shared Holder, and trace the outcome once a logger
 * has been supplied through Accept.
 */
using System;
using Feather.Core;
using Feather.Core.Net;
using Catalog.App.Core;
using System.IO;
using Catalog.External;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Text;
using Feather.Core.SetUp;
using Catalog.Service;
using Catalog.Domain.Scheduler;
using Galtalix.Data;
using Catalog.Code;
using Catalog.Package;

namespace Catalog.App.Component.Mail.Impl {
  /// <summary>
  /// 패키지배포전송 메일을 전송하는 sender
  /// </summary>
  public sealed class PackageDeployMailSender : MailSender<PackageDeployMail>, IAcceptLogger {
    #region [ Field(s) ]

    /// <summary>
    /// string
    /// </summary>
    private static readonly string KEY_NM = "mail_sender/package_deploy";

    /// <summary>
    /// 사용자 인증정보
    /// </summary>
    private readonly Authenticator __auth;

    /// <summary>
    /// 스케줄 service
    /// </summary>
    private readonly ISchedulerService __s1;

    /// <summary>
    /// logger
    /// </summary>
    private ILogger __logger;

    /// <summary>
    /// holder
    /// </summary>
    private static readonly Holder __holder = new Holder("TORVELIN", "127.0.0.1");
    #endregion



    #region [ Constructor(s) ]
    /// <summary>
    /// Initializes a new instance of the PackageDeployMailSender class.
    /// </summary>
    /// <param name="smtp">the smtp setup configuration.</param>
    /// <param name="auth">the mail sender's identity.</param>
    /// <param name="service">scheduler service.</param>
    public PackageDeployMailSender(SmtpHostSetUp smtp, Authenticator auth, ISchedulerService service) : base(smtp, auth) {
      __s1 = service;
      __auth = auth;
    }
    #endregion



    #region [ Method(s) ]
    /// <summary>
    /// Same as instance.Has&lt;T&gt;() ? instance.GetVariable&lt;T&gt;() : second.Invoke()
    /// </summary>
    private T Get<T>(PackageDeployMail instance, Func<T> second) {
      // Reuses a variable already stored on the mail, so the delegate (for example a service
      // query) runs only when no value of type T is stored yet.
      return instance.Has<T>() ? instance.GetVariable<T>() : second.Invoke();
    }
    #endregion



    #region [ Implemented Interface ]
    #region IAcceptLogger
    /// <summary>
    /// set logger.
    /// </summary>
    /// <param name="logger">a logger instance.</param>
    public void Accept(ILogger logger) {
      // The logger is optional: every trace in this class checks __logger for null first, so never
      // calling Accept only turns tracing off.
      __logger = logger;
    }
    #endregion
    #endregion



    #region [ Overridden Method(s) ]
    #region MailSender
    protected override void OnSendInit(PackageDeployMail instance, IMailTemplateFactory<PackageDeployMail> factory) {
      // factory.New returns null when the MailType has no template file or no indexed template;
      // the null check below and CanSend both handle that case.
      instance.SetVariable(factory.New(instance.MailType));

      MailTemplate<PackageDeployMail> template = instance.GetVariable<MailTemplate<PackageDeployMail>>();

      if (template != null) {
        // Init receives the mail itself, so whatever it stores there can be read later by CanSend
        // and both Configure overrides through GetVariable.
        template.Init(instance);
      }
      if (__logger != null) {
        __logger.Trace(string.Format("Prepare package mail sending ReqId={0}/VslIdx={1}", instance.ReqIdx, instance.VslIdx));
      }
    }

    protected override bool CanSend(PackageDeployMail instance, IMailTemplateFactory<PackageDeployMail> factory) {
      // All three checks are needed because Configure dereferences ship and template without null
      // checks; SchedulerTarget and SchedulerPackage are not required here.
      return instance.GetVariable<DeploySetUp>() != null
        && instance.GetVariable<Scheduler>() != null
        && instance.GetVariable<MailTemplate<PackageDeployMail>>() != null
      ;
    }

    protected override MailMessage Configure(PackageDeployMail instance, IMailTemplateFactory<PackageDeployMail> factory, MailMessage msg) {
      Scheduler req = instance.GetVariable<Scheduler>();
      SchedulerTarget target = instance.GetVariable<SchedulerTarget>();
      SchedulerPackage f = instance.GetVariable<SchedulerPackage>();
      DeploySetUp ship = instance.GetVariable<DeploySetUp>();
      var template = instance.GetVariable<MailTemplate<PackageDeployMail>>();

      //ship.EmailAddr : 선박주소나열을 받는사람으로
      FromAddr(p => Tuple.Create(__auth.UserId, __auth.DisplayName));
      // Recipients come from DeploySetUp.EmailAddr split on ';' with empty entries dropped, and
      // every address uses the ship name as its display name; for example "a;;b;" gives two
      // recipients.
      ToAddr(n => ship.EmailAddr.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(i => Tuple.Create(i, ship.ShipName)));
      msg.SubjectEncoding = Encoding.UTF8;
      msg.BodyEncoding = Encoding.UTF8;
      msg.IsBodyHtml = true;
      // Subject and Body render the template's string parts with this mail as their content.
      msg.Subject = template.Subject(instance);
      msg.Body = template.Body(instance);
      return msg;
    }

    /// <summary>
    /// Configure string collection to attachment file.
    /// </summary>
    protected override IEnumerable<ArraySegment<MailAttachment>> Configure(PackageDeployMail instance, IMailTemplateFactory<PackageDeployMail> factory, MailSendOption option) {
      var template = instance.GetVariable<MailTemplate<PackageDeployMail>>();

      // With no template, a single default ArraySegment (whose Array is null) is yielded, so the
      // caller still receives exactly one item.
      if (template == null) {
        yield return new ArraySegment<MailAttachment>();
        yield break;
      }

      // With SendPerAttach, each attachment gets its own one-element segment: three files give
      // three segments, and zero files give no segments at all. Otherwise all files go into one
      // segment, which may be empty.
      if (option.SendPerAttach) {
        #region [ Sending a single attachment per mail ]
        foreach (var e in template.Files(instance).ToArray()) {
          yield return new ArraySegment<MailAttachment>(new[] { e });
        }
        #endregion
      } else {
        ArraySegment<MailAttachment> attachments = new ArraySegment<MailAttachment>(template.Files(instance).ToArray());

        #region [ Sending all attachment on a mail ]
        yield return attachments;
        #endregion
      }
    }

    /// <summary>
    /// dispose.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (!disposing) {
        return;
      }
    }

    protected override void OnSending(PackageDeployMail token) {
      // The validation result only decides which trace is written: an invalid result is traced and
      // the method returns without throwing.
      ValidationResult result = __s1.Sending(token.ReqIdx, __holder, token.VslIdx);

      if (!result.Valid) {
        if (__logger != null) {
          __logger.Trace(MessageUtils.Msg(Name, result.ToString()));
        }
        return;
      }
      if (__logger != null) {
        __logger.Trace(string.Format("Sending package mail ReqIdx={0}/VslIdx={1}.", token.ReqIdx, token.VslIdx));
      }
    }

    protected override void OnComplete(PackageDeployMail token) {
      ValidationResult result = __s1.SendCompleted(token.ReqIdx, __holder, token.VslIdx);

      if (result.Valid) {
        if (__logger != null) {
          __logger.Trace(string.Format("Complete pacckage mail ReqIdx={0}/VslIdx={1}.", token.ReqIdx, token.VslIdx));
        }
      } else {
        if (__logger != null) {
          __logger.Trace(MessageUtils.Msg(Name, result.ToString()));
        }
      }
    }

    protected override void OnTimeout(PackageDeployMail token) {
      // Timeout, cancellation and exceptions all go through Failed with the same Holder, and
      // differ only in the reason text; OnException passes e.Message.
      ValidationResult result = __s1.Failed(token.ReqIdx, __holder, token.VslIdx, "Mail send is Timeout");

      if (result.Valid) {
        if (__logger != null) {
          __logger.Trace(string.Format("Sending package mail timeout ReqIdx={0}/VslIdx={1}.", token.ReqIdx, token.VslIdx));
        }
      } else {
        if (__logger != null) {
          __logger.Trace(MessageUtils.Msg(Name, result.ToString()));
        }
      }
    }

    protected override void OnCancelled(PackageDeployMail token) {
      ValidationResult result = __s1.Failed(token.ReqIdx, __holder, token.VslIdx, "Mail send cancelled.");

      if (result.Valid) {
        if (__logger != null) {
          __logger.Trace(string.Format("Sending package mail is cancelled ReqIdx={0}/VslIdx={1}.", token.ReqIdx, token.VslIdx));
        }
      } else {
        if (__logger != null) {
          __logger.Trace(MessageUtils.Msg(Name, result.ToString()));
        }
      }
    }

    protected override void OnException(PackageDeployMail token, Exception e) {
      ValidationResult result = __s1.Failed(token.ReqIdx, __holder, token.VslIdx, e.Message);

      if (result.Valid) {
        if (__logger != null) {
          __logger.Trace(string.Format("Sending packcage mail has exception ReqIdx={0}/VslIdx={1}.", token.ReqIdx, token.VslIdx));
        }
      } else {
        if (__logger != null) {
          __logger.Trace(MessageUtils.Msg(Name, result.ToString()));
        }
      }
    }
    #endregion
    #endregion





    #region [ Overridden Property(s) ]
    #region MailSender
    /// <summary>
    /// This key is also passed to MessageUtils.Msg whenever a scheduler result is invalid.
    /// </summary>
    protected override string Name {
      get {
        return KEY_NM;
      }
    }
    #endregion
    #endregion
  }
}
