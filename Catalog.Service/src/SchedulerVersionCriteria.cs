/*
 * Selects catalog versions for several kinds of owner at once: a default TORVELIN entry, a
 * customer, an IMO and a ship code. Assign(CatalogCodes) has to be called before the query is
 * built, because the SQL step reads the user-type codes from __codes. Each identifier that is
 * present becomes an AND group of Subtype and CustCode, and the groups are joined under an OR
 * root. A row therefore matches if it fits any one of the supplied identifiers.
 */
using Catalog.Code;
using Catalog.Domain.Scheduler;
using Galtalix.Data.Builder;
using Galtalix.Data.Columns.Common;
using Galtalix.Data.Core;
using Galtalix.Data.Core.Clauses;
using System;

namespace Catalog.Service
{
    [Serializable]
    public sealed partial class SchedulerVersionCriteria : Feather.Core.Criteria
    {
        #region 생성자

        /// <summary>
        /// Leaving catcd empty defaults it to "TORVELIN", so the default version is matched unless
        /// HasTorvelin is later set to false.
        /// </summary>
        public SchedulerVersionCriteria(string custcd = null, string imo = null, string shipcd = null, string catcd = null)
        {
            // The three remaining values fall back to an empty string when null, so the Has*
            // checks treat "absent" and "" the same.
            Storage.SetWhenNull("S0", string.IsNullOrEmpty(catcd) ? "TORVELIN" : catcd)
                   .SetWhenNull("S1", custcd, string.Empty)
                   .SetWhenNull("S2", imo, string.Empty)
                   .SetWhenNull("S3", shipcd, string.Empty);
        }

        #endregion 생성자

        #region 프로퍼티

        public bool HasTorvelin
        {
            get { return !string.IsNullOrEmpty(Torvelin); }
            // Setting true writes "TORVELIN" and replaces any custom catcd given to the
            // constructor. Setting false stores an empty string, which removes the TORVELIN group
            // from the query.
            set { Storage.Set("S0", (value ? "TORVELIN" : string.Empty)); }
        }

        internal bool HasCustCode { get { return !string.IsNullOrEmpty(CustCode); } }

        internal bool HasIMO { get { return !string.IsNullOrEmpty(IMO); } }

        internal bool HasShipCode { get { return !string.IsNullOrEmpty(ShipCode); } }

        internal string Torvelin { get { return Storage.Get<string>("S0"); } set { Storage.Set("S0", value); } }

        internal string CustCode { get { return Storage.Get<string>("S1"); } }

        internal string IMO { get { return Storage.Get<string>("S2"); } }

        internal string ShipCode { get { return Storage.Get<string>("S3"); } }

        #endregion 프로퍼티
    }



    public partial class SchedulerVersionCriteria
    {
        #region 필드

        /// <summary>
        /// The constructor never sets this field, so it stays null until Assign(codes) runs. The
        /// SQL Assign dereferences it.
        /// </summary>
        private CatalogCodes __codes;

        #endregion 필드

        #region 메소드

        /// <summary>
        /// Returns the same instance so the call can be chained after the constructor.
        /// </summary>
        public SchedulerVersionCriteria Assign(CatalogCodes codes)
        {
            __codes = codes;

            return this;
        }

        /// <summary>
        /// The CustCode column holds whichever identifier fits the subtype: TORVELIN, a customer
        /// code, an IMO or a ship code. For example, with v1 set to the IMO user-type code and v2
        /// set to "9123456", the group is Subtype = that code AND CustCode = '9123456'.
        /// </summary>
        private void SetCaluse(SqlQueryBuilder builder, object v1, object v2, Boolean has)
        {
            if (!has) return;

            ConditionalClause group = null;

            group = builder.Querier.And();
            group.AddClause(qr => qr.Equals(b => b.Column<CatalogVersion>(o => o.Subtype), v1));
            group.AddClause(qr => qr.Equals(b => b.Column<CatalogVersion>(o => o.CustCode), v2));

            builder.Where.AddClause(group);
        }

        protected override SqlQueryBuilder Assign(SqlQueryBuilder sql)
        {
            // The root switches to OR before any group is added. For custcd "C1" and default
            // values elsewhere, the result is (Subtype=Torvelin AND CustCode='TORVELIN') OR
            // (Subtype=ShipOwner AND CustCode='C1').
            sql.ChangeWhereRoot(WhereRoot.OR);

            SetCaluse(sql, __codes.UserTypes.Torvelin.Code, Torvelin, HasTorvelin);

            SetCaluse(sql, __codes.UserTypes.ShipOwner.Code, CustCode, HasCustCode);

            SetCaluse(sql, __codes.UserTypes.IMO.Code, IMO, HasIMO);

            SetCaluse(sql, __codes.UserTypes.Ship.Code, ShipCode, HasShipCode);

            return sql;
        }
    }

    #endregion 메소드
}
