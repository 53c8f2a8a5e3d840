/*
 * Bulk-loads map catalogues into four database tables inside one transaction. The constructor
 * resolves the map table set schemas for the connection. Update turns the input into in-memory
 * DataTables shaped like those schemas, one per table, then runs a per-row insert command for each
 * table and commits. Catalogue, cell, polygon position and unit-of-sale rows all repeat the
 * catalogue's category and type codes. The connection is closed after every Update, whether it
 * succeeded or not.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Galtalix.Data.Definitions;
using Feather.Core;
using Feather.Core.Net;
using Catalog.Service;
using Galtalix.Data.Builder;
using Galtalix.Data.Definitions.Helper;
using Galtalix.Data;
using Feather.Messaging;

namespace Catalog.Client
{
    /// <summary>
    /// Issuer that returns the object itself when it is a string and null otherwise.
    /// </summary>
    class NoAppendixIssuer : IIssuer
    {
        public string Issue(object obj) => obj as string;
    }
    public sealed class SqlMapBatchService : SqlUpdateService<IEnumerable<Catalog.Map.Model.MapObject>>
    {
        private readonly MapTableSet __table;
        private readonly IUpdate<_VersionInfo> __service;

        public SqlMapBatchService(IDbConnection sqlconn, bool checkTableExistence = true) : base(sqlconn, null)
        {
            // The table set is built with this issuer and an empty schema name, then filled
            // through a schema import on the connection; checkTableExistence is passed through to
            // that import.
            __table = new MapTableSetSchema(sqlconn,checkTableExistence).Import(new MapTableSet(new NoAppendixIssuer()).SchemaName(string.Empty));
            __service = VersionInfoService.New(sqlconn);
        }
        public static IUpdate<IEnumerable<Catalog.Map.Model.MapObject>> New(IDbConnection sqlconn, bool checkTableExistence = true)
        {
            return new SqlMapBatchService(sqlconn, checkTableExistence);
        }
        protected override string Name => "update/batch/map";

        protected override ValidationResult Update(IEnumerable<Catalog.Map.Model.MapObject> input, ILogger logger)
        {
            try
            {
                if (ConnectionState.Open != Connection.State) Connection.Open();

                // All inserts share this transaction; on an exception the method returns a failure
                // without committing.
                var tx = Connection.BeginTransaction();
                try
                {
                    System.Data.DataRow row = null;
                    // Every table is fully built in memory before any insert runs.
                    var tables = ToTable(input,GetMapTableSet());
                    foreach (var table in tables)
                    {
                        // One insert command per table is reused for each of its rows, with values
                        // taken positionally from the row's item array, so the DataTable column
                        // order must line up with the insert statement.
                        using (var cmd = SqlInsert(table.Key).ToDbCommand(Connection))
                        {
                            cmd.Transaction = tx;
                            foreach (System.Data.DataRow r in table.Value.Rows)
                            { row = r;
                                var affected = cmd.SingleRow(table.Key, r.ItemArray).ExecuteNonQuery();
                                if (affected == 0)
                                {
                                }
                            }
                        }
                    }
                    tx.Commit();
                    return ValidationResult.Success(Name);
                }
                catch (Exception e)
                {
                    if (logger != null) logger.Exception(e.StackTrace);
                    return ValidationResult.Failure(Name);
                }
            }
            finally
            {
                // Closing in finally leaves the connection closed after each Update, even on
                // failure, and any error from Close is swallowed.
                try {
                    Connection.Close();
                } catch { }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the version service created in the constructor and ignores any error it
            // raises.
            if (disposing) {
                try
                {
                    __service.Dispose();
                }
                catch { }
            }
        }
        SqlQuery SqlInsert(TableSchema schema)
        {
            // Insert statement generated for the SqlClient provider name.
            return schema.InsertBuilder("System.Data.SqlClient").NewSqlQuery(null, false);
        }

        private IDictionary<TableSchema,System.Data.DataTable> GetMapTableSet()
        {
            // Maps each schema to the DataTable held in its MapTo property; a MapTo that is not a
            // DataTable maps to null.
            return new Dictionary<TableSchema, System.Data.DataTable>(__table.Schemata.ToDictionary(s => s, s => s.MapTo as System.Data.DataTable));
        }
        private IDictionary<TableSchema, System.Data.DataTable> ToTable(IEnumerable<Map.Model.MapObject> input,IDictionary<TableSchema,System.Data.DataTable> list)
        {
            // Clone copies only column structure, so the schema tables stay empty and each call
            // starts with fresh tables; a missing schema key throws KeyNotFoundException.
            var map = list[__table.Map].Clone();
            var cel = list[__table.Cell].Clone();
            var psi = list[__table.Position].Clone();
            var uos = list[__table.UnitOfSale].Clone();

            IDictionary<TableSchema, System.Data.DataTable> table = new Dictionary<TableSchema, System.Data.DataTable>();

            foreach (var catalogue in input)
            {
                map.Rows.Add(ToMapCatalogue(catalogue.Metadata));
                foreach (Catalog.Map.Model.MapCell cell in catalogue.Cells)
                {
                    cel.Rows.Add(ToMapCell(catalogue.Metadata, cell));
                    foreach (Catalog.Map.Model.Polygon poly in cell.Data.Polygons)
                    {
                        foreach (Catalog.Map.Model.Position position in poly.Positions)
                        {
                            // One position row per polygon vertex: a cell with two polygons of
                            // four points each adds eight rows.
                            psi.Rows.Add(ToMapPosition(catalogue.Metadata, cell, poly, position));
                        }
                    }
                }

                foreach (var sale in catalogue.UnitOfSales)
                {
                    uos.Rows.Add(ToUnitOfSale(catalogue.Metadata, sale));
                }
            }
            table.Add(__table.Map, map);
            table.Add(__table.Cell, cel);
            table.Add(__table.Position,psi);
            table.Add(__table.UnitOfSale, uos);

            return table;
        }

        private object[] ToMapCatalogue(Map.Model.MapMetadata meta)
            => new object[] { meta.CategoryCode, meta.TypeCode, meta.Edition, meta.SchemaVersion, meta.Hash.Value };
        private object[] ToUnitOfSale(Map.Model.MapMetadata m, Map.Model.UnitOfSale s)
            => new object[] { m.CategoryCode, m.TypeCode, s.Id, s.CatalogueNumber, s.Title, s.Usage, s.UnitType, s.Hash.Value };


    private object[] ToMapCell(Map.Model.MapMetadata m, Map.Model.MapCell c)
            => new object[] { m.CategoryCode, m.TypeCode, c.Name, c.Scale, c.Usage, c.Title, c.Edition, c.UnitId, c.Hash.Value };

        /// <summary>
        /// Latitude and longitude are stored scaled by one million, so 37.123456 becomes 37123456.
        /// </summary>
        private object[] ToMapPosition(Map.Model.MapMetadata m, Map.Model.MapCell c, Map.Model.Polygon polygon, Map.Model.Position pos)
            => new object[] { m.CategoryCode, m.TypeCode, c.Name, c.Scale, polygon.No, pos.No, pos.Latitude * 1000000M, pos.Longitude * 1000000M, pos.Hash.Value };

        string GetDestTableName(TableSchema schema)
        {
            return DefinitionHelper.FullTableName(schema);
        }

        System.Data.DataTable GetDataSchema(TableSchema schema)
        {
            return schema.TableSchemaOnly(Connection);
        }
    }
}
