using System.Linq;
using Catalog.App.Component;
using Catalog.App.Component.Mail;
using Catalog.App.Component.Mail.Impl;
using Catalog.Service;
using Catalog.Service.Component;
using Feather.Core;
using Feather.Core.SetUp;

namespace CatalogServer.Tasks
{
    /// <summary>
    /// The mail queue (request indexes NotificationMailService puts on it): each request is sent by
    /// NotificationMailSender through the task's SMTP host and authenticator, with the templates
    /// the mail template rows name in the "template" repository.
    /// </summary>
    [Task("SVC")]
    public sealed class NotificationMailTask : QueueTask
    {
        NotificationMailService __service;
        NotificationMailSender __sender;

        public NotificationMailTask(string name, ServerContext context) : base(name, context) { }

        protected override void Open(ServerContext context)
        {
            __service = NotificationMailService.New(Connection);
            __sender = new NotificationMailSender(TaskContext.GetHost<SmtpHostSetUp>(), TaskContext.GetAuthenticatorAll().First(), __service);
            __sender.Template(MailTemplateFactory<NotificationMail>.New(__service.SelectTemplate().ToArray()
                .Select(t => new MailTemplateFile(t.Type, context.RepositorySet().Template.GetPath(t.TemplateName)))));
        }

        protected override bool Handle(ServerContext context, int idx)
        {
            var result = __sender.Send(new NotificationMail(idx).SetVariable(context), new MailSendOption());
            // A mail the sender could not even try (no template, no request) is failed here; one the
            // mail server refused was failed by the sender itself.
            if (!result.Valid) __service.ChangeStatusAsFailed(idx, result.ToString());
            return result.Valid;
        }
    }
}
