#region [ using(s) ]
using System;
using Catalog.External;
using System.IO;
using Catalog.App.Core;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Text;
using Catalog.Domain.Service;
using Catalog.Service;
using Feather.Core;
using Feather.Core.SetUp;
#endregion

namespace Catalog.App.Component.Mail.Impl {
  /// <summary>
  /// A mail sender of Notification.
  /// </summary>
  public sealed class NotificationMailSender : MailSender<NotificationMail> {
    #region [ Field(s) ]
    /// <summary>
    /// string
    /// </summary>
    private static readonly string KEY_NM = "mail_sender/notification";

    /// <summary>
    /// 알림메일 서비스 객체
    /// </summary>
    private INotificationMailService __service;

    /// <summary>
    /// 사용자 인증정보
    /// </summary>
    private Authenticator __auth;
    #endregion





    #region [ Constructor(s) ]
    /// <summary>
    /// Initializes a new instance of the NotificationMailSender class.
    /// </summary>
    /// <param name="smtp">the smtp setup configuration.</param>
    /// <param name="auth">the mail sender's identity.</param>
    /// <param name="service">the notification mail service object</param>
    public NotificationMailSender(SmtpHostSetUp smtp, Authenticator auth, INotificationMailService service)
      : base(smtp, auth) {
      __auth = auth;
      __service = service;
    }
    #endregion





    #region [ Overridden Method(s) ]
    #region MailSender
    protected override void OnSendInit(NotificationMail instance, IMailTemplateFactory<NotificationMail> factory) {
      // Loads the send request by Idx. If there is none, nothing is set, and Configure returns
      // null while the attachment step yields one empty segment.
      MailSendRequest req = __service.Single(instance.Idx);

      if (req != null) {
        instance.SetVariable(req)
                .SetVariable(factory.New(req.MailType));

        MailTemplate<NotificationMail> template = instance.GetVariable<MailTemplate<NotificationMail>>();

        if (template != null) {
          template.Init(instance);
        }
      }
    }

    protected override MailMessage Configure(NotificationMail instance, IMailTemplateFactory<NotificationMail> factory, MailMessage msg) {
      MailSendRequest req = instance.GetVariable<MailSendRequest>();
      MailTemplate<NotificationMail> template = instance.GetVariable<MailTemplate<NotificationMail>>();

      if (req == null) {
        return null;
      }

      // Preparing is recorded before the addresses and template calls, so it is stored even if
      // they throw.
      __service.ChangeStatusAsPreparing(instance.Idx);

      FromAddr(p => Tuple.Create(__auth.UserId, __auth.DisplayName));
      // Empty entries are dropped, and each address is also used as its own display name.
      ToAddr(n => req.EmailAddrString.Split(new char[] { ';' }).Where(i => !string.IsNullOrEmpty(i)).Select(i => Tuple.Create(i, i)));

      msg.SubjectEncoding = Encoding.UTF8;
      msg.BodyEncoding = Encoding.UTF8;
      msg.IsBodyHtml = true;
      msg.Subject = template.Subject(instance);
      msg.Body = template.Body(instance);
      return msg;
    }

    /// <summary>
    /// Configure string collection to attachment file.
    /// </summary>
    protected override IEnumerable<ArraySegment<MailAttachment>> Configure(NotificationMail instance, IMailTemplateFactory<NotificationMail> factory, MailSendOption option) {
      MailSendRequest req = instance.GetVariable<MailSendRequest>();

      if (req == null) {
        yield return new ArraySegment<MailAttachment>();
        yield break;
      }

      if (option.SendPerAttach) {
        #region [ Sending a single attachment per mail ]
        // This asks the factory for a new template instance, not the one initialized in
        // OnSendInit, and Files runs on that new instance.
        foreach (var e in factory.New(req.MailType).Files(instance)) {
          yield return new ArraySegment<MailAttachment>(new[] { e });
        }
        #endregion
      } else {
        #region [ Sending all attachment on a mail ]
        yield return new ArraySegment<MailAttachment>(factory.New(req.MailType).Files(instance).ToArray());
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

    protected override void OnSending(NotificationMail token) {
      __service.ChangeStatusAsSending(token.Idx);
    }

    protected override void OnTimeout(NotificationMail token) {
      __service.ChangeStatusAsFailed(token.Idx, "Mail send timeout.");
    }

    protected override void OnComplete(NotificationMail token) {
      // The completion time is local time.
      __service.ChangeStatusAsComplete(token.Idx, DateTime.Now);
    }

    protected override void OnCancelled(NotificationMail token) {
      __service.ChangeStatusAsFailed(token.Idx, "User cancellation.");
    }

    protected override void OnException(NotificationMail token, Exception e) {
      // The stack trace, not the message, is stored as the failure reason.
      __service.ChangeStatusAsFailed(token.Idx, e.StackTrace);
    }
    #endregion
    #endregion





    #region [ Overridden Property(s) ]
    #region MailSender
    protected override string Name {
      get {
        return KEY_NM;
      }
    }
    #endregion
    #endregion
  }






  /// <summary>
  /// A mail package.
  /// </summary>
  [Serializable]
  public sealed class NotificationMail : ICloneable, IDisposable, IValues<NotificationMail> {
    #region [ Field(s) ]
    /// <summary>
    /// 메일 발송요청 PK
    /// </summary>
    private int __idx;

    /// <summary>
    /// 변수 리스트
    /// </summary>
    private IList<object> __list = new List<object>();
    #endregion





    #region [ Constructor(s) ]
    /// <summary>
    /// Initializes a new instance of the NotificationMail class.
    /// </summary>
    public NotificationMail(int idx) {
      __idx = idx;
    }
    #endregion





    #region [ Method(s) ]
    /// <summary>
    /// Sets tha variable into this class.
    /// </summary>
    /// <typeparam name="T">a variable type.</typeparam>
    /// <param name="instance">the variable instance.</param>
    public NotificationMail SetVariable<T>(T instance) {
      // Null values are ignored, so a missing variable reads back as default(T).
      if (instance == null)
        return this;
      __list.Add(instance);
      return this;
    }

    /// <summary>
    /// Gets the variable from this class.
    /// </summary>
    /// <typeparam name="T">a variable type.</typeparam>
    public T GetVariable<T>() {
      // The first stored value assignable to T wins. A later SetVariable of the same type does not
      // replace it, and a base type matches derived values.
      return __list.Where(o => o is T).Cast<T>().FirstOrDefault();
    }

    /// <summary>
    /// 변수 리스트를 복제한 복사본을 리턴
    /// </summary>
    public object Clone() {
      // Cloneable variables are cloned; all others are shared between the copy and the original.
      NotificationMail n = this.MemberwiseClone() as NotificationMail;

      n.__list = new List<object>();
      foreach (var o in __list) {
        if (o is ICloneable)
          n.__list.Add((o as ICloneable).Clone());
        else
          n.__list.Add(o);
      }
      return n;
    }

    /// <summary>
    /// Dispose Method, clears the collections.
    /// </summary>
    public void Dispose() {
      // After Dispose the list is null, so any further SetVariable or GetVariable throws
      // NullReferenceException.
      __list.Clear();
      __list = null;
    }
    #endregion





    #region [ Propert(ies) ]
    public int Idx {
      get {
        return __idx;
      }
    }
    #endregion
  }
}
