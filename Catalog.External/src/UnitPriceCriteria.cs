/*
 * Filters UnitPrice rows to a list of item codes stored under s_01, with an empty List given as
 * the fallback. A null or empty list produces a never-true condition, so no prices are returned.
 * Otherwise one Or clause on ItemCode covers all the codes.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using Galtalix.Data.Builder;
using Galtalix.Data.Columns;
using Galtalix.Data.Columns.Common;
using Galtalix.Data.Core.Clauses;
using Galtalix.Data.Definitions;
using Feather.Core;
using Catalog.External.Domain;

namespace Catalog.External
{
    [Serializable]
    public sealed class UnitPriceCriteria : Criteria
    {
        public UnitPriceCriteria(IEnumerable<string> itemcd)
            : base()
        {
            this.Storage.SetWhenNull<IEnumerable<string>>("s_01", itemcd, new List<string>());

        }
        protected override SqlQueryBuilder Assign(SqlQueryBuilder builder)
        {
            if (!this.HasItems)
            {
                builder.Where.AddClause(q => q.Equals(builder.Text("1"), builder.Text("2")));
            }
            else
            {
                builder.Where.AddClause(q => q.Or(b => b.Column<UnitPrice>(o => o.ItemCode), this.Items.Cast<object>().ToArray()));
            }

            return builder;
        }

        internal IEnumerable<string> Items { get { return this.Storage.Get<IEnumerable<string>>("s_01"); } }

        /// <summary>
        /// Count walks the sequence once, and Assign walks Items again through Cast, so the stored
        /// enumerable must be one that can be enumerated more than once.
        /// </summary>
        internal bool HasItems { get { return this.Items != null && 0 < this.Items.Count(); } }
    }
}
