/*
 * Issues sequential version numbers for each combination of type, subtype and customer code, and
 * stores each issued number as a VersionTicket row. Request runs under a process-wide lock. It
 * queries the current maximum version for the requestor's key through MaxVersionCriteria, builds
 * the next ticket from that row or from scratch, inserts it, and reports success when the insert
 * returns a positive Idx. The repository is created from the connection in the constructor and
 * disposed with the provider, while the connection itself is not disposed here.
 */
using System;
using System.Data;
using System.Linq;
using Catalog.Domain.Scheduler;
using Galtalix.Data.Builder;
using Galtalix.Data.Columns;
using Galtalix.Data.Columns.Common;
using Galtalix.Data.Repository;
using Feather.Core;
using Galtalix.Data.Core;

namespace Catalog.Service
{
    public sealed class VersionProvider : IRequestVersion, IDisposable
    {
        private readonly IDbConnection __sqlconn;
        private readonly IDataRepository<VersionTicket> __repository;
        private readonly ILogger __logger;
        /// <summary>
        /// Static, so the lock serialises Request across all VersionProvider instances in this
        /// process; it does not coordinate separate processes sharing the database.
        /// </summary>
        private static readonly object __requestLock = new object();

        internal sealed class MaxVersionCriteria : Criteria
        {
            public MaxVersionCriteria(VersionRequestor requestor) : base()
            {
                // The requestor is kept in Storage under key s_0, which the Requestor property
                // reads back when the query is built.
                this.Storage.SetWhenNull("s_0", requestor);
            }

            protected override Galtalix.Data.Builder.SqlQueryBuilder Assign(Galtalix.Data.Builder.SqlQueryBuilder builder)
            {
                var sb = builder as SelectSqlQueryBuilder;
                // Selects type, subtype and customer code plus MAX(Version) aliased VERSION,
                // grouped by those three columns and filtered to the requestor's values. At most
                // one row comes back, and none when the key has no tickets yet.
                sb.Add<VersionTicket>(o => o.Type, "").Add<VersionTicket>(o => o.Subtype, "").Add<VersionTicket>(o => o.CustCode, "").Add((b, s) => b.Column<VersionTicket>(o => o.Version, "").Max(s), "VERSION");
                sb.UseGroupBy = true;
                sb.GroupBy.Add(sb.Column<VersionTicket>(o => o.Type, ""));
                sb.GroupBy.Add(sb.Column<VersionTicket>(o => o.Subtype, ""));
                sb.GroupBy.Add(sb.Column<VersionTicket>(o => o.CustCode, ""));
                sb.Where.AddClause(q => q.Equals(b => b.Column<VersionTicket>(o => o.Type, ""), this.Requestor.TypeCode));
                sb.Where.AddClause(q => q.Equals(b => b.Column<VersionTicket>(o => o.Subtype, ""), this.Requestor.UserTypeCode));
                sb.Where.AddClause(q => q.Equals(b => b.Column<VersionTicket>(o => o.CustCode, ""), this.Requestor.CustCode));
                return builder;
            }

            internal VersionRequestor Requestor
            {
                get
                {
                    return this.Storage.Get<VersionRequestor>("s_0");
                }
            }
        }

        private VersionProvider(IDbConnection sqlconn, ILogger logger = null)
        {
            this.__sqlconn = sqlconn;
            this.__repository = Galtalix.Data.Repository.DataRepository.Create<VersionTicket>(this.__sqlconn);
            this.__logger = logger;
        }

        /// <summary>
        /// Creates a new instance of RequestVersion without a logger and returns it.
        /// </summary>
        public static IRequestVersion New(System.Data.IDbConnection sqlconn)
        {
            return new VersionProvider(sqlconn);
        }

        private Catalog.Domain.Scheduler.VersionTicket NewTicket(Catalog.Domain.Scheduler.VersionTicket ticket, VersionRequestor requestor)
        {
            // A null ticket means no version exists for this key, so a fresh ticket starts at 0
            // and the increment below makes the first version 1; a found maximum of 4 yields 5.
            if (ticket== null)
            {
                ticket = new Catalog.Domain.Scheduler.VersionTicket();
                ticket.Type = requestor.TypeCode;
                ticket.Subtype = requestor.UserTypeCode;
                ticket.CustCode = requestor.CustCode;
                ticket.Version = 0;
            }
            ticket.Version++;
            ticket.RegId = requestor.Holder.Id;
            ticket.RegIP = requestor.Holder.IP;
            ticket.RegDate = System.DateTime.Now;
            return ticket;
        }

        /// <summary>
        /// Requests a new version for a given requestor. The requestor fields type, subtype and custcode are compared against
        /// the version tickets in order to set the new version one above the most recent version in the sequence. The resulting
        /// version is tied to the fields: type, subtype and custcode.
        /// </summary>
        public VersionResult Request(VersionRequestor requestor)
        {
            lock (__requestLock)
            {
                // GET MAX VERSION
                var result = __repository.Find(new MaxVersionCriteria(requestor));
                var ticket = result.FirstOrDefault();

                var nticket = this.NewTicket(ticket, requestor);
                // The insert runs inside the lock, so two callers in this process cannot both read
                // the same maximum and issue the same version.
                var rticket = __repository.Insert(nticket);
                try
                {
                    // A non-positive Idx on the returned ticket is treated as a failed insert.
                    if (0 < rticket.Idx)
                        return new VersionResult() { Version = rticket.Version, Requestor = requestor, Ref = rticket.Idx, Success = true };
                    else
                        return VersionResult.Failure(requestor);
                }
                catch (Exception e)
                {
                    // Only the stack trace is logged, not the message; without a logger the error
                    // is dropped silently.
                    if (__logger != null)
                        __logger.Exception(e.StackTrace);
                    return VersionResult.Failure(requestor);
                }
            }
        }

        public void Dispose()
        {
            if (__repository != null)
            {
                try
                {
                    ((IDisposable)__repository).Dispose();
                }
                catch (Exception e)
                {
                    if (__logger != null)
                        __logger.Exception(e.StackTrace);
                }
            }
        }
    }
}
