/*
 * Builds the where clause for inventory queries from a customer code plus optional ship code, item
 * code, index, version and processing status, stored in Storage under keys S0 to S5. An index
 * above zero takes precedence: Assign then filters on IDX alone and ignores every other value.
 * Otherwise each filled string and a version above zero adds an Equals clause. Columns are named
 * through the ColumnDefinition attributes on this class's own private properties, and the builder
 * is returned directly instead of through base.Assign.
 */
namespace Catalog.Service
{
    using Feather.Core;
    using Galtalix.Data.Builder;
    using Galtalix.Data.Columns;
    using Galtalix.Data.Columns.Common;
    using Galtalix.Data.Definitions;
    using System.Data.SqlClient;
    using Catalog.Code;
    using Galtalix.Data;
    using System.Linq.Expressions;

    [System.Serializable]
    public sealed class InventoryCriteria : Criteria
    {
        # region -  Constructors  -

        /// <summary>
        /// version and idx default to -1, which the Has checks treat as absent. For example, new
        /// InventoryCriteria("C1", idx: 5) filters on IDX = 5 only, and the customer code is not
        /// used.
        /// </summary>
        public InventoryCriteria(string custcd, string shipcd = null, string itemcd = null, int version = -1, int idx = -1, string procStatus = null)
        {
            this.Storage
                .SetWhenNull("S0", custcd)      // cust_cd
                .SetWhenNull("S1", shipcd)      // ship_cd
                .SetWhenNull("S2", itemcd)      // item_cd
                .SetWhenNull("S3", idx)         //  idx
                .SetWhenNull("S4", version)     // version
                .SetWhenNull("S5", procStatus, string.Empty);   // 처리상태
        }

        # endregion

        # region -  Overrides  -

        protected override SqlQueryBuilder Assign(SqlQueryBuilder builder)
        {
            if(HasIdx) {
                // In this branch the query is narrowed by IDX alone.
                builder
                    .Where
                    .AddClause(qr => qr.Equals(b => b.Column<InventoryCriteria>(o => o.Idx), Idx));
            }
            else {
                if(HasCustCode) {
                    // The Column lambda points at the CustCode property, whose ColumnDefinition
                    // gives the column name CUST_CD.
                    builder
                        .Where
                        .AddClause(qr => qr.Equals(b => b.Column<InventoryCriteria>(o => o.CustCode), CustCode));
                }

                if(HasShipCode) {
                    builder
                        .Where
                        .AddClause(qr => qr.Equals(b => b.Column<InventoryCriteria>(o => o.ShipCode), ShipCode));
                }

                if(HasItemCode) {
                    builder
                        .Where
                        .AddClause(qr => qr.Equals(b => b.Column<InventoryCriteria>(o => o.ItemCode), ItemCode));
                }

                if(HasProcStatus) {
                    builder
                        .Where
                        .AddClause(qr => qr.Equals(b => b.Column<InventoryCriteria>(o => o.ProcStatus), ProcStatus));
                }

                if(HasVersion) {
                    // A version of 0 or less, including the default -1, adds no clause; version 3
                    // adds VERSION = 3.
                    builder
                        .Where
                        .AddClause(qr => qr.Equals(b => b.Column<InventoryCriteria>(o => o.Version), Version));
                }
            }

            return builder;
        }

        # endregion

        # region -  Conditionals  -

        private bool HasIdx
        {
            // Zero counts as absent here, the same as the default -1.
            get { return 0 < Idx; }
        }

        private bool HasCustCode
        {
            get { return !string.IsNullOrEmpty(CustCode); }
        }

        private bool HasShipCode
        {
            get { return !string.IsNullOrEmpty(ShipCode); }
        }

        private bool HasItemCode
        {
            get { return !string.IsNullOrEmpty(ItemCode); }
        }

        private bool HasProcStatus
        {
            get { return !string.IsNullOrEmpty(ProcStatus); }
        }

        private bool HasVersion
        {
            get { return 0 < Version; }
        }

        # endregion 

        # region -   Properties   -

        [ColumnDefinition("IDX")]
        private int Idx
        {
            // Read with no fallback value. The constructor passes an int for S3 in every call, -1
            // when idx is omitted.
            get { return Storage.Get<int>("S3"); }
        }

        [ColumnDefinition("CUST_CD")]
        private string CustCode
        {
            get { return Storage.Get<string>("S0"); }
        }

        [ColumnDefinition("SHIP_CD")]
        private string ShipCode
        {
            get { return Storage.Get<string>("S1"); }
        }

        [ColumnDefinition("ITEM_CD")]
        private string ItemCode
        {
            get { return Storage.Get<string>("S2"); }
        }

        [ColumnDefinition("PROC_STATUS")]
        private string ProcStatus
        {
            get { return Storage.Get<string>("S5"); }
        }

        [ColumnDefinition("VERSION")]
        private int Version
        {
            get { return Storage.Get<int>("S4"); }
        }

        # endregion
    }
}
