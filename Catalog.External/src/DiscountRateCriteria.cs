/*
 * Wraps an incoming customer query in a left outer join. CustDiscount is the T01 side, and the
 * passed-in builder becomes T02, matched on CustCode. The customer code from s_01 is also added as
 * an equality filter on the inner builder. The join builder, not the inner one, is what goes back
 * to the caller.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Galtalix.Data.Builder;
using Galtalix.Data.Builder.Join;
using Galtalix.Data.Columns;
using Galtalix.Data.Columns.Common;
using Galtalix.Data.Definitions;
using Feather.Core;
using Catalog.External.Domain;

namespace Catalog.External
{
    [Serializable]
    public class DiscountRateCriteria : Criteria
    {
        private readonly TableSchema __schema = TableSchema.New(typeof(Customer), cache: true);
        private readonly TableSchema __schema2 = TableSchema.New(typeof(CustDiscount), cache: true);
        
        public DiscountRateCriteria(string custcd)
            : base()
        {
            this.Storage.SetWhenNull<string>("s_01", custcd, string.Empty);
        }

        protected override SqlQueryBuilder Assign(SqlQueryBuilder inner)
        {
            var join = (__schema2
                .SelectJoinBuilder("T01", "System.Data.SqlClient")
                .Join(inner as SelectSqlQueryBuilder, "T02", JoinType.LeftOuterJoin)
                as ISqlJoinOnClause).Equals(c1 => c1.Column<Customer>(o => o.CustCode),
                    c2 => c2.Column<CustDiscount>(o => o.CustCode))
                    .Complete() as SelectSqlQueryBuilder;

            // This clause has no Has check and is always added, so an empty customer code becomes
            // a comparison with the empty string.
            inner.Where.AddClause(q => q.Equals(b => b.Column<CustDiscount>(o => o.CustCode), this.CustCode));

            return join;
        }

        internal string CustCode { get { return this.Storage.Get<string>("s_01", string.Empty); } }
    }
}
