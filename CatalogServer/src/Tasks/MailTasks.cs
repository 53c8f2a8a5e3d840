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
    public sealed class NotificationMailTask : QueueTask
    {
        NotificationMailSender __sender;

        public NotificationMailTask(string name, ServerContext context) : base(name, context) { }

        protected override void Open(ServerContext context)
        {
            var service = NotificationMailService.New(Connection);
            __sender = new NotificationMailSender(TaskContext.GetHost<SmtpHostSetUp>(), TaskContext.GetAuthenticatorAll().First(), service);
            __sender.Template(MailTemplateFactory<NotificationMail>.New(service.SelectTemplate().ToArray()
                .Select(t => new MailTemplateFile(t.Type, context.RepositorySet().Template.GetPath(t.TemplateName)))));
        }

        protected override bool Handle(ServerContext context, int idx)
        {
            return __sender.Send(new NotificationMail(idx).SetVariable(context), new MailSendOption()).Valid;
        }
    }
}
