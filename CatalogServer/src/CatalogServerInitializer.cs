using System.Configuration;
using System.Linq;
using Catalog.App.Component;
using Catalog.Code;
using Catalog.Service;
using Catalog.Service.Component;
using Feather.Core;
using Feather.Core.SetUp;
using Feather.Messaging;
using Galtalix.Data;

namespace CatalogServer
{
    /// <summary>
    /// Puts into the context what the tasks and the Catalog.App.Component parts read from it: the repository folders
    /// (setup data "repository_root" and "repository:&lt;key&gt;"), the holder ("holder_id",
    /// "holder_ip"), the codes and the ERP selector (SelectorT rows of type "erp_selector_type")
    /// from the "default" database, and one shared in-memory provider for each memory queue.
    /// </summary>
    public sealed class CatalogServerInitializer : IServerInitializer
    {
        public const string ERP_SELECTOR = "__erp_selector__";
        const string REPOSITORY = "repository:";

        public void Init(ServerContext context)
        {
            var setup = context.GetVariable<ServerSetUp>();
            string Data(string id) => (setup.FindData(id) ?? new SetUpData(id, string.Empty)).Value.ToString();

            var repositories = CatalogRepositorySet.New(setup.Data.Where(d => d.Id.StartsWith(REPOSITORY))
                .Select(d => d.Id.Substring(REPOSITORY.Length) + ":" + d.Value), context);
            repositories.SetRoot(Data("repository_root"));
            context.SetVariable("__repositories__", repositories);
            context.SetVariable("__holder__", new Holder(Data("holder_id"), Data("holder_ip")));

            using (var conn = context.NewSqlConnection("default"))
            {
                conn.Open();
                context.SetVariable("__codes__", CatalogCodes.New(CodeQueryService.New(conn), context));
                var type = Data("erp_selector_type");
                context.SetVariable(ERP_SELECTOR, PersistenceSelectorService.New(conn)
                    .Select(new PersistenceSelectorCriteria(type: type)).FirstOrDefault() ?? PersistenceSelector.New(type));
            }

            // Mono's configuration reader is not safe for a first read from several threads at once:
            // the mail section (read by each SmtpClient the mail tasks make) is read here first.
            ConfigurationManager.GetSection("system.net/mailSettings/smtp");

            // Registered before the tasks start, so a sender and its receiver share one queue.
            var factory = MessageProviderFactory.New<byte[]>(1024);
            context.SetVariable("__message_provider__", factory);
            foreach (var queue in setup.Queues.Where(q => q.Use && QueueType.Memory == q.Type))
            {
                context.SetVariable(queue.Id, factory.InMemory(queue.Id, context.ServerCancellationToken));
            }
        }
    }
}
