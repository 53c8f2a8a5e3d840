/*
 * Turns rows of the unit-of-sale table into UnitOfSaleChangeSet objects by overriding three hooks
 * of the generic SQL change-set selector: which schema to read, how to filter the loaded table,
 * and how to map one row.
 */
using System;
using System.Data;
using Catalog.Map.Model;
using Catalog.Map.Model.TX;
using Galtalix.Core;
using Galtalix.Data.Builder;
using Galtalix.Data.Definitions;

namespace Catalog.Service.Component
{
    public sealed class UnitOfSaleChangeSetSelector : SqlChangeSetSelector<Catalog.Map.Model.TX.UnitOfSaleChangeSet>
    {
        public UnitOfSaleChangeSetSelector(SqlQuery sql, IDbConnection sqlconn, Feather.Core.ILogger logger = null)
            : base(sql, sqlconn, logger)
        {
        }

        protected override UnitOfSaleChangeSet CreateChangeSet(DataRow r)
        {
            // Field<string> yields null for a DBNull cell, so absent text values stay null.
            var x = new UnitOfSaleChangeSet()
            {
                CategoryCode = r.Field<string>("CAT_CD"),
                TypeCode = r.Field<string>("TYPE"),
                Id = r.Field<string>("ID"),
                CatalogueNumber = r.Field<string>("CAT_NO"),
                Title = (CData)r.Field<string>("TITLE"),
                Usage = r.Field<string>("USAGE"),
                UnitType = r.Field<string>("U_TYPE"),
            };
            // Field<int?> gives null when CD_PRV or CD_NXT is DBNull, so a row without a previous
            // or next hash leaves that property null.
            x.PreviousHash = r.Field<int?>("CD_PRV");
            x.NextHash = r.Field<int?>("CD_NXT");
            return x;
        }

        /// <summary>
        /// The method is inconitional at the time of writing.
        /// </summary>
        protected override DataTable Prefilter(DataTable table)
        {
            // Returns the same table instance unfiltered, so no row is dropped here.
            return table;
        }

        protected override TableSchema Selector(MapTableSet table)
        {
            return table.UnitOfSale;
        }
    }
}
