/*
 * Turns each row of a cell change-set query into a CellChangeSet for the SqlChangeSetSelector
 * base. It points that base at the Cell table of a MapTableSet and passes its rows on without
 * filtering.
 */
using System;
using System.Data;
using Galtalix.Core;
using Galtalix.Data.Builder;
using Galtalix.Data.Definitions;
using Galtalix.Data.Repository;
using Galtalix.Data.Columns;
using Galtalix.Data.Columns.Common;
using Feather.Core;
using Catalog.Map.Model.TX;

namespace Catalog.Service.Component 
{
    public sealed class CellChangeSetSelctor : SqlChangeSetSelector<CellChangeSet>
    {
        /// <summary>
        /// ChangeSetBundleService builds this selector through Activator.CreateInstance with a
        /// SqlQuery, a connection and a logger, so this parameter list must keep that order.
        /// </summary>
        public CellChangeSetSelctor(SqlQuery sql, IDbConnection sqlconn, ILogger logger = null)
            : base(sql, sqlconn, logger)
        {
        }

        protected override CellChangeSet CreateChangeSet(DataRow r)
        {
            // Each column is read by name, so a query result missing one of them throws. DBNull
            // becomes null for the strings and for the nullable hash values.
            CellChangeSet changeSet = new CellChangeSet()
            {
                CategoryCode = r.Field<string>("CAT_CD"),
                TypeCode     = r.Field<string>("TYPE"),            
                Name         = (CData)r.Field<string>("NAME"),
                Scale        = r.Field<string>("SCALE"),
                Usage        = r.Field<string>("USAGE"),
                Title        = (CData)r.Field<string>("TITLE"),
                Edition      = r.Field<string>("EDITION"),
                UnitId       = r.Field<string>("U_ID"),
            };
            ((ChangeSet)changeSet).PreviousHash = r.Field<int?>("CD_PRV");
            ((ChangeSet)changeSet).NextHash     = r.Field<int?>("CD_NXT");
            return changeSet;
        }

        protected override TableSchema Selector(MapTableSet table)
        {
            return table.Cell;
        }

        protected override System.Data.DataTable Prefilter(System.Data.DataTable table)
        {
            return table;
        }
    }
}
