using System;
using System.IO;
using System.Linq;
using Catalog.App;
using Catalog.App.Component;
using Catalog.App.Component.Mail;
using Catalog.App.Component.Mail.Impl;
using Catalog.Order;
using Catalog.Package;
using Catalog.Package.Zip;
using Catalog.Service;
using Catalog.Service.Component;
using Feather.Core;
using Feather.Core.Net;
using Feather.Core.SetUp;

namespace CatalogServer.Tasks
{
    /// <summary>
    /// The scheduler, run when its execution trigger (ExecutionTriggerService, one row named as the
    /// task) is due: a ship whose map catalogue versions are ahead of what it was sent
    /// (SchedulerTriggerService) and has no send waiting gets a periodic send registered
    /// (SchedulerService); then each waiting send that is due gets, per ship, a package of the
    /// scheduled versions (notice, inventory and map data from the tx services, built by Catalog.App.Component's
    /// PackageFactory and zipped by IonicPackageZipHandler into the "pkg" repository), registered
    /// with the send and mailed to the ship by PackageDeployMailSender.
    /// </summary>
    [Task("SCH")]
    public sealed class DeployTask : DbTask
    {
        IExecutionTriggerService __trigger;
        ISchedulerTriggerService __targets;
        ISchedulerService __scheduler;
        IDeploySetUpService __setup;
        ICatalogTxServiceFactory __tx;
        IPackageFactory __factory;
        PackageDeployMailSender __sender;
        TaskBus<byte[]> __bus;

        public DeployTask(string name, ServerContext context) : base(name, context) { }

        protected override void Open(ServerContext context)
        {
            __trigger = ExecutionTriggerService.New(Connection).Init(Name, Name);
            // It closes its connection after each query, so it gets one of its own.
            __targets = SchedulerTriggerService.New(context.NewSqlConnection("default"));
            __scheduler = SchedulerService.New(Connection).Use(context.Codes());
            __setup = DeploySetUpService.New(Connection);
            __tx = CatalogTxServiceFactory.New(Connection, context.Codes());
            __factory = PackageFactory.New(MapMetadataHeaderProvider.New(context.Codes()), context);
            __sender = new PackageDeployMailSender(TaskContext.GetHost<SmtpHostSetUp>(), TaskContext.GetAuthenticatorAll().First(), __scheduler);
            __sender.Template(MailTemplateFactory<PackageDeployMail>.New(NotificationMailService.New(Connection).SelectTemplate().ToArray()
                .Select(t => new MailTemplateFile(t.Type, context.RepositorySet().Template.GetPath(t.TemplateName)))));
            context.Register(__sender);
            __bus = TaskContext.NewSource<byte[]>().Bus(Name);
        }

        protected override void OnExecute(ServerContext context)
        {
            // qe_send_data_cmd (CatalogCommandRequestor.PackageBuildingRequest): a send packaged and mailed now.
            foreach (var payload in __bus.Receive(n => "qe_send_data_cmd" == n))
            {
                var scheduler = __scheduler.Select(BitConverter.ToInt32(payload, 0), true);
                if (null == scheduler) continue;
                foreach (var target in scheduler.Targets.ToArray()) Send(context, scheduler, target, context.DefaultHolder());
            }
            // qe_send_sch_data_mail (DeployMailRequest, "vslIdx@reqIdx"): the registered package mailed.
            foreach (var payload in __bus.Receive(n => "qe_send_sch_data_mail" == n))
            {
                var idx = System.Text.Encoding.UTF8.GetString(payload).Split('@').Select(int.Parse).ToArray();
                __sender.Send(new PackageDeployMail(idx[1], idx[0]).SetVariable(context).SetVariable(__scheduler).SetVariable(__setup), new MailSendOption());
            }

            if (!__trigger.InTime(Name)) return;
            __trigger.BeginExecution(Name);
            try
            {
                var holder = context.DefaultHolder();
                var wait = context.Codes().SchedulerStatusTypes.Wait.Code;
                using (var query = __scheduler.Query())
                {
                    RegisterLags(context, __targets, __scheduler, query, c => true);

                    foreach (var request in query.SelectRequest(new SendRequestCriteria(-1, status: wait)).ToArray())
                    {
                        var scheduler = __scheduler.Select(request.RequestId, true);
                        if (null == scheduler || !scheduler.InTime(DateTime.Now)) continue;
                        foreach (var target in scheduler.Targets.ToArray())
                        {
                            Send(context, scheduler, target, holder);
                        }
                    }
                }
            }
            finally
            {
                __trigger.EndExecution(Name);
            }
        }

        /// <summary>
        /// A ship whose map catalogues (those <paramref name="take"/> takes) are ahead of what it was
        /// sent and has no send waiting gets a periodic send registered.
        /// </summary>
        internal static void RegisterLags(ServerContext context, ISchedulerTriggerService targets, ISchedulerService scheduler, ISchedulerQuery query, Func<string, bool> take)
        {
            var wait = context.Codes().SchedulerStatusTypes.Wait.Code;
            var types = context.Codes().MessageTypes;
            foreach (var diff in targets.SelectTargets().ToArray())
            {
                // Map catalogues only: notices and inventories are scheduled by their commands.
                var items = diff.Items.Where(i => types.InCatalog(i.CategoryCode) && take(i.CategoryCode)).ToArray();
                if (0 == items.Length || query.SelectRequest(new SendRequestCriteria(-1, status: wait, imo: diff.IMO)).Any()) continue;
                var target = new SchedulerTarget(diff.Info.CustCode, diff.IMO, diff.Info.EmailAddr);
                scheduler.Register(Scheduler.New(-1, SchedulerArg.AsPeriodic()).Target(target)
                    .Catalog(items.Select(i => new DataRequest(i.CategoryCode, i.CatalogVer)))
                    .Sent(target, items.Select(i => new DataRequest(i.CategoryCode, i.SentVer)))
                    .Schedule(target, items.Select(i => new DataRequest(i.CategoryCode, i.CatalogVer)))
                    .Complete(), context.DefaultHolder());
            }
        }

        void Send(ServerContext context, Scheduler scheduler, SchedulerTarget target, Holder holder)
        {
            int reqIdx = scheduler.ReqIdx, vslIdx = Convert.ToInt32(target.RefId);
            __scheduler.PrepareSending(reqIdx, holder, vslIdx);
            ValidationResult result;
            try
            {
                var name = string.Format("P{0}_{1}", reqIdx, vslIdx);
                var folder = context.RepositorySet().Package.GetPath(name);
                Directory.CreateDirectory(folder);

                var package = DataPackage.New(PackageContext.New());
                // Files the data names (notice files) are looked up under the repository root.
                package.Context.InputPath = context.RepositorySet().Root.GetPath(string.Empty);
                package.Context.OutputPath = package.Context.ProbingPath = folder;
                var codes = context.Codes().MessageTypes;
                foreach (var version in scheduler.Versions(target).Select(v => v.GetRangedVersion()))
                {
                    if (codes.InNotice(version.Code))
                    {
                        foreach (var bundle in __tx.Notice().Select(target.IMO, version.FromVersion, version.ToVerion)) __factory.NoticeBuilder(package).Build(bundle);
                    }
                    else if (codes.InInventory(version.Code))
                    {
                        __factory.InventoryBuilder(package).Build(new[] { __tx.Inventory().Select(target.IMO, version.FromVersion, version.HasToVersion ? version.ToVerion : (int?)null) });
                    }
                    else if (codes.InCatalog(version.Code))
                    {
                        __factory.MapBuilder(package).Build(__tx.Map(context.Codes()).Select(version.Code, version.FromVersion, version.HasToVersion ? version.ToVerion : (int?)null));
                    }
                }
                package.GetManifestDesigner().Save(TransferSource.Writable(package.Context.GetProbingPath("manifest.xml")));

                var setting = PackageZipSetting.New();
                setting.InputPath = setting.OutputPath = folder;
                var zip = new IonicPackageZipHandler(setting, context).Compress(name + ".zip", package);
                result = null == zip
                    ? ValidationResult.Failure(Name).Append("package is not built")
                    : __scheduler.RegisterPackage(reqIdx, vslIdx, Path.Combine(folder, name + ".zip"), zip.Files.Count, holder);
                if (result.Valid)
                {
                    result = __sender.Send(new PackageDeployMail(reqIdx, vslIdx).SetVariable(context).SetVariable(__scheduler).SetVariable(__setup), new MailSendOption());
                }
            }
            catch (Exception e)
            {
                result = ValidationResult.Failure(Name).Append(e.Message);
                OnException(context, e);
            }
            // A send the mail sender could not even try (no template, no setup) is failed here;
            // one the mail server refused was failed by the sender itself.
            if (!result.Valid) __scheduler.Failed(reqIdx, holder, vslIdx, result.ToString());
            context.Trace(string.Format("[{0}] send #{1} to {2}: {3}", Name, reqIdx, target.IMO, result));
        }
    }
}
