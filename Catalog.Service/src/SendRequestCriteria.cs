/*
 * Filters scheduled send requests. A positive request id is a direct lookup that ignores every
 * other filter. Any other search inner-joins the request table (T1) with its ship rows (T2).
 * Request-level filters go to the T1 part and ship-level filters to the T2 part, and only T1
 * columns are selected, with DISTINCT. All inputs are kept in Storage under keys A01 to A08, and
 * the private getters supply the defaults that the Has* checks rely on.
 */
using Galtalix.Data.Builder;
using Galtalix.Data.Columns.Common;
using Galtalix.Data.Definitions;
using Galtalix.Data.Repository;
using System;
using System.Linq;

namespace Catalog.Service
{
    [Serializable]
    public sealed partial class SendRequestCriteria : Feather.Core.Criteria
    {
        #region 필드

        /// <summary>
        /// This is the SendRequest table schema. It is built once per type and is the starting
        /// point for the join builder in Assign.
        /// </summary>
        private static readonly TableSchema __schema = TableSchema.New(typeof(Catalog.Domain.Scheduler.SendRequest), true);

        #endregion 필드

        #region 생성자

        public SendRequestCriteria(Int32 reqIdx, string reqType = null, string status = null, string custcd = null, string imo = null, string email = null, RangeCriteria<DateTime> scheduled = null, RangeCriteria<DateTime> proc = null)
        {
            // The getters supply defaults for absent keys: -1 for the id and an empty string for
            // the text values. The two ranges default to null.
            Storage.SetWhenNull("A01", reqIdx)
                   .SetWhenNull("A02", reqType)
                   .SetWhenNull("A03", status)
                   .SetWhenNull("A04", custcd)
                   .SetWhenNull("A05", imo)
                   .SetWhenNull("A06", email)
                   .SetWhenNull("A07", scheduled)
                   .SetWhenNull("A08", proc);
        }

        #endregion Public Constructors

        #region 프로퍼티

        private bool HasReqIdx
        {
            // Only ids above zero count, so the default of -1 or a zero means "search by the other
            // filters instead".
            get { return 0 < ReqId; }
        }

        private bool HasReqType
        {
            get { return !string.IsNullOrEmpty(ReqType); }
        }

        private bool HasStatus
        {
            get { return !string.IsNullOrEmpty(Status); }
        }

        private bool HasCustCode
        {
            get { return !string.IsNullOrEmpty(CustCode); }
        }

        private bool HasIMO
        {
            get { return !string.IsNullOrEmpty(IMO); }
        }

        private bool HasEmailAddr
        {
            get { return !string.IsNullOrEmpty(EmailAddr); }
        }

        private bool HasScheduleTime
        {
            get { return null != ScheduleTime; }
        }

        private bool HasProcessTime
        {
            get { return null != ProcessTime; }
        }



        private int ReqId
        {
            // With -1 as the fallback, HasReqIdx is false when no id was stored.
            get { return Storage.Get<int>("A01", -1); }
        }

        private string ReqType
        {
            get { return Storage.Get<string>("A02", string.Empty); }
        }

        private string Status
        {
            get { return Storage.Get<string>("A03", string.Empty); }
        }

        private string CustCode
        {
            get { return Storage.Get<string>("A04", string.Empty); }
        }

        private string IMO
        {
            get { return Storage.Get<string>("A05", string.Empty); }
        }

        public string EmailAddr
        {
            get { return Storage.Get<string>("A06", string.Empty); }
        }

        private RangeCriteria<DateTime> ScheduleTime
        {
            // A null value here means the scheduled time is not filtered at all.
            get { return Storage.Get<RangeCriteria<DateTime>>("A07"); }
        }

        private RangeCriteria<DateTime> ProcessTime
        {
            get { return Storage.Get<RangeCriteria<DateTime>>("A08"); }
        }

        #endregion 프로퍼티
    }




    public sealed partial class SendRequestCriteria
    {
        #region 메소드

        protected override SqlQueryBuilder Assign(SqlQueryBuilder builder)
        {
            // A single-request lookup returns the plain builder with only RequestId = ReqId
            // applied. For example, with reqIdx 5 and status "DONE", the query is just RequestId =
            // 5 and the status filter is never used.
            var isSingle = HasReqIdx;

            if (isSingle)
            {
                builder.Where.AddClause(qr => qr.Equals(b => b.Column<Catalog.Domain.Scheduler.SendRequest>(o => o.RequestId), ReqId));

                return builder;
            }

            // The join pairs SendRequest.RequestId with SendRequestShip.SendRequestId. The "as"
            // cast gives the join-specific builder that provides InPart, RegisterAll and
            // UseDistinct below.
            var join = __schema.SelectJoinBuilder("T1", "System.Data.SqlClient").Join<Catalog.Domain.Scheduler.SendRequestShip>("T2", Galtalix.Data.Builder.Join.JoinType.InnerJoin)
                                                   .Equals(b => b.Column<Catalog.Domain.Scheduler.SendRequest>(r => r.RequestId), b => b.Column<Catalog.Domain.Scheduler.SendRequestShip>(r => r.SendRequestId))
                                                   .Complete() as SelectJoinSqlQueryBuilder;

            // Filters on request columns must be added through part1 (T1), and filters on ship
            // columns through part2 (T2), so that each filter is tied to the right alias.
            var part1 = join.InPart("T1");
            var part2 = join.InPart("T2");

            if (HasReqType)
            {
                part1.Builder.Where.AddClause(qr => qr.Equals(b => b.Column<Catalog.Domain.Scheduler.SendRequest>(o => o.RequestType), ReqType));
            }

            if (HasStatus)
            {
                part1.Builder.Where.AddClause(qr => qr.Equals(b => b.Column<Catalog.Domain.Scheduler.SendRequest>(o => o.Status), Status));
            }

            if (HasCustCode)
            {
                part2.Builder.Where.AddClause(qr => qr.Equals(b => b.Column<Catalog.Domain.Scheduler.SendRequestShip>(o => o.CustCode), CustCode));
            }

            if (HasIMO)
            {
                part2.Builder.Where.AddClause(qr => qr.Equals(b => b.Column<Catalog.Domain.Scheduler.SendRequestShip>(o => o.IMO), IMO));
            }

            if (HasEmailAddr)
            {
                // The e-mail filter uses Like with Suffix.Both rather than Equals, unlike the
                // other text filters.
                part2.Builder.Where.AddClause(qr => qr.Like(b => b.Column<Catalog.Domain.Scheduler.SendRequestShip>(o => o.EmailAddr), EmailAddr, Galtalix.Data.Core.Clauses.Suffix.Both));
            }

            if (HasScheduleTime)
            {
                // RangeCriteria turns the range into a filter on ScheduledTime. A null result
                // means the range contributes no condition, so nothing is assigned.
                IAssignRepositoryFilter schedule = ScheduleTime.Column(b => b.Column<Catalog.Domain.Scheduler.SendRequest>(o => o.ScheduledTime));

                if (null != schedule) schedule.Assign(part1.Builder);
            }

            if (HasProcessTime)
            {
                IAssignRepositoryFilter process = ProcessTime.Column(b => b.Column<Catalog.Domain.Scheduler.SendRequest>(o => o.ProcessTime));

                if (null != process) process.Assign(part1.Builder);
            }

            // Registering all T1 columns and unregistering T2 makes the result rows contain only
            // SendRequest columns. The ship table is used only to filter.
            join.RegisterAll("T1");
            join.UnregisterAll("T2");

            // A request with several matching ship rows would otherwise come back once per row.
            // DISTINCT collapses these into one request.
            join.UseDistinct = true;

            return join;
        }

        #endregion 메소드
    }
}
