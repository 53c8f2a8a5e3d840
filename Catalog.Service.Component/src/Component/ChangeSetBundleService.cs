/*
 * Assembles a ChangeSetBundle from four change-set selectors, for maps, cells, positions and units
 * of sale. For each selector it picks an embedded SQL template by whether both table sets are
 * given, and reads the template text from this assembly's resources. It wraps that text in a
 * SqlQuery with an empty parameter list and creates the selector by reflection on the shared
 * connection and current logger. Each selector then runs against the same source and target, and
 * its results are copied into a list in the bundle.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Galtalix.Data.Builder;
using Galtalix.Data.Repository;
using Galtalix.Data.Definitions;
using Galtalix.Data.Columns;
using Galtalix.Data.Columns.Common;
using Feather.Core;
using Catalog.Map.Model.TX;

namespace Catalog.Service.Component 
{
    public sealed class ChangeSetBundleService : IChangeSet<ChangeSetBundle>, Feather.Core.IAcceptLogger, System.IDisposable
    {
        private readonly IDbConnection __sqlconn;
        private readonly Assembly      __asm;
        private ILogger                __logger;

        private ChangeSetBundleService(IDbConnection sqlconn, ILogger logger = null)
        {
            __sqlconn = sqlconn;
            __logger  = logger;
            __asm     = Assembly.GetAssembly(GetType());
        }

        public static ChangeSetBundleService New(IDbConnection sqlconn, ILogger logger = null)
        {
            return new ChangeSetBundleService(sqlconn, logger);
        }

        public ChangeSetBundle GetChangeSet(MapTableSet source, MapTableSet target)
        {
            // The regular templates are used only when both table sets are present; if either is
            // null the First templates are chosen, so for example a null source loads the FirstMap
            // resource for maps.
            bool hasParent = null != source && null != target;

            MapChangeSetSelector       m = Service<MapChangeSetSelector>(GetSqlTextTemplate(GetTemplateName(TemplateKey.FirstMap, TemplateKey.Map, hasParent)));
            CellChangeSetSelctor       c = Service<CellChangeSetSelctor>(GetSqlTextTemplate(GetTemplateName(TemplateKey.FirstCell, TemplateKey.Cell, hasParent)));
            PositionChangeSetSelector  p = Service<PositionChangeSetSelector>(GetSqlTextTemplate(GetTemplateName(TemplateKey.FirstPosition, TemplateKey.Position, hasParent)));
            UnitOfSaleChangeSetSelector u = Service<UnitOfSaleChangeSetSelector>(GetSqlTextTemplate(GetTemplateName(TemplateKey.FirstUnitOfSale, TemplateKey.UnitOfSale, hasParent)));

            // Each GetChangeSet result is materialized with ToList, so all four queries run here,
            // in the order maps, cells, units of sale, positions; the bundle version is set to 0.
            ChangeSetBundle bundle = new ChangeSetBundle()
            {
                Version     = 0,
                Maps        = new MapChangeSetCollection(m.GetChangeSet(source, target).ToList()),
                Cells       = new CellChangeSetCollection(c.GetChangeSet(source, target).ToList()),
                UnitOfSales = new UnitOfSaleChangeSetCollection(u.GetChangeSet(source, target).ToList()),
                Positions   = new PositionChangeSetCollection(p.GetChangeSet(source, target).ToList()),
            };
            return bundle;
        }

        /// <summary>
        /// The interface form wraps the single bundle in a one-element sequence.
        /// </summary>
        IEnumerable<ChangeSetBundle> IChangeSet<ChangeSetBundle>.GetChangeSet(MapTableSet source, MapTableSet target)
        {
            yield return GetChangeSet(source, target);
        }

        private string GetTemplateName(string f, string n, bool both = true)
        {
            return both ? n : f;
        }

        internal class TemplateKey
	    {
		    public static readonly string Map      = "Catalog.Service.Component.Template.Sql.tx_map_template_ex.sql";
		    public static readonly string Cell     = "Catalog.Service.Component.Template.Sql.tx_cell_template_ex.sql";
		    public static readonly string Position = "Catalog.Service.Component.Template.Sql.tx_pos_template_ex.sql";
		    public static readonly string UnitOfSale = "Catalog.Service.Component.Template.Sql.tx_uoa_template_ex.sql";

		    public static readonly string FirstMap = "Catalog.Service.Component.Template.Sql.tx_f_map_template_ex.sql";
		    public static readonly string FirstCell = "Catalog.Service.Component.Template.Sql.tx_f_cell_template_ex.sql";
		    public static readonly string FirstPosition = "Catalog.Service.Component.Template.Sql.tx_f_pos_template_ex.sql";		    
		    public static readonly string FirstUnitOfSale = "Catalog.Service.Component.Template.Sql.tx_f_uos_template_ex.sql";
	    }

        /// <summary>
        /// Each selector type needs a public constructor taking SqlQuery, IDbConnection and
        /// ILogger, or Activator throws at run time. The logger passed is the one held at call
        /// time, so a logger set later through Accept only reaches selectors built after that.
        /// </summary>
        private V Service<V>(string sqlText) where V : class
        {
            return Activator.CreateInstance(typeof(V), GetSqlQuery(sqlText), __sqlconn, __logger) as V;
        }

        private SqlQuery GetSqlQuery(string sqlText)
        {
            return SqlQuery.New(sqlText, new List<Galtalix.Data.Core.Parameter>());
        }

        private string GetSqlTextTemplate(string name)
	    {
            // An unknown resource name makes GetManifestResourceStream return null, and the
            // StreamReader constructor then throws ArgumentNullException.
            using(Stream template  = __asm.GetManifestResourceStream(name))
            using(StreamReader sr = new StreamReader(template, Encoding.UTF8))
		    {
                return sr.ReadToEnd();
		    }
	    }

        void IAcceptLogger.Accept(ILogger logger)
        {
            __logger = logger;
        }

        #region IDisposable Members

        /// <summary>
        /// Nothing is released here; the connection given to New is not closed or disposed by this
        /// class.
        /// </summary>
        public void Dispose()
        {
            return;
        }

        #endregion
    }
}
