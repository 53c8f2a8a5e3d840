/*
 * Builds the query filter for inventory transaction rows of one IMO value, optionally narrowed by
 * version. The base criteria receive the from and to bounds and pass them, with a selection kind,
 * into Assign.
 */
using System;
using Catalog.Domain.Owner;
using Galtalix.Data.Builder;
using Galtalix.Data.Core;
using Feather.Core;
using Galtalix.Data.Columns.Common;

namespace Catalog.Service
{
    [Serializable]
    public sealed class InventoryTxVerCriteria : VersionCriteria
    {
        public InventoryTxVerCriteria(string imo, int? from, int? to) : base(from, to)
        {
            // The IMO value is kept in the criteria storage under key S_210, with an empty string
            // given as the fallback argument. The IMO property reads it back from there.
            Storage.SetWhenNull("S_210", imo, string.Empty);
        }

        protected override SqlQueryBuilder Assign(SqlQueryBuilder builder, int from, int to, VersionSelection range)
        {
            // The IMO equality clause is added for every selection kind. When range is none of the
            // four handled kinds, it is the only filter.
            builder.
                Where.AddClause(qr => qr.Equals(b => b.Column<InventoryTx>(o => o.IMO), IMO));

            if (VersionSelection.Range == range)
            {
                // Range passes both bounds to Between. ExactVal and GreaterThanEquals use only
                // from, and LessThanEquals uses only to.
                builder.Where.AddClause(qr => qr.Between(b => b.Column<TxInventory>(o => o.Version), from, to));
            }
            else if (VersionSelection.ExactVal == range)
            {
                builder.Where.AddClause(qr => qr.Equals(b => b.Column<TxInventory>(o => o.Version), from));
            }
            else if (VersionSelection.GreaterThanEquals == range)
            {
                builder.Where.AddClause(qr => qr.GreaterThanEquals(b => b.Column<TxInventory>(o => o.Version), from));
            }
            else if (VersionSelection.LessThanEquals == range)
            {
                builder.Where.AddClause(qr => qr.LessThanEquals(b => b.Column<TxInventory>(o => o.Version), to));
            }
            return builder;
        }

        private string IMO { get { return Storage.Get<string>("S_210"); } }
    }
}
