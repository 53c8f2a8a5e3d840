/*
 * Builds the search filter for DeploySetUp rows. The constructor stores its arguments in the
 * inherited Storage under keys A0 to A5, and Assign later reads them back through the private
 * properties, adding one where clause for each filled value. Empty or missing values add no
 * clause. The single-string constructor reuses one search term for every field and sets A7, which
 * switches the where root to OR so that a row matching any field is returned. For select queries,
 * results are sorted by RegDate descending before the base Assign runs.
 */
namespace Catalog.Service
{
    using Catalog.Code;
    using Catalog.Domain.Scheduler;
    using Galtalix.Data;
    using Galtalix.Data.Builder;
    using Galtalix.Data.Columns;
    using Galtalix.Data.Columns.Common;
    using Galtalix.Data.Core.Clauses;
    using Galtalix.Data.Definitions;
    using Feather.Core;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    [Serializable]
    public sealed class DeploySetUpCriteria : Criteria
    {
        #region -  Constructors  -

        /// <summary>
        /// Any-field search: new DeploySetUpCriteria("K12") stores "K12" as the only IMO and also
        /// as ship code, customer code, both names and in-use. Assign then emits IMO IN ('K12')
        /// plus five more clauses, all joined by OR.
        /// </summary>
        public DeploySetUpCriteria(string any)
            : this(new[] { any }, any, any, any, any, any)
        {
            // Runs after the chained constructor has stored the six values. A7 is the flag read by
            // Or, and only this constructor sets it, so the named-argument constructor keeps the
            // builder's default where root.
            Storage.SetWhenNull("A7", true);
        }

        public DeploySetUpCriteria(IEnumerable<string> imo = null,
                                   string shipcd = null,
                                   string custcd = null,
                                   string shipName = null,
                                   string custName = null,
                                   string inUse = null)
        {
            // A null imo becomes an empty array, so HasImo is false. The list is stored as an
            // array, the type the Imo getter reads back.
            this.Storage
                .SetWhenNull("A0", (imo ?? new string[0]).ToArray())           // IMO      
                .SetWhenNull("A1", shipName)        // ship_name
                .SetWhenNull("A2", custcd)          // cust_code
                .SetWhenNull("A3", custName)        // cust_name
                .SetWhenNull("A4", shipcd)          // dup_cd
                .SetWhenNull("A5", inUse);          // in_use
        }

        #endregion

        #region -  Overrides  -

        /// <summary>
        /// Codes and names are matched with Like using Suffix.Postfix, while the IMO list uses In
        /// and the in-use value an exact Equals.
        /// </summary>
        protected override SqlQueryBuilder Assign(SqlQueryBuilder builder)
        {
            if (Or)
            {
                // Once the root is OR, each clause added below is an alternative, so a row has to
                // match only one of them.
                builder.ChangeWhereRoot(WhereRoot.OR);
            }

            if (HasImo)
            {
                builder
                    .Where
                    .AddClause(qr => qr.In(b => b.Column<DeploySetUp>(o => o.IMO), Imo.ToArray()));
            }

            if (HasCustCode)
            {
                builder
                    .Where
                    .AddClause(qr => qr.Like(b => b.Column<DeploySetUp>(o => o.CustCode), CustCode, Suffix.Postfix));
            }

            if (HasShipCode)
            {
                builder
                    .Where
                    .AddClause(qr => qr.Like(b => b.Column<DeploySetUp>(o => o.ShipCode), ShipCode, Suffix.Postfix));
            }

            if (HasShipName)
            {
                builder
                    .Where
                    .AddClause(qr => qr.Like(b => b.Column<DeploySetUp>(o => o.ShipName), ShipName, Suffix.Postfix));
            }

            if (HasCustName)
            {
                builder
                    .Where
                    .AddClause(qr => qr.Like(b => b.Column<DeploySetUp>(o => o.CustName), CustName, Suffix.Postfix));
            }

            if (HasInUse)
            {
                builder
                    .Where
                    .AddClause(qr => qr.Equals(b => b.Column<DeploySetUp>(o => o.InUse), InUse));
            }

            // Only select builders get ordering; other builder kinds skip it and still receive the
            // where clauses above.
            var select = builder as SelectSqlQueryBuilder;
            if (null != select)
            {
                select.UseOrderBy = true;
                select.OrderBy.Add(new SortDBColumn(select.Column<DeploySetUp>(o => o.RegDate), SortDirection.DESC));
            }

            return base.Assign(builder);
        }

        #endregion

        #region -  Conditionals  -

        private bool HasImo
        {
            // Imo falls back to an empty array, so Count needs no null check here.
            get { return 0 < Imo.Count(); }
        }

        private bool HasShipName
        {
            get { return !string.IsNullOrEmpty(ShipName); }
        }

        private bool HasCustName
        {
            get { return !string.IsNullOrEmpty(CustName); }
        }

        private bool HasCustCode
        {
            get { return !string.IsNullOrEmpty(CustCode); }
        }

        private bool HasShipCode
        {
            get { return !string.IsNullOrEmpty(ShipCode); }
        }

        private bool HasInUse
        {
            get { return !string.IsNullOrEmpty(InUse); }
        }

        private bool Or
        {
            get { return Storage.Get<bool>("A7", false); }
        }

        #endregion

        #region -   Properties   -

        private string InUse
        {
            get { return Storage.Get<string>("A5", string.Empty); }
        }

        private IEnumerable<string> Imo
        {
            get { return Storage.Get<string[]>("A0", new string[0]); }
        }

        private string ShipName
        {
            get { return Storage.Get<string>("A1", string.Empty); }
        }

        private string CustName
        {
            get { return Storage.Get<string>("A3", string.Empty); }
        }

        private string CustCode
        {
            get { return Storage.Get<string>("A2", string.Empty); }
        }

        private string ShipCode
        {
            get { return Storage.Get<string>("A4", string.Empty); }
        }

        #endregion
    }
}
