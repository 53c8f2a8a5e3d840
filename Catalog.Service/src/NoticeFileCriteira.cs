/*
 * Filters NoticeFileT rows to those whose PIdx column equals the value given to the constructor
 * and, for select queries, sorts them by Idx descending.
 */
namespace Catalog.Service
{
    using Catalog.Code;
    using Catalog.Domain.Owner;
    using Galtalix.Data;
    using Galtalix.Data.Builder;
    using Galtalix.Data.Columns;
    using Galtalix.Data.Columns.Common;
    using Galtalix.Data.Definitions;
    using Feather.Core;

    [System.Serializable]
    public sealed class NoticeFileCriteira : Criteria
    {
        # region -   Constructors   -

        public NoticeFileCriteira(int pidx)
        {
            Storage.SetWhenNull("S0", pidx);
        }

        # endregion

        # region -  Overrides  -

        protected override SqlQueryBuilder Assign(SqlQueryBuilder builder)
        {
            // Any pidx of 0 or more filters on PIdx; a negative pidx such as -1 takes the else
            // branch.
            if(HasPidx) {
                builder
                    .Where
                    .AddClause(qr => qr.Equals(b => b.Column<NoticeFileT>(o => o.PIdx), Pidx));
            }
            else {
                // Compares the text values 1 and 2, which are never equal, so a negative pidx
                // matches no rows instead of every row.
                builder
                    .Where
                    .AddClause(qr => qr.Equals(builder.Text("1"), builder.Text("2")));
            }

            // 정렬
            var select = builder as SelectSqlQueryBuilder;
            if(null != select) {
                select.UseOrderBy = true;
                select.OrderBy.Add(new SortDBColumn(builder.Column<NoticeFileT>(o => o.Idx), SortDirection.DESC));
            }

            return base.Assign(builder);
        }

        # endregion

        #region -  Conditionals  -

        private bool HasPidx
        {
            // Zero counts as a valid parent index here, unlike InventoryCriteria, where an index
            // must be above zero.
            get { return -1 < Pidx; }
        }

        #endregion

        #region - Properties -

        private int Pidx
        {
            get { return Storage.Get<int>("S0", -1); }
        }

        # endregion
    }
}
