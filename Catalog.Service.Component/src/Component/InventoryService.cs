/*
 * Manages inventory request rows (InventoryTx) and their scheduling records (InventoryRelTx) over
 * one shared SQL connection. It reads them through repositories and changes them with generated
 * DELETE and UPDATE statements. A batch moves through the TKN_ID and state columns: Nominate
 * stamps a fresh token on chosen rows, and AcceptNominate fetches a version per IMO, marks the
 * token's rows "W" and records that version in CatalogVersion. Schedule then registers one
 * scheduler job per distinct IMO and row version and marks the rows "P", while Unnominate clears a
 * token again. Most failures become ValidationResult values and are logged only when a logger was
 * supplied through IAcceptLogger.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Galtalix.Data.Repository;
using Galtalix.Data.Builder;
using Galtalix.Data.Definitions;
using Galtalix.Data.Columns.Common;


using Feather.Core;
using Feather.Core.Net;
using Feather.Messaging;

using Catalog.Code;
using Catalog.Domain;
using Catalog.Domain.Owner;
using Catalog.Domain.Scheduler;


namespace Catalog.Service.Component
{
    public sealed class InventoryService : IDisposable, Feather.Core.IAcceptLogger, IInventoryService
    {
        /// <summary>
        /// The single connection shared by every repository, the transaction object and the
        /// generated queries; nothing in this class opens or closes it.
        /// </summary>
        private readonly IDbConnection __sqlconn;

        /// <summary>
        /// Repository for InventoryTx rows; the numbering does not follow the types, since __r2
        /// holds CatalogVersion and __r3 holds InventoryRelTx.
        /// </summary>
        private readonly IDataRepository<InventoryTx>    __r1;
        private readonly IDataRepository<InventoryRelTx> __r3;
        private readonly IDataRepository<CatalogVersion> __r2;

        /// <summary>
        /// Transaction-scoped persistence shared by Register(IEnumerable) and AcceptNominate; each
        /// begins, commits or rolls back its own transaction on it, so overlapping calls on one
        /// instance would share that transaction.
        /// </summary>
        private readonly ITxObjectDataPersistence        __txobj;

        private readonly IRequestVersion __provider;

        /// <summary>
        /// Both can be replaced through Use; the constructor's own instances work on the same
        /// connection.
        /// </summary>
        private IDeploySetUpService __deploy;
        private ISchedulerService   __scheduler;

        /// <summary>
        /// Supplies the message, user and scheduler type codes used when building requests,
        /// relation rows and CatalogVersion keys.
        /// </summary>
        private CatalogCodes   __codes  ;
        private SchedulerTypes __schTypes;

        private Feather.Core.ILogger __logger;

        /// <summary>
        /// Converter from a token and its scheduler arguments to bytes, and below its reverse,
        /// handed out by GetBuilder and GetResolver; one instance of each per service.
        /// </summary>
        private IBuilder<Tuple<Guid, SchedulerArg>, byte[]> __bldr
            = new SchedulerArgBuilder();

        private IResolver<byte[], Tuple<Guid, SchedulerArg>> __rslvr
            = new SchedulerArgResolver();


        /// <summary>
        /// Schema of InventoryTx from which the DELETE and UPDATE builders are made; static, so all
        /// instances share it.
        /// </summary>
        private static readonly TableSchema __schema = TableSchema.New(typeof(InventoryTx), true);

        /// <summary>
        /// Name reported in every ValidationResult this class creates with a name.
        /// </summary>
        private static readonly string KEY_NM = "@service/inventory";


        /// <summary>
        /// Builds every collaborator on the given connection and passes the SQL Server provider
        /// name to each repository; __schTypes is read from codes first, so a null codes throws
        /// here.
        /// </summary>
        private InventoryService(IDbConnection sqlconn
            , CatalogCodes codes
            )
        {
            __codes   = codes;
            __schTypes= __codes.SchedulerTypes;

            __sqlconn = sqlconn;

            __deploy   = DeploySetUpService.New(__sqlconn);

            __r1       = DataRepository.Create<InventoryTx>(__sqlconn, null, "System.Data.SqlClient");
            __r2       = DataRepository.Create<CatalogVersion>(__sqlconn, null, "System.Data.SqlClient");
            __r3       = DataRepository.Create<InventoryRelTx>(__sqlconn, null, "System.Data.SqlClient");

            __txobj    = DataRepository.CreateTx(__sqlconn);

            __provider = VersionProvider.New(__sqlconn);

            // The scheduler is given the same codes object through Use.
            __scheduler= SchedulerService.New(__sqlconn).Use(__codes);
            __deploy   = DeploySetUpService.New(__sqlconn);
        }

        /// <summary>
        /// The only way to create an instance, since the constructor is private.
        /// </summary>
        public static InventoryService New(IDbConnection sqlconn
            , CatalogCodes codes)
        {
            return new InventoryService(sqlconn, codes);
        }

        /// <summary>
        /// Replaces the scheduler used by Schedule and NewSendReq and returns this, so calls can
        /// chain after New.
        /// </summary>
        public IInventoryService Use(ISchedulerService service)
        {
            __scheduler = service;
            return this;
        }

        /// <summary>
        /// Replaces the setup lookup used by Schedule; chains like the other Use.
        /// </summary>
        public IInventoryService Use(IDeploySetUpService service)
        {
            __deploy    = service;
            return this;
        }

        // Select
        #region Select
        public InventoryTx Select(int idx)
        {
            // Only the index argument is given; returns null when no row matches.
            return __r1.Find(new InventoryCriteria(null, null, null, -1, idx))
                .FirstOrDefault();
        }
        public IEnumerable<InventoryTx> Select(InventoryCriteria criteria)
        {
            return __r1.Find(criteria);
        }
        /// <summary>
        /// Paged form: index, maxRows and maxBlock go to the repository unchanged.
        /// </summary>
        public Block<InventoryTx> Select(InventoryCriteria criteria, int index, int maxRows, int maxBlock)
        {
            return __r1.Find(criteria, index, maxRows, maxBlock);
        }
        public IEnumerable<InventoryTx> SelectByTokenId(Guid token)
        {
            return __r1.Find(new TokenCriteria(token));
        }
        /// <summary>
        /// With include true, each relation whose TokenId matches gets all InventoryTx rows with
        /// that TokenId as its Inventories array; relations with no matching rows keep Inventories
        /// as they came.
        /// </summary>
        public IEnumerable<InventoryRelTx> SelectRelByTokenId(Guid token, bool include = false)
        {
            var rels = __r3.Find(new TokenCriteria(token));

            ILookup<Guid, InventoryTx> includes;
            if (include)
            {
                includes = SelectByTokenId(token).ToLookup(rel => rel.TokenId);
                foreach(var rel in rels)
                {
                    if (includes.Contains(rel.TokenId))
                        rel.Inventories = includes[rel.TokenId].ToArray();
                }
            }

            return rels;
        }
        public IEnumerable<InventoryRelTx> SelectRelAll()
        {
            return __r3.Find(new InventoryReqCriteria(null, null, null, null, null, null, null));
        }
        public Block<InventoryRelTx> SelectRelAll(int index, int maxRows = 10, int maxBlock = 10)
        {
            return __r3.Find(new InventoryReqCriteria(null, null, null, null, null, null, null)
                , index, maxRows, maxBlock);
        }
        public IEnumerable<InventoryRelTx> SelectRel(InventoryReqCriteria criteria)
        {
            return __r3.Find(criteria);
        }
        public Block<InventoryRelTx> SelectRel(InventoryReqCriteria criteria, int index, int maxRows = 10, int maxBlock=10)
        {
            return __r3.Find(criteria, index, maxRows, maxBlock);
        }
        public IEnumerable<InventoryTx> SelectByCust(string custcd)
        {
            // The -1 values are the same ones Select(int) passes for the fields it does not filter
            // on.
            return Select(new InventoryCriteria(custcd, null, null, -1, -1));
        }
        public Block<InventoryTx> SelectByCust(string custcd, int index, int maxRows, int maxBlock)
        {
            return Select(new InventoryCriteria(custcd, null, null, -1, -1), index, maxRows, maxBlock);
        }
        public IEnumerable<InventoryTx> SelectByShip(string shipcd)
        {
            return Select(new InventoryCriteria(null, shipcd, null, -1, -1));
        }
        public Block<InventoryTx> SelectByShip(string shipcd, int index, int maxRows, int maxBlock)
        {
            return Select(new InventoryCriteria(null, shipcd, null, -1, -1), index, maxRows, maxBlock);
        }
        public Block<InventoryTx> Select(Guid token, int index, int maxRows, int maxBlock)
        {
            return __r1.Find(new TokenCriteria(token), index, maxRows, maxBlock);
        }
        /// <summary>
        /// Rows of one IMO within a version range; to defaults to -1.
        /// </summary>
        public IEnumerable<InventoryTx> SelectByVer(string imo, int from, int to=-1)
        {
            return __r1.Find(new InventoryTxVerCriteria(imo, from, to));
        }
        #endregion

        // Insert/Delete
        #region Register/Unregister
        public ValidationResult Register(InventoryTx input)
        {
            // Insert returns the stored row, and an Idx above zero is taken as proof it was
            // written; exceptions are logged as a stack trace only and become a failure.
            try
            {
                if (0 < __r1.Insert(input).Idx)
                    return ValidationResult.Success(Name);
                else
                    return ValidationResult.Failure(Name);

            }
            catch(Exception ex)
            {
                if (__logger != null)
                    __logger.Exception(ex.StackTrace);

                return ValidationResult.Failure(Name);
            }
        }

        public ValidationResult Register(IEnumerable<InventoryTx> input)
        {
            // Null or empty input counts as success without opening a transaction; Count()
            // enumerates the sequence here and ToArray does it again below.
            if (input == null || input.Count() == 0)
                return ValidationResult.Success(Name); // nothing to do ...

            try
            {
                // All rows go in one transaction, so if any insert throws, the rollback below
                // discards the earlier ones; three rows with the third failing leave none stored.
                __txobj.BeginTransaction();

                var __obj = input.ToArray();
                foreach (var __o in __obj)
                    __txobj.Insert(__o);

                __txobj.Commit();

                return ValidationResult.Success(Name);
            }
            catch(Exception ex)
            {
                if (__logger != null)
                    __logger.Exception(ex.StackTrace);

                __txobj.Rollback();

                return ValidationResult.Failure(Name);
            }
        }

        public ValidationResult Unregister(InventoryTx input)
        {
            // A null row or one never stored (Idx 0 or below) is treated as already gone and
            // reported as success.
            if (input == null || input.Idx <= 0)
                return ValidationResult.Success(Name);

            try
            {
                __r1.Delete(input);

                return ValidationResult.Success(Name);
            }
            catch(Exception ex)
            {
                if (__logger != null)
                    __logger.Exception(ex.StackTrace);

                return ValidationResult.Failure(Name);
            }
        }

        public ValidationResult Unregister(IEnumerable<int> idx)
        {
            // Deletes every InventoryTx row whose IDX is in the list with one DELETE ... IN
            // statement; unlike most failures here, the exception message is appended to the
            // result.
            using (var builder = __schema.DeleteBuilder("System.Data.SqlClient"))
            {
                builder
                    .Where
                    .AddClause(qr => qr.In<int>(b => b.Column<InventoryTx>(o => o.Idx), idx.ToArray()))
                    ;

                var q = builder.NewSqlQuery(null, true);

                try
                {
                    var ret= q.NonQuery(__sqlconn, true);
                    return ValidationResult.Success(Name);
                }
                catch(Exception ex)
                {
                    if (__logger != null)
                        __logger.Exception(ex.StackTrace);

                    return ValidationResult.Failure(Name).Append(ex.Message);
                }
            }
        }

        /// <summary>
        /// Loads the row first; when no row has that index Select returns null and the call reports
        /// success.
        /// </summary>
        public ValidationResult Unregister(int idx)
        {
            return Unregister(Select(idx));
        }

        public ValidationResult Unregister(Guid token)
        {
            // Deletes all rows carrying the token in one statement; a failure is logged at trace
            // level and the result gets a fixed message.
            using (var builder = __schema.DeleteBuilder("System.Data.SqlClient"))
            {
                builder
                    .Where
                    .AddClause(qr => qr.Equals(b => b.Column<InventoryTx>(o => o.TokenId), token))
                    ;

                var q = builder.NewSqlQuery(null, true);

                try
                {
                    q.NonQuery(__sqlconn, true);
                    return ValidationResult.Success(Name);
                }
                catch(Exception ex)
                {
                    if (__logger != null)
                        __logger.Trace(ex.StackTrace);

                    return ValidationResult.Failure(Name).Append("Fail to unregister inventories.");
                }
            }
        }
        #endregion

        // Utilities
        #region IInventoryService interface

        #region Nominate/Unnominate for the schduler
        public Guid Nominate(IEnumerable<int> idx)
        {
            // No indices means no update and Guid.Empty back, which Unnominate treats as nothing
            // to do.
            if (idx == null || idx.Count()==0)
                return Guid.Empty;

            // A fresh token for this batch; the UPDATE writes it into TKN_ID of every listed row,
            // replacing any token they had, and query errors are not caught here.
            var _ret = Guid.NewGuid();

            using (var builder = __schema.UpdateBuilder("System.Data.SqlClient"))
            {
                // Only TKN_ID is in the SET list; its value comes from the template row passed to
                // NewSqlQuery.
                builder.Add<InventoryTx>(o => o.TokenId);
                builder
                    .Where
                    .AddClause(qr => qr.In<int>(b => b.Column<InventoryTx>(o => o.Idx), idx.ToArray()))
                    ;

                var q = builder.NewSqlQuery(new InventoryTx { TokenId = _ret }, true);
                q.NonQuery(__sqlconn, true);
            }

            return _ret;
        }

        public Guid Nominate(IEnumerable<InventoryTx> input)
        {
            // Uses only each row's Idx; a null sequence throws from Select.
            return Nominate(input.Select(i => i.Idx));
        }

        public Guid NominateAll()
        {
            // Tags every row whose state is "U"; a token is returned even when no row matches.
            var _ret = Guid.NewGuid();
            using (var builder = __schema.UpdateBuilder("System.Data.SqlClient"))
            {
                builder.Add<InventoryTx>(o => o.TokenId);
                builder
                    .Where
                    .AddClause(qr => qr.Equals(b => b.Column<InventoryTx>(o => o.ProcState), "U"))
                    ;

                var q = builder.NewSqlQuery(new InventoryTx { TokenId = _ret }, true);
                q.NonQuery(__sqlconn, true);
            }

            return _ret;
        }

        public ValidationResult Unnominate(Guid token)
        {
            // An empty token is answered with a success that carries no name, without running a
            // query.
            if (Guid.Empty == token)
                return ValidationResult.Success(null);  // nothing to do ...

            using (var builder = __schema.UpdateBuilder("System.Data.SqlClient"))
            {
                try
                {
                    builder.Add<InventoryTx>(o => o.TokenId);
                    builder
                        .Where
                        .AddClause(qr => qr.Equals(b => b.Column<InventoryTx>(o => o.TokenId), token))
                        ;

                    // Resetting TKN_ID to Guid.Empty releases the rows; their ProcState is left as
                    // it is.
                    var q = builder.NewSqlQuery(new InventoryTx { TokenId = Guid.Empty }, true);
                    q.NonQuery(__sqlconn, true);

                    return ValidationResult.Success(Name);
                }
                catch (Exception ex)
                {
                    if (__logger != null)
                        __logger.Exception(ex.StackTrace);

                    return ValidationResult.Failure(Name);
                }
            }
        }
        #endregion

        #region Schedule for sending requests to get inventories or to ask inventory count
        /// <summary>
        /// An iterator: nothing runs until the caller enumerates, and the work proceeds one IMO at
        /// a time as items are pulled. It yields the request index of each IMO whose job, relation
        /// row and state change all succeeded; IMOs without a setup, or with a failing step, are
        /// skipped.
        /// </summary>
        public IEnumerable<int> Schedule(Guid token, SchedulerArg args, Holder holder)
        {
            var msgTypes  = __codes.MessageTypes;

            using (var rptr= DataRepository.Create<NullT>(__sqlconn, null, "System.Data.SqlClient"))
            {
                // The grouped query gives one row per distinct IMO and version for the token;
                // ToDictionary throws if one IMO comes back with two versions, for example rows
                // (A,3) and (A,4).
                var imos= rptr.Find(new TokenGroupCriteria(token))
                    .ToDictionary(o => o.IMO, o => o.Verson);

                foreach (var imo in imos)
                {
                    var deploy = __deploy.SelectSetUp(imo.Key);
                    if (deploy == null)
                        continue;

                    // Builds the job for this IMO, with imo.Value as the version put into the
                    // request.
                    var schdlr = NewSendReq(args, deploy, msgTypes, imo);
                    var valid  = __scheduler.Register(schdlr, holder);
                    if (valid.Valid)
                    {
                        // The relation row records the request index read from the job after
                        // Register.
                        if (UpdateRelTx(token, deploy.CustCode, imo.Key, deploy.EmailAddr, imo.Value, schdlr.ReqIdx, args, holder))
                        {
                            // ChangeState marks every row of the token "P", not only this IMO's
                            // rows, and repeats that for each IMO reaching this point; if it or
                            // UpdateRelTx fails, the job stays registered but its index is not
                            // yielded and nothing is logged.
                            if (ChangeState(token, "P"))
                            {
                                yield return schdlr.ReqIdx;
                                continue;
                            }
                        }
                    }
                    else if (__logger != null)
                    {
                        __logger.Trace(valid.ToString());
                    }
                }
            }
        }
        #endregion

        #region AcceptNominate 
        /// <summary>
        /// Asks the version provider for a version for each IMO among the token's rows and skips
        /// IMOs whose request fails. Each IMO runs in its own transaction, so a failure returns at
        /// once while IMOs already committed stay committed; with A, B, C and B failing, A is
        /// updated and C is untouched.
        /// </summary>
        public ValidationResult AcceptNominate(Guid token, Holder holder)
        {
            var inventories = SelectByTokenId(token);

            foreach(var imo in inventories.GroupBy(i => i.IMO))
            {
                // The requestor gets a new, empty Holder; the caller's holder is used only for the
                // CatalogVersion record.
                var req    = new VersionRequestor("201", "103", imo.Key) { Holder = new Holder() };
                var result = __provider.Request(req);

                if (!result.Success)
                    continue;

                try
                {
                    __txobj.BeginTransaction();

                    foreach (var inventory in imo.ToArray())
                    {
                        // WaitState sets the fetched version and state "W" on the row object
                        // itself before it is updated.
                        __txobj.Update(WaitState(inventory, result.Version));
                    }

                    // Runs on the same transaction object, so the version record and the rows
                    // commit or roll back together.
                    UpdateCatalogVersion(imo.Key, result.Version, holder, __txobj);

                    __txobj.Commit();
                }
                catch (Exception ex)
                {
                    if (__logger != null)
                        __logger.Exception(ex.StackTrace);

                    __txobj.Rollback();

                    return ValidationResult.Failure(null);
                }
            }

            return ValidationResult.Success(null);
        }
        #endregion
        #endregion

        // ITransportable
        #region ITransportable
        public IBuilder<Tuple<Guid, SchedulerArg>, byte[]> GetBuilder()
        {
            // Returns the same instance on every call.
            return __bldr;
        }

        public IResolver<byte[], Tuple<Guid, SchedulerArg>> GetResolver()
        {
            return __rslvr;
        }
        #endregion

        /// <summary>
        /// Until this is called __logger is null, and each logging site checks for that.
        /// </summary>
        void IAcceptLogger.Accept(Feather.Core.ILogger logger)
        {
            __logger = logger;
        }

        private string Name
        {
            get { return KEY_NM; }
        }

        /// <summary>
        /// Inserts the relation row that ties a token and IMO to its scheduled request, with the
        /// request type turned into text through the scheduler type codes; any exception is
        /// swallowed and reported as false.
        /// </summary>
        bool UpdateRelTx(Guid token, string custcd, string imo, string emailAddr
            , int version, int reqIdx, SchedulerArg args, Holder holder)
        {
            var input = new InventoryRelTx
            {
                TokenId       = token,
                Version       = version
                ,CustCode     = custcd
                ,IMO          = imo
                ,EmailAddr    = emailAddr
                ,RequestId    = reqIdx
                ,RequestType  = __schTypes.ToString(args.Type)
                ,ScheduledTime= args.RequestTime
                ,RegId        = holder.Id
                ,RegIP        = holder.IP
            };


            try
            {
                __r3.Insert(input);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Builds an unsaved job (index -1) for one IMO, targeting the setup's customer, IMO and
        /// email. It attaches the scheduler's current catalog and last sent versions for that
        /// customer and IMO, and a payload asking for inventory data at pair.Value; Complete(false)
        /// leaves the job open.
        /// </summary>
        Scheduler NewSendReq(SchedulerArg args, DeploySetUp fn, MessageTypes t, KeyValuePair<string, int> pair)
        {
            var target = new SchedulerTarget(fn.CustCode, fn.IMO, fn.EmailAddr, null);
            var crt    = new SchedulerVersionCriteria(fn.CustCode, fn.IMO);

            var _ret = Scheduler.New(-1, args)
                .Target(target)
                .Catalog(__scheduler.CatalogVersion(crt))
                .Sent(target, __scheduler.SentVersion(crt))
                .Schedule(target, new Catalog.Order.DataRequest(t.Inventory.Code, pair.Value))
                .Complete(false)
                ;

            return _ret;
        }

        void UpdateCatalogVersion(string imo, int version, Holder holder, ITxObjectDataPersistence txobj)
        {
            // The lookup goes through txobj so it runs within the open transaction; the key is the
            // inventory message code, the IMO user type code and the IMO.
            var input = txobj.Find<CatalogVersion>(new CatalogVerCriteria(__codes.MessageTypes.Inventory.Code
                    , __codes.UserTypes.IMO.Code
                    , imo))
                    .FirstOrDefault()
                ;
            if (input == null)
            {
                // New record: the IMO is stored in CustCode, and RegId and RegIP come from the
                // holder.
                txobj.Insert(new CatalogVersion { 
                    Type=__codes.MessageTypes.Inventory.Code
                    , Subtype=__codes.UserTypes.IMO.Code
                    , CustCode=imo
                    , Version=version
                    , RegDate=DateTime.Now
                    , RegId = holder.Id
                    , RegIP = holder.IP
                });
            }
            else
            {
                // Existing record: only Version and RegDate change, so the first RegId and RegIP
                // are kept.
                input.Version = version;
                input.RegDate = DateTime.Now;

                txobj.Update(input);
            }
        }

        /// <summary>
        /// Mutates and returns the same object, so the caller's InventoryTx shows the change.
        /// </summary>
        InventoryTx WaitState(InventoryTx input, int ver)
        {
            input.Version  = ver;
            input.ProcState= "W";

            return input;
        }

        /// <summary>
        /// Sets ProcState on every row with the token; returns false on any exception without
        /// logging it.
        /// </summary>
        bool ChangeState(Guid token, string state)
        {
            using (var builder = __schema.UpdateBuilder("System.Data.SqlClient"))
            {
                try
                {
                    builder.Add<InventoryTx>(o => o.ProcState);
                    builder
                        .Where
                        .AddClause(qr => qr.Equals(b => b.Column<InventoryTx>(o => o.TokenId), token))
                        ;

                    // The template row supplies the new state; its TokenId is not in the SET list.
                    var q = builder.NewSqlQuery(new InventoryTx { TokenId = token, ProcState = state }, false);
                    q.NonQuery(__sqlconn, true);

                    return true;
                }
                catch (Exception ex)
                {
                    return false;
                }
            }
        }


        /// <summary>
        /// Disposes the InventoryTx and CatalogVersion repositories and the version provider, each
        /// in its own try, so one that throws does not stop the rest; those exceptions are dropped.
        /// </summary>
        public void Dispose()
        {
            foreach( var disposable in new IDisposable[] {__r1, __r2, __provider})
            {
                if (disposable != null)
                {
                    try { disposable.Dispose(); } 
                    catch(Exception ex) { }
                }
            }
        }

        /// <summary>
        /// Row shape for the grouped query in Schedule, mapped to table TB_LOG_DF_INVT; only IMO
        /// and VERSION are read.
        /// </summary>
        [TableMapper("TB_LOG_DF_INVT", MapTo=typeof(NullT))]
        public sealed class NullT
        {
            public NullT() { }

            [ColumnDefinition("IMO")]
            public string IMO { get; set; }

            [ColumnDefinition("VERSION")]
            public int    Verson { get; set; }
        } 

        /// <summary>
        /// Criteria on a single token kept in Storage under "S0"; a non-empty token filters on
        /// TKN_ID, and Guid.Empty filters on IDX equal to -1 instead, since Idx always returns -1.
        /// </summary>
        class TokenCriteria : Criteria
        {
            public TokenCriteria(Guid token)
            {
                Storage.SetWhenNull("S0", token);
            }
            protected override SqlQueryBuilder Assign(SqlQueryBuilder builder)
            {
                if (HasTokenId)
                {
                    builder
                        .Where
                        .AddClause(qr => qr.Equals(b=>b.Column<TokenCriteria>(o => o.TokenId), TokenId))
                        ;
                }
                else {
                    builder
                        .Where
                        .AddClause(qr => qr.Equals(b => b.Column<TokenCriteria>(o => o.Idx), Idx))
                        ;
                }
                return builder;
            }

            private bool HasTokenId
            {
                get { return Guid.Empty != TokenId; }
            }

            [ColumnDefinition("IDX")]
            private int Idx
            {
                get { return -1; }
            }

            [ColumnDefinition("TKN_ID")]
            private Guid TokenId
            {
                get { return Storage.Get<Guid>("S0", Guid.Empty); }
            }
        }

        /// <summary>
        /// Same token filter as TokenCriteria, but the query also becomes SELECT IMO, VERSION ...
        /// GROUP BY IMO, VERSION, so each distinct pair comes back once; rows (A,3), (A,3), (B,5)
        /// give (A,3) and (B,5).
        /// </summary>
        class TokenGroupCriteria : Criteria
        {
            public TokenGroupCriteria(Guid token)
            {
                Storage.SetWhenNull("S0", token);
            }
            protected override SqlQueryBuilder Assign(SqlQueryBuilder builder)
            {
                // Expects a select builder; any other builder gives null here and the Where access
                // throws.
                var b = builder as SelectSqlQueryBuilder;
                if (HasTokenId)
                {
                    b.Where
                        .AddClause(qr => qr.Equals(g => g.Column<InventoryTx>(o => o.TokenId), TokenId))
                        ;
                }
                else {
                    b.Where
                        .AddClause(qr => qr.Equals(g => g.Column<InventoryTx>(o => o.Idx), Idx))
                        ;
                }
                b.UseGroupBy = true;

                b.Add<InventoryTx>(m => m.IMO);
                b.Add<InventoryTx>(m => m.Version);

                b.GroupBy.Add(b.Column<InventoryTx>(m => m.IMO));
                b.GroupBy.Add(b.Column<InventoryTx>(m => m.Version));

                return builder;
            }

            private bool HasTokenId
            {
                get { return Guid.Empty != TokenId; }
            }

            [ColumnDefinition("TKN_ID")]
            private Guid TokenId
            {
                get { return Storage.Get("S0", Guid.Empty); }
            }

            [ColumnDefinition("IDX")]
            private int Idx
            {
                get { return -1; }
            }
        }
    }
}
