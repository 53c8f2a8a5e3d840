/*
 * Builds a customer lookup as a left outer join from Customer (T01) to ShipInfo (T02) on CustCode,
 * with DISTINCT applied. The constructors store the raw filter values in Storage under s_ keys and
 * default the use flag to "Y". Assign later reads them back through the Has properties and adds a
 * WHERE clause only for values that are neither null nor empty. The ship code filters the T02
 * part, while customer code, name and use flag filter the T01 part.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Data.SqlClient;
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
    public sealed class CustCriteria : Criteria
    {
        private readonly TableSchema __schema1 = TableSchema.New( typeof(Customer) , cache: true);
        private readonly TableSchema __schema2 = TableSchema.New( typeof(ShipInfo) , cache: true);

        public CustCriteria(string custcd, string shipcd)
            : base()
        {
            // Code-based form: s_04 is never set here, so CustName reads as empty and no name
            // filter is added.
            this.Storage.SetWhenNull("s_01", custcd)
                .SetWhenNull("s_02", shipcd)
                .SetWhenNull("s_03", "Y");
        }

        /// <summary>
        /// Name-search form: s_01 and s_02 stay unset, so only the name LIKE and the use flag
        /// apply.
        /// </summary>
        public CustCriteria(string custName)
            : base()
        {
            this.Storage.
                SetWhenNull("s_04", custName)
                .SetWhenNull("s_03", "Y");
        }
        protected override SqlQueryBuilder Assign(SqlQueryBuilder builder)
        {
            var join = (
                __schema1.SelectJoinBuilder("T01", "System.Data.SqlClient").Join(__schema2, "T02",
                    joinType: JoinType.LeftOuterJoin)as ISqlJoinOnClause)
              .Equals(c1 => c1.Column<Customer>(o => o.CustCode), c2 => c2.Column<ShipInfo>(o => o.CustCode)).Complete() as SelectJoinSqlQueryBuilder;

            // In a left outer join, a customer with several ShipInfo rows yields one joined row
            // per ship. UseDistinct then collapses rows that are identical in what is selected.
            join.RegisterAll("T01");
            join.UnregisterAll("T02");
            (join as SelectSqlQueryBuilder).UseDistinct = true;
            var jpart = join.InPart("T01").Builder as SelectSqlQueryBuilder;

            if (this.HasShipCode)
            {
                join.InPart("T02").Builder.Where.AddClause(q => q.Equals(b => b.Column<ShipInfo>(o => o.Code), this.ShipCode));
            }
            // The customer filters go on the T01 (customer) part of the join.
            if (this.HasCustCode)
            {
                jpart.Where.AddClause(q => q.Equals(b => b.Column<Customer>(o => o.CustCode), this.CustCode));
            }
            if (this.HasCustName)
            {
                jpart.Where.AddClause(q => q.Like(b => b.Column<Customer>(o => o.Name), this.CustName, Suffix.Both));
            }
            if (this.HasUseYN)
            {
                jpart.Where.AddClause(q => q.Equals(b => b.Column<Customer>(o => o.UseYN), this.UseYN));
            }
            

            return join;
        }

        internal string CustCode { get { return this.Storage.Get<string>("s_01", string.Empty); } }
        internal string ShipCode { get { return this.Storage.Get<string>("s_02", string.Empty); } }
        internal string CustName { get { return this.Storage.Get<string>("s_04", string.Empty); } }
        /// <summary>
        /// Public and settable, so a caller can replace the "Y" set by the constructors. Setting it
        /// to null or empty removes the use-flag filter, because HasUseYN is then false.
        /// </summary>
        public string UseYN { get { return this.Storage.Get<string>("s_03"); } set { this.Storage.Set("s_03", value); } }

        internal bool HasCustName { get { return !string.IsNullOrEmpty(CustName); } }
        internal bool HasCustCode { get { return !string.IsNullOrEmpty(CustCode); } }
        internal bool HasShipCode { get { return !string.IsNullOrEmpty(ShipCode); } }
        internal bool HasUseYN { get { return !string.IsNullOrEmpty(UseYN); } }
    }
}
