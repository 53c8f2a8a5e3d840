/*
 * Base class for version filters. The nullable from and to values are stored in Storage, turned
 * into plain ints with -1 meaning absent, and classified into a VersionSelection. The sealed
 * Assign passes both ints and that selection to the abstract Assign overload, so subclasses only
 * translate the chosen case into clauses.
 */
namespace Catalog.Service
{
    using Galtalix.Data.Builder;
    using Galtalix.Data.Columns.Common;
    using Feather.Core;
    using System.Linq;

    [System.Serializable]
    public abstract class VersionCriteria
        : Criteria
    {
        # region -  Constructors  -

        protected VersionCriteria(int? from, int? to)
        {
            Storage
                .SetWhenNull("s_01", from)                          // From
                .SetWhenNull("s_02", to);                           // To
        }

        # endregion

        # region -  Overrides  -

        protected sealed override SqlQueryBuilder Assign(SqlQueryBuilder builder)
        {
            return this.Assign(builder, _F, _T, GetSelectionRange());
        }
        
        protected abstract SqlQueryBuilder Assign(SqlQueryBuilder builder, int from, int to, VersionSelection range);
        
        # endregion

        # region -   Utility Methods   -

        /// <summary>
        /// Order matters: Range is tested first, so ExactVal is reached only when from is not below
        /// to. Examples: (2, 5) gives Range, (2, null) GreaterThanEquals, (null, 5) LessThanEquals,
        /// (4, 4) ExactVal, and both (5, 2) and (null, null) give None.
        /// </summary>
        private VersionSelection GetSelectionRange()
        {
            // from ~ to
            if(Range) {
                return VersionSelection.Range;
            }

            // from ~
            if(GreaterThenEquals) {
                return VersionSelection.GreaterThanEquals;
            }

            if(LessThanEquals) {
                return VersionSelection.LessThanEquals;
            }

            // 주어진값과 동일하면
            if(ExactVal) {
                return VersionSelection.ExactVal;
            }

            return VersionSelection.None;
        }

        # endregion
    
        # region -   Properties   -

        public int? From
        {
            get { return Storage.Get<int?>("s_01"); }
        }

        public int? To
        {
            get { return Storage.Get<int?>("s_02"); }
        }

        #endregion

        # region -  Internal Properties  -

        protected internal bool GreaterThenEquals
        {
            get { return (-1 < _F) && (-1 == _T); }
        }

        protected internal bool LessThanEquals
        {
            get { return (-1 == _F) && (-1 < _T); }
        }

        protected internal bool ExactVal
        {
            get { return (-1 != _F) && (-1 != _T) && (_F == _T); }
        }

        /// <summary>
        /// A null From becomes -1, the value that the GreaterThenEquals, LessThanEquals and
        /// ExactVal checks read as absent.
        /// </summary>
        protected internal int _F
        {
            get { return From.HasValue ? From.Value : -1; }
        }

        protected internal int _T
        {
            get { return To.HasValue ? To.Value : -1; }
        }

        protected internal bool Range
        {
            // Uses the nullable values directly instead of _F and _T, and requires from to be
            // strictly below to.
            get { return From.HasValue && To.HasValue && From.Value < To.Value; }
        }

        # endregion
    }
}
