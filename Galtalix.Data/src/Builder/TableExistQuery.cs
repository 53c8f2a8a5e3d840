/*
 * Builds a query that counts the rows of the information-schema Table view whose table name and
 * schema equal a mapper's Source and Schema, so the cnt value shows whether that table is present.
 */
#region Imported Types

using System;
using Galtalix.Data.Definitions;
using Galtalix.Data.InformationSchema;
using Galtalix.Data.Core;
using System.Collections.Generic;
using Galtalix.Data.Columns;
using Galtalix.Data.Columns.Common;
using System.Linq;

#endregion

namespace Galtalix.Data.Builder
{
    internal sealed class TableExistQuery : SqlQuery
    {
        /// <summary>
        /// Built once and shared by every instance of this class.
        /// </summary>
        private static readonly TableSchema __schema = TableSchema.New(typeof(Table), true);
        private readonly SqlQuery __sqlquery;

        internal TableExistQuery(ITableMapper mapper)
            : base(String.Empty, new List<Parameter>())
        {
            using (var _builder = __schema.SelectBuilder("is_01")) 
            {
                _builder.Add(_builder.Column<Table>(i => i.TableName).Count("cnt"));

                _builder.ChangeWhereRoot(WhereRoot.AND);
                _builder.Where.AddClause(clause => clause.Equals(bldr => bldr.Column<Table>(po => po.TableName), mapper.Source))
                              .AddClause(clause => clause.Equals(bldr => bldr.Column<Table>(po => po.Schema), mapper.Schema));

                // The query is built once here and the builder is then disposed. CommandText and
                // Parameters only forward to this stored query, so later changes to the mapper are
                // not reflected.
                __sqlquery = _builder.NewSqlQuery(null, false);
            }
        }

        public override string CommandText
        {
            get { return __sqlquery.CommandText; }
        }

        public override IList<Parameter> Parameters
        {
            get { return __sqlquery.Parameters; }
        }

    }
}
