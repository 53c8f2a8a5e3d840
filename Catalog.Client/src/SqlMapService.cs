/*
 * Stores map objects in a SQL database, loads them back, and imports or exports them through
 * resolvers and builders. Update writes every map in one read-committed transaction, in this
 * order: the map row, then its changed cells and their changed positions, then its changed units
 * of sale. Each row goes through its table's command set, and the item's DataState chooses the
 * command. After the commit it records the highest map version for each message-type group through
 * the version info service. Select runs four queries with the same criteria and joins cells,
 * polygons and units of sale onto the map rows in memory, using keys built from category code and
 * type code.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Catalog.Code;
using Catalog.Map;
using Catalog.Map.Model;
using Catalog.Map.Resolver;
using Catalog.Service;
using Galtalix.Data;
using Galtalix.Data.Builder;
using Galtalix.Data.Definitions;
using Galtalix.Data.Repository;
using Feather.Core;
using Feather.Core.Data;
using Feather.Core.Net;
using Feather.Messaging;
using Catalog.App.Component;

namespace Catalog.Client
{
    /// <summary>
    /// Every command set and query here runs on the single Connection from the base class. Update
    /// and Select each close that connection when they finish, so one instance should not run them
    /// at the same time.
    /// </summary>
    public sealed class SqlMapService 
        : SqlUpdateService<IEnumerable<MapObject>>
        , IClientMapService
    {
        /// <summary>
        /// Returned by Name, so it appears on every ValidationResult that Update returns.
        /// </summary>
        private static readonly string KEY_NM = "service/client/map";

        /// <summary>
        /// Receives one version record per message-type group, and only after the map transaction
        /// has committed.
        /// </summary>
        private IUpdate<_VersionInfo> __service;

        private bool __forceInsert;

        private readonly IMapMetadataHeaderProvider __provider;

        /// <summary>
        /// Code tables used by GetGroup to turn category codes into message types, and by Update to
        /// supply the category message type for each version record.
        /// </summary>
        private readonly CatalogCodes __codes;

        private readonly IIssuer __issuer = new NoAppendixIssuer();

        private readonly CatalogResolverFactory __factory;

        /// <summary>
        /// Holds the map, cell, position and unit-of-sale table schemas. The command sets, the
        /// query builders in Select and the value arrays passed to ExecSqlCommand all use these
        /// schemas.
        /// </summary>
        private readonly MapTableSet __set;

        private readonly SqlCommandSet __smap;

        private readonly SqlCommandSet __scell;

        private readonly SqlCommandSet __spos;

        private readonly SqlCommandSet __suos;

        /// <summary>
        /// One shared zero-length array, returned by both Import overloads when there is nothing to
        /// read.
        /// </summary>
        private readonly MapObject[] __empty = new MapObject[0];

        public SqlMapService(IDbConnection sqlconn, ILogger logger = null)
            : base(sqlconn, logger)
        {
            // While this flag is set, a Deleted state also runs the insert command before its own
            // command; that insert breaks the primary key of a row on board and rolls the group
            // back, so the flag stays clear. It is set here and never changed in this class.
            __forceInsert = false;

            // The table set is built first, because each of the four command sets below binds to
            // one of its tables on the same connection.
            __set = new MapTableSetSchema(sqlconn, false)
                .Import(new MapTableSet(__issuer).SchemaName(string.Empty));

            __smap = new SqlCommandSet(__set.Map, sqlconn);

            __scell = new SqlCommandSet(__set.Cell, sqlconn);

            __spos = new SqlCommandSet(__set.Position, sqlconn);

            __suos = new SqlCommandSet(__set.UnitOfSale, sqlconn);

            // The order matters: the provider is built from the codes and the resolver factory
            // from the provider.
            __codes = CatalogCodes.New(ClientCodeService.New(sqlconn), null);

            __provider = MapMetadataHeaderProvider.New(__codes);

            __factory = CatalogResolverFactory.New(__provider, logger);
            
            __service = VersionInfoService.New(sqlconn);
        }

        public static IClientMapService New(IDbConnection sqlconn, ILogger logger = null)
        {
            return new SqlMapService(sqlconn, logger);
        }

        /// <summary>
        /// The array is positional and ExecSqlCommand pairs it with __set.Map, so its order must
        /// stay in step with that table's column order.
        /// </summary>
        private object[] ToMapVal(MapMetadata m) 
        { 
           return new object[] 
           {
               m.CategoryCode, 
               m.TypeCode, 
               m.Edition, 
               m.SchemaVersion,
               m.Hash.Value 
           };
        }

        /// <summary>
        /// The category and type codes come first, so each unit-of-sale row is tied to its map by
        /// the same pair that Select later uses as a key.
        /// </summary>
        private object[] ToUnitOfSaleVal(MapMetadata m, UnitOfSale sale)
        {
            return new object[] 
           {
               m.CategoryCode, 
               m.TypeCode, 
               sale.Id,
               sale.CatalogueNumber,
               sale.Title,
               sale.Usage,
               sale.UnitType,
               sale.Hash.Value 
           };
        }

        /// <summary>
        /// The first four values are category code, type code, cell name and scale. ToPolygon
        /// rebuilds its position key from these same four values.
        /// </summary>
        private object[] ToMapCellVal(MapMetadata m, MapCell cell) 
        {
            return new object[]
            {
                m.CategoryCode, 
                m.TypeCode, 
                cell.Name, 
                cell.Scale,
                cell.Usage,
                cell.Title,
                cell.Edition,
                cell.UnitId,
                cell.Hash.Value
            };
        }

        /// <summary>
        /// Coordinates are stored as scaled integers. A latitude of 37.5 is written as 37500000,
        /// and ToPolygon divides by 1000000 to get 37.5 back. Digits beyond six decimal places do
        /// not survive that round trip.
        /// </summary>
        private object[] ToPositionVal(MapMetadata m, MapCell cell, int polygonNo, Position pos)
        {
            return new object[]
            {
                m.CategoryCode,
                m.TypeCode,
                cell.Name,
                cell.Scale,
                polygonNo,
                pos.No,
                pos.Latitude * 1000000M,
                pos.Longitude * 1000000M,
                pos.Hash.Value,
            };
        }

        /// <summary>
        /// HCODE is read as a long and narrowed with Convert.ToInt32, which throws
        /// OverflowException for values outside the Int32 range. SchemaVersion is not read from the
        /// row, so it is set to an empty string. Cells and units of sale are attached later in
        /// Select.
        /// </summary>
        private MapObject ToMapObject(DataRow row)
        {
            return new MapObject
            {
                Metadata = new MapMetadata
                {
                    CategoryCode = row.Field<string>("CAT_CD"),
                    TypeCode = row.Field<string>("TYPE"),
                    Edition = row.Field<string>("EDITION"),
                    SchemaVersion = string.Empty,
                    Hash = new MapHash(Convert.ToInt32(row.Field<long>("HCODE")))
                }
            };
        }

        private DataTable ToTable(SqlQueryBuilder builder)
        {
            return builder
                .NewSqlQuery()
                .ToTable(Connection, builder.TableAliasName);
        }

        /// <summary>
        /// Reads cell rows by column ordinal, so the select builder's columns must come in exactly
        /// this order. Cells are grouped by (category code, type code), the same key CellKey builds
        /// from a map row. Each cell is marked Unchanged, so a later Update writes it only if its
        /// state changes.
        /// </summary>
        private IDictionary<Tuple<string,string>, List<MapCell>> ToCell(SqlQueryBuilder builder)
        {
            IDictionary<Tuple<string,string>, List<MapCell>> rs = new Dictionary<Tuple<string,string>, List<MapCell>>();
             
            using (IDataReader dr = SqlCommand(builder).ExecuteReader()) 
            {
                while (dr.Read()) 
                {
                    string cc = dr.GetString(0);
                    string ct = dr.GetString(1);
                    string name = dr.GetString(2);
                    string scale = dr.GetString(3);
                    string usage = dr.GetString(4);
                    string title = dr.GetString(5);
                    string ed = dr.GetString(6);
                    string uid = dr.GetString(7);
                    // A null hash column becomes hash 0 instead of failing the read.
                    Int32 hash = dr.IsDBNull(8) ? 0 : Convert.ToInt32(dr.GetInt64(8));

                    Tuple<string,string> t = new Tuple<string,string>(cc, ct);

                    // The first row for a new (category, type) pair creates its list, and later
                    // rows for that pair append in reader order.
                    if (!rs.ContainsKey(t)) 
                    {
                        rs.Add(t, new List<MapCell>());
                    }

                    rs[t].Add(new MapCell() 
                    {
                        Name = name,
                        Title = title,
                        Scale = scale,
                        Usage = usage,  
                        Edition = ed,
                        UnitId = uid,
                        Hash = new MapHash(hash),
                        State = DataState.Unchanged
                    });
                }
            }

            return rs;
        }

        /// <summary>
        /// Uses the same ordinal reading and grouping as ToCell. Note that the constructor takes
        /// title before catalogue number, which is the reverse of the column order.
        /// </summary>
        private IDictionary<Tuple<string,string>, List<UnitOfSale>> ToUnitOfSale(SqlQueryBuilder builder)
        {
            IDictionary<Tuple<string, string>, List<UnitOfSale>> rs 
                = new Dictionary<Tuple<string, string>, List<UnitOfSale>>();

            using (IDataReader dr = SqlCommand(builder).ExecuteReader()) 
            {
                while (dr.Read()) 
                {
                    string cc = dr.GetString(0);
                    string ct = dr.GetString(1);
                    string id = dr.GetString(2);
                    string num = dr.GetString(3);
                    string title = dr.GetString(4);
                    string usage = dr.GetString(5);
                    string type = dr.GetString(6);
                    Int32 hash = dr.IsDBNull(7) ? 0 : Convert.ToInt32(dr.GetInt64(7));

                    Tuple<string, string> t = new Tuple<string,string>(cc, ct);

                    if (!rs.ContainsKey(t)) 
                    {
                        rs.Add(t, new List<UnitOfSale>());
                    }

                    rs[t].Add(new UnitOfSale(id, title, num, usage, type, "Y"));
                }
            }

            return rs;
        }

        /// <summary>
        /// Builds a two-level lookup: (category, type, cell name, scale) leads to polygon number,
        /// which leads to a polygon. For example, rows (A,B,C1,S,1,1), (A,B,C1,S,1,2) and
        /// (A,B,C1,S,2,1) produce one key whose polygon 1 holds two positions and whose polygon 2
        /// holds one.
        /// </summary>
        private IDictionary<Tuple<string, string, string, string>, IDictionary<Int16, Polygon>> ToPolygon(
            SqlQueryBuilder builder)
        {
            IDictionary<Tuple<string, string, string, string>, IDictionary<Int16, Polygon>> rs 
                = new Dictionary<Tuple<string,string,string,string>, IDictionary<Int16, Polygon>>();

            using (IDataReader dr = SqlCommand(builder).ExecuteReader()) 
            {
                while (dr.Read()) 
                {
                    string cc = dr.GetString(0);
                    string ct = dr.GetString(1);
                    string name = dr.GetString(2);
                    string scale = dr.GetString(3);
                    // Polygon and vertex numbers are narrowed with Convert.ToInt16, which throws
                    // OverflowException above 32767.
                    Int16 pno = Convert.ToInt16(dr.GetInt64(4));
                    Int16 vno = Convert.ToInt16(dr.GetInt64(5));
                    Int32 lat = Convert.ToInt32(dr.GetInt64(6));
                    Int32 lon = Convert.ToInt32(dr.GetInt64(7));
                    Int32 hash =  
                        dr.IsDBNull(8) 
                        ? 0
                        : Convert.ToInt32(dr.GetInt64(8));

                    Tuple<string, string, string, string> key = new Tuple<string, string, string, string>(cc, ct, name, scale);

                    // A new key gets its inner dictionary and its first polygon together. An
                    // existing key adds a polygon only when that number is new.
                    if (!rs.ContainsKey(key)) 
                    {
                        rs.Add(key, new Dictionary<short, Polygon>());

                        rs[key].Add(pno, new Polygon(pno, new PositionCollection()));
                    }
                    else 
                    {
                        if (!rs[key].ContainsKey(pno))
                        {
                            rs[key].Add(pno, new Polygon(pno, new PositionCollection()));
                        }
                    }

                    // Positions are appended in reader order, not sorted by vertex number. The
                    // stored integers are divided by 1000000 to restore the decimal degrees that
                    // ToPositionVal scaled up.
                    rs[key][pno].AddPosition( 
                        new Position(
                         (decimal)lat/1000000, 
                         (decimal)lon/1000000)
                        {
                            No = vno, 
                            Hash = new MapHash(hash), 
                            State = DataState.Unchanged
                        });
                }
            }

            return rs;
        }

        /// <summary>
        /// Produces the same (category code, type code) key that ToCell and ToUnitOfSale group by,
        /// which lets Select find a map row's children.
        /// </summary>
        private Tuple<string, string> CellKey(DataRow row)
        {
            string cc = row.Field<string>("CAT_CD");
            string ct = row.Field<string>("TYPE");

            return new Tuple<string, string>(cc, ct);
        }

        /// <summary>
        /// Produces the same four-part key that ToPolygon uses, so a cell can find its polygons.
        /// </summary>
        private Tuple<string, string, string, string> PositionKey(MapMetadata m, MapCell cell)
        {
            return new Tuple<string, string, string, string>
                (m.CategoryCode, m.TypeCode, cell.Name, cell.Scale);
        }

        /// <summary>
        /// Builds a fresh query from the builder on each call and binds it to the shared
        /// Connection.
        /// </summary>
        private IDbCommand SqlCommand(SqlQueryBuilder builder)
        {
            return
               builder
                   .NewSqlQuery()
                   .ToDbCommand(Connection);
        }

        /// <summary>
        /// A null command counts as 0 rows affected, so a state with no command in a set is skipped
        /// without error.
        /// </summary>
        private int ExecSqlCommand(IDbCommand sqlcmd, TableSchema schema, object[] values)
        {
            if (sqlcmd == null) 
            {
                return 0;
            }

            return 
                sqlcmd
                    .SingleRow(schema, values)
                    .ExecuteNonQuery();
        }

        private void UpdateMap(MapObject input, IDbTransaction tx, ILogger logger)
        {
            // While __forceInsert is set, a deleted map runs the insert command first and the
            // Deleted command second, the same order used for cells.
            if (__forceInsert && DataState.Removed == input.Metadata.State)
            {
                ExecSqlCommand(__smap.GetCommand(DataState.Added), __set.Map, ToMapVal(input.Metadata));
            }
            #region map
            // The map row's command is chosen by its metadata state whatever that state is. If the
            // set has no command for it, ExecSqlCommand does nothing.
            ExecSqlCommand(__smap.GetCommand(input.Metadata.State), __set.Map, ToMapVal(input.Metadata));
            #endregion
            #region cell
            // Iterates over a snapshot of the cells. An Unchanged cell skips only its own command;
            // its polygons are still walked below, because positions carry their own states.
            foreach (MapCell cell in input.Cells.ToArray())
            {
                if (DataState.Unchanged != cell.State)
                {
                    if (__forceInsert) 
                    {
                        if (DataState.Removed == cell.State)
                        {
                            ExecSqlCommand(__scell.GetCommand(DataState.Added), __set.Cell, ToMapCellVal(input.Metadata, cell));
                        }
                    }

                    ExecSqlCommand(__scell.GetCommand(cell.State), __set.Cell, ToMapCellVal(input.Metadata, cell));
                }

                foreach (var poly in cell.Data.Polygons)
                {
                    // Only positions whose state is not Unchanged are written, one command per
                    // position, keyed by cell and polygon number.
                    var posts = poly.Positions.Where(p => DataState.Unchanged != p.State).ToArray();
                    foreach (Position p in posts)
                    {
                        if (__forceInsert) 
                        {
                            if (DataState.Removed == p.State)
                            {
                                ExecSqlCommand(
                                    __spos.GetCommand(DataState.Added), 
                                    __set.Position, 
                                    ToPositionVal(input.Metadata, cell, poly.No, p));
                            }
                        }

                        ExecSqlCommand(
                            __spos.GetCommand(p.State), 
                            __set.Position, 
                            ToPositionVal(input.Metadata, cell, poly.No, p));
                    }
                }
            }
            #endregion

            #region usage
            // Units of sale follow the same rule as cells and positions: Unchanged ones are
            // skipped, and while __forceInsert is set a deleted one is inserted before its Deleted
            // command runs.
            foreach (UnitOfSale sale in input.UnitOfSales.Where(p => DataState.Unchanged != p.State).ToArray())
            {
                if (__forceInsert) 
                {
                    if (DataState.Removed == sale.State)
                    {
                        ExecSqlCommand(
                            __suos.GetCommand(DataState.Added),
                            __set.UnitOfSale,
                            ToUnitOfSaleVal(input.Metadata, sale));
                    }
                }

                ExecSqlCommand(
                    __suos.GetCommand(sale.State), 
                    __set.UnitOfSale, 
                    ToUnitOfSaleVal(input.Metadata, sale));
            }
            #endregion
        }

        /// <summary>
        /// Writes all maps in one transaction, so an exception on any row rolls back every map in
        /// the batch. The connection is opened here if needed and always closed in finally.
        /// </summary>
        protected override ValidationResult Update(IEnumerable<MapObject> input, ILogger logger)
        {
            if (ConnectionState.Open != Connection.State) 
            { 
                Connection.Open(); 
            }

            // ReadCommitted is passed explicitly. The transaction must exist before SetTx below,
            // because each command set needs it before its first command runs.
            IDbTransaction tx = Connection.BeginTransaction(IsolationLevel.ReadCommitted);
            bool committed = false;
            
            try
            {
                // All four command sets must be enlisted before any command runs. Otherwise their
                // commands would execute outside the transaction being committed.
                __smap.SetTx(tx);
                __scell.SetTx(tx);
                __spos.SetTx(tx);
                __suos.SetTx(tx);

                foreach (MapObject item in input)
                {
                    UpdateMap(item, tx, logger);
                }

                tx.Commit(); 
                // Set immediately after Commit so that a failure in the version updates below
                // cannot trigger a rollback of an already committed transaction.
                committed = true;

                // One version record per group, holding the highest Metadata.Version in that
                // group. For example, maps with versions 3 and 5 that resolve to the same message
                // code yield a single record with version 5.
                foreach (var v in GetGroup(input).Select(group => new {
                    Code = group.Key,
                    Version = group.Max(i => i.Metadata.Version)
                }))
                {
                    _VersionInfo info = new _VersionInfo(
                        __codes.MessageTypes.Category, 
                        v.Code, 
                        v.Version);

                    ValidationResult result = __service.Update(info);

                    // A failed version update returns Failure right away, but the map changes stay
                    // committed and any remaining groups are not updated.
                    if (!result.Valid)
                    {
                        return ValidationResult.Failure(this.Name).Append(result.ToString());
                    }
                }

                return ValidationResult.Success(this.Name);
            }
            catch (Exception ex)
            {   
                // Only the stack trace is logged. The exception message goes into the returned
                // result instead.
                if (null != logger) 
                {
                    logger.Exception(ex.StackTrace);
                }

                if (!committed)
                {
                    tx.Rollback();
                }

                return ValidationResult.Failure(this.Name).Append(ex.Message);
            }
            finally 
            {
                // Errors from Close are swallowed so they cannot replace the result being
                // returned.
                try { Connection.Close(); }
                catch { }
            }
        }

        /// <summary>
        /// Resolves each map's category code to a map type, then to a message type, and groups by
        /// that message code. Maps with different categories that resolve to the same message type
        /// share one group.
        /// </summary>
        private IEnumerable<IGrouping<string, MapObject>> GetGroup(IEnumerable<MapObject> input)
        {
            var maps = __codes.MapTypes;
            var msgs = __codes.MessageTypes;
            return input
                .GroupBy(i => 
                    msgs.ByCatalogType(maps.ByCode(i.Metadata.CategoryCode)).Code);
        }

        /// <summary>
        /// The same criteria filter is applied to all four queries. The connection is opened if
        /// needed and closed in finally, even when it was already open on entry.
        /// </summary>
        public IEnumerable<MapObject> Select(SqlMapCriteria criteria)
        {
            IAssignRepositoryFilter filter = criteria;
            IList<MapObject> rs = new List<MapObject>();
            MapObject current = null;

            if (ConnectionState.Open != Connection.State) 
            { 
                Connection.Open(); 
            }

            try
            {
                // The three child queries are each read fully and their readers closed before the
                // map table query runs, so only one reader is open on the connection at a time.
                IDictionary<Tuple<string, string>, List<MapCell>> cells 
                    = ToCell(filter.Assign(__set.Cell.SelectBuilder()));

                IDictionary<Tuple<string, string, string, string>, IDictionary<Int16, Polygon>> polygons 
                    = ToPolygon(filter.Assign(__set.Position.SelectBuilder()));

                IDictionary<Tuple<string, string>, List<UnitOfSale>> uss
                    = ToUnitOfSale(filter.Assign(__set.UnitOfSale.SelectBuilder()));

                using (DataTable dt = ToTable(filter.Assign(__set.Map.SelectBuilder("T1"))))
                {
                    foreach (DataRow dr in dt.Select())
                    {
                        // The new map is added to the result first, and its cells and units of
                        // sale are then attached to it in place.
                        rs.Add(current = ToMapObject(dr));
                        __provider
                            .GetBuilder(Vendor.Internal)
                            .SetHeader(new MapMetadataHeader(current.Metadata));

                        Tuple<string, string> t = CellKey(dr);

                        if (cells.ContainsKey(t))
                        {
                            foreach (MapCell cell in cells[t])
                            {
                                current.AddCell(cell);

                                // A cell with no position rows is kept without polygons.
                                if (!polygons.ContainsKey(PositionKey(current.Metadata, cell))) 
                                {
                                    continue;
                                }

                                foreach (Polygon polygon in polygons[PositionKey(current.Metadata, cell)].Values)
                                {
                                    cell.AddPolygon(polygon);
                                }
                            }
                        }

                        // Units of sale are matched by the same (category, type) key as the cells.
                        if (uss.ContainsKey(t))
                        {
                            foreach (UnitOfSale sale in uss[t])
                            {
                                current.AddUnitOfSale(sale);
                            }
                        }
                    }
                }
            }
            finally 
            {
                // The connection is closed whether or not a query failed, and errors from Close
                // are swallowed. Query exceptions still reach the caller.
                try { Connection.Close(); }
                catch { }
            }

            return rs;
        }

        public IEnumerable<MapObject> SelectAll()
        {
            // Delegates to Select, so the same connection opening and closing applies.
            return Select(new SqlMapCriteria(string.Empty, string.Empty));
        }

        public IEnumerable<MapObject> Import(string fpath)
        {
            // A missing file returns the shared empty array instead of throwing.
            if (!File.Exists(fpath))
            {
                return __empty;
            }

            return Import(TransferSource.ReadOnly(fpath), Vendor.Internal, ResolverInput.ALL);
        }

        public IEnumerable<MapObject> Import(INetworkTransferSource source, Vendor vendor, ResolverInput input)
        {
            if (null == source) 
            {
                return __empty;
            }
            
            // A resolver is created for each call and disposed once Resolve returns.
            using (IResolver<INetworkTransferSource, IEnumerable<MapObject>> resolver = 
                __factory.New(vendor, input)) 
            {
                return resolver.Resolve(source);
            }
        }

        public Stream Export(IEnumerable<MapObject> input, INetworkTransferSource target)
        {
            // Null input or a null target yields a null stream, not an exception.
            if (null == input || null == target) 
            {
                return null;
            }

            // Uses the provider's Internal builder, the same one that Select gives each map header
            // to.
            using (IBuilder<INetworkTransferSource, Stream> builder = 
                CatalogBuilder.New(input, __provider.GetBuilder(Vendor.Internal), base.Logger))
            {
                return builder.Build(target);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The four command sets are disposed one at a time, each in its own try, so a failure
            // in one does not stop the rest from being disposed.
            if (disposing) 
            {
                foreach (IDisposable obj in new IDisposable[] { __spos, __scell, __smap, __suos })
                {
                    try 
                    {
                        if (null != obj) 
                        {
                            obj.Dispose();
                        }
                    }
                    catch (Exception) 
                    { }
                }
            }
        }

        protected override string Name
        {
            get { return KEY_NM; }
        }
    }
}
