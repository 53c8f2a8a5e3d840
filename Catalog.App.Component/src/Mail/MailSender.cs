/*
 * Sends templated mail over SMTP as one message per attachment group, one after another.
 * MailSender<T> subclasses supply the message content and the attachment groups through abstract
 * Configure methods and receive lifecycle callbacks. Callers set the template factory and the
 * sender and recipient callbacks, then call Send with an instance of T. Send posts each message
 * with SendAsync and blocks on an AutoResetEvent that the SendCompleted handler sets, which pairs
 * each message with its completion before the next one starts. MailNumber marks a message's
 * position when sending per attachment, MailAttachment names a file and MIME type, and
 * MailSendOption carries that per-attachment flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Threading;

using Catalog.App.Component.Mail.Impl;
using Galtalix.Common.Utils;
using Feather.Core;
using Feather.Core.SetUp;
using Feather.Core.Net;

namespace Catalog.App.Component.Mail
{
    /// <summary>
    /// Position of one message among all messages of a send; a No of 2 and a Total of 5 render as
    /// "2/5".
    /// </summary>
    public sealed class MailNumber {
        private readonly int __no;
        private readonly int __count;

        #region Constructor

        private MailNumber(int no, int count) {
            __no = no;
            __count = count;
        }

        #endregion Constructor

        #region Factory Method

        public static MailNumber New(int no, int count) {
            return (new MailNumber(no, count));
        }

        #endregion Factory Method

        #region Object Implement

        public override string ToString()
        {
            return string.Format("{0}/{1}", __no, __count);
        }

        #endregion Object Implement

        #region Properties

        public int No
        {
            get { return __no; }
        }

        public int Total
        {
            get { return __count; }
        }

        #endregion Properties
    }


    /// <summary>
    /// Names a file to attach; the MIME type defaults to a generic byte stream and can be
    /// overridden. The constructor only stores the path, so nothing is checked until the file is
    /// used.
    /// </summary>
    public sealed class MailAttachment : IDisposable {
        private static readonly string MIME_TYPE = "application/octet-stream";

        private string __fname;
        private string __mime = MIME_TYPE;

        public MailAttachment(string fname) {
            __fname = fname;
        }

        /// <summary>
        /// Opens the stored path as a read-only transfer source.
        /// </summary>
        public INetworkTransferSource GetSource() { 
            return (TransferSource.ReadOnly(__fname));
        }

        public void Dispose() {}

        #region Properties

        public string FilePath {
            get { return __fname; }
        }

        public string Mime {
            get { return __mime; }
            set { __mime = value; }
        }

        #endregion Properties
    }

    /// <summary>
    /// T must be a class so that SendCompleted can get it back from the async user state with an
    /// as-cast. T also holds its own typed values, which Send uses to store a MailNumber.
    /// </summary>
    public abstract class MailSender<T> : IDisposable where T : class, IValues<T>
    {
        /// <summary>
        /// Starts unsignalled and resets itself after releasing one wait, so each wait in Send
        /// matches one SendCompleted call.
        /// </summary>
        private readonly AutoResetEvent __are = new AutoResetEvent(false);
        private readonly SmtpHostSetUp __smtp;
        private readonly Authenticator __auth;
        private readonly SmtpClient __client;
        
        private IMailTemplateFactory<T> __factory;
        /// <summary>
        /// With these defaults no From address is set and no recipients are added until FromAddr
        /// and ToAddr are called.
        /// </summary>
        private Func<T, Tuple<string, string>> __from = (a) => null;
        private Func<T, IEnumerable<Tuple<string, string>>> __to = (a) => new Tuple<string, string>[0];
        
        #region Protected Constructor

        protected MailSender(SmtpHostSetUp smtp, Authenticator auth) {
            __smtp = smtp; __auth = auth;

            // Init is virtual and runs inside this base constructor, so an override runs before
            // the derived constructor body and cannot rely on derived fields being set yet.
            Init(__client = new SmtpClient(__smtp.Host, __smtp.Port));
        }

        #endregion Protected Constructor

        #region Virtual Method

        /// <summary>
        /// Sets TLS from the host setup and forces network delivery with the given credentials
        /// instead of the default ones. It also hooks SendCompleted, which Send needs to be
        /// released. An override that skips the hook leaves every message waiting out the timeout.
        /// </summary>
        protected virtual void Init(SmtpClient client)
        {
            client.EnableSsl = __smtp.EnableSsl;
            client.DeliveryMethod = SmtpDeliveryMethod.Network;
            client.UseDefaultCredentials = false;
            client.Credentials = new NetworkCredential(__auth.UserId, __auth.Password);

            client.SendCompleted += new SendCompletedEventHandler(SendCompleted);
        }

        #endregion Virtual Method

        #region Abstract Method

        protected abstract void OnSendInit(T instance, IMailTemplateFactory<T> factory);

        protected abstract MailMessage Configure(T instance, IMailTemplateFactory<T> factory, MailMessage message);

        /// <summary>
        /// Each returned group becomes one message, so the number of groups is the number of
        /// messages Send tries to send.
        /// </summary>
        protected abstract IEnumerable<ArraySegment<MailAttachment>> Configure(T instance, IMailTemplateFactory<T> factory, MailSendOption option);

        protected abstract void OnSending(T token);

        protected abstract void OnTimeout(T token);

        protected abstract void OnException(T token, Exception e);

        protected abstract void OnCancelled(T token);

        protected abstract void OnComplete(T token);

        protected abstract void Dispose(bool disposing);

        protected abstract string Name { get; }

        #endregion Abstract Method

        #region Public Method

        public MailSender<T> Template(IMailTemplateFactory<T> factory) {
            __factory = factory;

            return (this);
        }

        /// <summary>
        /// Runs OnSendInit, then CanSend; a false CanSend returns a failure and nothing is sent.
        /// Any exception that escapes the steps below, including one from Configure or NewMessage,
        /// becomes a failure result holding the message and stack trace instead of propagating.
        /// Errors reported by the SMTP client for a single message go only to OnException, so the
        /// result can still be a success.
        /// </summary>
        public ValidationResult Send(T instance, MailSendOption option = null) {
            try {
                OnSendInit(instance, __factory);

                if (!(CanSend(instance, __factory))) return (ValidationResult.Failure(Name).Append("Mail can not send"));

                MailMessage message = null;
                // Turned into an array once, so the count and the loop see the same groups and
                // Configure is called only once.
                IEnumerable<ArraySegment<MailAttachment>> segs = Configure(instance, __factory, option).ToArray();
                int index = 0, total = segs.Count();

                foreach (ArraySegment<MailAttachment> seg in segs) {
                    // With three groups and SendPerAttach set, the instance holds MailNumber 1/3,
                    // 2/3 and 3/3 in turn while each message is built. Without the option no
                    // MailNumber is stored.
                    if (null != option && option.SendPerAttach) instance.SetVariable<MailNumber>(MailNumber.New(++index, total));
                    if (null == (message = NewMessage(instance))) continue;
                    
                    foreach (MailAttachment file in seg.Array) message.Attachments.Add(new Attachment(file.FilePath, file.Mime));

                    try {
                        OnSending(instance);
                    } catch { /* INGORE */ }

                    __client.Credentials = new NetworkCredential(__auth.UserId, __auth.Password);
                    // The instance goes in as user state, so SendCompleted can hand it to the
                    // callbacks.
                    __client.SendAsync(message, instance);

                    // After 30 seconds the send is cancelled, and the loop waits up to 30 more
                    // seconds for its completion before disposing the message and moving on.
                    if (!(__are.WaitOne(30 * 1000))) {
                        try {
                            OnTimeout(instance);
                        } catch { /* INGORE */ }
                        try {
                            __client.SendAsyncCancel();
                        } catch { /* INGORE */ }
                        __are.WaitOne(30 * 1000);
                    }

                    try {
                        message.Dispose();
                    } catch { /* INGORE */ }
                }

                // Reached only when the loop finishes, so the instance is disposed after its last
                // message; a PackageDeployMail loses its values here.
                if (instance is IDisposable) { 
                    try {
                        (instance as IDisposable).Dispose();
                    } catch { /* INGORE */ }
                }

                return (ValidationResult.Success(Name));
            } catch (Exception e) {
                Trace.WriteLine(e.StackTrace);
                return (ValidationResult.Failure(Name).Append(e.Message).Append(e.StackTrace));
            }
        }

        /// <summary>
        /// A null callback keeps the current one, so the default can never be replaced by null.
        /// </summary>
        public MailSender<T> FromAddr(Func<T, Tuple<string, string>> callback) {
            __from = callback ?? __from; return (this);
        }

        public MailSender<T> ToAddr(Func<T, IEnumerable<Tuple<string, string>>> callback) {
            __to = callback ?? __to; return (this);
        }

        /// <summary>
        /// Cancels the message in flight; the client then raises SendCompleted as cancelled, which
        /// releases a waiting Send.
        /// </summary>
        public void Cancel() {
            __client.SendAsyncCancel();
        }

        /// <summary>
        /// The subclass releases its own resources first, then the SMTP client and the wait handle
        /// are disposed.
        /// </summary>
        public void Dispose() {
            Dispose(true);

            if (null != __client) {
                try {
                    __client.Dispose();
                } catch (Exception) {/* INGORE */}
            }

            if (null != __are) __are.Dispose();
        }

        #endregion Public Method

        #region Protected Method

        /// <summary>
        /// Subclasses override this to stop a send before any message is built; the default lets
        /// every instance through.
        /// </summary>
        protected virtual bool CanSend(T instance, IMailTemplateFactory<T> factory) {
            return (true);
        }
        
        #endregion Protected Method

        #region Private Method

        /// <summary>
        /// Builds a new message through the subclass Configure. From is set only when the sender
        /// callback returns a value, and one To address is added per recipient tuple, with Item1 as
        /// the address and Item2 as the display name.
        /// </summary>
        private MailMessage NewMessage(T instance) {
            MailMessage message = Configure(instance, __factory, new MailMessage());
            Tuple<string, string> from = __from(instance);

            if (null != from) {
                message.From = new MailAddress(from.Item1, from.Item2);
            }

            foreach (Tuple<string, string> to in __to(instance)) {
                message.To.Add(new MailAddress(to.Item1, to.Item2));
            }

            return message;
        }

        /// <summary>
        /// Error and cancellation are checked separately, so a cancelled send that also carries an
        /// error reaches both OnException and OnCancelled. OnComplete runs only when neither
        /// applies. Callback exceptions are swallowed, so the event is always set at the end and
        /// Send is released.
        /// </summary>
        private void SendCompleted(object s, AsyncCompletedEventArgs e)
        {
            if (null != e.Error) 
            { 
                try
                {
                    OnException(e.UserState as T, e.Error);
                }
                catch { /* INGORE */ }
            }

            if (e.Cancelled)
            {
                try
                {
                    OnCancelled(e.UserState as T);
                }
                catch { /* INGORE */}
            }

            if (null == e.Error && !(e.Cancelled))
            {
                try
                {
                    OnComplete(e.UserState as T);
                }
                catch { /* INGORE */ }
            }

            __are.Set();
        }

        #endregion Private Method
    }

    /// <summary>
    /// With the default of false, SendPerAttach is off and Send stores no MailNumber. Clone is a
    /// plain member copy, which covers the single bool field.
    /// </summary>
    public sealed class MailSendOption : ICloneable {
        private bool __sendPerAttach;

        public MailSendOption(bool sendPerAttach = false) {
            __sendPerAttach = sendPerAttach;
        }

        public bool SendPerAttach {
            get { return __sendPerAttach; }
        }

        public object Clone() {
            return (MemberwiseClone());
        }
    }
}
