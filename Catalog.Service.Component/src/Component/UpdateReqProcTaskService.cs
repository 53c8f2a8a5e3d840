/*
 * Processes one update request. Update takes the index of a distribution record, reads the order
 * file at that record's path, and stores each data request in it as an update-request row inside
 * one transaction. It then either records the requested versions as already sent, when the order
 * is registration-only, or registers a scheduler job for the next version of each requested item.
 * The reception service, scheduler service and code set come through the fluent Use overloads and
 * must all be set before Update runs, since it reads each of them. Failures are returned as
 * ValidationResult values tagged with this service's Name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Catalog.Code;
using Catalog.Core;
using Catalog.Domain.Owner;
using Catalog.Domain.Scheduler;
using Catalog.Order;
using Galtalix.Data.Definitions;
using Galtalix.Data.Repository;
using Feather.Core;
using Feather.Core.Net;

namespace Catalog.Service.Component
{
    /// <summary>
    /// 선사데이터 갱신 요청을 처리하는 작업을 위한 서비스를 정의한다.
    /// </summary>
    public sealed class UpdateReqProcTaskService : SqlUpdateService<object>, IUpdateReqProcTaskService
    {
        /// <summary>
        /// @service/task/update_req
        /// </summary>
        private static readonly string KEY_NM = "service/task/update_req";

        private readonly IDataRepository<AOSDistData> __r1;
        private readonly ITxObjectDataPersistence __tx;

        private IDataReceptionTaskService __s1;
        private ISchedulerService __s2;

        private CatalogCodes __codes;

        /// <summary>
        /// The repository and the transaction object are both created over the same connection that
        /// is passed to the base class.
        /// </summary>
        private UpdateReqProcTaskService(IDbConnection sqlconn) : base(sqlconn)
        {
            this.__r1 = DataRepository.Create<AOSDistData>(sqlconn);
            this.__tx = DataRepository.CreateTx(sqlconn);
        }

        /// <summary>
        /// 서비스를 생성한다.
        /// </summary>
        /// <param name="sqlconn"></param>
        /// <returns></returns>
        public static IUpdateReqProcTaskService New(IDbConnection sqlconn)
        {
            return (new UpdateReqProcTaskService(sqlconn));
        }

        /// <summary>
        /// 수신정보 서비스를 지정한다.
        /// </summary>
        /// <param name="service"></param>
        /// <returns></returns>
        public IUpdateReqProcTaskService Use(IDataReceptionTaskService service)
        {
            this.__s1 = service;
            return (this);
        }

        /// <summary>
        /// 스케줄러 서비스를 지정한다.
        /// </summary>
        /// <param name="service"></param>
        /// <returns></returns>
        public IUpdateReqProcTaskService Use(ISchedulerService service)
        {
            this.__s2 = service;
            return (this);
        }

        /// <summary>
        /// 코드값 집합을 지정한다.
        /// </summary>
        /// <param name="codes"></param>
        /// <returns></returns>
        public IUpdateReqProcTaskService Use(CatalogCodes codes)
        {
            this.__codes = codes;
            return (this);
        }

        protected override ValidationResult Update(object input, ILogger logger)
        {
            // The input must be a boxed int holding the distribution record index; any other type
            // makes the cast throw.
            var pidx = (int)input;
            var data = this.Single(pidx);

            // A missing record fails at once, before the order file is read.
            if (null == data)
                return (ValidationResult.Failure(this.Name));

            // j numbers the inserted rows from zero in request order, so three requests get SeqNo
            // 0, 1 and 2.
            var j = 0;
            // Reads the order XML from the record's file path and keeps only its Requests section,
            // dropping order items, stock items and registration.
            var manager = VslOrderManager.New(TransferSource.ReadOnly(data.Path));
            var request = manager.ToRequest();
            // The reception record supplies the IMO, customer code, ship code and e-mail address
            // used for the rows and for the scheduling below.
            var recv = this.__s1.Select(data.PIdx);

            try
            {
                this.__tx.BeginTransaction();
                foreach (var i in request.Requests.ToArray())
                {
                    // Each row is linked to the distribution record's Idx; an Idx of zero or less
                    // after insert counts as a failed insert and aborts the loop.
                    if (0 >= ((this.__tx.Insert(this.NewReqData(i, data.Idx, j++, recv.IMO)) as AOSUpdateReqData).Idx))
                        throw (new Exception());
                }
                this.__tx.Commit();
            }
            catch (Exception e)
            {
                if (null != logger)
                    logger.Exception(e.StackTrace);
                // Rolling back discards rows already inserted for earlier requests, so either all
                // requests are stored or none.
                this.__tx.Rollback();
                return (ValidationResult.Failure(this.Name));
            }

            // AOS 파일을 AOS만 등록을 요청
            if (request.OnlyRegistration)
                return (this.ProcRegisterSentVersion(request, recv));

            return (this.ProcSchedulingForVersionUpdate(request, recv));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Each resource is disposed on its own and its exceptions are ignored, so a
                // failure in one does not stop the other.
                foreach (var i in new IDisposable[] { __r1, __tx })
                {
                    try
                    {
                        if (null != i)
                            i.Dispose();
                    }
                    catch { /* ignored */ }
                }
            }
        }

        private AOSUpdateReqData NewReqData(DataRequest req, int pidx, int seqno, string imo)
        {
            var data = new AOSUpdateReqData();

            data.PIdx = pidx;
            data.SeqNo = seqno;
            data.Type = req.Code;
            // Subtype is always the IMO user-type code and CustCode the ship's IMO, so __codes
            // must be set through Use before this runs.
            data.Subtype = this.__codes.UserTypes.IMO.Code;
            data.CustCode = imo;
            data.Version = req.Version;
            data.RegDate = DateTime.Now;

            return (data);
        }

        private AOSDistData Single(int idx)
        {
            return (this.__r1.Find(new _Criteria(idx, -1)).FirstOrDefault());
        }

        private SchedulerArg GetSchedulerArg()
        {
            var arg = (null as SchedulerArg);

            // No scheduler or network type is set, so the job is described only by the target and
            // versions added in ProcSchedulingForVersionUpdate.
            arg = SchedulerArg.New(SchedulerType.None, NetworkType.None, null);
            arg.CatalogAllVersions = true; // 전체 목록 조회
            arg.Ranged = false; // 범위 선택 알고리즘 사용하지 않음
            
            return (arg);
        }

        private IEnumerable<SentVersion> GetSentVersions(AOSRecvData data, IEnumerable<IVersionData> versions, Holder holder)
        {
            // The projection is deferred: it runs each time the result is enumerated, so the
            // timestamps are taken at enumeration, not when this method returns.
            return (versions.Select(version => new SentVersion
            {
                Type = version.Code,
                Subtype = this.__codes.UserTypes.IMO.Code,
                CustCode = data.IMO,
                Version = version.Version,
                ProcTime = DateTime.Now,
                RegId = holder.Id,
                RegIP = holder.IP,
                RegDate = DateTime.Now
            }));
        }

        private ValidationResult ProcSchedulingForVersionUpdate(VslOrder req, AOSRecvData data)
        {
            var cri = new SchedulerVersionCriteria(data.CustCode, data.IMO, data.ShipCode, null);
            var target = new SchedulerTarget(data.CustCode, data.IMO, data.EmailAddr, null);
            // The scheduler is built from the ship's catalog and sent versions, then asked to
            // schedule each requested item one version ahead; a request for version 5 is scheduled
            // as version 6.
            var scheduler = Scheduler
                .New(-1, this.GetSchedulerArg())
                .Target(target)
                .Catalog(this.__s2.CatalogVersion(cri))
                .Sent(target, this.__s2.SentVersion(cri))
                .Schedule(target, req.Requests.Select(i => new DataRequest(i.Code, i.Version + 1)))
                .Complete(false);

            // The completed scheduler is registered under the fixed holder from GetHolder, and the
            // scheduler service's result is returned unchanged.
            return (this.__s2.Register(scheduler, this.GetHolder()));
        }

        private ValidationResult ProcRegisterSentVersion(VslOrder req, AOSRecvData data)
        {
            var versions = this.GetSentVersions(data, req.Requests, this.GetHolder());

            // An order whose Requests list is empty ends in a failure with a message instead of an
            // empty registration.
            if (0 < versions.Count())
            {
                return (this.__s2.RegisterSentVersions(data.IMO, versions));
            }

            return (ValidationResult.Failure(this.Name).Append("Update request version informstion is empty."));
        }

        /// <summary>
        /// Every registration made here is attributed to the same fixed holder id and the loopback
        /// address.
        /// </summary>
        private Holder GetHolder() => new Holder("TORVELIN", "127.0.0.1");

        protected override string Name
        {
            get { return KEY_NM; }
        }
    }
}
