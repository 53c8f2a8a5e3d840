/*
 * Reads, writes and deletes deploy setups and their child property rows over one database
 * connection. It uses a repository for each row type and one shared transactional persistence
 * object. Most queries go through the nested _Criteria, whose Assign turns the supplied values
 * into equality clauses on the columns the target table has, and asks for no rows when nothing is
 * supplied. Multi-row writes go through UpdateTxAcid or Update(setup, properties), which open a
 * transaction and let UpdateTxDependency choose insert or update for each instance by its Idx.
 * Results come back as ValidationResult objects carrying the service name, and the transactional
 * methods log any exception and roll back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Galtalix.Data.Core;
using Galtalix.Data.Columns;
using Galtalix.Data.Columns.Common;
using Galtalix.Data.Builder;
using Galtalix.Data.Definitions;
using Galtalix.Data.Repository;

using Galtalix.Data.Definitions.Helper;

using Catalog.Domain.Scheduler;

using Feather.Core;
using Feather.Core.Net;

namespace Catalog.Service.Component
{
    /// <summary>
    /// Callers obtain instances only through New, because the constructor is private.
    /// </summary>
    public sealed class DeploySetUpService : IDeploySetUpService, IAcceptLogger
    {
        public static DeploySetUpService New(IDbConnection sqlconn)
        {
            return new DeploySetUpService(sqlconn);
        }


        /// <summary>
        /// All three persistence objects are bound to the same connection and the SqlClient
        /// provider name. __txobj is the one transaction object that every transactional method
        /// below begins, commits and rolls back.
        /// </summary>
        private DeploySetUpService(IDbConnection sqlconn)
        {
            __sqlconn = sqlconn;
            __r1 = DataRepository.Create<DeploySetUp>(this.__sqlconn, null, "System.Data.SqlClient");
            __r2 = DataRepository.Create<DeploySetUpProperty>(this.__sqlconn, null, "System.Data.SqlClient");
            __txobj = DataRepository.CreateTx(this.__sqlconn);
        }

        /// <summary>
        /// An empty useYn leaves the IN_USE filter off, so in-use and unused setups both match. A
        /// null or empty imo supplies no filter at all, which Assign turns into an empty result, so
        /// the method then returns null.
        /// </summary>
        public DeploySetUp SelectSetUp(string imo)
        {
            return this.__r1.Find(new DeploySetUpService._Criteria(imo, null, -1, -1, null, string.Empty)).FirstOrDefault<DeploySetUp>();
        }

        /// <summary>
        /// Any idx of 0 or more filters on IDX. Below zero nothing is filtered, the criteria count
        /// as empty, and the result is null.
        /// </summary>
        public DeploySetUp SelectSetUp(int idx)
        {
            return this.__r1.Find(new DeploySetUpService._Criteria(null, null, idx, -1, null, string.Empty)).FirstOrDefault<DeploySetUp>();
        }

        public IEnumerable<DeploySetUp> SelectSetUp(DeploySetUpCriteria criteria)
        {
            return this.__r1.Find(criteria);
        }

        public Block<DeploySetUp> SelectSetUp(DeploySetUpCriteria criteria, int index, int maxRows, int maxBlock)
        {
            return this.__r1.Find(criteria, index, maxRows, maxBlock);
        }

        /// <summary>
        /// A null or empty customer code returns an empty list without querying, because the
        /// criteria would otherwise carry no filter.
        /// </summary>
        public IEnumerable<DeploySetUp> SelectSetUpByCust(string custcd)
        {
            if (string.IsNullOrEmpty(custcd))
            {
                return new List<DeploySetUp>(0);
            }

            return this.__r1.Find(new DeploySetUpService._Criteria(null, custcd));
        }

        /// <summary>
        /// The same guard applies for paging, and an empty Block with zero counts is returned.
        /// </summary>
        public Block<DeploySetUp> SelectSetUpByCust(string custcd, int index, int maxRows, int maxBlock)
        {
            if (string.IsNullOrEmpty(custcd))
            {
                return new Block<DeploySetUp>(0, 0L, new List<DeploySetUp>(0));
            }

            return this.__r1.Find(new DeploySetUpService._Criteria(null, custcd), index, maxRows, maxBlock);
        }

        /// <summary>
        /// Zero and negative parent indexes skip the query and return the shared zero-length array.
        /// </summary>
        public IEnumerable<DeploySetUpProperty> SelectSetUpProperties(int pidx)
        {
            if (0 >= pidx)
            {
                return DeploySetUpService.__empty;
            }

            return this.__r2.Find(new DeploySetUpService._Criteria(null, null, -1, pidx));
        }

        /// <summary>
        /// The parent setup's Idx becomes the PIDX filter. When no setup matches the IMO, the
        /// shared empty array is returned.
        /// </summary>
        public IEnumerable<DeploySetUpProperty> SelectSetUpProperties(string imo)
        {
            DeploySetUp tmp = this.SelectSetUp(imo);

            if (null == tmp)
            {
                return DeploySetUpService.__empty;
            }

            return this.__r2.Find(new DeploySetUpService._Criteria(null, null, -1, tmp.Idx));
        }

        /// <summary>
        /// "Y" is the only useYn value that Assign turns into a clause, so only rows with IN_USE =
        /// Y are returned.
        /// </summary>
        public IEnumerable<DeploySetUp> SelectAvaliableSetUpAll()
        {
            return this.__r1.Find(new DeploySetUpService._Criteria(null, null, -1, -1, null, "Y"));
        }

        public IEnumerable<DeploySetUp> SelectSetUpAll()
        {
            // Criteria(true): every setup, in use or not.
            return this.__r1.Find(new DeploySetUpService._Criteria(true));
        }

        public Block<DeploySetUp> SelectAvaliableSetUpAll(int index, int maxRows, int maxBlock)
        {
            return this.__r1.Find(new DeploySetUpService._Criteria(null, null, -1, -1, null, "Y"), index, maxRows, maxBlock);
        }

        /// <summary>
        /// The All flag makes Assign return the builder untouched, so neither filters nor the
        /// RegDate ordering are applied.
        /// </summary>
        public Block<DeploySetUp> SelectSetUpAll(int index, int maxRows, int maxBlock)
        {
            return this.__r1.Find(new DeploySetUpService._Criteria(true), index, maxRows, maxBlock);
        }

        /// <summary>
        /// A null property is refused before any transaction is opened, and the failure carries no
        /// message.
        /// </summary>
        public ValidationResult Update(DeploySetUpProperty input)
        {
            if (null == input)
            {
                return ValidationResult.Failure(this.Name);
            }

            return this.UpdateTxAcid(new[] { input });
        }

        public ValidationResult Update(object input)
        {
            return ValidationResult.Success(this.Name);
        }

        /// <summary>
        /// Uses the same insert-or-update path: an Idx above zero updates the row, otherwise the
        /// row is inserted. The result's tag holds the resulting Idx.
        /// </summary>
        public ValidationResult Update(DeploySetUp input)
        {
            return this.UpdateTxAcid(new[] { input });
        }

        public ValidationResult Update(IEnumerable<DeploySetUpProperty> input)
        {
            return this.UpdateTxAcid(input);
        }

        /// <summary>
        /// Saves a setup and its properties in one transaction. The setup is written first so that
        /// an inserted setup's new Idx can be stamped onto each property's DeploySetUpId. For
        /// example, a new setup that receives Idx 42 gives every property DeploySetUpId 42. If the
        /// setup's Idx comes back as 0, the properties are skipped but the setup is still
        /// committed.
        /// </summary>
        public ValidationResult Update(DeploySetUp setup, IEnumerable<DeploySetUpProperty> properties)
        {
            try
            {
                this.__txobj.BeginTransaction();
                int idx = this.UpdateTxDependency(new[] { setup }, __txobj);
                if (0 < idx)
                {
                    // Select is lazy, so the assignment runs only when UpdateTxDependency
                    // materializes the sequence with ToArray.
                    this.UpdateTxDependency(properties.Select(p => { p.DeploySetUpId = idx; return p; }), __txobj);
                }
                this.__txobj.Commit();

                return ValidationResult.Success(this.Name)
                    .Append(string.Format("Deploy setup is updated having Idx {0}.", idx))
                    .SetTag(idx);
            }
            catch (DeploySetUpService.DeploySetUpServiceException ex)
            {
                if (null != __logger)
                {
                    __logger.Exception(ex.StackTrace);
                }

                // Rolling back here undoes the setup write as well as any property writes already
                // made. Only a service exception's own message reaches the caller.
                this.__txobj.Rollback();
                return ValidationResult.Failure(this.Name).Append(ex.Message);
            }
            catch (Exception ex)
            {
                if (null != __logger)
                {
                    __logger.Exception(ex.StackTrace);
                }

                this.__txobj.Rollback();
                return ValidationResult.Failure(this.Name).Append("Update deploy setup failure because of exception.");
            }
        }

        /// <summary>
        /// Takes the first property the query returns under the parent index, narrowed by name only
        /// when propName is non-empty. It deletes that property through the repository, outside any
        /// transaction. A missing row and a failed delete both end in the same failure message.
        /// </summary>
        public ValidationResult DeleteProperty(int pidx, string propName)
        {
            // Negative values are rejected here. Other values go on to the lookup.
            if (0 > pidx)
            {
                return ValidationResult.Failure(this.Name).Append("Argument Pidx must be greater than zero.");
            }

            DeploySetUpProperty tmp = this.__r2.Find(new DeploySetUpService._Criteria(null, null, -1, pidx, propName)).FirstOrDefault<DeploySetUpProperty>();

            if (null != tmp)
            {
                if (this.__r2.Delete(tmp))
                {
                    return ValidationResult.Success(this.Name)
                        .Append(string.Format("Pidx={0}, Property={1} is deleted.", pidx, propName));
                }
            }

            return ValidationResult.Failure(this.Name)
                .Append(string.Format("Pidx={0}, Property={1} instance is not found or fail to delete.", pidx, propName));
        }

        /// <summary>
        /// Deleting nothing counts as success. That happens when the parent has no properties, or
        /// when pidx is below zero so the criteria carry no filter and match nothing; no
        /// transaction is opened then. Otherwise all properties are deleted in one transaction, and
        /// any exception rolls every deletion back.
        /// </summary>
        public ValidationResult DeleteProperties(int pidx)
        {
            List<DeploySetUpProperty> properties = this.__r2.Find(new DeploySetUpService._Criteria(null, null, -1, pidx));

            if (!properties.Any())
            {
                return ValidationResult.Success(this.Name);
            }

            try
            {
                this.__txobj.BeginTransaction();

                foreach (DeploySetUpProperty property in properties)
                {
                    this.__txobj.Delete(property);
                }

                this.__txobj.Commit();

                return ValidationResult.Success(this.Name);
            }
            catch (Exception ex)
            {
                if (null != __logger)
                {
                    __logger.Exception(ex.StackTrace);
                }

                this.__txobj.Rollback();
                return ValidationResult.Failure(this.Name).Append("Deploy setup property deletion is failed because of exception.");
            }
        }

        /// <summary>
        /// Resolves the IMO to its setup and delegates by that setup's Idx. An unknown IMO yields a
        /// failure naming it.
        /// </summary>
        public ValidationResult DeleteProperty(string imo, string propName)
        {
            DeploySetUp tmp = this.SelectSetUp(imo);

            if (null != tmp)
            {
                return this.DeleteProperty(tmp.Idx, propName);
            }

            return ValidationResult.Failure(this.Name).Append(string.Format("IMO={0} deploy setup is not found", imo));
        }

        /// <summary>
        /// Same IMO-to-Idx resolution as the single-property delete.
        /// </summary>
        public ValidationResult DeleteProperties(string imo)
        {
            DeploySetUp tmp = this.SelectSetUp(imo);

            if (null != tmp)
            {
                return this.DeleteProperties(tmp.Idx);
            }

            return ValidationResult.Failure(this.Name).Append(string.Format("IMO={0} deploy setup is not found", imo));
        }

        /// <summary>
        /// Resolves the setup, then hands it to the private DeleteSetUp, which also removes its
        /// properties.
        /// </summary>
        public ValidationResult DeleteSetUp(int idx)
        {
            DeploySetUp tmp = this.SelectSetUp(idx);

            if (null != tmp)
            {
                return this.DeleteSetUp(tmp);
            }

            return ValidationResult.Failure(this.Name).Append(string.Format("Deploy setup is not found having Idx {0}", idx));
        }

        public ValidationResult DeleteSetUp(string imo)
        {
            DeploySetUp tmp = this.SelectSetUp(imo);

            if (null != tmp)
            {
                return this.DeleteSetUp(tmp);
            }

            return ValidationResult.Failure(this.Name).Append(string.Format("Deploy setup is not found having IMO {0}", imo));
        }

        /// <summary>
        /// yn must be exactly one character found in "YN". String IndexOf is case-sensitive by
        /// default, so "y" is refused. The flag is then saved through Update, which updates in
        /// place when the loaded setup has a positive Idx.
        /// </summary>
        public ValidationResult InUse(string imo, string yn)
        {
            if (1 != yn.Count() || -1 == "YN".IndexOf(yn))
            {
                return ValidationResult.Failure(this.Name).Append("Argument yn is invalid value.");
            }

            DeploySetUp tmp = this.SelectSetUp(imo);

            if (null != tmp)
            {
                tmp.InUse = yn.ToUpper();
                return this.Update(tmp);
            }

            return ValidationResult.Failure(this.Name).Append(string.Format("IMO={0} deploy setup is not found", imo));
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Deletes the setup's properties, found by PIDX = setup.Idx through the transaction
        /// object, and then the setup itself, all in one transaction. After a rollback, execution
        /// falls through to the failure result below the catch.
        /// </summary>
        private ValidationResult DeleteSetUp(DeploySetUp setup)
        {
            try
            {
                this.__txobj.BeginTransaction();

                // ToList reads all matching rows before the first delete runs.
                this.__txobj.Find<DeploySetUpProperty>(new DeploySetUpService._Criteria(null, null, -1, setup.Idx))
                    .ToList()
                    .ForEach(p => this.__txobj.Delete(p));
                this.__txobj.Delete(setup);

                this.__txobj.Commit();
                return ValidationResult.Success(this.Name).Append(string.Format("Deploy setup is deleted from persistence having Idx {0}", setup.Idx));
            }
            catch (Exception ex)
            {
                if (null != __logger)
                {
                    __logger.Exception(ex.StackTrace);
                }

                this.__txobj.Rollback();

            }

            return ValidationResult.Failure(this.Name).Append("Deploy setup fail to delete because of exception.");
        }

        /// <summary>
        /// Column metadata for T comes from POCOCache.Default under the mapping object ID of T's
        /// table mapper. Without it the Idx property cannot be read, so a service exception is
        /// raised and the caller rolls back.
        /// </summary>
        private int UpdateTxDependency<T>(IEnumerable<T> instances, ITxObjectDataPersistence txobj) where T : class
        {
            ITableMapper mapper = TableSchema.New(typeof(T), true);
            string oid = DefinitionHelper.MappingObjectID(mapper);
            ColumnDefinitionProperty cdp = Galtalix.Data.Core.POCOCache.Default.Get(oid);
            int idx = 0;

            if (null == cdp)
            {
                throw new DeploySetUpService.DeploySetUpServiceException(string.Format("{0} is not found in POCOCache.", typeof(T).Name));
            }

            // Each instance with a positive Idx is updated. An Idx of 0 or less, or a missing one
            // (read as -1), means insert, and the Idx is read back from the inserted object. The
            // method returns the Idx of the last instance handled: for instances with Idx 7 and 0,
            // where the insert yields 12, the result is 12. An empty input returns 0.
            foreach (T instance in instances.ToArray())
            {
                idx = cdp.ValueByProperty<int>("Idx", instance, -1);

                if (0 < idx)
                {
                    if (!txobj.Update(instance))
                    {
                        throw new DeploySetUpService.DeploySetUpServiceException(string.Format("{0} instance is not updated havingIdx {1}", typeof(T).Name, idx));
                    }
                }
                else
                {
                    idx = cdp.ValueByProperty(
                        "Idx",
                        txobj.Insert(instance),
                        -1);

                    if (0 > idx)
                    {
                        throw new DeploySetUpService.DeploySetUpServiceException(string.Format("{0} instance is not inserted", typeof(T).Name, idx));
                    }
                }
            }

            return idx;
        }

        /// <summary>
        /// Wraps UpdateTxDependency in a begin and commit. A service exception logs and returns its
        /// own message, while other exceptions log the stack trace and return a generic text; both
        /// roll back first.
        /// </summary>
        private ValidationResult UpdateTxAcid<T>(IEnumerable<T> instances) where T : class
        {
            try
            {
                int idx = 0;
                this.__txobj.BeginTransaction();
                idx = this.UpdateTxDependency(instances, __txobj);
                this.__txobj.Commit();
                return ValidationResult.Success(this.Name).SetTag(idx);
            }
            catch (DeploySetUpService.DeploySetUpServiceException ex)
            {
                if (null != __logger)
                {
                    __logger.Exception(ex.Message);
                }

                this.__txobj.Rollback();
                return ValidationResult.Failure(this.Name).Append(ex.Message);
            }
            catch (Exception ex)
            {
                if (null != __logger)
                {
                    __logger.Exception(ex.StackTrace);
                }

                this.__txobj.Rollback();
                return ValidationResult.Failure(this.Name).Append("Data operation is rollback because of exception.");
            }
        }

        /// <summary>
        /// Logging is optional, since every logging site checks for null before use.
        /// </summary>
        void Feather.Core.IAcceptLogger.Accept(ILogger logger)
        {
            this.__logger = logger;
        }

        /// <summary>
        /// This name is the source recorded in every ValidationResult the service returns.
        /// </summary>
        private static readonly string KEY_NM = "service/deploy_setup";

        private readonly IDbConnection __sqlconn;

        private readonly IDataRepository<DeploySetUp> __r1;

        private readonly IDataRepository<DeploySetUpProperty> __r2;

        private readonly ITxObjectDataPersistence __txobj;

        private ILogger __logger;

        private string Name { get { return DeploySetUpService.KEY_NM; } }

        /// <summary>
        /// Inserts directly through the repository, outside __txobj and regardless of Idx. Success
        /// requires a positive Idx on the returned setup, and the tag holds that setup object
        /// rather than its index.
        /// </summary>
        public ValidationResult RegisterSetUp(DeploySetUp setup)
        {
            DeploySetUp result = this.__r1.Insert(setup);
            if (0 < result.Idx)
            {
                return ValidationResult.Success(this.Name).SetTag(result);
            }

            return ValidationResult.Failure(this.Name);
        }

        /// <summary>
        /// A shared zero-length result for property lookups that have no parent.
        /// </summary>
        private static readonly DeploySetUpProperty[] __empty = new DeploySetUpProperty[0];

        /// <summary>
        /// Filter values are kept in Storage slots S0 to S6 and read back by the mapped properties.
        /// The defaults are -1 for indexes and empty strings for text, and a default value counts
        /// as absent.
        /// </summary>
        [Serializable]
        private class _Criteria : Feather.Core.Criteria
        {
            public _Criteria(bool all)
            {
                base.Storage.Set("S6", all);
            }

            /// <summary>
            /// The parameter order differs from the slot order. Callers pass arguments by position,
            /// so the fourth is pidx and the sixth is the in-use flag.
            /// </summary>
            public _Criteria(string imo, string custcd = null, int idx = -1, int pidx = -1, string propName = null, string useYn = null)
            {
                base.Storage.SetWhenNull<string>("S0", imo, string.Empty)
                    .SetWhenNull<int>("S1", idx, -1)
                    .SetWhenNull<int>("S2", pidx, -1)
                    .SetWhenNull("S3", useYn)
                    .SetWhenNull<string>("S4", propName, string.Empty)
                    .SetWhenNull<string>("S5", custcd, string.Empty);
            }

            [ColumnDefinition("IDX")]
            public int Idx { get { return base.Storage.Get<int>("S1", -1); } }

            [ColumnDefinition("PIDX")]
            public int PIdx { get { return base.Storage.Get<int>("S2", -1); } }

            [ColumnDefinition("IMO")]
            public string IMO { get { return base.Storage.Get<string>("S0", string.Empty); } }

            [ColumnDefinition("CUST_CD")]
            public string CustCode { get { return base.Storage.Get<string>("S5", string.Empty); } }

            [ColumnDefinition("IN_USE")]
            public string UseYN { get { return base.Storage.Get<string>("S3"); } }

            [ColumnDefinition("PROP_NM")]
            public string PropertyName { get { return base.Storage.Get<string>("S4", string.Empty); } }

            /// <summary>
            /// The same criteria serve both tables. The IDX clause is always added, but the other
            /// clauses are added only when the table's schema has that column, so a filter the
            /// table lacks is dropped. All is checked before None, so _Criteria(true) returns every
            /// row.
            /// </summary>
            protected override SqlQueryBuilder Assign(SqlQueryBuilder builder)
            {
                TableSchema schema = TableSchema.Extract(builder);

                if (this.All)
                {
                    return builder;
                }

                if (this.None)
                {
                    return builder.NoResults();
                }

                if (this.HasIdx)
                {
                    builder.Where.AddClause(qr => qr.Equals(b => b.Column<DeploySetUpService._Criteria>(o => o.Idx), Idx));
                }

                SelectSqlQueryBuilder sb;
                if (this.HasPIdx)
                {
                    DBColumn column = builder.Column<DeploySetUpService._Criteria>(o => o.PIdx);
                    if (schema.HasColumnName(column.ColumnName))
                    {
                        builder.Where.AddClause(qr => qr.Equals(b => b.Column<DeploySetUpService._Criteria>(o => o.PIdx), PIdx));
                    }
                }

                if (this.HasIMO)
                {
                    DBColumn column = builder.Column<DeploySetUpService._Criteria>(o => o.IMO);
                    if (schema.HasColumnName(column.ColumnName))
                    {
                        builder.Where.AddClause(qr => qr.Equals(b => b.Column<DeploySetUpService._Criteria>(o => o.IMO), IMO));
                    }
                }

                if (this.HasCustCode)
                {
                    DBColumn column = builder.Column<DeploySetUpService._Criteria>(o => o.CustCode);
                    if (schema.HasColumnName(column.ColumnName))
                    {
                        builder.Where.AddClause(qr => qr.Equals(b => b.Column<DeploySetUpService._Criteria>(o => o.CustCode), CustCode));
                    }
                }

                if (this.HasPropertyName)
                {
                    DBColumn column = builder.Column<DeploySetUpService._Criteria>(o => o.PropertyName);
                    if (schema.HasColumnName(column.ColumnName))
                    {
                        builder.Where.AddClause(qr => qr.Equals(b => b.Column<DeploySetUpService._Criteria>(o => o.PropertyName), PropertyName));
                    }
                }

                if (this.HasUseYN)
                {
                    DBColumn column = builder.Column<DeploySetUpService._Criteria>(o => o.UseYN);
                    if (schema.HasColumnName(column.ColumnName))
                    {
                        builder.Where.AddClause(qr => qr.Equals(b => b.Column<DeploySetUpService._Criteria>(o => o.UseYN), UseYN));
                    }
                }

                // Only select queries get an ORDER BY RegDate descending.
                if (null != (sb = (builder as SelectSqlQueryBuilder)))
                {
                    sb.UseOrderBy = true;
                    sb.OrderBy.Add(new SortDBColumn(sb.Column<DeploySetUp>(o => o.RegDate), SortDirection.DESC));
                }

                return builder;
            }

            /// <summary>
            /// True when no slot holds a usable value. Assign then asks for no results instead of
            /// running an unfiltered query.
            /// </summary>
            private bool None { get { return !this.HasIdx && !this.HasPIdx && !this.HasIMO && !this.HasCustCode && !this.HasUseYN && !this.HasPropertyName; } }

            private bool All { get { return base.Storage.Get<bool>("S6", false); } }

            /// <summary>
            /// 0 counts as a value, and only negative indexes mean absent.
            /// </summary>
            private bool HasIdx { get { return (-1 < this.Idx); } }

            private bool HasPIdx { get { return (-1 < this.PIdx); } }

            private bool HasIMO { get { return !string.IsNullOrEmpty(this.IMO); } }

            private bool HasCustCode { get { return !string.IsNullOrEmpty(this.CustCode); } }

            /// <summary>
            /// Only "Y", in any case, turns the in-use filter on. "N", empty or null leave it off.
            /// </summary>
            private bool HasUseYN { get { return "Y".Equals(this.UseYN, StringComparison.InvariantCultureIgnoreCase); } }

            private bool HasPropertyName { get { return !string.IsNullOrEmpty(this.PropertyName); } }
        }

        /// <summary>
        /// Raised by UpdateTxDependency for persistence failures. Catchers pass its message to the
        /// caller, which they do not do for other exceptions.
        /// </summary>
        internal sealed class DeploySetUpServiceException : Exception
        {
            public DeploySetUpServiceException()
            {
            }

            public DeploySetUpServiceException(string message)
                : base(message)
            {
            }
        }
    }
}
