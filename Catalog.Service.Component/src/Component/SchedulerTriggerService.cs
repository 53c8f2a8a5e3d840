/*
 * Loads two SQL text templates embedded in this assembly, puts a ship's IMO into them, and runs
 * them on one shared connection to build version-difference results. Ships come from a DeploySetUp
 * repository filtered by _Criteria, which always requires InUse = "Y" and can also require one
 * IMO. SelectTarget and SelectVersionTable each take the first matching ship and run one template.
 * SelectTargets lazily walks every in-use ship with the diff template. Because each reader closes
 * the connection when it is disposed, the connection is reopened before every command.
 */
namespace Catalog.Service.Component {
    using Catalog.Domain.Scheduler;
    using Galtalix.Data.Builder;
    using Galtalix.Data.Columns.Common;
    using Galtalix.Data.Core;
    using Galtalix.Data.Definitions;
    using Galtalix.Data.Repository;
    using Feather.Core;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text;

    [Serializable]
    internal sealed class __SentVersionCriteria : Criteria {
        public __SentVersionCriteria(string type, string custcd) {
            Storage
                .SetWhenNull("A1", type)
                .SetWhenNull("A2", custcd);
        }
        /// <summary>
        /// Each filter is added only when its stored value is non-empty. With both values empty,
        /// the builder comes back without any where clause.
        /// </summary>
        protected override SqlQueryBuilder Assign(SqlQueryBuilder builder) {
            if (HasType) {
                builder.Where.AddClause(qr => qr.Equals(b => b.Column<SentVersion>(o => o.Type), Type));
            }
            if (HasCode) {
                builder.Where.AddClause(qr => qr.Equals(b => b.Column<SentVersion>(o => o.CustCode), Code));
            }
            return builder;
        }
        string Type {
            // A missing value reads back as an empty string, which HasType treats as no filter.
            get { return Storage.Get<string>("A1", string.Empty); }
        }
        string Code {
            get { return Storage.Get<string>("A2", string.Empty); }
        }
        bool HasType {
            get { return !string.IsNullOrEmpty(Type); }
        }
        bool HasCode {
            get { return !string.IsNullOrEmpty(Code); }
        }
    }

    [Serializable]
    internal sealed class SchedulerCriteria : Criteria {
        /// <summary>
        /// The default vslIdx of -1 means no vessel filter. Any index of zero or below counts as
        /// absent.
        /// </summary>
        public SchedulerCriteria(int reqIdx, int vslIdx = -1) {
            Storage
                .SetWhenNull("S0", reqIdx)
                .SetWhenNull("S1", vslIdx);
        }
        protected override SqlQueryBuilder Assign(SqlQueryBuilder builder) {
            var schema = TableSchema.Extract(builder);
            // When neither index is positive, a clause comparing text "1" with "2" is added. No
            // row satisfies it, so new SchedulerCriteria(0) matches nothing rather than every row.
            if (None) {
                builder.Where.AddClause(qr => qr.Equals(builder.Text("1"), builder.Text("2")));
            }
            if (0 < ReqIdx) {
                builder.Where.AddClause(qr => qr.Equals(b => b.Column<SchedulerCriteria>(o => o.ReqIdx), ReqIdx));
            }
            // The vessel filter is dropped without notice when the table taken from the builder
            // has no VSL_IDX column.
            if (0 < VslIdx) {
                var col = builder.Column<SchedulerCriteria>(o => o.VslIdx);
                if (schema.HasColumn(col)) {
                    builder.Where.AddClause(qr => qr.Equals(col, VslIdx));
                }
            }
            return builder;
        }
        internal bool None {
            // For example, ReqIdx -1 with VslIdx -1 gives true, while ReqIdx 0 with VslIdx 5 gives
            // false.
            get { return 0 >= ReqIdx && !(0 < VslIdx); }
        }
        [ColumnDefinition(ColumnName = "SND_REQ_ID")]
        internal int ReqIdx {
            get { return Storage.Get("S0", -1); }
        }
        [ColumnDefinition(ColumnName = "VSL_IDX")]
        internal int VslIdx {
            get { return Storage.Get("S1", -1); }
        }
    }

    public sealed class SchedulerTriggerService : ISchedulerTriggerService, IDisposable, IAcceptLogger {
        private Assembly __asm;
        private IDbConnection __sqlconn;
        private ILogger __logger;
        private IDataRepository<DeploySetUp> __r;
        private string __sqlDiff;
        private string __sqlTable;

        /// <summary>
        /// Both templates are read here at construction. If a resource name is not found,
        /// GetManifestResourceStream yields null and the StreamReader throws, so the service cannot
        /// be created.
        /// </summary>
        private SchedulerTriggerService(IDbConnection sqlconn) {
            __sqlconn = sqlconn;
            __r = Galtalix.Data.Repository.DataRepository.Create<DeploySetUp>(__sqlconn, null, "System.Data.SqlClient");
            __asm = Assembly.GetAssembly(this.GetType());
            __sqlDiff = GetSqlTextTemplate(TemplateKey.VersionDiff);
            __sqlTable = GetSqlTextTemplate(TemplateKey.VersionTable);
        }

        public static ISchedulerTriggerService New(IDbConnection sqlconn) {
            return new SchedulerTriggerService(sqlconn);
        }

        /// <summary>
        /// Only the repository is disposed, and its exceptions are swallowed. The connection passed
        /// to New is left to the caller.
        /// </summary>
        public void Dispose() {
            if (null != __r) {
                try {
                    __r.Dispose();
                }
                catch { }
            }
        }

        /// <summary>
        /// Uses only the first in-use row for this IMO. When there is none, the result carries a
        /// null ship and no items.
        /// </summary>
        public VersionDiffResult SelectVersionTable(string imo) {
            var first = __r.Find(new _Criteria(imo)).FirstOrDefault();
            if (null != first) {
                return GetQueryResult(imo, __sqlTable, first);
            }
            return new VersionDiffResult(imo, null, new VersionDiff[] { });
        }

        public VersionDiffResult SelectTarget(string imo) {
            var first = __r.Find(new _Criteria(imo)).FirstOrDefault();
            if (null != first) {
                return GetQueryResult(imo, __sqlDiff, first);
            }
            return new VersionDiffResult(imo, null, new VersionDiff[] { });
        }

        /// <summary>
        /// Each ship's query runs only when the enumerator advances. Unlike GetQueryResult, a
        /// failing query here is not caught and reaches the caller.
        /// </summary>
        public IEnumerable<VersionDiffResult> SelectTargets() {
            foreach (var ship in __r.Find(new _Criteria()))
                {
                var imo = ship.IMO;
                var sql = new StringBuilder(__sqlDiff).Replace("${imo}", EscapeSqlLiteral(imo)).ToString();
                var query = GetSqlQuery(sql);
                using (var cmd = query.ToDbCommand(__sqlconn)) {
                    if (ConnectionState.Open != __sqlconn.State) {
                        __sqlconn.Open();
                    }
                    var items = new List<VersionDiff>();
                    // CloseConnection closes the shared connection when the reader is disposed, so
                    // the next ship needs the open check above.
                    using (var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection)) {
                        while (reader.Read()) {
                            items.Add(new VersionDiff(reader));
                        }
                    }
                    yield return new VersionDiffResult(ship.IMO, ship, items);
                }
            }
        }

        void IAcceptLogger.Accept(ILogger proxy) {
            __logger = proxy;
        }

        private VersionDiffResult GetQueryResult(string imo, string sql, DeploySetUp ship) {
            // The IMO comes from the caller, not from ship.IMO, and its single quotes are doubled.
            // For example, 95'1 becomes 95''1, so the value stays inside a quoted literal in the
            // template.
            var query = GetSqlQuery(new StringBuilder(sql).Replace("${imo}", EscapeSqlLiteral(imo)).ToString());
            using (var cmd = query.ToDbCommand(__sqlconn)) {
                if (ConnectionState.Open != __sqlconn.State) {
                    __sqlconn.Open();
                }
                var items = new List<VersionDiff>();
                try {
                    using (var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection)) {
                        while (reader.Read()) {
                            items.Add(new VersionDiff(reader));
                        }
                    }
                    return new VersionDiffResult(ship.IMO, ship, items);
                }
                catch (Exception ex) {
                    if (null != __logger) {
                        __logger.Exception(ex.StackTrace);
                    }

                    return new VersionDiffResult(imo, ship, new VersionDiff[] { });
                }
            }
        }

        private static string EscapeSqlLiteral(string value) {
            return null == value ? value : value.Replace("'", "''");
        }

        private SqlQuery GetSqlQuery(string sqlText) {
            // The parameter list is empty because every value is written into the SQL text itself.
            return SqlQuery.New(sqlText, new List<Parameter>());
        }

        private string GetSqlTextTemplate(string name) {
            using (var stream = __asm.GetManifestResourceStream(name)) {
                using (var reader = new StreamReader(stream, Encoding.UTF8)) {
                    return reader.ReadToEnd();
                }
            }
        }

        [Serializable]
        internal class _Criteria : Criteria {
            /// <summary>
            /// With no IMO, every in-use ship matches.
            /// </summary>
            public _Criteria(string imo = null) { Storage.SetWhenNull("A0", imo); }
            protected override SqlQueryBuilder Assign(SqlQueryBuilder builder) {
                if (HasIMO) {
                    builder.Where.AddClause(qr => qr.Equals(b => b.Column<DeploySetUp>(o => o.IMO), IMO));
                }
                // The InUse = "Y" clause is added on every call, whether or not an IMO is set.
                builder.Where.AddClause(qr => qr.Equals(b => b.Column<DeploySetUp>(o => o.InUse), "Y"));
                return builder;
            }
            bool HasIMO {
                get { return !string.IsNullOrEmpty(IMO); }
            }
            string IMO {
                get { return Storage.Get<string>("A0", string.Empty); }
            }
        }

        /// <summary>
        /// These strings must match the embedded resource names exactly, because GetSqlTextTemplate
        /// looks them up by name.
        /// </summary>
        internal class TemplateKey {
            static public readonly string VersionDiff = "Catalog.Service.Component.Template.Sql.sch_version_query.sql";
            static public readonly string VersionTable = "Catalog.Service.Component.Template.Sql.sch_version_query_2.sql";
        }
    }
}
