using System;
using System.IO;
using System.Linq;
using Catalog.App.Component;
using Catalog.App.Component.Ftp;
using Catalog.Domain.Owner;
using Catalog.Domain.Scheduler;
using Catalog.Map;
using Catalog.Map.Hash;
using Catalog.Map.Model;
using Catalog.Map.Resolver;
using Catalog.Service;
using Catalog.Service.Component;
using Catalog.Service.Domain;
using Feather.Core;
using Feather.Core.Net;
using Feather.Core.SetUp;
using Feather.Messaging;

namespace CatalogServer.Tasks
{
    /// <summary>
    /// Names the table set of a catalogue directory after its edition (CatalogDir.GetEdition), as
    /// MapTableSet names its own after the day.
    /// </summary>
    public sealed class EditionIssuer : IIssuer
    {
        readonly string __edition;

        public EditionIssuer(CatalogDir dir) { __edition = dir.GetEdition(); }

        public string Issue(object obj) { return obj + "_" + __edition; }
    }

    /// <summary>
    /// A step of the vendor catalogue update: each command names a catalogue directory row
    /// (CatalogService); a step that fails marks the row failed and queues its failure mail (C440)
    /// to the person in charge (setup data "default_pic_addr"). A command for a row that is not in
    /// the state the step takes is refused and changes nothing.
    /// </summary>
    public abstract class CatalogStepTask : DbTask
    {
        protected CatalogStepTask(string name, ServerContext context) : base(name, context) { }

        protected TaskBus<byte[]> Bus { get; private set; }
        protected NotificationMailService Mails { get; private set; }
        protected CatalogCommandRequestor Commands { get; private set; }
        CatalogService __catalog;

        /// <summary>The row index and the auto flag a command carries.</summary>
        protected virtual Tuple<int, bool> Resolve(byte[] payload) { return Tuple.Create(BitConverter.ToInt32(payload, 0), false); }

        /// <summary>Whether the row is in the state this step takes (CatalogDir's state properties).</summary>
        protected abstract bool Takes(CatalogDir dir);

        protected abstract ValidationResult Step(ServerContext context, CatalogService catalog, CatalogDir dir, bool auto);

        protected override void Open(ServerContext context)
        {
            Bus = TaskContext.NewSource<byte[]>().Bus(Name);
            Mails = NotificationMailService.New(Connection);
            Mails.Use(Bus);
            Commands = CatalogCommandRequestor.New(MessageSource<byte[]>.New(context.GetVariable<ServerSetUp>().Queues, 1024, context));
            __catalog = CatalogService.New(string.Empty, Connection);
        }

        protected override void OnExecute(ServerContext context)
        {
            foreach (var command in Bus.Receive().Select(Resolve))
            {
                var dir = __catalog.Select(command.Item1);
                if (null == dir || !Takes(dir))
                {
                    context.Trace(string.Format("[{0}] #{1}: refused, the row is {2}.", Name, command.Item1, null == dir ? "missing" : dir.Status));
                    continue;
                }
                ValidationResult result;
                try
                {
                    result = Step(context, __catalog, dir, command.Item2);
                }
                catch (Exception e)
                {
                    OnException(context, e);
                    result = ValidationResult.Failure(Name).Append(e.Message);
                }
                if (!result.Valid)
                {
                    __catalog.Failed(command.Item1);
                    Mails.CatalogUpdateFailure(context.DefaultPicAddr(), new NeedFactorCollection { new NeedFactor(Name, result.ToString()) }, context.DefaultHolder(), command.Item1.ToString());
                }
                context.Trace(string.Format("[{0}] #{1}: {2}", Name, command.Item1, result));
            }
        }
    }

    /// <summary>
    /// Step 1. When its execution trigger (one row named as the task) is due, the vendor FTP (the
    /// task's FTP host, folder "XML Catalogues") is watched: each directory not yet known is
    /// nominated as a UKHO catalogue and announced by mail (C410). qe_ukho_catalog_update_mail
    /// (DownloadFtpRequest): a directory that holds the files its catalogue needs (CanDownload) is
    /// downloaded into the repository of its category code and accepted.
    /// </summary>
    [Task("SVC")]
    public sealed class CatalogDownloadTask : CatalogStepTask
    {
        IExecutionTriggerService __trigger;
        FtpHostSetUp __host;
        Authenticator __auth;

        public CatalogDownloadTask(string name, ServerContext context) : base(name, context) { }

        protected override void Open(ServerContext context)
        {
            base.Open(context);
            __trigger = ExecutionTriggerService.New(Connection).Init(Name, Name);
            __host = TaskContext.GetHost<FtpHostSetUp>();
            __auth = TaskContext.GetAuthenticatorAll().First();
        }

        protected override void OnExecute(ServerContext context)
        {
            base.OnExecute(context);
            if (!__trigger.InTime(Name)) return;
            __trigger.BeginExecution(Name);
            try
            {
                using (var watcher = new FtpWatcher(__host, __auth))
                using (var catalog = CatalogService.New(context.Codes().MessageTypes.UKHO.Code, Connection))
                {
                    foreach (var dir in catalog.CandidateDir(watcher.GetDirs().ToArray()).ToArray())
                    {
                        var idx = catalog.Nominate(dir, context.DefaultHolder());
                        if (0 < idx) Mails.CatalogUpdate(context.DefaultPicAddr(), context.DefaultHolder(), idx.ToString());
                        context.Trace(string.Format("[{0}] {1} nominated: #{2}.", Name, dir, idx));
                    }
                }
            }
            finally
            {
                __trigger.EndExecution(Name);
            }
        }

        protected override bool Takes(CatalogDir dir) { return dir.IsNominated; }

        protected override ValidationResult Step(ServerContext context, CatalogService catalog, CatalogDir dir, bool auto)
        {
            using (var watcher = new FtpWatcher(__host, __auth))
            using (var downloader = new FtpFileDownloader(__host, __auth))
            {
                if (!CatalogService.New(dir.CategoryCode, Connection).CanDownload(watcher.GetFiles(dir.Dir).ToArray()))
                    return ValidationResult.Failure(Name).Append("the directory lacks files of the catalogue");
                ((IAcceptLogger)downloader).Accept(context);
                var result = downloader.Execute(dir.Dir, context.RepositorySet().Get(dir.CategoryCode));
                if (result.AnyFailure) return ValidationResult.Failure(Name).Append(string.Join("; ", result.Files.Where(f => !f.Success).Select(f => f.Name + ": " + f.Description)));
                return catalog.AcceptNominate(dir) ? ValidationResult.Success(Name) : ValidationResult.Failure(Name);
            }
        }
    }

    /// <summary>
    /// Step 2. qe_source_map_update (SourceMapBatchRequest, "idx|auto"): the downloaded files are
    /// resolved into maps (the UKHO resolver of CatalogResolverFactory), their hashes computed
    /// (MapObjectHashCalculator) for the change set to compare, and loaded into the table set
    /// of the directory (MapBatchService); the row is prepared for its change set, which "auto"
    /// requests at once.
    /// </summary>
    [Task("SVC")]
    public sealed class SourceMapTask : CatalogStepTask
    {
        public SourceMapTask(string name, ServerContext context) : base(name, context) { }

        protected override Tuple<int, bool> Resolve(byte[] payload) { return SourceMapPayloadFactory.CreateResolver().Resolve(payload); }

        protected override bool Takes(CatalogDir dir) { return dir.IsAcceptNominated; }

        /// <summary>The maps the directory's downloaded files resolve to, with their hashes.</summary>
        public static MapObject[] Maps(ServerContext context, CatalogDir dir)
        {
            var hash = MapObjectHashCalculator.New();
            using (var resolver = CatalogResolverFactory.New(MapMetadataHeaderProvider.New(context.Codes()), context).New(Vendor.UKHO, ResolverInput.Xml))
                return Directory.GetFiles(context.RepositorySet().Get(dir.CategoryCode).GetPath(dir.Dir))
                    .SelectMany(f => resolver.Resolve(TransferSource.ReadOnly(f))).Select(hash.Compute).ToArray();
        }

        protected override ValidationResult Step(ServerContext context, CatalogService catalog, CatalogDir dir, bool auto)
        {
            using (var batch = MapBatchService.New(new EditionIssuer(dir), Connection, context))
            {
                var result = batch.Update(Maps(context, dir));
                if (result.Valid && catalog.ChangeSetUpdatePrepared(dir) && auto) Commands.ChangeSetUpdateRequest(dir.Idx);
                return result;
            }
        }
    }

    /// <summary>
    /// Step 3. qe_change_set_update (ChangeSetUpdateRequest): the change set from the table set of
    /// the previous version's directory (none for the first) to this one's (ChangeSetBundleService)
    /// is stored under a new version of the catalogue (MapChangeSetService), granted to the row. A
    /// previous row without a granted version (one that failed) counts as none. The start and the
    /// end are mailed (C420, C430) as the other catalogue mails are.
    /// </summary>
    [Task("SVC")]
    public sealed class ChangeSetTask : CatalogStepTask
    {
        public ChangeSetTask(string name, ServerContext context) : base(name, context) { }

        protected override bool Takes(CatalogDir dir) { return dir.IsChangeSetUpdatePrepared; }

        protected override ValidationResult Step(ServerContext context, CatalogService catalog, CatalogDir dir, bool auto)
        {
            if (catalog.ChangeSetUpdating(dir)) Mails.StartCatalogUpdate(context.DefaultPicAddr(), context.DefaultHolder(), dir.Idx.ToString());
            var previous = catalog.SelectPrevious(dir.Idx);
            if (null != previous && 1 > previous.Version) previous = null;
            var bundle = ChangeSetBundleService.New(Connection, context)
                .GetChangeSet(null == previous ? null : new MapTableSet(new EditionIssuer(previous)), new MapTableSet(new EditionIssuer(dir)));
            bundle.Type = dir.CategoryCode;
            using (var tx = MapTxService.New(Connection, context.Codes())) bundle.Version = tx.NewVersion(dir.CategoryCode, context.DefaultHolder());
            var result = MapChangeSetService.New(bundle.Version, Connection, context).Update(bundle);
            if (!(result.Valid && catalog.GrantSysVer(dir, bundle.Version) && catalog.ChangeSetUpdated(dir))) return ValidationResult.Failure(Name).Append(result.ToString());
            Mails.CompleteCatalogUpdate(context.DefaultPicAddr(), context.DefaultHolder(), dir.Idx.ToString());
            return result;
        }
    }

    /// <summary>
    /// Step 4. qe_change_set_cache_update (ChangeSetCacheUpdateRequest): the maps of the change set
    /// stored under the directory's version (MapTxService) are written in the internal format to
    /// a cache file in the repository of its category and registered (MapCacheService), where
    /// CacheMapSelector reads them. Only a row whose change set is updated is taken.
    /// </summary>
    [Task("SVC")]
    public sealed class MapCacheTask : QueueTask
    {
        ICatalogQueryService __catalog;
        MapCacheService __cache;

        public MapCacheTask(string name, ServerContext context) : base(name, context) { }

        protected override void Open(ServerContext context)
        {
            __catalog = CatalogService.New(Connection);
            __cache = MapCacheService.New(Connection);
            context.Register(__cache);
        }

        protected override bool Handle(ServerContext context, int idx)
        {
            var dir = __catalog.Select(idx);
            if (null == dir || !dir.IsChangeSetUpdated) return false;
            var path = context.RepositorySet().Get(dir.CategoryCode).GetPath(__cache.GetMapCacheFileName(dir.CategoryCode, dir.Version));
            using (var tx = MapTxService.New(Connection, context.Codes()))
            using (var builder = CatalogBuilder.New(tx.Select(dir.CategoryCode, dir.Version, dir.Version), MapMetadataHeaderProvider.New(context.Codes()).GetBuilder(Vendor.Internal)))
            using (builder.Build(TransferSource.Writable(path))) { }
            var holder = context.DefaultHolder();
            return __cache.Register(new MapCache { CategoryCode = dir.CategoryCode, Version = dir.Version, Path = path, RegId = holder.Id, RegIP = holder.IP }).Valid;
        }
    }

    /// <summary>
    /// Step 5. qe_sch_send_data_req (SchedulerRequest): the ships behind the directory's catalogue
    /// get their sends registered now, as the deploy trigger registers them. Only a row whose change
    /// set is updated is taken.
    /// </summary>
    [Task("SCH")]
    public sealed class SchedulerRequestTask : QueueTask
    {
        ICatalogQueryService __catalog;
        ISchedulerTriggerService __targets;
        ISchedulerService __scheduler;

        public SchedulerRequestTask(string name, ServerContext context) : base(name, context) { }

        protected override void Open(ServerContext context)
        {
            __catalog = CatalogService.New(Connection);
            // It closes its connection after each query, so it gets one of its own.
            __targets = SchedulerTriggerService.New(context.NewSqlConnection("default"));
            __scheduler = SchedulerService.New(Connection).Use(context.Codes());
        }

        protected override bool Handle(ServerContext context, int idx)
        {
            var dir = __catalog.Select(idx);
            if (null == dir || !dir.IsChangeSetUpdated) return false;
            var code = dir.CategoryCode;
            using (var query = __scheduler.Query()) DeployTask.RegisterLags(context, __targets, __scheduler, query, c => code == c);
            return true;
        }
    }
}
