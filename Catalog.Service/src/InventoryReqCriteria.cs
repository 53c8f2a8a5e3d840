/*
 * Turns optional inventory search filters into a join query. The constructor stores each filter in
 * Storage under a short key, and Assign later reads them back to add WHERE clauses. The base table
 * T1 is inner-joined to DeploySetUp as T2 on IMO. Filters on T1 columns go into T1's part, and the
 * ship code, ship name and customer name filters go into T2's part. A blank string or a null range
 * adds no clause.
 */
namespace Catalog.Service
{
    using Galtalix.Data;
    using Galtalix.Data.Builder;
    using Galtalix.Data.Builder.Join;
    using Galtalix.Data.Columns.Common;
    using Galtalix.Data.Core.Clauses;
    using Galtalix.Data.Definitions;
    using Galtalix.Data.Repository;
    using Catalog.Domain.Owner;
    using Catalog.Domain.Scheduler;
    using Feather.Core;
    using System;

    public sealed class InventoryReqCriteria : Criteria
    {
        /// <summary>
        /// Filters land under keys A0 to A6 and the combining word under A99. The private
        /// properties below read back the same keys, so a key changed here must change there too.
        /// </summary>
        public InventoryReqCriteria(string imo = null, string shipcd = null, string shipnm = null, string email = null, string custcd = null, string custnm = null, RangeCriteria<DateTime> regDate = null, string logic = "and")
        {
            this.Storage
                .SetWhenNull("A0", imo)
                .SetWhenNull("A1", shipcd)
                .SetWhenNull("A2", shipnm)
                .SetWhenNull("A3", email)
                .SetWhenNull("A4", custcd)
                .SetWhenNull("A5", custnm)
                .SetWhenNull("A6", regDate)
                .SetWhenNull("A99", logic)
                ;
        }

        protected override SqlQueryBuilder Assign(SqlQueryBuilder builder)
        {
            // The inner join keeps only T1 rows that have a DeploySetUp row with the same IMO, so
            // unmatched inventory rows drop out even when no T2 filter is set.
            var joinBuilder = TableSchema.Extract(builder)
                .SelectJoinBuilder("T1", "System.Data.SqlClient")
                    .Join<DeploySetUp>("T2", JoinType.InnerJoin)
                    .Equals(
                        b => b.Column<InventoryRelTx>(o => o.IMO),
                        b => b.Column<DeploySetUp>(o => o.IMO)
                    )
                .Complete() as SelectJoinSqlQueryBuilder;

            var IT1 = joinBuilder.InPart("T1");
            var IT2 = joinBuilder.InPart("T2");

            // When the logic is anything but "and", both parts switch their WHERE root to OR, so
            // the clauses added to each part are combined with OR.
            if (!IsAnd)
            {
                IT1.Builder.ChangeWhereRoot(WhereRoot.OR);
                IT2.Builder.ChangeWhereRoot(WhereRoot.OR);
            }

            // Columns are selected from T1 only; T2 serves just to filter by ship code, customer
            // name and ship name.
            joinBuilder.RegisterAll("T1");
            joinBuilder.UnregisterAll("T2");

            if (this.HasIMO)
                IT1.Builder.Where.AddClause(q => q.Equals(b => b.Column<InventoryRelTx>(o => o.IMO), IMO));

            if (this.HasShipCode)
                IT2.Builder.Where.AddClause(q => q.Equals(b => b.Column<DeploySetUp>(o => o.ShipCode), ShipCode));

            if (this.HasCustCode)
                IT1.Builder.Where.AddClause(q => q.Equals(b => b.Column<InventoryRelTx>(o => o.CustCode), CustCode));

            // Email, customer name and ship name are matched with Like and Suffix.Both, while IMO,
            // ship code and customer code use Equals.
            if (this.HasEmailAddr)
                IT1.Builder.Where.AddClause(q => q.Like(b => b.Column<InventoryRelTx>(o => o.EmailAddr), EmailAddr, Suffix.Both));

            // A date range is applied only if the stored RangeCriteria also implements
            // IAssignRepositoryFilter. Its column is pointed at InventoryTx.RegDate before it
            // writes its own clause into T1's part.
            if (this.HasRegDate && RegDate is IAssignRepositoryFilter filter)
            {
                RegDate.Column(b => b.Column<InventoryTx>(o => o.RegDate));
                filter.Assign(IT1.Builder);
            }

            if (HasCustName)
                IT2.Builder.Where.AddClause(q => q.Like(b => b.Column<DeploySetUp>(o => o.CustName), CustName, Suffix.Both));

            if (HasShipName)
                IT2.Builder.Where.AddClause(q => q.Like(b => b.Column<DeploySetUp>(o => o.ShipName), ShipName, Suffix.Both));

            return joinBuilder;
        }

        private bool HasIMO { get { return !string.IsNullOrEmpty(IMO); } }

        private bool HasShipCode { get { return !string.IsNullOrEmpty(ShipCode); } }

        private bool HasShipName { get { return !string.IsNullOrEmpty(ShipName); } }

        private bool HasEmailAddr { get { return !string.IsNullOrEmpty(EmailAddr); } }

        private bool HasCustCode { get { return !string.IsNullOrEmpty(CustCode); } }

        private bool HasCustName { get { return !string.IsNullOrEmpty(CustName); } }

        private bool HasRegDate { get { return RegDate != null; } }
        
        /// <summary>
        /// A missing A99 counts as "and", and the test ignores case, so "AND" keeps AND while "or"
        /// or any other word gives OR.
        /// </summary>
        private bool IsAnd { get { return "and".Equals(this.Storage.Get<string>("A99", "and"), StringComparison.InvariantCultureIgnoreCase); } }

        private string IMO { get { return this.Storage.Get<string>("A0"); } }

        private string ShipCode { get { return this.Storage.Get<string>("A1"); } }

        private string ShipName { get { return this.Storage.Get<string>("A2"); } }

        private string EmailAddr { get { return this.Storage.Get<string>("A3"); } }

        private string CustCode { get { return this.Storage.Get<string>("A4"); } }

        private string CustName { get { return this.Storage.Get<string>("A5"); } }

        private RangeCriteria<DateTime> RegDate { get { return this.Storage.Get<RangeCriteria<DateTime>>("A6"); } }
    }
}
