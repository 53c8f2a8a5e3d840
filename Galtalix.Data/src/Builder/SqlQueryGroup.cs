/*
 * Combines several SqlQuery objects into one batch. It exposes their joined command text and all
 * of their parameters as if they were a single query.
 */
#region Imported Types

using System.Text;
using System.Collections.Generic;

#endregion

namespace Galtalix.Data.Builder
{
    public sealed class SqlQueryGroup : SqlQuery
    {
        private IList<SqlQuery> __sqlQueries = new List<SqlQuery>();

        public SqlQueryGroup()
            : base(string.Empty, new List<Data.Core.Parameter>())
        {
        }

        /// <summary>
        /// Null is ignored and this instance is returned so calls can be chained. The same query
        /// may be added more than once.
        /// </summary>
        public SqlQueryGroup AddQuery(SqlQuery sqlQuery)
        {
            if (sqlQuery == null)
            {
                return this;
            }

            __sqlQueries.Add(sqlQuery);

            return this;
        }

        public bool RemoveQuery(SqlQuery sqlQuery)
        {
            return __sqlQueries.Remove(sqlQuery);
        }

        public override string CommandText
        {
            get 
            {
                StringBuilder query = new StringBuilder();

                foreach (SqlQuery sqlQuery in __sqlQueries)
                {
                    // Each child is followed by a semicolon, so queries A and B give "A;B;" and an
                    // empty group gives an empty string.
                    query.Append(sqlQuery.CommandText).Append(";");
                }

                return query.ToString(); 
            }
        }

        public override IList<Data.Core.Parameter> Parameters
        {
            get 
            { 
                // The base list is cleared and refilled from the children on every read, so
                // anything added to it directly is lost. Parameter names are not checked for
                // clashes between children.
                base.Parameters.Clear();

                foreach (SqlQuery sqlQuery in __sqlQueries)
                {
                    foreach (Data.Core.Parameter param in sqlQuery.Parameters)
                    {
                        base.Parameters.Add(param);
                    }
                }

                return base.Parameters; 
            }
        }
    }
}
