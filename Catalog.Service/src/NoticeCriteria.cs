/*
 * Builds the where clause for notice rows from a customer code, with optional filters on a set of
 * notice indexes, the subject and the body. Values are stored in Storage and read back by the
 * private properties, and each present value adds one clause. All clauses go under the builder's
 * default where root, since no OR switch is made here. No ordering is added, and the builder is
 * returned without calling base.Assign.
 */
namespace Catalog.Service
{
    using Catalog.Code;
    using Catalog.Domain.Owner;
    using Galtalix.Data;
    using Galtalix.Data.Builder;
    using Galtalix.Data.Columns;
    using Galtalix.Data.Columns.Common;
    using Galtalix.Data.Core.Clauses;
    using Galtalix.Data.Definitions;
    using Feather.Core;
    using System.Collections.Generic;
    using System.Linq;

    [System.Serializable]
    public sealed class NoticeCriteria : Criteria
    {
        # region -  Constructors  -

        public NoticeCriteria(string custcd, IEnumerable<int> idxs = null, string subject = null, string body = null)
        {
            // idxs keeps its default of null when omitted, which is why HasIdxs checks for null
            // before counting.
            this.Storage
                .SetWhenNull("S0", custcd)              // owner code
                .SetWhenNull("S2", idxs)                // primary key
                .SetWhenNull("S3", subject)             // subject
                .SetWhenNull("S4", body);               // body
        }

        # endregion

        # region -  Overrides  -

        protected override SqlQueryBuilder Assign(SqlQueryBuilder builder)
        {
            if(this.HasCustCode) {
                builder
                    .Where
                    .AddClause(qr => qr.Equals(b => b.Column<NoticeT>(o => o.Owner), CustCode));
            }

            if(this.HasIdxs) {
                // Indexes become an In list: passing new[] { 4, 9 } restricts the result to
                // notices 4 and 9, while an empty list adds no clause at all.
                builder
                    .Where
                    .AddClause(qr => qr.In<int>(b => b.Column<NoticeT>(o => o.Idx), Idxs.ToArray()));
            }
            
            if(this.HasSubject) {
                // Subject and body are Like matches using Suffix.Postfix, while owner and indexes
                // need exact matches.
                builder
                    .Where
                    .AddClause(qr => qr.Like(b => b.Column<NoticeT>(o => o.Subject), Subject, Suffix.Postfix));
            }            

            if(this.HasBody) {
                builder
                    .Where
                    .AddClause(qr => qr.Like(b => b.Column<NoticeT>(o => o.Body), Body, Suffix.Postfix));
            }

            return builder;
        }

        # endregion

        # region -  Conditionals  -

        private bool HasCustCode
        {
            get { return !string.IsNullOrEmpty(CustCode); }
        }

        private bool HasIdxs
        {
            // A null list means the argument was omitted and an empty one means nothing was
            // chosen; in both cases no In clause is built.
            get { return null != Idxs && 0 < Idxs.Count(); }
        }

        private bool HasSubject
        {
            get { return !string.IsNullOrEmpty(Subject); }
        }

        private bool HasBody
        {
            get { return !string.IsNullOrEmpty(Body); }
        }

        # endregion

        # region -   Properties   -

        private string CustCode
        {
            get { return Storage.Get<string>("S0"); }
        }

        private IEnumerable<int> Idxs
        {
            get { return Storage.Get<IEnumerable<int>>("S2"); }
        }

        private string Subject
        {
            get { return Storage.Get<string>("S3"); }
        }

        private string Body
        {
            get { return Storage.Get<string>("S4"); }
        }

        # endregion
    }
}
