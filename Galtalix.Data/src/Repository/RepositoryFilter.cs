/*
 * Adapts a callback into a filter that is applied to a query builder.
 */
using System;
using Galtalix.Data.Builder;

namespace Galtalix.Data.Repository
{
    public class RepositoryFilter : IAssignRepositoryFilter
    {
        Action<SqlQueryBuilder> __filter;

        /// <summary>
        /// The constructor is private, so instances come only from Callback.
        /// </summary>
        private RepositoryFilter(Action<SqlQueryBuilder> filter)
        {
            __filter = filter;
        }

        SqlQueryBuilder IAssignRepositoryFilter.Assign(SqlQueryBuilder builder)
        {
            // A null callback leaves the builder unchanged, and the same builder is always
            // returned.
            if (null != __filter)
                __filter(builder);

            return builder;
        }

        public static IAssignRepositoryFilter Callback(Action<SqlQueryBuilder> filter)
        {
            return new RepositoryFilter(filter);
        }
    }
}
