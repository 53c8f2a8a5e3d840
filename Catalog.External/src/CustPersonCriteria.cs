/*
 * Filters CustPersonInCharge rows by a set of customer codes. The codes are stored under s_01 and
 * become a single Or clause on CustCode when the query is assembled.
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
    public sealed class CustPersonCriteria : Criteria
    {
        public CustPersonCriteria(IEnumerable<string> custcd)
            : base()
        {
            this.Storage.SetWhenNull("s_01", custcd);
        }

        protected override SqlQueryBuilder Assign(SqlQueryBuilder builder)
        {
            builder.Where.AddClause(q => q.Or(b => b.Column<CustPersonInCharge>(o => o.CustCode), this.CustCodes));

            return builder;
        }

        /// <summary>
        /// Or takes an object array, so the stored strings are cast one by one. An unset key reads
        /// as an empty array.
        /// </summary>
        internal object[] CustCodes { get { return this.Storage.Get<IEnumerable<string>>("s_01", new string[0]).Cast<object>().ToArray(); } }
    }
}
