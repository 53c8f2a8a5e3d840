/*
 * Records and drives outgoing catalog send jobs, where each job is one request row with per-ship
 * rows, per-version rows, package rows and an append-only trail of process-status rows. Create it
 * through New, then call Use before anything else, since status, type and user codes all come from
 * the CatalogCodes it stores. Register writes a whole job in one transaction over the shared __tx.
 * The state methods all run through ChangeState, which updates request and ship status and appends
 * a status row. Select rebuilds a Scheduler from the stored rows plus the current catalog and sent
 * versions, and Unregister deletes a job that is still waiting.
 */
namespace Catalog.Service.Component
{
    using Catalog.Code;
    using Catalog.Core;
    using Catalog.Domain.Scheduler;
    using Catalog.External;
    using Catalog.Map;
    using Catalog.Order;
    using Galtalix.Data;
    using Galtalix.Data.Builder;
    using Galtalix.Data.Columns;
    using Galtalix.Data.Columns.Common;
    using Galtalix.Data.Core;
    using Galtalix.Data.Definitions;
    using Galtalix.Data.Repository;
    using Feather.Core;
    using Feather.Core.Net;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    public sealed class SchedulerService : ISchedulerService, IDisposable, IAcceptLogger
    {
        /// <summary>
        /// Returned by Name and used to tag every ValidationResult this class produces.
        /// </summary>
        private static readonly string KEY_NM = "service/scheduler";

        /// <summary>
        /// The single connection behind every repository, the transaction object, the raw delete
        /// batch in Unregister and each query object made by Query.
        /// </summary>
        IDbConnection __sqlconn;

        /// <summary>
        /// Null until Use runs; code that reads these cached collections before then throws a
        /// NullReferenceException.
        /// </summary>
        CatalogCodes __codes;
        SchedulerTypes __schTypes;
        SchedulerStatusTypes __schStatusTypes;
        UserTypes __usrTypes;

        /// <summary>
        /// One repository per table, all built on the same connection. __r1 and __r4 are also cast
        /// to IDataPersistence in MergedState to update rows outside any transaction.
        /// </summary>
        IDataRepository<SendRequest> __r1;
        IDataRepository<CatalogVersion> __r2;
        IDataRepository<SentVersion> __r3;
        IDataRepository<SendRequestShip> __r4;
        IDataRepository<SendRequestVersion> __r5;
        IDataRepository<SendRequestPackage> __r6;

        /// <summary>
        /// Shared transactional writer: each writing method calls BeginTransaction, then Commit or
        /// Rollback on this one object, so those methods run one after another and never nest.
        /// </summary>
        ITxObjectDataPersistence __tx;

        ILogger __logger;

        /// <summary>
        /// Table schemas used only by Unregister to build DELETE statements.
        /// </summary>
        TableSchema __scm1 = TableSchema.New(typeof(SendRequest), true);
        TableSchema __scm2 = TableSchema.New(typeof(SendRequestShip), true);
        TableSchema __scm3 = TableSchema.New(typeof(SendRequestVersion), true);
        TableSchema __scm4 = TableSchema.New(typeof(SendRequestPackage), true);

        IEqualityComparer<IVersionData> __ve = new VersionDataEquality();
        /// <summary>
        /// Shared empty sequence that Select passes to Schedule for a ship with no version rows.
        /// </summary>
        IEnumerable<IVersionData> __empty = new IVersionData[] { };

        /// <summary>
        /// Private constructor; only New creates instances, and it does not set the codes, so Use
        /// must follow.
        /// </summary>
        SchedulerService(IDbConnection sqlconn)
        {
            __sqlconn = sqlconn;

            __r1 = DataRepository.Create<SendRequest>(sqlconn);
            __r2 = DataRepository.Create<CatalogVersion>(sqlconn);
            __r3 = DataRepository.Create<SentVersion>(sqlconn);
            __r4 = DataRepository.Create<SendRequestShip>(sqlconn);
            __r5 = DataRepository.Create<SendRequestVersion>(sqlconn);
            __r6 = DataRepository.Create<SendRequestPackage>(sqlconn);

            __tx = DataRepository.CreateTx(sqlconn);
        }


        public static ISchedulerService New(IDbConnection sqlconn)
        {
            return new SchedulerService(sqlconn);
        }
        /// <summary>
        /// Caches the scheduler type, status and user type collections from the codes and returns
        /// this instance, so New(conn).Use(codes) can be chained.
        /// </summary>
        public ISchedulerService Use(CatalogCodes codes)
        {
            __codes = codes;
            __schTypes = __codes.SchedulerTypes;
            __schStatusTypes = __codes.SchedulerStatusTypes;
            __usrTypes = __codes.UserTypes;

            return this;
        }

        public string Name
        {
            get { return KEY_NM; }
        }


        #region [Register]

        /// <summary>
        /// 발송 작업 등록한다.
        /// </summary>
        public ValidationResult Register(Scheduler scheduler, Holder holder)
        {
            try
            {
                // A scheduler with no versions succeeds at once without writing anything, and its
                // result carries no tag, whereas a failure is tagged -1.
                if (!scheduler.AllVersions.Any())
                    return ValidationResult.Success(Name);

                __tx.BeginTransaction();

                // NewSendRequest sets RequestId to -1, and the insert returns the row with its
                // generated id; a non-positive id throws, which sends control to the catch block
                // and the rollback.
                var reqSend = __tx.Insert(NewSendRequest(scheduler.Arg, holder)) as SendRequest;
                if (0 >= reqSend.RequestId)
                    throw new Exception();

                // The new ids go into the caller's scheduler and targets before Commit, and
                // Rollback does not undo these assignments.
                scheduler.ReqIdx = reqSend.RequestId;
                foreach (var target in scheduler.Targets)
                {
                    var reqShip = __tx.Insert(NewSendRequestShip(reqSend.RequestId, target, holder)) as SendRequestShip;
                    if (0 >= reqShip.VslIdx)
                        throw new Exception();

                    // Each target gets its generated ship index in RefId, which later calls accept
                    // as vslIdx.
                    target.RefId = reqShip.VslIdx;
                }

                foreach (var version in scheduler.AllVersions)
                {
                    // For a version flagged as already sent, the existing SentVersion row for that
                    // code and IMO gets the requested version number; if no row exists, nothing is
                    // inserted. An Update that returns false aborts the whole job.
                    if (version.SentVersion)
                    {
                        var info = __tx.Find<SentVersion>(new SentVersionCriteria(version.Request.Code, version.IMO)).FirstOrDefault();
                        if (null != info)
                        {
                            info.Version = version.Request.Version;
                            if (!__tx.Update(info))
                                throw new Exception();
                        }
                    }

                    // A version may be both sent and scheduled; only scheduled ones become version
                    // rows of the request.
                    if (version.Scheduled)
                    {
                        var reqVer = __tx.Insert(NewSendRequestVersion(reqSend.RequestId, version, holder)) as SendRequestVersion;
                        if (0 >= reqVer.Idx)
                            throw new Exception();
                    }
                }

                // The first status row is request-level (vslIdx -1) with status None, while the
                // request and ship rows themselves start in Wait.
                var reqStatus = __tx.Insert(NewSendProcStatus(reqSend.RequestId, -1, __schStatusTypes.None, string.Empty, holder))
                                as SendRequestProcStatus;
                if (0 >= reqStatus.Idx)
                    throw new Exception();

                __tx.Commit();
                return ValidationResult.Success(Name).SetTag(reqSend.RequestId);
            }
            catch (Exception ex)
            {
                // The logger is optional and receives only the stack trace; the caller sees just
                // the -1 tag.
                if (null != __logger)
                    __logger.Exception(ex.StackTrace);

                __tx.Rollback();
                return ValidationResult.Failure(Name).SetTag(-1);
            }
        }
        #endregion [Register]

        #region [Change State]

        /// <summary>
        /// 발송 작업 대기 상태로 변경한다.
        /// </summary>
        public ValidationResult Wait(int reqIdx, Holder holder, int vslIdx = -1)
        {
            // Wait, PrepareSending and Sending differ only in the status passed on; with the
            // default vslIdx of -1, only the request row changes.
            return ChangeState(reqIdx, __schStatusTypes.Wait, holder, vslIdx, string.Empty);
        }
        /// <summary>
        /// 발송 준비중 상태로 변경한다.
        /// </summary>
        public ValidationResult PrepareSending(int reqIdx, Holder holder, int vslIdx = -1)
        {
            return ChangeState(reqIdx, __schStatusTypes.PrepareSending, holder, vslIdx, string.Empty);
        }
        /// <summary>
        /// 발송 작업 발송중 상태로 변경한다.
        /// </summary>
        public ValidationResult Sending(int reqIdx, Holder holder, int vslIdx = -1)
        {
            return ChangeState(reqIdx, __schStatusTypes.Sending, holder, vslIdx, string.Empty);
        }
        /// <summary>
        /// 발송 작업 완료 상태로 변경한다.
        /// </summary>
        public ValidationResult SendCompleted(int reqIdx, Holder holder, int vslIdx = -1)
        {
            // With a ship index, the sent versions are recorded first in their own transaction.
            // UpdateSentVersion logs and rolls back its own failures without reporting them, so
            // the state change below runs either way.
            if (0 < vslIdx)
                UpdateSentVersion(reqIdx, vslIdx, holder);

            return ChangeState(reqIdx, __schStatusTypes.SendCompleted, holder, vslIdx, string.Empty);
        }
        /// <summary>
        /// 전송된 전자 해도 목록을 등록한다.
        /// </summary>
        public ValidationResult RegisterSentVersions(string imo, IEnumerable<SentVersion> sents)
        {
            try
            {
                __tx.BeginTransaction();

                // Loads every sent row of the IMO, keyed by Type. Duplicate Types make
                // ToDictionary throw, which rolls back and returns a failure carrying the
                // exception message.
                var existing = __tx.Find<SentVersion>(new __SentVersionCriteria(string.Empty, imo))
                                   .ToDictionary(i => i.Type, i => i);
                // Items whose Type already exists only get a new Version and ProcTime; other items
                // are inserted exactly as given. The Update result is not checked here, unlike in
                // Register.
                foreach (var item in sents.ToArray())
                {
                    SentVersion exists;
                    if (existing.TryGetValue(item.Type, out exists))
                    {
                        exists.Version = item.Version;
                        exists.ProcTime = DateTime.Now;
                        __tx.Update(exists);
                    }
                    else
                        __tx.Insert(item);
                }

                __tx.Commit();
                return ValidationResult.Success(Name);
            }
            catch (Exception ex)
            {
                __tx.Rollback();
                return ValidationResult.Failure(Name).Append(ex.Message);
            }
        }

        /// <summary>
        /// 전자 해도 발송 패키지 정보를 등록한다.
        /// </summary>
        public ValidationResult RegisterPackage(int reqIdx, int vslIdx, string path, int cnt, Holder holder)
        {
            try
            {
                __tx.BeginTransaction();

                // One package row per call, with the type fixed to "zip" and the given path stored
                // as FileName; the generated id is not checked.
                var pkg = new SendRequestPackage
                {
                    RequestId = reqIdx,
                    VslIdx = vslIdx,
                    PackageType = "zip",
                    FileName = path,
                    FileCount = cnt,
                    RegId = holder.Id,
                    RegIP = holder.IP,
                    RegDate = DateTime.Now
                };

                __tx.Insert(pkg);
                
                __tx.Commit();
                return ValidationResult.Success(Name);
            }
            catch (Exception ex)
            {
                __tx.Rollback();

                if (null != __logger)
                    __logger.Exception(ex.StackTrace);

                return ValidationResult.Failure(Name);
            }
        }

        /// <summary>
        /// 발송 작업 실패 상태로 변경한다.
        /// </summary>
        public ValidationResult Failed(int reqIdx, Holder holder, int vslIdx = -1, string desc = null)
        {
            // A request-wide failure needs vslIdx exactly -1 (ProcFailed), and a ship failure
            // needs a positive vslIdx (PartialFailed). Any other case, such as Failed(5, h, 0) or
            // a reqIdx of 0 or less, returns a failure without touching the database.
            if (0 < reqIdx && -1 == vslIdx)
                return ChangeState(reqIdx, __schStatusTypes.ProcFailed, holder, vslIdx, desc);
            else if (0 < reqIdx && 0 < vslIdx)
                return ChangeState(reqIdx, __schStatusTypes.PartialFailed, holder, vslIdx, desc);

            return ValidationResult.Failure(Name);
        }
        #endregion [Change State]

        #region [Select]
        /// <summary>
        /// Returns null for an unknown request. Otherwise it rebuilds the scheduler as a ranged,
        /// non-catalog-wide job with each ship's targets, sent versions, catalog versions and
        /// scheduled version ranges; each ship row costs two more queries.
        /// </summary>
        public Scheduler Select(int reqIdx, bool detail = false)
        {
            var reqSend = __r1.Find(new SchedulerCriteria(reqIdx, -1)).FirstOrDefault();
            if (null == reqSend)
                return null;

            var scheduler = Scheduler.New(
                reqSend.RequestId,
                SchedulerArg.New(__schTypes.ToFlag(reqSend.RequestType), ToNetworkFlag(reqSend.NetworkType), reqSend.ScheduledTime));
            {
                scheduler.Arg.CatalogAllVersions = false;
                scheduler.Arg.Ranged = true;

                // Version rows store the ship's IMO in CustCode (see NewSendRequestVersion), so
                // grouping by CustCode and looking up by target.IMO matches each ship to its own
                // ranges.
                var dict = __r5.Find(new SchedulerCriteria(reqIdx, -1))
                               .ToLookup(version => version.CustCode,
                                         version => (IVersionData)new RangedDataRequest(version.Type, version.Version, version.Version2));

                foreach (var reqShip in __r4.Find(new SchedulerCriteria(scheduler.ReqIdx, -1)))
                {
                    // One criteria object serves both version lookups for this ship.
                    var criteria = new SchedulerVersionCriteria(reqShip.CustCode, reqShip.IMO);
                    var target = new SchedulerTarget(reqShip.CustCode, reqShip.IMO, reqShip.EmailAddr, reqShip.VslIdx);
                    {
                        scheduler.Target(target);
                        scheduler.Sent(target, SentVersion(criteria));
                        scheduler.Catalog(CatalogVersion(criteria));
                        scheduler.Schedule(target, dict.Contains(target.IMO) ? dict[target.IMO] : __empty);
                    }
                }

                return scheduler.Complete(true);
            }
        }
        /// <summary>
        /// Returns the first ship row with this index, regardless of request, or null if there is
        /// none.
        /// </summary>
        public SchedulerTarget SelectTarget(int vslIdx)
        {
            return __r4.Find(new SchedulerCriteria(-1, vslIdx))
                       .Select(t => new SchedulerTarget(t.CustCode, t.IMO, t.EmailAddr, t.VslIdx))
                       .FirstOrDefault();
        }
        /// <summary>
        /// Returns the first package row for the request and ship pair, or null if there is none.
        /// </summary>
        public SchedulerPackage SelectPackage(int reqIdx, int vslIdx)
        {
            return __r6.Find(new SchedulerCriteria(reqIdx, vslIdx))
                       .Select(pkg => SchedulerPackage.New(pkg.FileName, pkg.FileCount, pkg.PackageType))
                       .FirstOrDefault();
        }
        /// <summary>
        /// With an unknown vslIdx, an empty array is returned instead of null. The version rows
        /// have no ship index, so they are those of the ship row's request kept in its IMO.
        /// </summary>
        public IEnumerable<SchedulerVersion> SelectSchedulerVersion(int vslIdx)
        {
            var target = SelectTarget(vslIdx);
            if (null != target)
            {
                // The ship row is queried a second time here to get its request id; First cannot
                // fail on an empty result because SelectTarget just found that row.
                return __r5.Find(new SchedulerCriteria(__r4.Find(new SchedulerCriteria(-1, vslIdx)).First().SendRequestId, -1))
                           .Where(i => target.IMO.Equals(i.CustCode))
                           .Select(i => new SchedulerVersion(target.CustCode, target.IMO, new DataRequest(i.Type, i.Version)))
                           .ToArray();
            }
            return new SchedulerVersion[0];
        }
        #endregion [Select]

        #region [Unregister]

        /// <summary>
        /// 대기 중인 해도 발송 작업 등록 정보를 삭제한다.
        /// </summary>
        public ValidationResult Unregister(int reqIdx, int vslIdx = -1)
        {
            // A missing request, or one no longer in Wait, returns Success without deleting
            // anything, so a successful result does not mean rows were removed.
            var send = __r1.Find(new SchedulerCriteria(reqIdx, -1)).FirstOrDefault();
            if (null == send || !__schStatusTypes.IsWait(send.Status))
                return ValidationResult.Success(Name);

            try
            {
                var cnt = 0;
                // The same request and ship filter is applied to every delete statement.
                IAssignRepositoryFilter criteria = new SchedulerCriteria(reqIdx, vslIdx);

                var q = SqlQuery.New();
                // The request row itself is deleted only when no positive ship index is given.
                // Ship, version and package rows are always deleted, and process-status rows are
                // not among the deleted tables.
                if (0 >= vslIdx)
                    using (var builder = criteria.Assign(__scm1.DeleteBuilder()))
                        q.AddQuery(builder.NewSqlQuery(ref cnt));

                // The cnt counter is passed by reference through every builder in turn, so each
                // statement continues from where the previous one stopped.
                using (var builder = criteria.Assign(__scm2.DeleteBuilder()))
                using (var builder1 = criteria.Assign(__scm3.DeleteBuilder()))
                using (var builder2 = criteria.Assign(__scm4.DeleteBuilder()))
                    q.AddQuery(builder.NewSqlQuery(ref cnt))
                     .AddQuery(builder1.NewSqlQuery(ref cnt))
                     .AddQuery(builder2.NewSqlQuery(ref cnt));

                // Runs the batch directly on the connection, not through __tx, so a failure is
                // logged and reported but not rolled back here.
                q.NonQuery(__sqlconn);

                return ValidationResult.Success(Name);
            }
            catch (Exception ex)
            {
                if (null != __logger)
                    __logger.Exception(ex.StackTrace);

                return ValidationResult.Failure(Name);
            }
        }
        /// <summary>
        /// 대기 중인 해도 발송 작업 등록 정보를 삭제한다.
        /// </summary>
        public ValidationResult Cancel(int reqIdx, int vslIdx = -1)
        {
            return Unregister(reqIdx, vslIdx);
        }
        #endregion [Unregister]

        #region [Version]
        /// <summary>
        /// Both lookups change the given criteria before searching (catalog search sets HasTorvelin
        /// to true, the sent search to false). One criteria object can therefore be reused for both
        /// calls.
        /// </summary>
        public IEnumerable<IVersionData> CatalogVersion(SchedulerVersionCriteria criteria)
        {
            // Assign binds the criteria to the cached codes, so this must not run before Use.
            criteria.Assign(__codes).HasTorvelin = true;
            return __r2.Find(criteria).Cast<IVersionData>().ToArray();
        }
        public IEnumerable<IVersionData> SentVersion(SchedulerVersionCriteria criteria)
        {
            criteria.Assign(__codes).HasTorvelin = false;
            return __r3.Find(criteria).Cast<IVersionData>().ToArray();
        }
        #endregion [Version]

        /// <summary>
        /// 쿼리
        /// </summary>
        public ISchedulerQuery Query()
        {
            // Each call creates a new query object on the same connection and codes and hands it
            // the current logger, which may be null; the caller disposes it, as MergedState does.
            var query = SchedulerQuery.New(__sqlconn, __codes);
            if (null != query)
                ((IAcceptLogger)query).Accept(__logger);

            return query;
        }

        public void Dispose()
        {
            // Disposes every repository and the transaction object, ignoring exceptions so one
            // failure does not stop the rest. The connection itself is not disposed here.
            foreach (var disposable in new IDisposable[] { __r1, __r2, __r3, __r4, __r5, __r6, __tx })
            {
                if (null != disposable)
                {
                    try
                    {
                        disposable.Dispose();
                    }
                    catch
                    { }
                }
            }
        }
        void IAcceptLogger.Accept(ILogger logger)
        {
            __logger = logger;
        }

        /// <summary>
        /// Maps the stored code to a flag; "102" gives Mobile, "103" gives Satellite, and any other
        /// code gives None.
        /// </summary>
        NetworkType ToNetworkFlag(string code)
        {
            switch (code)
            {
                case "102":
                    return NetworkType.Mobile;
                case "103":
                    return NetworkType.Satellite;
                default:
                    return NetworkType.None;
            }
        }
        /// <summary>
        /// Inverse of ToNetworkFlag, with None giving "100"; an unrecognised stored code therefore
        /// reads as None and is written back as "100".
        /// </summary>
        string ToNetworkString(NetworkType type = NetworkType.None)
        {
            switch (type)
            {
                case NetworkType.Mobile:
                    return "102";
                case NetworkType.Satellite:
                    return "103";
            }
            return "100";
        }

        /// <summary>
        /// In one transaction it updates the request row, updates the ship row when vslIdx is
        /// positive, and always appends a status row, even when the request is missing or no status
        /// changed. Any exception is swallowed without logging, rolled back and returned as
        /// Failure.
        /// </summary>
        ValidationResult ChangeState(int reqIdx, string status, Holder holder, int vslIdx = -1, string desc = null)
        {
            try
            {
                __tx.BeginTransaction();

                // 발송 작업 요청 상태 변경
                var reqSend = __tx.Find<SendRequest>(new SchedulerCriteria(reqIdx, -1)).FirstOrDefault();
                // The request status changes only when it differs, compared case-insensitively,
                // and only then is ProcessTime refreshed; a null stored status throws and the
                // whole call fails.
                if (null != reqSend && !reqSend.Status.Equals(status, StringComparison.InvariantCultureIgnoreCase))
                {
                    reqSend.Status = status;
                    reqSend.ProcessTime = DateTime.Now;

                    if (!__tx.Update(reqSend))
                        throw new Exception();
                }

                // 대상 선박 상태 변경
                if (0 < vslIdx)
                {
                    var reqShip = __tx.Find<SendRequestShip>(new SchedulerCriteria(reqIdx, vslIdx)).FirstOrDefault();
                    // The ship row gets only its status changed; it has no time field to refresh.
                    if (null != reqShip && !reqShip.Status.Equals(status, StringComparison.InvariantCultureIgnoreCase))
                    {
                        reqShip.Status = status;

                        if (!__tx.Update(reqShip))
                            throw new Exception();
                    }
                }

                // 발송 작업 진행 상태 정보 등록
                var reqStatus = __tx.Insert(NewSendProcStatus(reqIdx, vslIdx, status, desc, holder))
                                as SendRequestProcStatus;
                // Only a negative generated id aborts here, whereas Register also rejects zero.
                if (0 > reqStatus.Idx)
                    throw new Exception();

                __tx.Commit();
                return ValidationResult.Success(Name);
            }
            catch (Exception)
            {
                __tx.Rollback();
                return ValidationResult.Failure(Name);
            }
        }

        #region[New Data Schema]
        /// <summary>
        /// RequestId -1 is replaced by the generated id on insert; every new request starts in
        /// Wait.
        /// </summary>
        SendRequest NewSendRequest(SchedulerArg arg, Holder holder)
        {
            return new SendRequest
            {
                RequestId = -1,
                RequestType = __schTypes.ToString(arg.Type),
                NetworkType = ToNetworkString(arg.Network),
                ScheduledTime = arg.RequestTime,
                Status = __schStatusTypes.Wait,
                RegId = holder.Id,
                RegIP = holder.IP,
                RegDate = DateTime.Now
            };
        }
        /// <summary>
        /// VslIdx and RefId start at -1; Register replaces VslIdx with the generated index and
        /// copies it into the target's RefId.
        /// </summary>
        SendRequestShip NewSendRequestShip(int reqIdx, SchedulerTarget data, Holder holder)
        {
            return new SendRequestShip
            {
                VslIdx = -1,
                SendRequestId = reqIdx,
                EmailAddr = data.EmailAddr,
                CustCode = data.CustCode,
                IMO = data.IMO,
                Status = __schStatusTypes.Wait,
                RefId = -1,
                RegId = holder.Id,
                RegIP = holder.IP,
                RegDate = DateTime.Now
            };
        }
        /// <summary>
        /// The requested range becomes Version and Version2, and CustCode holds the ship's IMO with
        /// an IMO user-type Subtype, which is how Select and SelectSchedulerVersion match rows to
        /// ships.
        /// </summary>
        SendRequestVersion NewSendRequestVersion(int reqIdx, SchedulerVersion req, Holder holder)
        {
            var version = req.GetRangedVersion();
            return new SendRequestVersion
            {
                Idx = -1,
                Type = req.Request.Code,
                Subtype = __usrTypes.IMO,
                CustCode = req.IMO,
                SendRequestId = reqIdx,
                Version = version.FromVersion,
                Version2 = version.ToVerion,
                RegId = holder.Id,
                RegIP = holder.IP,
                RegDate = DateTime.Now
            };
        }
        /// <summary>
        /// A vslIdx of -1 marks a request-level entry; ProcessTime and RegDate are read from the
        /// clock separately.
        /// </summary>
        SendRequestProcStatus NewSendProcStatus(int reqIdx, int vslIdx, string status, string desc, Holder holder)
        {
            return new SendRequestProcStatus
            {
                Idx = -1,
                RequestId = reqIdx,
                VslIdx = vslIdx,
                Status = status,
                ProcessTime = DateTime.Now,
                Description = desc,
                RegId = holder.Id,
                RegIP = holder.IP,
                RegDate = DateTime.Now
            };
        }
        #endregion[New Data Schema]

        #region [Update SendRequestVersion]
        /// <summary>
        /// Returns every version row of the request, not filtered by ship.
        /// </summary>
        IEnumerable<SendRequestVersion> SelectVersion(int reqIdx)
        {
            return __r5.Find(new SchedulerCriteria(reqIdx, -1));
        }
        /// <summary>
        /// Catalog and sent versions for the ship are read before the transaction starts. Each of
        /// the request's version rows then updates the matching sent row or inserts a new one. A
        /// missing catalog entry throws a NullReferenceException, so the whole batch is rolled
        /// back, logged and not reported to the caller.
        /// </summary>
        void UpdateSentVersion(int reqIdx, int vslIdx, Holder holder)
        {
            var target = SelectTarget(vslIdx);
            if (null != target)
            {
                var criteria = new SchedulerVersionCriteria(target.CustCode, target.IMO);
                var catalogs = CatalogVersion(criteria);
                var sents = SentVersion(criteria);

                var versions = SelectVersion(reqIdx);
                try
                {
                    __tx.BeginTransaction();
                    foreach (var version in versions.ToArray())
                    {
                        // The catalog match ignores case, but the sent match below is
                        // case-sensitive.
                        var catalog = catalogs.FirstOrDefault(item => item.Code.Equals(version.Type, StringComparison.InvariantCultureIgnoreCase)) as CatalogVersion;
                        var sent = sents.FirstOrDefault(i => i.Code.Equals(version.Type)) as SentVersion;
                        if (null != sent)
                        {
                            sent.Version = GetValidVersion(version, catalog);
                            sent.ProcTime = DateTime.Now;

                            // A false Update is not an error; it only skips the trace line.
                            if (__tx.Update(sent) && null != __logger)
                                __logger.Trace(string.Format("[{0}] Idx={1} | {2} is updated.", Name, version.Idx, version.Subtype));
                        }
                        else
                        {
                            var data = __tx.Insert(new SentVersion
                            {
                                Type = catalog.Type,
                                Subtype = __usrTypes.IMO,
                                CustCode = target.IMO,
                                Version = GetValidVersion(version, catalog),
                                RegId = holder.Id,
                                RegIP = holder.IP,
                                RegDate = DateTime.Now
                            });

                            if (null != __logger)
                                __logger.Trace(string.Format("[{0}] Idx={1} | {2} is inserted.", Name, version.Idx, version.Subtype));
                        }
                    }

                    __tx.Commit();
                }
                catch (Exception ex)
                {
                    if (null != __logger)
                        __logger.Exception(ex.StackTrace);

                    __tx.Rollback();
                }
            }
        }
        /// <summary>
        /// A Version2 of -1 means an open range, so the catalog version is used; otherwise the
        /// lower of the two applies. For example, Version2 7 with catalog 5 gives 5, Version2 3
        /// with catalog 5 gives 3, and Version2 -1 with catalog 5 gives 5.
        /// </summary>
        int GetValidVersion(SendRequestVersion version, CatalogVersion catalog)
        {
            int valid = version.Version2;
            if (-1 == valid)
                valid = catalog.Version;
            else
                valid = Math.Min(catalog.Version, version.Version2);

            return valid;
        }
        #endregion [Update SendRequestVersion]

        /// <summary>
        /// Marks the request and the first ship row whose IMO matches (ignoring case) as merged and
        /// stores refId on that ship row. No status row is appended and ProcessTime is unchanged.
        /// </summary>
        public ValidationResult MergedState(int reqIdx, string imo, int refId)
        {
            using (var query = Query())
            {
                var reqSend = query.SelectRequest(reqIdx);
                var reqShip = query.SelectReqShipByReqIdx(reqIdx)
                                   .FirstOrDefault(i => i.IMO.Equals(imo, StringComparison.InvariantCultureIgnoreCase));

                if (null != reqSend && null != reqShip)
                {
                    reqSend.Status = __codes.SchedulerStatusTypes.ScheduleMerged.Code;
                    reqShip.Status = __codes.SchedulerStatusTypes.ScheduleMerged.Code;
                    reqShip.RefId = refId;

                    // These updates run outside any transaction; the ship update runs only if the
                    // request update returned true, so a failure there leaves the request already
                    // marked as merged.
                    if (((IDataPersistence<SendRequest>)__r1).Update(reqSend) && ((IDataPersistence<SendRequestShip>)__r4).Update(reqShip))
                        return ValidationResult.Success(Name);
                }

                // The checks run in this order, so a missing request is reported even when the
                // ship is also missing.
                if (null == reqSend)
                    return ValidationResult.Failure(Name).Append(string.Format("Send request information {0} is not found.", reqIdx));

                if (null == reqShip)
                    return ValidationResult.Failure(Name).Append(string.Format("Target ship information {0} | IMO={1} is not found.", reqIdx, imo));

                return ValidationResult.Failure(Name).Append("Merge state update is failed.");
            }
        }

        /// <summary>
        /// Filters sent rows by exact Type and CustCode, with both values kept in Storage under S0
        /// and S1; a value that was never set reads as an empty string.
        /// </summary>
        class SentVersionCriteria : Criteria
        {
            public SentVersionCriteria(string typecd, string code)
            {
                Storage.SetWhenNull("S0", typecd)
                       .SetWhenNull("S1", code);
            }
            protected override SqlQueryBuilder Assign(SqlQueryBuilder builder)
            {
                builder.Where.AddClause(qr => qr.Equals(b => b.Column<SentVersion>(o => o.Type), Type));
                builder.Where.AddClause(qr => qr.Equals(b => b.Column<SentVersion>(o => o.CustCode), CustCode));
                return builder;
            }

            internal string Type { get { return Storage.Get("S0", string.Empty); } }
            internal string CustCode { get { return Storage.Get("S1", string.Empty); } }
        }
        #region [VersionDataEquality]
        class VersionDataEquality : IEqualityComparer<IVersionData>
        {
            public VersionDataEquality()
            { }

            public bool Equals(IVersionData x, IVersionData y)
            {
                return x.Code.Equals(y.Code, StringComparison.InvariantCultureIgnoreCase);
            }
            public int GetHashCode(IVersionData obj)
            {
                return obj.Code.GetHashCode();
            }

        }
        #endregion [VersionDataEquality]
    }
}
