/*
 * Records received data items as AOSRecvData rows and later settles each one's ship details and
 * processing status. Accept inserts a row with status None and returns its Idx. ValidData,
 * InvalidData and Unknown later look that row up again by Idx and write through one of three
 * Update overloads, and each overload reloads the row via Select before changing it. Ship details
 * for an IMO come first from an ERP query run through the injected PersistenceSelector, and
 * otherwise from the deploy setup. The two change set selectors further down turn query rows into
 * change set objects and pick the table schema for their base class.
 */
#region ?? File  : DataReceptionTaskService.cs

using System;
using System.Linq;
using System.Data;
using Catalog.Core;
using Galtalix.Data;
using Galtalix.Data.Columns.Common;
using Galtalix.Data.Repository;
using Feather.Core;
using Catalog.Order;
using Catalog.Domain.Scheduler;
using Catalog.Domain.Owner;
using Catalog.External;
using Catalog.External.Impl;
using Catalog.External.Domain;
using Catalog.Map.Model.TX;
using Galtalix.Data.Builder;
using Galtalix.Data.Definitions;
using System.Linq.Expressions;
#endregion

namespace Catalog.Service.Component
{
    using Feather.Core.Net;
    using System.Diagnostics;

    public sealed class DataReceptionTaskService : IDataReceptionTaskService, IAcceptLogger
    {
        /// <summary>
        /// Three-character codes stored in ProcStatus: None on insert, then Valid, Invalid or
        /// Unknown once the row has been settled.
        /// </summary>
        private static class Status
        {
            public static readonly string None = "000";
            public static readonly string Valid = "001";
            public static readonly string Invalid = "002";
            public static readonly string Unknown = "003";
        }

        /// <summary>
        /// Optional, and every use checks it for null, so without a logger tracing and exception
        /// logging are silent. It is not readonly because IAcceptLogger.Accept can replace it after
        /// construction.
        /// </summary>
        private ILogger __log;
        private readonly IDataRepository<AOSRecvData> __r;
        private readonly IDeploySetUpService __service;
        /// <summary>
        /// Used only by ValidData(int, string) to run the ERP ship query through Sample; the name
        /// of the selector that answers is stored as SelectorId.
        /// </summary>
        private readonly PersistenceSelector __selector;

        private DataReceptionTaskService(IDbConnection sqlconn, PersistenceSelector selector, ILogger logger = null)
        {
            __log = logger;
            __selector = selector;
            __service = DeploySetUpService.New(sqlconn);
            __r = DataRepository.Create<AOSRecvData>(sqlconn);
        }

        public static DataReceptionTaskService New(IDbConnection sqlconn, PersistenceSelector selector, ILogger logger = null)
        {
            return new DataReceptionTaskService(sqlconn, selector, logger);
        }

        /// <summary>
        /// Looks the row up through PKCriteria and returns the first match. Any exception is
        /// swallowed, only its stack trace is logged, and null is returned, so callers cannot tell
        /// a missing row from a failed query.
        /// </summary>
        public AOSRecvData Select(int idx)
        {
            try
            {
                return __r.Find(new PKCriteria(idx)).FirstOrDefault();
            }
            catch (Exception e)
            {
                if (__log != null)
                {
                    __log.Exception(e.StackTrace);
                }
            }

            return null;
        }

        /// <summary>
        /// Inserts a fresh row built by SetDefaultInfo and returns the Idx of the record that
        /// Insert hands back, or -1 if the insert threw.
        /// </summary>
        public int Accept(string emailAddr, string path)
        {
            try
            {
                return __r.Insert(SetDefaultInfo(emailAddr, path)).Idx;
            }
            catch (Exception e)
            {
                if (__log != null)
                {
                    __log.Exception(e.StackTrace);
                }
            }

            return -1;
        }

        /// <summary>
        /// Settles a received row by IMO. Returns false when the row does not exist or the lookup
        /// threw; otherwise it returns true without checking whether Update actually stored
        /// anything.
        /// </summary>
        public bool ValidData(int idx, string imo)
        {
            var data = Select(idx);

            if (data != null)
            {
                // A registered setup only decides which branch runs; in both branches an ERP hit
                // takes priority.
                var setup = __service.SelectSetUp(imo);

                if (setup != null)
                {
                    // The args array carries the IMO at position 0 and the row's sender address at
                    // position 1, which QueryShipInfoFromErp passes as the third and fourth
                    // ShipCriteria values.
                    var selector = __selector.Sample<ShipInfo>((conn, args) => QueryShipInfoFromErp(conn, args as string[]), new string[] { imo, data.EmailAddr });

                    try
                    {
                        if (selector.Value != null)
                        {
                            Trace(string.Format("[Validator] {0} is found from ERP.  Idx={1}", imo, idx));
                            // ERP data fills every ship field, including both e-mail addresses,
                            // and SelectorId records the name of the selector that produced it.
                            Update(idx, selector.Value, selector.Selector.Name, Status.Valid);
                        }
                        else
                        {
                            Trace(string.Format("[Validator] {0} is found from e-Catalogue System. Idx={1}", imo, idx));
                            // Falls back to the setup record; SelectorId stays empty because no
                            // ERP selector supplied the data.
                            Update(idx, setup, string.Empty, Status.Valid);
                        }

                        return true;
                    }
                    catch (Exception e)
                    {
                        if (__log != null)
                        {
                            __log.Exception(e.StackTrace);
                        }
                    }
                }
                else // 등록되지 않은 IMO.. 
                {
                    try
                    {
                        // ERP 정보 만실행
                        var selector = __selector.Sample<ShipInfo>((conn, args) => QueryShipInfoFromErp(conn, args as string[]), new string[] { imo, data.EmailAddr });

                        if (selector.Value != null)
                        {
                            Trace(string.Format("[Validator] {0} is found from ERP.  Idx={1}", imo, idx));
                            Update(idx, selector.Value, selector.Selector.Name, Status.Valid);
                        }
                        else
                        {
                            Trace(string.Format("[Validator] {0} is system unidentifier.  Idx={1}", imo, idx));
                            // Neither ERP nor setup knows the IMO, so the row is marked Unknown
                            // and its ship fields are left as they were.
                            Unknown(idx, data);
                        }

                        return true;
                    }
                    catch (Exception e)
                    {
                        if (__log != null)
                        {
                            __log.Exception(e.StackTrace);
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Uses the caller-supplied registration directly, with no ERP or setup lookup. Returns
        /// false only when the row is missing or the update threw.
        /// </summary>
        public bool ValidData(int idx, ShipRegistration registration)
        {
            var data = Select(idx);

            if (data != null)
            {
                try
                {
                    Update(idx, registration, Status.Valid);

                    return true;
                }
                catch (Exception e)
                {
                    if (__log != null)
                    {
                        __log.Exception(e.StackTrace);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Marks the row Invalid. A null ShipInfo keeps the existing ship fields and clears only
        /// SelectorId. Returns false if the row is missing or the repository update reports
        /// failure.
        /// </summary>
        public bool InvalidData(int idx)
        {
            return Update(idx, default(ShipInfo), default(string), Status.Invalid) != null;
        }

        /// <summary>
        /// Releases only the repository and ignores any error while doing so.
        /// </summary>
        public void Dispose()
        {
            try
            {
                __r.Dispose();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Implemented explicitly so this logger setter does not clash with the public
        /// Accept(string, string).
        /// </summary>
        void IAcceptLogger.Accept(ILogger logger)
        {
            __log = logger;
        }


        private void Trace(string log)
        {
            if (__log != null)
            {
                __log.Trace(log);
            }
        }

        /// <summary>
        /// Opens a query service on the connection that Sample supplies and returns the first
        /// matching ship, or null when none matches. The service is disposed before the method
        /// returns.
        /// </summary>
        private ShipInfo QueryShipInfoFromErp(IDbConnection conn, string[] args)
        {
            using (var service = ShipQueryService.New(conn, __log))
            {
                return service.GetShip(new ShipCriteria(null, null, args.ElementAt(0), args.ElementAt(1))).FirstOrDefault();
            }
        }

        /// <summary>
        /// Uses the DeploySetUp overload with a null setup, so only the status, SelectorId and the
        /// two timestamps change.
        /// </summary>
        private bool Unknown(int idx, AOSRecvData data)
        {
            return Update(idx, default(DeploySetUp), default(string), Status.Unknown) != null;
        }

        /// <summary>
        /// Reloads the row and stamps the status, ProcTime and RegDate. It copies only IMO, ship
        /// name and customer name from the registration and empties the code and e-mail fields,
        /// since a registration does not supply them. Returns the row if the repository update
        /// succeeded, else null. The default state "000" equals Status.None, though every caller
        /// here passes a state explicitly.
        /// </summary>
        private AOSRecvData Update(int idx, ShipRegistration ship, string state = "000")
        {
            var item = Select(idx);

            if (item == null)
            {
                return null;
            }

            item.SelectorId = string.Empty;
            item.ProcStatus = state;
            item.ProcTime = DateTime.Now;
            item.RegDate = DateTime.Now;

            if (ship != null)
            {
                item.IMO = ship.IMO;
                item.ShipCode = string.Empty;
                item.ShipName = ship.ShipName;
                item.CustCode = string.Empty;
                item.CustName = ship.CustName;
                item.SupervisorEmailAddr = string.Empty;
                item.PICEmailAddr = string.Empty;
            }

            if (__r.Update(item))
            {
                return item;
            }

            return null;
        }

        /// <summary>
        /// Works like the registration overload but copies ship and customer codes from the setup,
        /// and stores a null selector name as an empty string. The e-mail fields are still cleared.
        /// With a null setup, as Unknown passes, the ship fields stay untouched.
        /// </summary>
        private AOSRecvData Update(int idx, DeploySetUp setup, string selector, string state = "000")
        {
            var item = Select(idx);

            if (item == null)
            {
                return null;
            }

            item.SelectorId = selector ?? string.Empty;
            item.ProcStatus = state;
            item.ProcTime = DateTime.Now;
            item.RegDate = DateTime.Now;

            if (setup != null)
            {
                item.IMO = setup.IMO;
                item.ShipCode = setup.ShipCode;
                item.ShipName = setup.ShipName;
                item.CustName = setup.CustName;
                item.CustCode = setup.CustCode;
                item.SupervisorEmailAddr = string.Empty;
                item.PICEmailAddr = string.Empty;
            }

            if (__r.Update(item))
            {
                return item;
            }

            return null;
        }

        /// <summary>
        /// Copies the full ERP record, mapping Email2 to the supervisor address and Email3 to the
        /// PIC address. RegDate is overwritten on every update, so it ends up holding the last
        /// settle time rather than the insert time.
        /// </summary>
        private AOSRecvData Update(int idx, ShipInfo ship, string selector, string state = "000")
        {
            var item = Select(idx);

            if (item == null) 
            {
                return null;
            }

            item.SelectorId = selector??string.Empty;
            item.ProcStatus = state;
            item.ProcTime = DateTime.Now;
            item.RegDate = DateTime.Now;

            if (ship != null)
            {
                item.IMO = ship.IMO;
                item.ShipCode = ship.Code;
                item.ShipName = ship.Name;
                item.CustName = ship.CustName;
                item.CustCode = ship.CustCode;
                item.SupervisorEmailAddr = ship.Email2;
                item.PICEmailAddr = ship.Email3;
            }

            if (__r.Update(item))
            {
                return item;
            }

            return null;
        }

        /// <summary>
        /// Builds the unsaved row for Accept, with status None and empty strings for ship fields
        /// that later updates fill. ShipCode and the two e-mail fields are not set here.
        /// </summary>
        private AOSRecvData SetDefaultInfo(string emailAddr, string path)
        {
            return new AOSRecvData
                       {
                           EmailAddr = emailAddr,
                           Path = path,
                           IMO = string.Empty,
                           ShipName = string.Empty,
                           CustCode = string.Empty,
                           CustName = string.Empty,
                           SelectorId = string.Empty,
                           RegDate = DateTime.Now,
                           ProcStatus = Status.None
                       };
        }

        /// <summary>
        /// Primary-key criteria for the AOSRecvData repository. The constructor stores the index in
        /// the criteria storage, and Assign turns it into an equality WHERE clause on the Idx
        /// column.
        /// </summary>
        private class PKCriteria : Feather.Core.Criteria
        {
            public PKCriteria(int idx)
            {
                Storage.SetWhenNull("s_01", idx);
            }

            protected override SqlQueryBuilder Assign(SqlQueryBuilder builder)
            {
                builder.Where.AddClause(qr => qr.Equals(b => b.Column<AOSRecvData>(o => o.Idx), Idx));

                return builder;
            }

            /// <summary>
            /// Reads the stored index back, falling back to -1 if nothing is stored under the key.
            /// </summary>
            internal int Idx { get { return Storage.Get<int>("s_01", -1); } }
        }
    }

    /// <summary>
    /// Maps each row of the map change set query to a MapChangeSet. The two hash columns are read
    /// as nullable ints, so a NULL becomes null instead of throwing.
    /// </summary>
    public sealed class MapChangeSetSelector : SqlChangeSetSelector<MapChangeSet>
    {
        public MapChangeSetSelector(SqlQuery sql, IDbConnection sqlconn, ILogger logger = null)
            : base(sql, sqlconn, logger)
        {

        }

        protected override MapChangeSet CreateChangeSet(DataRow r)
        {
            return new MapChangeSet
            {
                CategoryCode = r.Field<string>("CAT_CD"),
                TypeCode = r.Field<string>("TYPE"),
                SchemaVersion = r.Field<string>("SCHEMA_VERSION"),
                Edition = r.Field<string>("EDITION"),
                DateStamp = r.Field<string>("DATE_STAMP"),
                PreviousHash = r.Field<int?>("CD_PRV"),
                NextHash = r.Field<int?>("CD_NXT")
            };
        }

        /// <summary>
        /// No filtering: returns the same table it receives.
        /// </summary>
        protected override System.Data.DataTable Prefilter(System.Data.DataTable table)
        {
            return table;
        }

        /// <summary>
        /// Picks the Map schema out of the table set.
        /// </summary>
        protected override TableSchema Selector(MapTableSet table)
        {
            return table.Map;
        }
    }

    public sealed class PositionChangeSetSelector : SqlChangeSetSelector<PositionChangeSet>
    {
        public PositionChangeSetSelector(SqlQuery sql, IDbConnection sqlconn, ILogger logger = null)
            : base(sql, sqlconn, logger)
        {
        }

        /// <summary>
        /// GRP_ID and SEQ_NO are read as non-nullable short, so a NULL in either column makes Field
        /// throw InvalidCastException. Latitude, longitude and both hashes tolerate NULL.
        /// </summary>
        protected override PositionChangeSet CreateChangeSet(DataRow r)
        {
            return new PositionChangeSet
            {
                CategoryCode = r.Field<string>("CAT_CD"),
                TypeCode = r.Field<string>("TYPE"),
                Name = r.Field<string>("NAME"),
                Scale = r.Field<string>("SCALE"),
                GroupId = r.Field<short>("GRP_ID"),
                SeqNo = r.Field<short>("SEQ_NO"),
                Latitude = r.Field<int?>("LATITUDE"),
                Longitude = r.Field<int?>("LONGITUDE"),
                PreviousHash = r.Field<int?>("CD_PRV"),
                NextHash = r.Field<int?>("CD_NXT")
            };
        }

        /// <summary>
        /// Picks the Position schema out of the table set.
        /// </summary>
        protected override TableSchema Selector(MapTableSet table)
        {
            return table.Position;
        }

        protected override DataTable Prefilter(DataTable table)
        {
            return table;
        }
    }
}
