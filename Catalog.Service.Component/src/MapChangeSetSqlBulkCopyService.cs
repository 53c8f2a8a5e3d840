/*
 * Applies a bundle of map change sets to SQL Server tables by replacing server rows for each
 * category and version. Update opens the shared connection and starts one transaction. Inside it,
 * existing rows for the bundle's categories and version are deleted, each change-set collection is
 * lazily converted into row objects, and those rows are bulk-loaded with SqlBulkCopy before the
 * commit. After the connection is closed, a catalog version row keyed by the bundle type is
 * inserted or raised to the bundle version. SelectMaps runs the same conversions but hands the
 * rows to TxMapConverter instead of the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Dynamic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using Galtalix.Data;
using Feather.Core;
using Feather.Core.Data;
using Feather.Core.Net;
using Galtalix.Data.Definitions;
using Galtalix.Data.Definitions.Helper;
using Galtalix.Data.Builder;
using Galtalix.Data.Columns.Common;
using Galtalix.Data.Repository;
using Catalog.Core;
using Catalog.Code;
using Catalog.Domain;
using Catalog.Domain.Owner;
using OW = Catalog.Domain.Owner;
using MAP = Catalog.Map.Model;
using MAPTX = Catalog.Map.Model.TX;
using MapTx = Catalog.Map.Model.TX;
using Catalog.Domain.Scheduler;
using Feather.Messaging;

namespace Catalog.Service
{
    /// <summary>
    /// SqlBulkCopy 지도정보 사용자 서버 갱신 서비스
    /// 클라이언트 호스트로 부터 트랜잭션 정보를 읽어서 지도정보 변경분에 대한 갱신 서비스 
    /// </summary>
    public sealed class MapChangeSetSqlBulkCopyService : IUpdate<MapTx.ChangeSetBundle>, IUpdate, IDisposable, IAcceptLogger
    {
        /// <summary>
        /// Key returned by Name and passed to every ValidationResult this service creates.
        /// </summary>
        static readonly string KEY_NM = "update/transactional/change_set_bundle";
        /// <summary>
        /// Shared connection supplied by the caller and held for the object's lifetime. Dispose
        /// does nothing, so the caller owns it. The bulk copy casts it to SqlConnection, so it must
        /// be one.
        /// </summary>
        private readonly IDbConnection __sqlconn;
        private CatalogCodes __codes;
        /// <summary>
        /// Optional logger set through IAcceptLogger.Accept; it stays null until then, so its use
        /// is guarded by a null check.
        /// </summary>
        private ILogger __log = null;

        /// <summary>
        /// One schema per target table, built once per instance; CopySqlBulk reads only the
        /// destination table name from them.
        /// </summary>
        private readonly TableSchema __scmMap = TableSchema.New(typeof(TxMap), true);
        private readonly TableSchema __scmCell = TableSchema.New(typeof(TxMapCell), true);
        private readonly TableSchema __scmPos = TableSchema.New(typeof(TxMapPos), true);
        private readonly TableSchema __scmUos = TableSchema.New(typeof(TxMapUnitOfSale), true);

        /// <summary>
        /// 생성자
        /// </summary>
        private MapChangeSetSqlBulkCopyService(IDbConnection sqlconn, CatalogCodes codes)
        {
            // There is no null check here; a null connection throws on the first State read in
            // Update, which the outer catch turns into a Failure result.
            this.__sqlconn = sqlconn;
            this.__codes = codes;
        }

        /// <summary>
        /// 새개체 생성
        /// </summary>
        public static MapChangeSetSqlBulkCopyService New(IDbConnection sqlconn, CatalogCodes codes)
        {
            // The constructor is private, so this factory is the only way to create the service.
            return new MapChangeSetSqlBulkCopyService(sqlconn, codes);
        }

        // MapTx.ChangeSetBundle 정보를 MAP.MapObject 정보로 변환
        public IEnumerable<MAP.MapObject> SelectMaps(MapTx.ChangeSetBundle input)
        {
            // The Get methods are iterators, so no row is built until the converter enumerates
            // them; unlike Update, a null bundle is not checked here.
            return TxMapConverter.New(GetTxMaps(input.Maps, input.Version), GetTxCells(input.Cells, input.Version), GetTxPositions(input.Positions, input.Version), GetTxUnitOfSales(input.UnitOfSales, input.Version)).GenerateMap();
        }


        /// <remarks/>
        public ValidationResult Update(MapTx.ChangeSetBundle input)
        {
            // A null bundle, which includes any non-bundle object passed through IUpdate.Update,
            // fails before the connection is touched.
            if (null == input)
            {
                return ValidationResult.Failure(this.Name);
            }
            
            try
            {
                // Any state other than Open triggers Open.
                if (ConnectionState.Open != __sqlconn.State)
                {
                    __sqlconn.Open();
                }

                // 1. 기존 정보를 삭제
                using (var txobj = __sqlconn.BeginTransaction())
                {
                    try
                    {
                        // Tables are cleared children first (positions, cells, units of sale, then
                        // maps), the reverse of the load order below.
                        DeleteAll<TxMapPos>(txobj, input.PositionCategories, input.Version);
                        DeleteAll<TxMapCell>(txobj, input.CellCategories, input.Version);
                        DeleteAll<TxMapUnitOfSale>(txobj, input.UnitOfSalesCategories, input.Version);
                        DeleteAll<TxMap>(txobj, input.MapCategories, input.Version);

                        // 2. 변경정보를 조회하여 서버 데이터를 대체하여 생성

                        var maps = GetTxMaps(input.Maps, input.Version);
                        var uoss = GetTxUnitOfSales(input.UnitOfSales, input.Version); // 청구단위 추가
                        var cells = GetTxCells(input.Cells, input.Version);
                        var poss = GetTxPositions(input.Positions, input.Version);

                        // The bulk copies run in the same transaction as the deletes, so a failure
                        // in any table rolls back the deletes and every load. The load order runs
                        // parents first: maps, then units of sale, cells and positions.
                        CopySqlBulk(new ObjectDataReader<TxMap>(maps.GetEnumerator()), this.__scmMap, txobj);
                        CopySqlBulk(new ObjectDataReader<TxMapUnitOfSale>(uoss.GetEnumerator()), this.__scmUos, txobj); // 청구단위 추가
                        CopySqlBulk(new ObjectDataReader<TxMapCell>(cells.GetEnumerator()), this.__scmCell, txobj);
                        CopySqlBulk(new ObjectDataReader<TxMapPos>(poss.GetEnumerator()), this.__scmPos, txobj);

                        // The commit makes the deletes and all four loads visible together.
                        txobj.Commit();
                    }
                    catch (Exception oex)
                    {
                        // Inner failures log only the stack trace and return a Failure with no
                        // detail appended; the finally block still closes the connection, and the
                        // version update is never reached.
                        if (null != __log) __log.Exception(oex.StackTrace);
                        txobj.Rollback();
                        return ValidationResult.Failure(this.Name);
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures outside the inner try, such as opening the connection,
                // beginning the transaction, or a Rollback that throws; here the stack trace is
                // appended to the result.
                return ValidationResult.Failure(this.Name).Append(ex.StackTrace);
            }
            finally
            {
                // The connection is closed even on success; the bulk copies have already run on it
                // inside the transaction above, so it is not needed afterwards.
                if (null != __sqlconn)
                {
                    // Errors from Close are swallowed so they cannot replace the result already
                    // chosen.
                    try
                    {
                        __sqlconn.Close();
                    }
                    catch { }
                }
            }

            // Reached only after a successful commit, because every failure path above returns.
            try
            {
                // SequenceTable 의 version 갱신
                if (!string.IsNullOrEmpty(input.Type))
                {
                    // The version row is written outside the bulk-copy transaction, so a failure
                    // here leaves the committed map data in place while the result reports
                    // Failure.
                    UpdateCatalogVer(input);
                }

                return ValidationResult.Success(this.Name);
            }
            catch (Exception ex)
            {
                return ValidationResult.Failure(this.Name).Append(ex.StackTrace);
            }
        }

        /// <remarks/>
        ValidationResult IUpdate.Update(object input)
        {
            // A non-bundle object casts to null and takes the null-input failure path.
            return this.Update(input as MapTx.ChangeSetBundle);
        }


        /// <remarks/>
        public void Dispose()
        {
        }


        //
        // SqlBulkCopy를 이용하여 서버의 데이터를 대체
        //
        private void CopySqlBulk(IDataReader r, TableSchema schema, IDbTransaction txobj)
        {
            // The copy runs on the shared connection inside the caller's transaction.
            using (var bulk = new SqlBulkCopy((SqlConnection)__sqlconn, SqlBulkCopyOptions.Default, (SqlTransaction)txobj))
            {
                // Rows go to the server in batches of 1000; they commit only with the caller's
                // transaction.
                bulk.BatchSize = 1000;
                bulk.NotifyAfter = 1000;
                // No ColumnMappings are added, so SqlBulkCopy matches the reader's columns to the
                // destination table by ordinal.
                bulk.DestinationTableName = DefinitionHelper.FullTableName(schema);
                // WriteToServer reads the reader to the end, and that read is what drives the lazy
                // conversion iterators.
                bulk.WriteToServer(r);
            }
        }

        // ChangeSetBundle.Maps(MapChangeSetCollection) ==> Iterable<TxMap>으로 변환
        private IEnumerable<TxMap> GetTxMaps(MAPTX.MapChangeSetCollection coll, int version)
        {
            // The iterator body runs only on enumeration, so a null collection throws at the first
            // read inside the bulk copy, not when this method is called.
            foreach (var item in coll)
            {
                // ToTxMap is typed as object, and the as cast returns the TxMap it built.
                yield return ToTxMap(item, version) as TxMap;
            }
        }

        // ChangeSetBundle.UnitOfSales(UnitOfSaleChangeSetCollection) ==> Iterable<TxMapUnitOfSale>으로 변환
        private IEnumerable<TxMapUnitOfSale> GetTxUnitOfSales(MAPTX.UnitOfSaleChangeSetCollection coll, int version)
        {
            foreach (var item in coll)
            {
                yield return ToTxUnitOfSale(item, version) as TxMapUnitOfSale;
            }
        }

        // ChangeSetBundle.Cells(CellChangeSetCollection) ==> Iterable<TxMapCell>으로 변환
        private IEnumerable<TxMapCell> GetTxCells(MAPTX.CellChangeSetCollection coll, int version)
        {
            foreach (var item in coll)
            {
                yield return ToTxCell(item, version) as TxMapCell;
            }
        }

        // ChangeSetBundle.Positions(PositionChangeSetCollection) ==> Iterable<TxMapPos>으로 변환
        private IEnumerable<TxMapPos> GetTxPositions(MAPTX.PositionChangeSetCollection coll, int version)
        {
            foreach (var item in coll)
            {
                yield return ToTxPosition(item, version) as TxMapPos;
            }
        }

        // UnitOfSaleChangeSet ==> TxMapUnitOfSale으로 변환
        private object ToTxUnitOfSale(MAPTX.UnitOfSaleChangeSet set, int ver)
        {

            // SysMapVersion takes the bundle version rather than a per-item value, matching the
            // version DeleteAll removed; a missing NextHash is stored as 0.
            var row = new TxMapUnitOfSale()
            {
                CategoryCode = set.CategoryCode,
                TypeCode = set.TypeCode,

                SysMapVersion = ver,

                Id = set.Id,
                CatalogueNumber = set.CatalogueNumber,
                Title = set.Title,
                Usage = set.Usage,
                UnitType = set.UnitType,

                State = StateString(set.State),
                HashCode = set.NextHash ?? default(int)
            };

            return row;
        }

        // MapChangeSet ==> TxMap으로 변환
        private object ToTxMap(MAPTX.MapChangeSet set, int ver)
        {
            // Edition is stored as OriginalMapVersion, and the state becomes a single letter
            // through StateString.
            var row = new TxMap()
            {
                CategoryCode = set.CategoryCode,
                TypeCode = set.TypeCode,
                SysMapVersion = ver,

                SchemaVersion = set.SchemaVersion,
                OriginalMapVersion = set.Edition,
                DateStamp = set.DateStamp,

                State = StateString(set.State),
                HashCode = set.NextHash ?? default(int)
            };

            return row;
        }

        // CellChangeSet ==> TxMapCell으로 변환
        private object ToTxCell(MAPTX.CellChangeSet set, int ver)
        {
            // The cell row keeps the change set's UnitId, which links it to a unit-of-sale row.
            var row = new TxMapCell()
            {
                CategoryCode = set.CategoryCode,
                TypeCode = set.TypeCode,
                Name = set.Name,
                Scale = set.Scale,

                Usage = set.Usage,
                Title = set.Title,
                Edition = set.Edition,
                SysMapVersion = ver,
                UnitId = set.UnitId,

                State = StateString(set.State),
                HashCode = set.NextHash ?? default(int)

            };

            return row;
        }

        // PositionChangeSet ==> TxMapPos으로 변환
        private object ToTxPosition(MAPTX.PositionChangeSet set, int ver)
        {
            // A missing latitude or longitude is stored as 0, as is a missing NextHash.
            var row = new TxMapPos()
            {
                CategoryCode = set.CategoryCode,
                TypeCode = set.TypeCode,
                Name = set.Name,
                Scale = set.Scale,

                SysMapVersion = ver,
                GroupId = set.GroupId,
                SeqNo = set.SeqNo,

                Latitude = set.Latitude ?? default(int),
                Longitude = set.Longitude ?? default(int),

                State = StateString(set.State),
                HashCode = set.NextHash ?? default(int)
            };

            return row;
        }


        // 기존정보를 삭제
        private void DeleteAll<TObject>(
            IDbTransaction txobj,
            IEnumerable<string> categories, int version)
            where TObject : class, IMapDefaultProperty, new()
        {
            // An empty category list, or a version of 0 or below, skips the delete for this table.
            // The loads in Update still run, so for example version 0 adds rows without removing
            // any.
            if (categories.Count() <= 0 || version <= 0)
            {
                return;
            }

            // Built per call from the generic type rather than taken from the cached schema
            // fields.
            var schema = TableSchema.New(typeof(TObject), true);
            using (var sb = schema.DeleteBuilder())
            {
                // Filters on CategoryCode being in the given list and on SysMapVersion equal to
                // the bundle version.
                sb.Where.AddClause(qr => qr.In(
                        b => b.Column((TObject o) => o.CategoryCode),
                        categories.ToArray()
                        ));
                sb.Where.AddClause(qr => qr.Equals(
                        b => b.Column((TObject o) => o.SysMapVersion),
                        version
                        ));

                using (var cmd = sb.NewSqlQuery().ToDbCommand(__sqlconn))
                {
                    // SqlClient rejects a command on a connection with a pending transaction
                    // unless the command is enlisted in that transaction.
                    cmd.Transaction = txobj;
                    cmd.ExecuteNonQuery();
                }
            }
        }


        [Serializable]
        private class ChangeSetCriteria : Criteria
        {
            public ChangeSetCriteria(int version)
            {
                // 서버 version값을 넘겨받기
                Storage.SetWhenNull("S0", version);
            }

            private bool HasVersion { get { return 0 < Version; } }
            /// <summary>
            /// Read from key S0 with -1 when absent, and HasVersion is true only for values above
            /// 0.
            /// </summary>
            [ColumnDefinition("V_MAP")] private int Version { get { return Storage.Get<int>("S0", -1); } }

        }

        /// <summary>
        /// Holds the filter values for finding a CatalogVersion row: the type under S0, plus fixed
        /// subtype and customer code defaults under S1 and S2.
        /// </summary>
        private class _Criteria : Criteria
        {
            public _Criteria(string catcd)
            {
                Storage.SetWhenNull("S0", catcd)
                       .SetWhenNull("S1", "101")
                       .SetWhenNull("S2", "TORVELIN");
            }

            /// <summary>
            /// The Type clause is added only when a type was given, so an empty type matches rows
            /// of any type; Subtype and CustCode are always filtered.
            /// </summary>
            protected override SqlQueryBuilder Assign(SqlQueryBuilder builder)
            {
                if (this.HasType)
                {
                    builder.Where.AddClause(qr => qr.Equals(b => b.Column((CatalogVersion o) => o.Type), this.Type));
                }

                builder.Where.AddClause(qr => qr.Equals(b => b.Column((CatalogVersion o) => o.Subtype), this.Subtype));
                builder.Where.AddClause(qr => qr.Equals(b => b.Column((CatalogVersion o) => o.CustCode), this.CustCode));

                return builder;
            }

            private bool HasType { get { return !string.IsNullOrEmpty(Type); } }
            /// <summary>
            /// A missing type reads as an empty string, which makes HasType false.
            /// </summary>
            private string Type { get { return Storage.Get<string>("S0", string.Empty); } }
            private string Subtype { get { return Storage.Get<string>("S1"); } }
            private string CustCode { get { return Storage.Get<string>("S2"); } }
        }


        // 변경사항 적용된 후 SequenceTable의 value 갱신
        private void UpdateCatalogVer(MAPTX.ChangeSetBundle bundle)
        {
            // The repository works on the same shared connection and is disposed when the version
            // update ends.
            using (var repo = DataRepository.Create<CatalogVersion>(__sqlconn))
            {
                // Only the first matching row is used.
                var row = repo.Find(new _Criteria(bundle.Type)).FirstOrDefault();

                // When no row exists, one is inserted with the bundle version and fixed customer
                // and registration values.
                if (null == row)
                {
                    repo.Insert(new CatalogVersion()
                    {
                        Type = bundle.Type,
                        Subtype = __codes.UserTypes.Torvelin,
                        CustCode = "TORVELIN",
                        Version = bundle.Version,
                        RegDate = DateTime.Now,
                        RegId = "TORVELIN",
                        RegIP = "127.0.0.1",
                    });
                }
                else if (row.Version < bundle.Version)
                {
                    // The version only ever rises: a stored 5 with bundle 7 becomes 7 and gets a
                    // new RegDate, while bundle 5 or 3 leaves the row unchanged.
                    row.Version = bundle.Version;
                    row.RegDate = DateTime.Now;

                    // Update
                    repo.Update(row);
                }
                else
                {
                    // Appply n/a
                }
            }
        }


        // DataState에 따른 state string
        private String StateString(DataState state = DataState.Unchanged)
        {
            // Added maps to "A", Removed to "D" and Modified to "M"; any other value, including
            // Unchanged, falls through to "U".
            switch (state)
            {
                case DataState.Added: return "A";
                case DataState.Removed: return "D";
                case DataState.Modified: return "M";
            }

            return "U"; // Default: "U" == DataState.Unchanged
        }


        /// <remarks/>
        void IAcceptLogger.Accept(ILogger log)
        {
            // Replaces any earlier logger; it is read only in Update's inner catch.
            this.__log = log;
        }

        public string Name { get { return KEY_NM; } }
    }
}
