/*
 * Builds an inventory query by taking the schema of the incoming builder as T1 and left outer
 * joining ProductInfo as T2 on ItemCode. The T1 part always filters AutoGB = "Y". Customer, ship
 * and item codes stored under S0, S1 and S2 add equality filters on T1, but only when non-empty.
 * The T2 part gets a fixed ItemLvl1 filter. The join builder is returned in place of the one
 * passed in.
 */
using System;
using System.Linq;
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
    public sealed class InventoryCriteria : Criteria
    {

        /// <summary>
        /// Only custcd is required. Ship and item codes default to null, and the Has checks treat
        /// null and empty alike, so a criteria built from a customer code alone filters by customer
        /// only.
        /// </summary>
        public InventoryCriteria(string custcd, string shipcd = null, string itemcd = null)
            : base()
        {
            this.Storage.SetWhenNull<string>("S0", custcd, string.Empty)
                .SetWhenNull<string>("S1", shipcd, string.Empty)
                .SetWhenNull<string>("S2", itemcd, string.Empty);
        }

        protected override SqlQueryBuilder Assign(SqlQueryBuilder builder)
        {
            // The joined table comes from whatever builder the caller passes, while the join
            // condition names InventoryT columns. The builder is therefore expected to be built
            // over InventoryT.
            var schema = TableSchema.Extract(builder);
            var join = (schema.SelectJoinBuilder("T1", "System.Data.SqlClient").Join<ProductInfo>("T2", JoinType.LeftOuterJoin)
                as ISqlJoinOnClause).Equals(cols => cols.Column<InventoryT>(o => o.ItemCode), cols => cols.Column<ProductInfo>(o => o.ItemCode))
                    .Complete() as SelectJoinSqlQueryBuilder;

            join.RegisterAll("T1");
            join.UnregisterAll("T2");

            var diinner = (join as SelectJoinSqlQueryBuilder).InPart("T1");
            var iteminner = (join as SelectJoinSqlQueryBuilder).InPart("T2");

            diinner.Builder.Where.AddClause(qr => qr.Equals(cols => cols.Column<InventoryT>(x => x.AutoGB), "Y"));

            // T2.ItemLvl1 = '1' 인 품목표(ProductInfo) 조회
            iteminner.Builder.Where.AddClause(qr => qr.Equals(cols => cols.Column<ProductInfo>(x => x.ItemLvl1), "1"));

            if (this.HasCustCode)
            {
                diinner.Builder.Where.AddClause(qr => qr.Equals(b => b.Column<InventoryT>(o => o.CustCode), this.CustCode));
            }
            if (this.HasShipCode)
            {
                diinner.Builder.Where.AddClause(qr => qr.Equals(b => b.Column<InventoryT>(o => o.ShipCode), this.ShipCode));
            }
            if (this.HasItemCode)
            {
                diinner.Builder.Where.AddClause(qr => qr.Equals(b => b.Column<InventoryT>(o => o.ItemCode), this.ItemCode));
            }
            return join;
        }

        private bool HasCustCode { get { return !string.IsNullOrEmpty(this.CustCode); } }
        private bool HasShipCode { get { return !string.IsNullOrEmpty(this.ShipCode); } }
        private bool HasItemCode { get { return !string.IsNullOrEmpty(this.ItemCode); } }

        public string CustCode { get { return this.Storage.Get<string>("S0"); } }
        public string ShipCode { get { return this.Storage.Get<string>("S1"); } }
        public string ItemCode { get { return this.Storage.Get<string>("S2"); } }
    }
}
