/*
 * Loads MapObject data into four SQL Server tables (map catalogue, cell, position and unit of
 * sale) described by a MapTableSet. Update checks the input type, then calls CreateTableSet, which
 * runs an embedded SQL template for each missing table and replaces the table set with one
 * imported from the connection. It then clones an empty DataTable per destination table, fills
 * them by walking each map's cells, polygons, positions and units of sale, and streams each table
 * to the server with SqlBulkCopy. TruncateTableSet and DropTableSet each send four statements in
 * one batch, and every public operation reports through ValidationResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Galtalix.Data;
using Galtalix.Data.Builder;
using Galtalix.Data.Core;
using Galtalix.Data.Definitions;
using Galtalix.Data.Definitions.Helper;
using Catalog.Map.Model;
using Feather.Messaging;
using Feather.Core;
using Feather.Core.Net;
using System.Data.SqlClient;

namespace Catalog.Service
{
    public sealed class MapBatchService : IMapBatchService
    {
        internal static class SqlText
        {
            /// <summary>
            /// Keys under which __sqlText finds the DDL templates; CreateTableSet substitutes
            /// ${table_name} in whichever one it loads.
            /// </summary>
            public static readonly string Map = "Catalog.Service.Component.Template.Sql.ddl_map_template.sql",
                    Cell = "Catalog.Service.Component.Template.Sql.ddl_cell_template.sql",
                    UnitOfSale = "Catalog.Service.Component.Template.Sql.ddl_uoa_template.sql",
                    Position = "Catalog.Service.Component.Template.Sql.ddl_position_template.sql";
        }


        private static readonly string KEY_NM = "@service/batch/map";
        /// <summary>
        /// Format slots are the bare table name, its schema and the full name to drop; the IF
        /// EXISTS guard makes dropping an absent table a no-op.
        /// </summary>
        private static readonly string SQL_TXT_DROP
            = "IF EXISTS (SELECT * FROM INFORMATION_SCHEMA.TABLES\r\n" +
              "               WHERE TABLE_NAME = N'{0}' AND TABLE_SCHEMA=N'{1}') \r\n" +
              "                BEGIN \r\n" +
              "                    DROP TABLE {2}\r\n" +
              "                END";

        /// <summary>
        /// Not readonly: CreateTableSet swaps in the set imported from the database, and later
        /// operations use that replacement.
        /// </summary>
        private MapTableSet __set;
        private readonly SqlTemplateText __sqlText;
        private readonly IDbConnection __sqlconn;
        private readonly ILogger __logger;

        private MapBatchService(IIssuer issuer, IDbConnection sqlconn, ILogger logger = null) {
            __sqlconn = sqlconn;
            __logger = logger;
            __set = new MapTableSet(issuer);
            // Templates are resolved from the assembly that contains this class.
            __sqlText = SqlTemplateText.New().Assembly<MapBatchService>();
        }

        public static IMapBatchService New(IIssuer issuer, IDbConnection sqlconn, ILogger logger = null) {
            return new MapBatchService(issuer, sqlconn, logger);
        }

        public MapTableSet Table => __set;

        /// <summary>
        /// 맵테이블셋의 테이블 정보를 입력받아 사용중인 DB에 해당하는 테이블이 없는경우 생성
        /// </summary>
        /// <returns>Validation Result</returns>
        public ValidationResult CreateTableSet() {
            try {
                ///MAP, CELL, POSITION, UOA 테이블 생성 여부 확인 후 생성
                foreach (Tuple<string, TableSchema> schema in GetSchemaToSqlText()) {
                    // Existing tables are skipped, so repeated calls run no DDL for tables already
                    // present.
                    if (!schema.Item2.TableExists(__sqlconn)) {
                        __sqlText
                            .SetTemplateKey(schema.Item1)
                            .Set("${table_name}", GetDestinationTableName(schema.Item2))
                            .NewQuery()
                            .NonQuery(__sqlconn, true);
                    }
                }

                // Runs even when no table was created, so after any successful call __set reflects
                // what was imported from the connection.
                __set = new MapTableSetSchema(__sqlconn, true).Import(__set);
                return ValidationResult.Success(KEY_NM);
            }
            catch (Exception e) {
                // The exception reaches only the logger, as its stack trace; the caller gets a
                // fixed failure message.
                if (__logger != null) __logger.Exception(e.StackTrace);
            }
            return ValidationResult.Failure(KEY_NM).Append("Create table process is failed.");
        }

        public ValidationResult Update(IEnumerable<MapObject> input) {
            // Casting to object routes the call to the object overload instead of back to this
            // one.
            return this.Update(input as Object);
        }

        public ValidationResult Update(object input) {
            IEnumerable<MapObject> objects = input as IEnumerable<MapObject>;
            if (objects == null) return ValidationResult.Failure(KEY_NM).Append("Argument input must be list of Map.");

            // Table creation runs on every Update; its failure result is returned unchanged and no
            // rows are copied.
            ValidationResult result = this.CreateTableSet();
            if (!result.Valid) return result;

            using (SqlBulkCopy copy = new SqlBulkCopy(__sqlconn as SqlConnection)) {
                try {
                    // Tables are copied one after another with no enclosing transaction, so an
                    // exception midway leaves the tables already written in place.
                    foreach (KeyValuePair<string, DataTable> cache in ToTable(objects, GetMapTableSet())) {
                        // Each filled DataTable is disposed right after its copy.
                        using (cache.Value) {
                            // Opens the connection before each table only if it is not already
                            // open.
                            if (ConnectionState.Open != __sqlconn.State) __sqlconn.Open();

                            // The timeout is 180 seconds per write, and rows go to the server in
                            // batches of 1024.
                            copy.BulkCopyTimeout = 180;
                            copy.BatchSize = 1024;
                            copy.DestinationTableName = cache.Key;
                            copy.WriteToServer(cache.Value);
                        }
                    }
                    return ValidationResult.Success(KEY_NM);

                }
                catch (Exception e) {
                    if (__logger != null) __logger.Exception(e.StackTrace);
                    return ValidationResult.Failure(KEY_NM).Append(string.Format("{0} exception has been occured.", KEY_NM));
                }
            }
        }

        /// <summary>
        /// 맵 테이블셋의 모든 데이터 삭제
        /// </summary>
        /// <returns>Validation Result</returns>
        public ValidationResult TruncateTableSet() {
            try {
                // The four truncate statements go to the server as one query; success depends only
                // on no exception being raised, not on the returned count.
                SqlQuery query = (SqlQuery)SqlQuery.New()
                                    .AddQuery(__set.Map.Truncate().NewSqlQuery())
                                    .AddQuery(__set.Cell.Truncate().NewSqlQuery())
                                    .AddQuery(__set.Position.Truncate().NewSqlQuery())
                                    .AddQuery(__set.UnitOfSale.Truncate().NewSqlQuery());

                int result = query.NonQuery(__sqlconn);

                return ValidationResult.Success(KEY_NM);
            }                        
            catch (Exception e) {
                if (__logger != null) __logger.Exception(e.StackTrace);
            }

            return ValidationResult.Failure(KEY_NM);
        }

        /// <summary>
        /// 맵 테이블셋의 모든 테이블 삭제
        /// </summary>
        /// <returns></returns>
        public ValidationResult DropTableSet() {
            try {
                // Drops run in map, cell, position, unit-of-sale order, each guarded by IF EXISTS;
                // __set itself is not cleared.
                SqlQuery query = (SqlQuery)SqlQuery.New()                
                                    .AddQuery(GetDropSqlText(__set.Map))
                                    .AddQuery(GetDropSqlText(__set.Cell))
                                    .AddQuery(GetDropSqlText(__set.Position))
                                    .AddQuery(GetDropSqlText(__set.UnitOfSale));

                int result = query.NonQuery(__sqlconn);


                return ValidationResult.Success(KEY_NM);
            }
            catch (Exception e) {
                if (__logger != null) __logger.Exception(e.StackTrace);
            }

            return ValidationResult.Failure(KEY_NM);
        }

        public void Dispose() {
            // Only the template reader is disposed; the connection is left to the caller.
            if (__sqlText != null) __sqlText.Dispose();
        }

        private IDictionary<string, DataTable> GetMapTableSet() {
            // DataTable.Clone copies columns but no rows, so every Update starts from empty tables
            // keyed by full table name.
            return __set.Schemata.ToDictionary(s => GetDestinationTableName(s), s => (s.MapTo as DataTable).Clone());
        }

        /// <summary>
        /// Yields tables in creation order map, cell, unit of sale, position, each paired with its
        /// template key.
        /// </summary>
        private IEnumerable<Tuple<string, TableSchema>> GetSchemaToSqlText() {
            yield return new Tuple<string,TableSchema>(SqlText.Map, __set.Map);
            yield return new Tuple<string, TableSchema>(SqlText.Cell, __set.Cell);
            yield return new Tuple<string, TableSchema>(SqlText.UnitOfSale, __set.UnitOfSale);
            yield return new Tuple<string, TableSchema>(SqlText.Position, __set.Position);
        }

        private SqlQuery GetDropSqlText(TableSchema schema) {
            return SqlQuery.New(string.Format(SQL_TXT_DROP, schema.Source, schema.Schema, DefinitionHelper.FullTableName(schema)), new List<Parameter>(0));

        }

        private IDictionary<string, DataTable> ToTable(IEnumerable<MapObject> input, IDictionary<string, DataTable> list) {
            // Indexing throws KeyNotFoundException if the dictionary lacks any of the four table
            // names.
            DataTable table_map = list[this.GetDestinationTableName(__set.Map)];
            DataTable table_cell = list[this.GetDestinationTableName(__set.Cell)];
            DataTable table_position = list[this.GetDestinationTableName(__set.Position)];
            DataTable table_uoa = list[this.GetDestinationTableName(__set.UnitOfSale)];

            // One map with two cells, each holding one polygon of five positions, plus three units
            // of sale adds 1 map row, 2 cell rows, 10 position rows and 3 unit-of-sale rows.
            foreach (MapObject item in input) {
                // map catalogue                
                table_map.Rows.Add(ToMapCatalogue(item.Metadata));

                // cell                
                foreach (MapCell cell in item.Cells) {

                    table_cell.Rows.Add(ToMapCell(item.Metadata, cell));

                    // positions
                    foreach (Polygon polygon in cell.Data.Polygons) {
                        foreach (Position pos in polygon.Positions) {
                            // Each position row repeats the map's category and type codes and the
                            // cell's name and scale, then carries polygon and position numbers.
                            table_position.Rows.Add(ToMapPosition(item.Metadata, cell, polygon, pos));
                        }
                    }
                } // for

                // uoa
                foreach (UnitOfSale uoa in item.UnitOfSales) {
                    table_uoa.Rows.Add(ToUnitOfSale(item.Metadata, uoa));
                }

            } // for


            // Returns the same dictionary it was given, now holding the filled tables.
            return list;
        }

        private object[] ToUnitOfSale(MapMetadata meta, UnitOfSale sales) {
            // Row arrays are positional: DataRowCollection.Add assigns values by column index, so
            // the order here must match the cloned table's columns; every row builder puts the
            // hash last.
            return new object[] { meta.CategoryCode,
                                  meta.TypeCode,
                                  sales.Id,
                                  sales.CatalogueNumber,
                                  sales.Title,
                                  sales.Usage,
                                  sales.UnitType,
                                  sales.Hash.Value
                                    };
        }

        private object[] ToMapCatalogue(MapMetadata meta) {
            return new object[] {   meta.CategoryCode,
                                    meta.TypeCode,
                                    meta.Edition,
                                    meta.SchemaVersion,
                                    meta.DateStamp,
                                    meta.Hash.Value
                                };
        }

        /// <summary>
        /// Cell rows repeat the parent map's category and type codes ahead of the cell's own
        /// fields.
        /// </summary>
        private object[] ToMapCell(MapMetadata m, MapCell c) {
            return new object[] {   m.CategoryCode,
                                    m.TypeCode,
                                    c.Name,
                                    c.Scale,
                                    c.Usage,
                                    c.Title,
                                    c.Edition,
                                    c.UnitId,
                                    c.Hash.Value};
        }

        private object[] ToMapPosition(MapMetadata m, MapCell c, Polygon polygon, Position pos) {
            // Coordinates are scaled by one million, so a latitude of 37.5 is stored as 37500000.
            return new object[] {m.CategoryCode,
                                 m.TypeCode,
                                 c.Name,
                                 c.Scale,
                                 polygon.No,
                                 pos.No,
                                 pos.Latitude * 1000000M,
                                 pos.Longitude * 1000000M,
                                 pos.Hash.Value };
        }

        /// <summary>
        /// The same full name serves for template substitution, the drop statement, the DataTable
        /// keys and the SqlBulkCopy destination, so all of them agree.
        /// </summary>
        private string GetDestinationTableName(TableSchema schema) {
            return DefinitionHelper.FullTableName(schema);
        }
    }
}
