/*
 * Filters ShipInfo rows by any mix of customer code, ship code, IMO, email and a name pattern,
 * stored under keys s1 to s5. When all five are null or empty, Assign adds a condition that never
 * holds and returns at once, so an empty criteria finds no ships. Otherwise it adds a clause for
 * each non-empty value, plus UseYN = "Y".
 */
using System;
using System.Linq.Expressions;
using Galtalix.Data.Builder;
using Galtalix.Data.Builder.Join;
using Galtalix.Data.Columns;
using Galtalix.Data.Columns.Common;
using Galtalix.Data.Core.Clauses;
using Galtalix.Data.Definitions;
using Feather.Core;
using Catalog.External.Domain;

namespace Catalog.External
{
    [Serializable]
    public sealed class ShipCriteria : Criteria
    {
        /// <summary>
        /// Keys follow constructor order: name goes to s5 and IMO to s3, and the properties below
        /// read them back from those keys.
        /// </summary>
        public ShipCriteria(string custcd = null, string shipcd = null, string imo = null, string email = null, string name = null) : base()
        {
            this.Storage
                .SetWhenNull<string>("s1", custcd, string.Empty)
                .SetWhenNull<string>("s2", shipcd, string.Empty)
                .SetWhenNull<string>("s3", imo, string.Empty)
                .SetWhenNull<string>("s4", email, string.Empty)
                .SetWhenNull<string>("s5", name, string.Empty);
        }

        protected override SqlQueryBuilder Assign(SqlQueryBuilder builder)
        {
            if (this.None)
            {
                // Compares the texts 1 and 2, which is never true. The early return also skips the
                // UseYN clause.
                builder.Where.AddClause(q => q.Equals(builder.Text("1"), builder.Text("2")));
                return builder;
            }

            if (this.HasCustCode)
            {
                builder.Where.AddClause(q => q.Equals(b => b.Column<ShipInfo>(o => o.CustCode), this.CustCode));
            }
            if (this.HasShipCode)
            {
                builder.Where.AddClause(q => q.Equals(b => b.Column<ShipInfo>(o => o.Code), this.ShipCode));
            }
            if (this.HasShipName)
            {
                // Ship name is the only LIKE filter, using Suffix.Both. For example,
                // ShipCriteria(custcd: "C1", name: "ab") yields CustCode = C1, a LIKE on ab, and
                // UseYN = Y.
                builder.Where.AddClause(q => q.Like(b => b.Column<ShipInfo>(o => o.Name), this.ShipName, Suffix.Both));
            }
            if (this.HasIMO)
            {
                builder.Where.AddClause(q => q.Equals(b => b.Column<ShipInfo>(o => o.IMO), this.IMO));
            }
            if (this.HasEmailAddr)
            {
                builder.Where.AddClause(q => q.Equals(b => b.Column<ShipInfo>(o => o.Email), this.EmailAddr));
            }
            builder.Where.AddClause(q => q.Equals(b => b.Column<ShipInfo>(o => o.UseYN), "Y"));

            return builder;
        }

        internal string CustCode { get { return this.Storage.Get<string>("s1", string.Empty); } }
        internal string ShipCode { get { return this.Storage.Get<string>("s2", string.Empty); } }
        internal string ShipName { get { return this.Storage.Get<string>("s5", string.Empty); } }
        internal string IMO { get { return this.Storage.Get<string>("s3", string.Empty); } }
        internal string EmailAddr { get { return this.Storage.Get<string>("s4", string.Empty); } }

        /// <summary>
        /// True only when all five Has checks are false. A new filter value must be added here too;
        /// otherwise a criteria carrying only that value would still return nothing.
        /// </summary>
        internal bool None { get { return !this.HasCustCode && !this.HasShipCode && !this.HasIMO && !this.HasEmailAddr && !this.HasShipName; } }
        internal bool HasEmailAddr { get { return !string.IsNullOrEmpty(this.EmailAddr); } }
        internal bool HasCustCode { get { return !string.IsNullOrEmpty(this.CustCode); } }
        internal bool HasShipName { get { return !string.IsNullOrEmpty(this.ShipName); } }
        internal bool HasShipCode { get { return !string.IsNullOrEmpty(this.ShipCode); } }
        internal bool HasIMO { get { return !string.IsNullOrEmpty(this.IMO); } }
    }
}
