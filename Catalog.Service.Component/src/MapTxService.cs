/*
 * Persists map objects into four transactional tables and reads them back. Update flattens each
 * map into one header row, one row per cell, one row per polygon position and one row per unit of
 * sale, all in a single transaction. Select queries the same four tables with shared version
 * criteria and reassembles the maps through TxMapConverter. NewVersion and SetVersionToMaps
 * request a system version number and record it per catalogue code and date stamp, where no record
 * exists yet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Catalog.Domain.Owner;
using Catalog.Domain.Scheduler;
using Catalog.Map.Model;
using Catalog.Code;
using Galtalix.Data.Definitions;
using Galtalix.Data.Repository;
using Feather.Core.Net;
using Galtalix.Data.Core;
using Galtalix.Data.Builder;
using Galtalix.Data.Columns.Common;
using Feather.Core.Data;
using IDbConnection = System.Data.IDbConnection;

namespace Catalog.Service
{
    public sealed class MapTxService : IMapTxService, IUpdate, IDisposable
    {
        /// <summary>
        /// Key attached to every ValidationResult this class returns.
        /// </summary>
        private static readonly string KEY_NM = "update/transactional/map";

        private readonly CatalogCodes __codes;
        private readonly IDbConnection __sqlconn;
        private readonly IDataRepository<TxMap> __r1;
        private readonly IDataRepository<TxMapCell> __r2;
        private readonly IDataRepository<TxMapPos> __r3;
        private readonly IDataRepository<TxMapUnitOfSale> __r4;
        private readonly Feather.Core.ILogger __logger;

        private MapTxService(IDbConnection sqlconn, CatalogCodes codes, Feather.Core.ILogger logger = null)
        {
            __sqlconn = sqlconn;
            __codes = codes;
            __r1 = DataRepository.Create<TxMap>(__sqlconn, null);
            __r2 = DataRepository.Create<TxMapCell>(__sqlconn, null);
            __r3 = DataRepository.Create<TxMapPos>(__sqlconn, null);
            __r4 = DataRepository.Create<TxMapUnitOfSale>(__sqlconn);
            __logger = logger;
        }

        public static IMapTxService New(IDbConnection sqlconn, CatalogCodes codes, Feather.Core.ILogger logger = null)
        {
            return new MapTxService(sqlconn, codes, logger);
        }

        /// <summary>
        /// Maps a data state to the one-letter code stored in the State column. Added gives A,
        /// Removed gives D and Modified gives M. Any other state falls through to U.
        /// </summary>
        private string ToStateString(DataState state)
        {
            switch (state)
            {
                case DataState.Added: return "A";
                case DataState.Removed: return "D";
                case DataState.Modified: return "M";
            }
            return "U";
        }

        /// <summary>
        /// A metadata object without a hash is stored with hash code 0, and the same holds for the
        /// cell, unit and position rows.
        /// </summary>
        private TxMap ToTxMap(MapMetadata metadata)
        {
            return new TxMap
            {
                CategoryCode = metadata.CategoryCode,
                TypeCode = metadata.TypeCode,
                SysMapVersion = metadata.Version,
                OriginalMapVersion = metadata.Edition,
                SchemaVersion = metadata.SchemaVersion,
                DateStamp = metadata.DateStamp,
                State = ToStateString(metadata.State),
                HashCode = metadata.Hash?.Value ?? 0
            };
        }

        private TxMapCell ToTxMapCell(MapMetadata metadata, MapCell cell)
        {
            return new TxMapCell
            {
                CategoryCode = metadata.CategoryCode,
                TypeCode = metadata.TypeCode,
                Name = cell.Name,
                Title = cell.Title,
                Scale = cell.Scale,
                Usage = cell.Usage,
                Edition = cell.Edition,
                UnitId = cell.UnitId,
                SysMapVersion = metadata.Version,
                State = ToStateString(cell.State),
                HashCode = cell.Hash?.Value ?? 0
            };
        }

        private TxMapUnitOfSale ToTxMapUnitOfSale(MapMetadata metadata, UnitOfSale uos)
        {
            return new TxMapUnitOfSale
            {
                CategoryCode = metadata.CategoryCode,
                TypeCode = metadata.TypeCode,
                SysMapVersion = metadata.Version,
                Id = uos.Id,
                CatalogueNumber = uos.CatalogueNumber,
                Title = uos.Title,
                Usage = uos.Usage,
                UnitType = uos.UnitType,
                State = ToStateString(uos.State),
                HashCode = uos.Hash?.Value ?? 0
            };
        }

        /// <summary>
        /// Coordinates are stored as integers in millionths of a degree. For example, latitude
        /// 37.5665 becomes 37566500. Convert.ToInt32 rounds to the nearest integer and throws
        /// OverflowException above about 2147.48 degrees. Inside Update, that exception rolls back
        /// the whole batch.
        /// </summary>
        private TxMapPos ToTxMapPos(MapMetadata meta, MapCell cell, Polygon polygon, Position position)
        {
            return new TxMapPos
            {
                CategoryCode = meta.CategoryCode,
                TypeCode = meta.TypeCode,
                Name = cell.Name,
                Scale = cell.Scale,
                SysMapVersion = meta.Version,
                GroupId = polygon.No,
                SeqNo = position.No,
                Latitude = Convert.ToInt32(position.Latitude * 1000000),
                Longitude = Convert.ToInt32(position.Longitude * 1000000),
                State = ToStateString(position.State),
                HashCode = position.Hash?.Value ?? 0
            };
        }

        /// <summary>
        /// Null input fails without a message, and input that is not a sequence of MapObject fails
        /// with a message. Otherwise every row for every map is inserted in one transaction. Any
        /// exception rolls back all of it, logs the stack trace when a logger is present, and
        /// returns a failure.
        /// </summary>
        public ValidationResult Update(object input)
        {
            if (input == null) { return ValidationResult.Failure(KEY_NM); }

            IEnumerable<MapObject> maps = input as IEnumerable<MapObject>;
            if (maps == null)
            {
                return ValidationResult.Failure(KEY_NM).Append("Argument input is not Map type.");
            }

            using (ITxObjectDataPersistence txp = DataRepository.CreateTx(__sqlconn))
            {
                try
                {
                    txp.BeginTransaction();

                    // ToArray reads the whole input before the first insert, so a lazy source such
                    // as a cache selector is fully enumerated first.
                    foreach (MapObject mapo in maps.ToArray())
                    {
                        txp.Insert(ToTxMap(mapo.Metadata));

                        foreach (MapCell cell in mapo.Cells)
                        {
                            txp.Insert(ToTxMapCell(mapo.Metadata, cell));

                            foreach (Polygon polygon in cell.Data.Polygons)
                            {
                                foreach (Position pos in polygon.Positions)
                                {
                                    txp.Insert(ToTxMapPos(mapo.Metadata, cell, polygon, pos));
                                }
                            }
                        }

                        foreach (UnitOfSale uns in mapo.UnitOfSales)
                        {
                            txp.Insert(ToTxMapUnitOfSale(mapo.Metadata, uns));
                        }
                    }

                    // Commit is reached only after every insert succeeds, so callers see either
                    // all maps stored or none.
                    txp.Commit();
                    return ValidationResult.Success(KEY_NM);
                }
                catch (Exception x)
                {
                    txp.Rollback();
                    if (__logger != null) { __logger.Exception(x.StackTrace); }
                    return ValidationResult.Failure(KEY_NM).Append("Persistence Transacion Process has been failed.");
                }
            }
        }

        /// <summary>
        /// The catalogue code is first turned into the map type codes linked to it. The list is
        /// materialized once so that all four queries use the same codes and the same version
        /// bounds.
        /// </summary>
        public IEnumerable<MapObject> Select(string catcd, int? from, int? to)
        {
            IEnumerable<string> rCds = GetDnf201Codes(catcd).ToArray();

            return TxMapConverter.New(
                __r1.Find(new MapTxVersionCriteria(rCds, from, to)),
                __r2.Find(new MapTxVersionCriteria(rCds, from, to)),
                __r3.Find(new MapTxVersionCriteria(rCds, from, to)),
                __r4.Find(new MapTxVersionCriteria(rCds, from, to))).GenerateMap();
        }

        /// <summary>
        /// Passing -1 as the upper bound is how a single version is requested from the
        /// three-argument overload.
        /// </summary>
        public IEnumerable<MapObject> Select(string catcd, int version) { return Select(catcd, version, -1); }

        /// <summary>
        /// Returns -1 when code is empty, holder is null or the version request fails. Otherwise it
        /// returns the version issued by the provider. The user type code and customer code sent
        /// with the request are fixed constants.
        /// </summary>
        public int NewVersion(string code, Holder holder)
        {
            if (string.IsNullOrEmpty(code) || holder == null) { return -1; }

            using (IRequestVersion vp = VersionProvider.New(__sqlconn))
            {
                VersionResult vr = vp.Request(
                    new VersionRequestor
                    {
                        TypeCode = code,
                        UserTypeCode = "101",
                        CustCode = "TORVELIN",
                        Holder = holder
                    });
                return vr.Success ? vr.Version : -1;
            }
        }

        /// <summary>
        /// For each map, a history row keyed by category code and dash-free date stamp is inserted
        /// only when none exists. A map already recorded keeps its earlier version and is not
        /// overwritten. No transaction is begun here, so rows inserted before an exception stay in
        /// place while the method returns a failure.
        /// </summary>
        public ValidationResult SetVersionToMaps(int ver, IEnumerable<MapObject> maps, Holder holder)
        {
            using (IDataRepository<CatalogVersionHistory> r = DataRepository.Create<CatalogVersionHistory>(__sqlconn))
            {
                try
                {
                    foreach (MapObject map in maps)
                    {
                        CatalogVersionHistory h = r.Find(new CatalogVersionHistoryCriteria(map)).FirstOrDefault();
                        if (h == null)
                        {
                            ((IDataPersistence<CatalogVersionHistory>)r).Insert(new CatalogVersionHistory
                            {
                                CatalogCode = map.Metadata.CategoryCode,
                                OriginalMapVersion = map.Metadata.DateStamp.Replace("-", string.Empty),
                                SysMapVersion = ver,
                                RegDate = DateTime.Now
                            });
                        }
                    }

                    return ValidationResult.Success(KEY_NM);
                }
                catch (Exception x)
                {
                    if (__logger != null) { __logger.Exception(x.StackTrace); }
                    return ValidationResult.Failure(KEY_NM);
                }
            }
        }

        /// <summary>
        /// Disposes the four repositories and swallows each exception, so one failure cannot stop
        /// the rest. The connection passed in is not disposed here.
        /// </summary>
        public void Dispose()
        {
            foreach (IDisposable d in new IDisposable[] { __r1, __r2, __r3, __r4 })
            {
                try { d.Dispose(); }
                catch { }
            }
        }

        /// <summary>
        /// Matches history rows by catalogue code and by date stamp with its dashes removed. A null
        /// DateStamp throws in the constructor.
        /// </summary>
        internal sealed class CatalogVersionHistoryCriteria : Feather.Core.Criteria
        {
            public CatalogVersionHistoryCriteria(MapObject map)
            {
                Storage.
                    SetWhenNull("s_01", map.Metadata.CategoryCode).
                    SetWhenNull("s_02", map.Metadata.DateStamp.Replace("-", string.Empty));
            }

            protected override SqlQueryBuilder Assign(SqlQueryBuilder builder)
            {
                // With neither value present, the clause compares the text 1 with the text 2. That
                // is always false, so the query matches no rows instead of the whole table.
                if (!HasCategoryCode && !HasOriginalMapVersion)
                {
                    builder.Where.AddClause(q => q.Equals(builder.Text("1"), builder.Text("2")));
                    return builder;
                }
                if (HasCategoryCode)
                {
                    builder.Where.AddClause(q => q.Equals(b => b.Column<CatalogVersionHistory>(c => c.CatalogCode), CategoryCode));
                }
                if (HasOriginalMapVersion)
                {
                    builder.Where.AddClause(q => q.Equals(b => b.Column<CatalogVersionHistory>(c => c.OriginalMapVersion), OriginalMapVersion));
                }
                return base.Assign(builder);
            }

            internal bool HasCategoryCode { get { return !string.IsNullOrEmpty(CategoryCode); } }
            internal bool HasOriginalMapVersion { get { return !string.IsNullOrEmpty(OriginalMapVersion); } }
            internal string CategoryCode { get { return Storage.Get("s_01", string.Empty); } }
            internal string OriginalMapVersion { get { return Storage.Get("s_02", string.Empty); } }
        }

        /// <summary>
        /// Yields each map type code whose related message type code equals code201. Map types with
        /// no related message type are skipped, and a null code201 yields nothing.
        /// </summary>
        private IEnumerable<string> GetDnf201Codes(string code201)
        {
            foreach (CodeInfo info in ((AbstractCodeTypes)__codes.MapTypes).Infos)
            {
                CodeInfo code = __codes.MessageTypes.ByCatalogType(info);
                if (code == null) { continue; }

                if (code.Code.Equals(code201)) { yield return info.Code; }
            }
        }
    }
}
