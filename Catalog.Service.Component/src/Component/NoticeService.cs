/*
 * Stores notices with their attached files in permanent tables, and stages copies of them under a
 * token in transient tables for delivery to ship recipients. Register, Update and the Unregister
 * overloads change the permanent rows, either through the shared transaction object or as one
 * batched delete query. Nominate copies notices and files into the staged tables under a token and
 * writes one relation row per recipient setup. AcceptNominate then asks the version provider for a
 * version per relation and records it on the relation and in the catalog version table, and
 * Schedule creates or reschedules a send request per relation from that version. Unnominate
 * removes staged rows by token, and every repository, helper service and query shares the one
 * connection given to New.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Catalog.Code;
using Catalog.Core;
using Catalog.Domain.Owner;
using Catalog.Domain.Scheduler;
using Catalog.Service.Domain;
using Galtalix.Data;
using Galtalix.Data.Builder;
using Galtalix.Data.Builder.Join;
using Galtalix.Data.Columns.Common;
using Galtalix.Data.Definitions;
using Galtalix.Data.Repository;
using Feather.Core;
using Feather.Core.Data;
using Feather.Core.Net;
using Feather.Messaging;

namespace Catalog.Service.Component
{
    /// <summary>
    /// Errors are logged only after IAcceptLogger.Accept has supplied a logger; until then each
    /// catch block still returns a failure or rolls back, but nothing is logged.
    /// </summary>
    public sealed class NoticeService : INoticeService, IAcceptLogger, IDisposable
    {
        #region Fields
        /// <summary>
        /// Code tables given at construction; the message, scheduler and user type sets below are
        /// read from them once in the constructor and used to build type codes and classify
        /// targets.
        /// </summary>
        private CatalogCodes __codes;
        private MessageTypes __msgTypes;
        private SchedulerTypes __schTypes;
        private UserTypes __usrTypes;
        /// <summary>
        /// Shared by every repository, the transaction object, the helper services and the raw
        /// queries; Dispose does not dispose it, so the caller keeps ownership of the connection.
        /// </summary>
        private IDbConnection __sqlconn;
        /// <summary>
        /// __r1 and __r2 hold permanent notices and their files, linked by the file's PIdx to the
        /// notice's Idx.
        /// </summary>
        private IDataRepository<NoticeT> __r1;
        private IDataRepository<NoticeFileT> __r2;
        /// <summary>
        /// __r3 and __r4 hold staged copies of notices and files keyed by token; Nominate writes
        /// them through __txobj, so these repositories are only read.
        /// </summary>
        private IDataRepository<TxNotice> __r3;
        private IDataRepository<TxNoticeFile> __r4;
        /// <summary>
        /// Relation rows (token, customer, IMO, address, version, request) are read and written
        /// directly, outside any transaction.
        /// </summary>
        private IDataRepository<TxNoticeRel> __r5;
        private IDataRepository<CatalogVersion> __r6;
        private IDataRepository<SendRequest> __r7;
        /// <summary>
        /// Bracketed by BeginTransaction with Commit or Rollback in Register, Unregister(NoticeT),
        /// Update and Nominate, so the rows written inside each of those calls commit or roll back
        /// together.
        /// </summary>
        private ITxObjectDataPersistence __txobj;
        private IDeploySetUpService __deploy;
        private ISchedulerService __scheduler;
        private IRequestVersion __provider;
        private ILogger __log;
        /// <summary>
        /// This builder and resolver pair turns a (token, SchedulerArg) tuple into bytes and back;
        /// GetBuilder and GetResolver return these same instances on every call.
        /// </summary>
        private IBuilder<Tuple<Guid, SchedulerArg>, byte[]> __builder = new SchedulerArgBuilder();
        private IResolver<byte[], Tuple<Guid, SchedulerArg>> __resolver = new SchedulerArgResolver();

        // service-code
        private static readonly string KEY_NM = @"@service/notice";

        // table-schema
        private static readonly TableSchema
            __scmNtc        = TableSchema.New(typeof(NoticeT), true),
            __scmNtcFile    = TableSchema.New(typeof(NoticeFileT), true),

            __scmNtcTx      = TableSchema.New(typeof (TxNotice), true),
            __scmNtcFileTx  = TableSchema.New(typeof(TxNoticeFile), true),
            __scmNtcRelTx   = TableSchema.New(typeof(TxNoticeRel), true);
        #endregion

        #region Constructors
        /// <summary>
        /// Private, so instances come only from New; each repository and helper is created here
        /// against the same connection.
        /// </summary>
        private NoticeService(IDbConnection sqlconn, CatalogCodes codes)
        {
            __sqlconn = sqlconn;

            __codes     = codes;
            __msgTypes  = __codes.MessageTypes;
            __usrTypes  = __codes.UserTypes;
            __schTypes  = __codes.SchedulerTypes;

            // All seven repositories are created with the System.Data.SqlClient provider name, so
            // the generated SQL targets SQL Server.
            __r1 = DataRepository.Create<NoticeT>(__sqlconn, sqlProviderName: "System.Data.SqlClient");
            __r2 = DataRepository.Create<NoticeFileT>(__sqlconn, sqlProviderName: "System.Data.SqlClient");
            __r3 = DataRepository.Create<TxNotice>(__sqlconn, sqlProviderName: "System.Data.SqlClient");
            __r4 = DataRepository.Create<TxNoticeFile>(__sqlconn, sqlProviderName: "System.Data.SqlClient");
            __r5 = DataRepository.Create<TxNoticeRel>(__sqlconn, sqlProviderName: "System.Data.SqlClient");
            __r6 = DataRepository.Create<CatalogVersion>(__sqlconn, sqlProviderName: "System.Data.SqlClient");
            __r7 = DataRepository.Create<SendRequest>(__sqlconn, sqlProviderName: "System.Data.SqlClient");
            __txobj = DataRepository.CreateTx(__sqlconn);

            __deploy = DeploySetUpService.New(__sqlconn);
            // The scheduler is given the same code tables, so request types it reads and writes
            // use the same scheduler type codes as this class.
            __scheduler = SchedulerService.New(__sqlconn).Use(__codes);
            __provider = VersionProvider.New(__sqlconn);
        }
        #endregion

        public static NoticeService New(IDbConnection sqlconn, CatalogCodes codes)
        {
            return new NoticeService(sqlconn, codes);
        }

        #region Public Methods

        #region Selects for NoticeT & NoticeFileT
        /// <summary>
        /// Paged read of every notice; index, maxRows and maxBlock pass straight to the repository.
        /// </summary>
        public Block<NoticeT> SelectAll(int index, int maxRows, int maxBlock)
        {
            return __r1.FindAll(index, maxRows, maxBlock);
        }

        /// <summary>
        /// Returns null when no notice has this index.
        /// </summary>
        public NoticeT Select(int idx)
        {
            return __r1.Find(new NoticeCriteria(null, idxs : new int[] { idx })).FirstOrDefault();
        }

        /// <summary>
        /// Builds one SELECT of all columns with an IN clause over the given indexes; idxs is
        /// enumerated once by ToArray.
        /// </summary>
        public IEnumerable<NoticeT> Select(IEnumerable<int> idxs)
        {
            using (var builder = __scmNtc.SelectBuilder())
            {
                builder.RegisterAll();
                builder.Where.AddClause(qr => qr.In(b => b.Column<NoticeT>(o => o.Idx), idxs.ToArray()));

                return builder.NewSqlQuery().ToObject<NoticeT>(__sqlconn);
            }
        }

        /// <summary>
        /// A null criteria yields an empty list instead of an unfiltered query.
        /// </summary>
        public IEnumerable<NoticeT> Select(NoticeCriteria criteria)
        {
            if (null == criteria)
                return new List<NoticeT>();

            return __r1.Find(criteria);
        }

        /// <summary>
        /// A null criteria yields an empty block with zero count instead of an unfiltered page.
        /// </summary>
        public Block<NoticeT> Select(NoticeCriteria criteria, int index, int maxRows, int maxBlock)
        {
            if (null == criteria)
                return new Block<NoticeT>(0, 0L, new List<NoticeT>(0));

            return __r1.Find(criteria, index, maxRows, maxBlock);
        }

        /// <summary>
        /// A null or empty customer code yields an empty list instead of a query.
        /// </summary>
        public IEnumerable<NoticeT> SelectByOwner(string custcd)
        {
            if (string.IsNullOrEmpty(custcd))
                return new List<NoticeT>(0);

            return __r1.Find(new NoticeCriteria(custcd:custcd));
        }

        public Block<NoticeT> SelectByOwner(string custcd, int index, int maxRows, int maxBlock)
        {
            if (string.IsNullOrEmpty(custcd))
                return new Block<NoticeT>(0, 0L, new List<NoticeT>(0));

            return __r1.Find(new NoticeCriteria(custcd: custcd), index, maxRows, maxBlock);
        }

        /// <summary>
        /// Only the idx filter applies, since NoticeFileCriteria ignores the parent index whenever
        /// idx is set.
        /// </summary>
        public NoticeFileT SelectFile(int idx)
        {
            return __r2.Find(new NoticeFileCriteria(idx:idx)).FirstOrDefault();
        }

        /// <summary>
        /// Fetches the files of many notices in one IN query on PIdx; Nominate groups the result by
        /// PIdx.
        /// </summary>
        public IEnumerable<NoticeFileT> SelectFiles(IEnumerable<int> pidxs)
        {
            using (var builder = __scmNtcFile.SelectBuilder())
            {
                builder.RegisterAll();
                builder.Where.AddClause(qr => qr.In(b => b.Column<NoticeFileT>(o => o.PIdx), pidxs.ToArray()));

                return builder.NewSqlQuery().ToObject<NoticeFileT>(__sqlconn);
            }
        }

        /// <summary>
        /// Passing -1 as idx leaves only the parent filter, so this returns every file of notice
        /// pidx.
        /// </summary>
        public IEnumerable<NoticeFileT> SelectFiles(int pidx)
        {
            return __r2.Find(new NoticeFileCriteria(-1, pidx));
        }

        /// <summary>
        /// With Guid.Empty the criteria has no filter and adds the clause '1' = '2', so it returns
        /// no rows rather than every staged row.
        /// </summary>
        public IEnumerable<TxNotice> SelectTx(Guid token)
        {
            return __r3.Find(new NoticeTxCriteria(token));
        }

        public IEnumerable<TxNoticeFile> SelectFilesTx(Guid token)
        {
            return __r4.Find(new NoticeTxCriteria(token));
        }

        /// <summary>
        /// Staged notices are joined to the relation table and limited to relations with this IMO.
        /// </summary>
        public IEnumerable<TxNotice> SelectTxByShip(Guid token, string imo)
        {
            return __r3.Find(new ComplexNoticeTxCriteria(token, imo));
        }
        public IEnumerable<TxNoticeFile> SelectFilesTxByShip(Guid token, string imo)
        {
            return __r4.Find(new ComplexNoticeTxCriteria(token, imo));
        }

        /// <summary>
        /// from and to pass unchanged to NoticeTxVerCriteria; to defaults to -1.
        /// </summary>
        public IEnumerable<TxNotice> SelectByVer(string imo, int from, int to = -1)
        {
            return __r3.Find(new NoticeTxVerCriteria(imo, from, to));
        }

        public IEnumerable<TxNoticeFile> SelectFilesTxByVer(string imo, int from, int to = -1)
        {
            return __r4.Find(new NoticeTxVerCriteria(imo, from, to));
        }

        public IEnumerable<TxNoticeRel> SelectRelsTxByVer(string imo, int from, int to = -1)
        {
            return __r5.Find(new NoticeTxVerCriteria(imo, from, to));
        }
        #endregion

        /// <summary>
        /// Inserts the notice and its files in one transaction; any exception, including a null
        /// files sequence, rolls everything back and returns a failure.
        /// </summary>
        public ValidationResult Register(NoticeT notice, IEnumerable<NoticeFileT> files)
        {
            try
            {
                __txobj.BeginTransaction();
                __txobj.Insert(notice);
                // The insert is expected to fill notice.Idx; a non-positive index means the files
                // could not be linked, so throwing here forces the rollback.
                if (0 >= notice.Idx)
                    throw new Exception();

                foreach (var f in files)
                {
                    // Each file is bound to the new notice by setting its parent index before
                    // insert.
                    f.PIdx = notice.Idx;
                    __txobj.Insert(f);
                }
                __txobj.Commit();
                return ValidationResult.Success(Name);
            }
            catch (Exception ex)
            {
                // Only the stack trace is logged, not the exception message.
                if (null != __log) __log.Exception(ex.StackTrace);
                __txobj.Rollback();
                return ValidationResult.Failure(Name);
            }
        }

        public ValidationResult Unregister(int idx)
        {
            // When no notice has this index, Select returns null and the overload below reports
            // success.
            return Unregister(Select(idx));
        }

        /// <summary>
        /// A null notice counts as already removed; otherwise its files are deleted before the
        /// notice itself inside one transaction.
        /// </summary>
        public ValidationResult Unregister(NoticeT notice)
        {
            if (null == notice)
                return ValidationResult.Success(Name);

            try
            {
                __txobj.BeginTransaction();
                foreach (var f in __txobj.Find<NoticeFileT>(new NoticeFileCriteria(-1, notice.Idx)))
                {
                    __txobj.Delete(f);
                }
                __txobj.Delete(notice);
                __txobj.Commit();
                return ValidationResult.Success(Name);
            }
            catch (Exception ex)
            {
                if (null != __log) __log.Exception(ex.StackTrace);
                __txobj.Rollback();
                return ValidationResult.Failure(Name);
            }
        }

        /// <summary>
        /// Deletes notices and their files by index with two DELETE statements sent as one query,
        /// without the transaction object; a null or empty list returns success with no query.
        /// </summary>
        public ValidationResult Unregister(IEnumerable<int> idxs)
        {
            if (null == idxs || 0 == idxs.Count())
                return ValidationResult.Success(Name);

            using (var bldr_n = __scmNtc.DeleteBuilder())
            {
                using (var bldr_f = __scmNtcFile.DeleteBuilder())
                {
                    // Notices match on Idx while files match on PIdx, so one list of notice
                    // indexes removes both the notices and every file under them.
                    bldr_n.Where.AddClause(qr => qr.In(b => b.Column<NoticeT>(o => o.Idx), idxs.ToArray()));
                    bldr_f.Where.AddClause(qr => qr.In(b => b.Column<NoticeFileT>(o => o.PIdx), idxs.ToArray()));

                    int n = 0;
                    // The same counter n is passed by reference to both builders before their
                    // queries are joined into one.
                    var query = SqlQuery.New().AddQuery(bldr_n.NewSqlQuery(ref n)).AddQuery(bldr_f.NewSqlQuery(ref n));

                    try
                    {
                        query.NonQuery(__sqlconn, true);
                        return ValidationResult.Success(Name);
                    }
                    catch (Exception ex)
                    {
                        if (null != __log) __log.Exception(ex.StackTrace);
                        return ValidationResult.Failure(Name);
                    }
                }
            }
        }

        public ValidationResult Unregister(IEnumerable<NoticeT> notices)
        {
            // Maps each notice to its index and reuses the batched delete.
            return Unregister(notices.Select(n=>n.Idx));
        }

        /// <summary>
        /// -1 is treated as nothing to delete and returns success; any other value, including 0, is
        /// sent to the batched delete.
        /// </summary>
        public ValidationResult UnregisterFile(int idx)
        {
            if (-1 == idx)
                return ValidationResult.Success(Name);

            return UnregisterFiles(new int[] { idx });
        }

        /// <summary>
        /// Deletes files by their own Idx with one IN query.
        /// </summary>
        public ValidationResult UnregisterFiles(IEnumerable<int> idxs)
        {
            using(var bldr_f = __scmNtcFile.DeleteBuilder())
            {
                bldr_f.Where.AddClause(qr => qr.In(b => b.Column<NoticeFileT>(o => o.Idx), idxs.ToArray()));
                try
                {
                    bldr_f.NewSqlQuery().NonQuery(__sqlconn, true);
                    return ValidationResult.Success(Name);
                }
                catch (Exception ex)
                {
                    if (null != __log) __log.Exception(ex.StackTrace);
                    return ValidationResult.Failure(Name);
                }
            }
        }

        public ValidationResult UnregisterFiles(IEnumerable<NoticeFileT> files)
        {
            return UnregisterFiles(files.Select(i => i.Idx));
        }

        /// <summary>
        /// Updates the notice and reconciles its files against the stored ones by (Idx, PIdx),
        /// inserting new files and deleting missing ones, all in one transaction. Example: stored
        /// files (5,10) and (6,10), passed files (5,10) and (0,10): deletes is (6,10), adds is
        /// (0,10), which is inserted with PIdx 10, and (5,10) is left alone.
        /// </summary>
        public ValidationResult Update(NoticeT notice, IEnumerable<NoticeFileT> files)
        {
            if (null == notice)
                return ValidationResult.Failure(Name);

            try
            {
                var sources = SelectFiles(notice.Idx);
                // The custom comparer compares only Idx and PIdx, so other changed fields on a
                // kept file are not written.
                var deletes = sources.Except(files, new __Eq());
                var adds = files.Except(sources, new __Eq());


                __txobj.BeginTransaction();
                __txobj.Update(notice);
                if (0 < adds.Count())
                {
                    foreach (var f in adds)
                    {
                        // A passed file with a positive Idx that is not among the stored files is
                        // skipped, so only files without a stored index are inserted.
                        if (0 < f.Idx)
                            continue;
                        f.PIdx = notice.Idx;
                        __txobj.Insert(f);
                    }
                }
                if (0 < deletes.Count())
                {
                    foreach (var f in deletes)
                    {
                        __txobj.Delete(f);
                    }
                }
                __txobj.Commit();
                return ValidationResult.Success(Name);
            }
            catch (Exception ex)
            {
                if (null != __log) __log.Exception(ex.StackTrace);
                __txobj.Rollback();
                // Unlike the other methods, this failure carries an added message.
                return ValidationResult.Failure(Name).Append("Notice Update is failed.");
            }
        }

        /// <summary>
        /// Generates a fresh token for this nomination.
        /// </summary>
        public Guid Nominate(IEnumerable<NoticeT> notices, IEnumerable<NoticeTarget> targets, Holder holder)
        {
            return Nominate(Guid.NewGuid(), notices, targets, holder);
        }

        public Guid Nominate(IEnumerable<int> idxs, IEnumerable<NoticeTarget> targets, Holder holder)
        {
            return Nominate(Guid.NewGuid(), idxs, targets, holder);
        }

        public Guid Nominate(Guid token, IEnumerable<int> idxs, IEnumerable<NoticeTarget> targets, Holder holder)
        {
            // Loads the notices by index and nominates them under the given token.
            return Nominate(token, Select(idxs), targets, holder);
        }

        /// <summary>
        /// Returns Guid.Empty when notices or targets are null or empty, or when any step throws.
        /// </summary>
        public Guid Nominate(Guid token, IEnumerable<NoticeT> notices, IEnumerable<NoticeTarget> targets, Holder holder)
        {
            if (null == notices || 0 == notices.Count() || null == targets || 0 == targets.Count())
                return Guid.Empty;

            // All files of the chosen notices are read up front in one query and grouped by parent
            // index.
            var fileLkup = SelectFiles(notices.Select(n => n.Idx)).ToLookup(i => i.PIdx);
            var emptyList = new List<NoticeFileT>();

            try
            {
                __txobj.BeginTransaction();
                // ToArray builds every staged notice before any write starts, each stamped with
                // the token, state "U" and the holder.
                foreach (var o in notices.Select(i => ToTxNotice(token, i, holder)).ToArray())
                {
                    var nidx = o.Idx;
                    // Delete then Insert replaces a staged notice the repository already holds for
                    // this row.
                    __txobj.Delete(o);
                    __txobj.Insert(o);

                    // Guid.Empty adds no token filter, so this deletes the staged files of this
                    // notice under every token before the new copies are added.
                    foreach (var f in __txobj.Find<TxNoticeFile>(new NoticeTxCriteria(Guid.Empty, pidx: nidx)))
                    {
                        __txobj.Delete(f);
                    }

                    // A notice with no files adds no staged file rows.
                    IEnumerable<NoticeFileT> add = (fileLkup.Contains(nidx)) ? fileLkup[nidx] : emptyList;
                    foreach (var x in add.Select(i => ToTxNoticeFile(token, i, holder)))
                    {
                        __txobj.Insert(x);
                    }
                }
                __txobj.Commit();

                // Relation rows are written after Commit through __r5, outside the transaction;
                // each starts with version -1 until AcceptNominate sets it.
                foreach (var y in GenerateSetUp(targets).Select(i => ToTxNoticeRel(token, i, holder, version:-1)))
                {
                    __r5.Delete(y);
                    __r5.Insert(y);
                }

                return token;
            }
            catch (Exception ex)
            {
                if (null != __log) __log.Exception(ex.StackTrace);
                __txobj.Rollback();
            }
            return Guid.Empty;
        }

        public ValidationResult Unnominate(Guid token)
        {
            // 공지문 토큰으로 임시로 등록한 모든 데이터를 취소한다.
            if (Guid.Empty == token)
                return ValidationResult.Success(Name);

            // One criteria is applied to all three delete builders; it adds a clause only for
            // columns present in each table, so the token filter applies to every table that has a
            // TKN_ID column.
            IAssignRepositoryFilter filter = new NoticeTxCriteria(token);
            int c = 0;

            using (var n = filter.Assign(__scmNtcTx.DeleteBuilder()))
            {
                using (var f = filter.Assign(__scmNtcFileTx.DeleteBuilder()))
                {
                    using (var r = filter.Assign(__scmNtcRelTx.DeleteBuilder()))
                    {
                        var query = SqlQuery.New().AddQuery(n.NewSqlQuery(ref c, new TxNotice() { TokenId = token }, false))
                                                  .AddQuery(f.NewSqlQuery(ref c, new TxNoticeFile() { TokenId = token }, false))
                                                  .AddQuery(r.NewSqlQuery(ref c, new TxNoticeRel() { TokenId = token }, false));
                        try
                        {
                            // The three deletes run as one query; on failure there is no
                            // transaction to roll back here.
                            query.NonQuery(__sqlconn, true);
                            return ValidationResult.Success(Name);
                        }
                        catch (Exception ex)
                        {
                            if (null != __log) __log.Exception(ex.StackTrace);
                            return ValidationResult.Failure(Name);
                        }
                    }
                }
            }
        }

        public ValidationResult Unnominate(Guid token, string imo)
        {
            // 주어진 IMO NO와 함께 공지문 토큰으로 임시 등록된 특정 데이터를 취소한다.
            long cnt = __r5.Count(new NoticeTxCriteria(token));

            // When the token has only one relation, the whole nomination is removed; with more,
            // only the first relation matching this IMO is deleted and the staged notices and
            // files stay. Example: 3 relations give one relation removed, 1 relation gives
            // Unnominate(token).
            if (1 == cnt)
                return Unnominate(token);

            try
            {
                TxNoticeRel rel = __r5.Find(new NoticeTxCriteria(token, imo: imo)).ElementAtOrDefault(0);
                if (null != rel)
                    __r5.Delete(rel);

                return ValidationResult.Success(Name);
            }
            catch (Exception ex)
            {
                if (null != __log) __log.Exception(ex.StackTrace);
                return ValidationResult.Failure(Name);
            }
        }

        /// <summary>
        /// Runs each relation without a transaction: a relation whose version request fails is
        /// skipped, and a failed relation update returns failure at once, leaving earlier relations
        /// and catalog versions already updated. Success is returned even if every request was
        /// skipped.
        /// </summary>
        public ValidationResult AcceptNominate(Guid token, Holder holder)
        {
            String type = __msgTypes.ShipNotice.Code;
            String subtype = __usrTypes.IMO.Code;

            foreach (var rel in __r5.Find(new NoticeTxCriteria(token)))
            {
                VersionRequestor req = new VersionRequestor(type, subtype, rel.IMO)
                {
                    Holder = holder,
                };
                // Each request asks for a ShipNotice version for the relation's IMO on behalf of
                // the holder.
                VersionResult result = __provider.Request(req);
                if (!result.Success)
                {
                    continue;
                }

                rel.Version = result.Version;
                if (!__r5.Update(rel))
                    return ValidationResult.Failure(Name);

                // The catalog version row for this IMO is created or overwritten with the new
                // version.
                UpdateCatalogVersion(rel.IMO, rel.Version, holder, __r6);
            }

            return ValidationResult.Success(Name);
        }

        /// <summary>
        /// An iterator: nothing runs until the caller enumerates it, and the scheduler query stays
        /// open until enumeration ends. Only indexes of newly registered send requests are yielded;
        /// rescheduled existing requests are not.
        /// </summary>
        public IEnumerable<int> Schedule(Guid token, Holder holder, SchedulerArg args)
        {
            using (ISchedulerQuery query = __scheduler.Query())
            {
                foreach (var rel in SelectRelsTx(token))
                {
                    // A relation that already has a send request gets that request's type and time
                    // changed in place; if the request is gone or either update fails, a new
                    // request is registered below.
                    if(0 < rel.RequestId)
                    {
                        SendRequest req = query.SelectRequest(rel.RequestId);
                        if (null != req)
                        {
                            req.RequestType = (__schTypes.ToString(args.Type));
                            req.ScheduledTime = args.RequestTime;

                            // Because of &&, the relation is left unchanged when the send request
                            // update fails.
                            if (__r7.Update(req) && UpdateTxNoticeRel(rel, args))
                            {
                                //발송예약
                                continue;
                            }
                        }
                    }

                    // Uses the relation's version, so relations not yet through AcceptNominate
                    // still carry -1 here.
                    Scheduler sched = NewSendReq(args, rel);
                    // A registration that is not valid is skipped silently and yields nothing.
                    if (!__scheduler.Register(sched, holder).Valid)
                        continue;

                    // Stores the new request's index, type and time on the relation so a later
                    // Schedule call takes the reschedule path.
                    UpdateTxNoticeRel(rel, sched);

                    yield return sched.ReqIdx;
                }
            }
        }

        public IEnumerable<TxNoticeRel> SelectRelsTx(Guid token)
        {
            return __r5.Find(new NoticeTxCriteria(token));
        }

        public IBuilder<Tuple<Guid, SchedulerArg>, byte[]> GetBuilder()
        {
            return __builder;
        }

        public IResolver<byte[], Tuple<Guid, SchedulerArg>> GetResolver()
        {
            return __resolver;
        }

        /// <summary>
        /// Each disposable is null-checked and its exceptions are swallowed, so one failing Dispose
        /// does not stop the rest.
        /// </summary>
        public void Dispose()
        {
            IDisposable[] disposes = new IDisposable[] {
                __r1, __r2, __r3, __r4, __r5, __r6,  __provider,
                __deploy, __scheduler, __provider
            };

            foreach (var i in disposes)
            {
                if (null != i)
                {
                    try
                    {
                        i.Dispose();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        #endregion
        #region Private Methods
        /// <summary>
        /// Creates or updates the catalog version row keyed by ShipNotice type, IMO subtype and the
        /// IMO as customer code. A new row records the holder; an existing row keeps its registrant
        /// and only gets the version and current time.
        /// </summary>
        private void UpdateCatalogVersion(string imo, int version, Holder holder, IDataRepository<CatalogVersion> txobj)
        {
            CatalogVersion verdoc = txobj.Find(new CatalogVerCriteria(__msgTypes.ShipNotice.Code,
                __usrTypes.IMO.Code, imo))
                .FirstOrDefault();

            if (null == verdoc)
            {
                txobj.Insert(new CatalogVersion()
                {
                    Type = __msgTypes.ShipNotice.Code,
                    Subtype = __usrTypes.IMO.Code,
                    CustCode = imo,
                    Version = version,
                    RegDate = DateTime.Now,
                    RegId = holder.Id,
                    RegIP = holder.IP
                });
            }
            else
            {
                verdoc.Version = version;
                verdoc.RegDate = DateTime.Now;

                txobj.Update(verdoc);
            }
        }
        /// <summary>
        /// Rescheduling path: copies the type code and time from args onto the relation and saves
        /// it; null arguments return false without saving.
        /// </summary>
        private bool UpdateTxNoticeRel(TxNoticeRel rel, SchedulerArg args)
        {
            if (null == rel || null == args)
                return false;

            rel.RequestType = __schTypes.ToString(args.Type);
            rel.ScheduledTime = args.RequestTime;
            return __r5.Update(rel);
        }

        /// <summary>
        /// New-request path: also records the scheduler's request index; null arguments return
        /// false without saving.
        /// </summary>
        private bool UpdateTxNoticeRel(TxNoticeRel rel, Scheduler scheduler)
        {
            if (null == rel || null == scheduler)
                return false;

            rel.RequestId = scheduler.ReqIdx;
            rel.RequestType = __schTypes.ToString(scheduler.Arg.Type);
            rel.ScheduledTime = scheduler.Arg.RequestTime;
            return __r5.Update(rel);
        }

        /// <summary>
        /// Rebuilds scheduler arguments from the relation's stored type code and time, with
        /// NetworkType.None.
        /// </summary>
        private SchedulerArg NewSchedulerArgs(TxNoticeRel rel)
        {
            return SchedulerArg.New(__schTypes.ToFlag(rel.RequestType), NetworkType.None, rel.ScheduledTime);
        }

        /// <summary>
        /// Builds an unregistered send request for one relation: a ShipNotice data range whose
        /// lower and upper bounds are both the relation's version, targeted at the relation's
        /// customer, IMO and address.
        /// </summary>
        private Scheduler NewSendReq(SchedulerArg args, TxNoticeRel rel)
        {
            IVersionData rform = new RangedDataRequest(__msgTypes.ShipNotice.Code, rel.Version, rel.Version);
            SchedulerVersionCriteria crit = new SchedulerVersionCriteria(rel.CustCode, rel.IMO, null, __msgTypes.ShipNotice.Code);
            SchedulerTarget tg = new SchedulerTarget(rel.CustCode, rel.IMO, rel.EmailAddr, null);

            // -1 is passed as the request index; Schedule reads ReqIdx only after Register
            // succeeds.
            Scheduler sched = Scheduler.New(-1, args)
                .Catalog(new IVersionData[] { rform })
                .Target(tg)
                .Sent(tg, new IVersionData[] { rform })
                .Schedule(tg, rform);

            sched.Complete(false);
            return sched;
        }

        /// <summary>
        /// Copies the content and owner, keeps the permanent index, marks state "U" and stamps the
        /// holder and current time.
        /// </summary>
        private TxNotice ToTxNotice(Guid token, NoticeT notice, Holder holder)
        {
            return new TxNotice()
            {
                Idx = notice.Idx,
                TokenId = token,
                Owner = notice.Owner,
                Subject = notice.Subject,
                Body = notice.Body,
                State = "U",
                RegId = holder.Id,
                RegIP = holder.IP,
                RegDate = DateTime.Now
            };
        }

        /// <summary>
        /// Unlike staged notices, staged files keep the original file's registrant, address and
        /// date rather than the holder's.
        /// </summary>
        private TxNoticeFile ToTxNoticeFile(Guid token, NoticeFileT file, Holder holder)
        {
            return new TxNoticeFile()
            {
                Idx = file.Idx,
                PIdx = file.PIdx,
                TokenId = token,
                DisplayName = file.Name,
                FileName = file.FileName,
                FileSize = file.FileSize,
                MimeType = file.MimeType,
                State = "U",
                RegId = file.RegId,
                RegIP = file.RegIP,
                RegDate = file.RegDate
            };
        }

        /// <summary>
        /// Matches files by index and parent index only; a null on either side is never equal, even
        /// two nulls.
        /// </summary>
        private class __Eq : IEqualityComparer<NoticeFileT>
        {
            public bool Equals(NoticeFileT x, NoticeFileT y)
            {
                if (null == x || null == y)
                    return false;

                return x.Idx == y.Idx && x.PIdx == y.PIdx;
            }

            public int GetHashCode(NoticeFileT obj)
            {
                // XOR keeps equal files on equal hashes; unequal pairs such as (5,10) and (10,5)
                // share hash 15 and are then told apart by Equals.
                return obj.Idx ^ obj.PIdx;
            }
        }

        /// <summary>
        /// Creates a staged relation for one recipient setup, stamped with the holder and current
        /// time.
        /// </summary>
        private TxNoticeRel ToTxNoticeRel(Guid token, DeploySetUp setup, Holder holder, int version = -1)
        {
            return new TxNoticeRel(token, setup.CustCode, setup.IMO, setup.EmailAddr, version)
            {
                RegId = holder.Id,
                RegIP = holder.IP,
                RegDate = DateTime.Now
            };
        }

        /// <summary>
        /// 대상자 정보에 해당하는, 메시지를 받을 수 있는 대상의 목록을 조회한다.
        /// </summary>
        private IEnumerable<DeploySetUp> GenerateSetUp(IEnumerable<NoticeTarget> targets)
        {
            // If any target is in the Torvelin category, every available setup is returned and the
            // other targets are ignored. Otherwise an IMO target yields its single setup and a
            // ship owner target yields all of that customer's setups; other categories yield
            // nothing and duplicates are not removed.
            if (targets.Any(t=>__usrTypes.IsTorvelin(t.CategoryCode)))
            {
                var ss = __deploy.SelectAvaliableSetUpAll();
                foreach (var s in ss)
                {
                    yield return s;
                }
            }
            else
            {
                foreach (var t in targets)
                {
                    if (__usrTypes.IsIMO(t.CategoryCode))
                    {
                        yield return __deploy.SelectSetUp(t.Value);
                    }
                    else if (__usrTypes.IsShipOwner(t.CategoryCode))
                    {
                        foreach (var s in __deploy.SelectSetUpByCust(t.Value))
                        {
                            yield return s;
                        }
                    }
                }
            }
        }
        #endregion

        #region Interface Implementation
        #region IAcceptLogger

        /// <summary>
        /// Replaces the logger used by every catch block in this class.
        /// </summary>
        void IAcceptLogger.Accept(ILogger logger)
        {
            __log = logger;
        }

        #endregion
        #endregion

        #region Properties
        private string Name
        {
            get { return KEY_NM; }
        }
        #endregion

        #region Criteria
        /// <summary>
        /// Query filter for staged tables; each part is optional and counts as set only when it
        /// differs from its default (Guid.Empty, -1, null or empty).
        /// </summary>
        private class NoticeTxCriteria : Criteria
        {
            public NoticeTxCriteria(Guid token, int pidx = -1, int idx = -1, string imo = null, string custcd = null)
            {
                // Constructor values are stored under keys S0 to S4 and read back by the
                // properties below.
                Storage.SetWhenNull("S0", token)
                    .SetWhenNull("S1", pidx)
                    .SetWhenNull("S2", idx)
                    .SetWhenNull("S3", imo)
                    .SetWhenNull("S4", custcd);
            }

            protected override SqlQueryBuilder Assign(SqlQueryBuilder builder)
            {
                var schema = TableSchema.Extract(builder);

                // With no filter set, the always-false clause '1' = '2' is added so the query
                // matches nothing instead of the whole table.
                if (None)
                {
                    builder.Where.AddClause(qr => qr.Equals(builder.Text("1"), builder.Text("2")));
                    return builder;
                }

                if(HasIdx)
                {
                    var col = builder.Column<NoticeTxCriteria>(o => o.Idx);
                    if(schema.HasColumnName(col.ColumnName))
                    {
                        builder.Where.AddClause(qr => qr.Equals(col, Idx));
                    }
                }
                if(HasTokenId)
                {
                    var col = builder.Column<NoticeTxCriteria>(o => o.TokenId);
                    if(schema.HasColumnName(col.ColumnName))
                    {
                        builder.Where.AddClause(qr => qr.Equals(col, TokenId));
                    }
                }
                if (HasPIdx)
                {
                    var col = builder.Column<NoticeTxCriteria>(o => o.PIdx);
                    if (schema.HasColumnName(col.ColumnName))
                    {
                        builder.Where.AddClause(qr => qr.Equals(col, PIdx));
                    }
                }
                if (HasIMO)
                {
                    var col = builder.Column<NoticeTxCriteria>(o => o.IMO);
                    if (schema.HasColumnName(col.ColumnName))
                    {
                        builder.Where.AddClause(qr => qr.Equals(col, IMO));
                    }
                }
                if (HasCustCode)
                {
                    var col = builder.Column<NoticeTxCriteria>(o => o.CustCode);
                    if (schema.HasColumnName(col.ColumnName))
                    {
                        builder.Where.AddClause(qr => qr.Equals(col, CustCode));
                    }
                }

                return builder;
            }
            private bool None
            {
                get { return !HasTokenId && !HasPIdx && !HasIdx && !HasIMO && !HasCustCode; }
            }
            private bool HasTokenId
            {
                get { return Guid.Empty != TokenId; }
            }
            private bool HasPIdx
            {
                // Because the test is -1 < PIdx, 0 counts as a set parent index; only negative
                // values are ignored.
                get { return -1 < PIdx; }
            }
            private bool HasIdx
            {
                get { return -1 < Idx; }
            }
            private bool HasIMO
            {
                get { return !string.IsNullOrEmpty(IMO); }
            }
            private bool HasCustCode
            {
                get { return !string.IsNullOrEmpty(CustCode); }
            }
            [ColumnDefinition("TKN_ID")]
            private Guid TokenId
            {
                // Defaults to Guid.Empty when no token was stored, which makes HasTokenId false.
                get { return Storage.Get<Guid>("S0", Guid.Empty); }
            }
            [ColumnDefinition("PIDX")]
            private int PIdx
            {
                get { return Storage.Get<int>("S1", -1); }
            }
            [ColumnDefinition("IDX")]
            private int Idx
            {
                get { return Storage.Get<int>("S2", -1); }
            }
            [ColumnDefinition("IMO")]
            private string IMO
            {
                get { return Storage.Get<string>("S3"); }
            }
            [ColumnDefinition("CUST_CD")]
            private string CustCode
            {
                get { return Storage.Get<string>("S4"); }
            }
        }

        /// <summary>
        /// Staged rows are left-outer-joined to the relation table, aliased T2, on TKN_ID, and a
        /// clause requiring T2's IMO to equal the given IMO is added on the T2 part; the join
        /// builder is returned in place of the original.
        /// </summary>
        private class ComplexNoticeTxCriteria : Criteria
        {
            public ComplexNoticeTxCriteria(Guid token, string imo)
            {
                Storage.SetWhenNull("S0", token, Guid.Empty)
                    .SetWhenNull("S1", imo);
            }
            protected override SqlQueryBuilder Assign(SqlQueryBuilder builder)
            {
                var schema = TableSchema.Extract(builder);

                var joinQuery = (schema.SelectJoinBuilder().Join(__scmNtcRelTx, "T2", JoinType.LeftOuterJoin)
                    .Equals(b => b.Column<ComplexNoticeTxCriteria>(o => o.TokenId),
                        b => b.Column<ComplexNoticeTxCriteria>(o => o.TokenId)).Complete()
                        as SelectJoinSqlQueryBuilder);

                joinQuery.InPart("T2").Builder.Where.AddClause(qr => qr.Equals(b => b.Column<ComplexNoticeTxCriteria>(o => o.IMO), IMO));

                return joinQuery;
            }

            [ColumnDefinition("TKN_ID")]
            private Guid TokenId
            {
                get { return Storage.Get<Guid>("S0"); }
            }

            [ColumnDefinition("IMO")]
            private string IMO
            {
                get { return Storage.Get<string>("S1"); }
            }
        }


        /// <summary>
        /// Filter for permanent notice files: a set idx takes precedence and the parent index is
        /// then ignored; with neither set, no clause is added and every row matches.
        /// </summary>
        private class NoticeFileCriteria : Criteria
        {
            public NoticeFileCriteria(int idx, int pidx = -1)
            {
                Storage.SetWhenNull("S0", idx, -1)
                    .SetWhenNull("S1", pidx, -1);
            }
            protected override SqlQueryBuilder Assign(SqlQueryBuilder builder)
            {
                if (HasIdx)
                {
                    builder.Where.AddClause(qr => qr.Equals(b => b.Column<NoticeFileT>(o => o.Idx), Idx));
                    return builder;
                }

                if (HasPIdx)
                {
                    builder.Where.AddClause(qr => qr.Equals(b => b.Column<NoticeFileT>(o => o.PIdx), PIdx));
                }
                return builder;
            }
            private bool HasIdx
            {
                get { return -1 < Idx; }
            }
            private bool HasPIdx
            {
                get { return -1 < PIdx; }
            }
            private int Idx
            {
                get { return Storage.Get<int>("S0"); }
            }
            private int PIdx
            {
                get { return Storage.Get<int>("S1"); }
            }
        }
        #endregion
    }
}
