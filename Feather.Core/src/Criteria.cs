namespace Feather.Core {
    using Galtalix.Data.Builder;
    using Galtalix.Data.Repository;
    using Feather.Core.Data;
    using System;

    /// <summary>Represent a criteria that implemented by framework.</summary>
    /// <seealso cref="Feather.Core.Data.CoreObject" />
    /// <seealso cref="Galtalix.Data.Repository.IAssignRepositoryFilter" />
    [Serializable]
    public abstract class Criteria : CoreObject, IAssignRepositoryFilter {
        protected Criteria() {
        }

        SqlQueryBuilder IAssignRepositoryFilter.Assign(SqlQueryBuilder builder) {
            return Assign(builder);
        }

        /// <summary>Applies a filter to the SQL builder specified.</summary>
        /// <param name="builder">The SQL builder instance.</param>
        protected virtual SqlQueryBuilder Assign(SqlQueryBuilder builder) {
            // The default adds no filter and returns the builder unchanged.
            return builder;
        }

        /// <summary>Determines whether the specified name has value by key.</summary>
        /// <param name="name">Value of key.</param>
        protected Boolean Has(String name) {
            return Storage.Has(name);
        }
    }
}
