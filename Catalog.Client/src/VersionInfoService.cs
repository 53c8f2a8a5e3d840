/*
 * Inserts or updates one version row, keyed by category code and code. Update looks up existing
 * rows through a private criteria that adds a WHERE clause only for each non-empty key. It narrows
 * the result further when the code is empty, then inserts if nothing matched and updates
 * otherwise. Failures are logged and returned as a failure result instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using Catalog.Service;

using Galtalix.Core;
using Galtalix.Data.Core;
using Galtalix.Data.Repository;
using Galtalix.Data.Columns.Common;

using System.Xml.Serialization;
using Feather.Core;
using Galtalix.Data.Definitions;
using Feather.Core.Data;
using Feather.Core.Net;
using Galtalix.Data.Builder;

namespace Catalog.Client
{
    public sealed class VersionInfoService : SqlUpdateService<_VersionInfo>
    {
        private readonly IDataRepository<_VersionInfo> __r;

        private VersionInfoService(System.Data.IDbConnection sqlconn) 
            : base(sqlconn)
        {
            __r = DataRepository.Create<_VersionInfo>(sqlconn, null, "System.Data.SqlClient");
        }

        public static IUpdate<_VersionInfo> New(IDbConnection sqlconn)
        {
            return new VersionInfoService(sqlconn);
        }

        protected override ValidationResult Update(_VersionInfo input, ILogger logger = null)
        {
            IEnumerable<_VersionInfo> found = __r.Find(new VersionInfoCriteria(input.CategoryCode, input.Code));
            // The criteria skips the code clause when the code is empty, so the lookup matches
            // every code in the category; this filter then keeps only rows whose code is also
            // empty. For example, input (C201, empty) finds (C201, 305), which is dropped, so a
            // new row is inserted. With a non-empty input code, every found row is kept.
            found = found.Where(o => !string.IsNullOrEmpty(input.Code) || string.IsNullOrEmpty(o.Code));

            try
            {
                if (0 == found.Count())
                {
                    _VersionInfo inserted = __r.Insert(input);
                }
                else
                {
                    __r.Update(input);
                }

                return ValidationResult.Success(Name);
            }
            catch (Exception e)
            {
                if (logger != null)
                    logger.Exception(e.StackTrace);

                // No exception message is appended here. Only the stack trace goes to the logger,
                // and only if one was given.
                return ValidationResult.Failure(Name);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                __r.Dispose();
            }
        }

        protected override string Name
        {
            get { return "update/version"; }
        }

        #region [ VersionInfoCriteria ]

        [Serializable]
        private class VersionInfoCriteria : Criteria
        {
            public VersionInfoCriteria(string catcd, string code)
            {
                // Values are stored under A01 and A02 and read back through the properties below
                // with an empty-string default.
                Storage.SetWhenNull("A01", catcd)
                    .SetWhenNull("A02", code);
            }

            protected override SqlQueryBuilder Assign(SqlQueryBuilder builder)
            {
                // If both keys are empty, no clause is added and the query matches every version
                // row.
                if (HasCategoryCode)
                {
                    builder.Where.AddClause(qr => qr.Equals(col => col.Column<_VersionInfo>(o => o.CategoryCode, ""), CategoryCode));
                }

                if (HasCode)
                {
                    builder.Where.AddClause(qr => qr.Equals(col => col.Column<_VersionInfo>(o => o.Code, ""), Code));
                }

                return builder;
            }

            private bool HasCategoryCode
            {
                get { return !string.IsNullOrEmpty(CategoryCode); }
            }

            private bool HasCode
            {
                get { return !string.IsNullOrEmpty(Code); }
            }

            private string CategoryCode
            {
                get { return Storage.Get<string>("A01", string.Empty); }
            }

            private string Code
            {
                get { return Storage.Get<string>("A02", string.Empty); }
            }
        }

        #endregion
    }
}
