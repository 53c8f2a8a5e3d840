/*
 * Manages the rows of one map table set: map metadata, cells and positions. It inserts, updates
 * with a hash, deletes in cascading batches, counts and pages them, all over one shared
 * connection. The constructor ties each table definition to its row type, takes one hash computer
 * per row kind from the map hash factory and builds the three repositories. Updates pass each row
 * through a private Compute that sets its HashCode before writing. CopyMapSetTo rebuilds the table
 * set named by an issuer, bulk-copies every schema into it and returns a new service bound to the
 * copy. A logger is optional; without one, caught errors only become failure results.
 */
namespace Catalog.Service.Component {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Linq;

    using Catalog.Domain.Cat;

    using Catalog.Map;
    using Catalog.Map.Model;

    using Galtalix.Data.Builder;
    using Galtalix.Data.Definitions;
    using Galtalix.Data.Definitions.Helper;
    using Galtalix.Data.Repository;

    using Feather.Core;
    using Feather.Core.Net;
    using Feather.Messaging;

    public sealed class MapService : IMapService, IAcceptLogger, IDisposable {
      private static readonly string KEY_NM = "@service/map";
      /// <summary>
      /// The constructor sets MapTo on this instance, so the caller's table set is changed.
      /// Repositories and delete builders are both built from it.
      /// </summary>
      private readonly MapTableSet __set;
      /// <summary>
      /// Used by the repositories, the delete batches and the bulk copy. Dispose leaves it open, so
      /// closing it stays with the caller.
      /// </summary>
      private readonly IDbConnection __sqlconn;
      private ILogger __logger;
      private IDataRepository<MapT> __r1;
      private IDataRepository<MapCellT> __r2;
      private IDataRepository<MapPosT> __r3;
      private IMapObjectHashFactory __factory = new Catalog.Map.Hash.MapHashFactory();

      /// <summary>
      /// One hash computer per row kind, taken from __factory in the constructor and used only by
      /// the matching Compute overload.
      /// </summary>
      private IComputeHash<MapMetadata> __f1;
      private IComputeHash<MapCell> __f2;
      private IComputeHash<Position> __f3;

      /// <summary>
      /// MapTo is set on each definition before DataRepository.Create receives it, so every
      /// repository gets a definition already tied to its row type.
      /// </summary>
      private MapService(MapTableSet set, IDbConnection sqlconn) {
        __sqlconn = sqlconn;
        __set = set;
        __set.Map.MapTo = typeof(MapT);
        __set.Cell.MapTo = typeof(MapCellT);
        __set.Position.MapTo = typeof(MapPosT);

        __f1 = __factory.GetMapMetadata();
        __f2 = __factory.GetMapCell();
        __f3 = __factory.GetPosition();

        __r1 = DataRepository.Create<MapT>(__sqlconn, __set.Map);
        __r2 = DataRepository.Create<MapCellT>(__sqlconn, __set.Cell);
        __r3 = DataRepository.Create<MapPosT>(__sqlconn, __set.Position);
      }

      public static MapService New(MapTableSet set, IDbConnection sqlconn) {
        return new MapService(set, sqlconn);
      }

      #region IMapService Members

      /// <summary>
      /// The steps run in a fixed order: refuse if a target table equals its source, drop the
      /// target set, create it, then copy schema by schema. Failures throw instead of returning a
      /// result. Schema i here is copied into schema i of the builder's set, so both sets must list
      /// their schemata in the same order.
      /// </summary>
      public IMapService CopyMapSetTo(IIssuer issuer) {
        ValidationResult vresult = null;

        using (var builder = MapBatchService.New(issuer, __sqlconn, __logger)) {
          // If any of the three tables were shared, the drop below would delete the very data this
          // copy reads, so the whole copy is refused.
          if (__set.Map.Source.Equals(builder.Table.Map.Source) || __set.Cell.Source.Equals(builder.Table.Cell.Source) || __set.Position.Source.Equals(builder.Table.Position.Source)) {
            throw new Exception("Data copy target table contains source table.");
          }

          if (!(vresult = builder.DropTableSet()).Valid) {
            throw new Exception(vresult.ToString());
          }

          if ((vresult = builder.CreateTableSet()).Valid) {
            for (int i = 0; i < __set.Schemata.Length; i++) {
              // The reader is opened with CloseConnection, which closes __sqlconn when the reader
              // closes, so each pass has to reopen it.
              if (ConnectionState.Open != __sqlconn.State) {
                __sqlconn.Open();
              }

              // SqlBulkCopy opens its own connection from the connection string, while rows are
              // read through __sqlconn.
              using (var dest = new SqlBulkCopy(__sqlconn.ConnectionString)) {
                using (var copier = __set.Schemata[i].SelectBuilder()) {
                  using (var stmt = copier.NewSqlQuery().ToDbCommand(__sqlconn)) {
                    using (var rdr = stmt.ExecuteReader(CommandBehavior.CloseConnection)) {
                      dest.DestinationTableName = DefinitionHelper.FullTableName(builder.Table.Schemata[i]);
                      dest.BatchSize = 1024;
                      // A timeout of 3600 seconds lets each schema's copy run up to one hour.
                      dest.BulkCopyTimeout = 3600;
                      dest.WriteToServer(rdr);
                      rdr.Close();
                    }
                  }
                }
              }
            }

            // The new service shares this connection but works on the copied tables; this instance
            // still uses the originals.
            return MapService.New(builder.Table, __sqlconn);
          } else {
            throw new Exception("Map table creation is failed.");
          }
        }
      }

      /// <summary>
      /// Inserts the row as given; unlike Update, no hash is computed. An insert error is logged by
      /// stack trace only and returned as a failure.
      /// </summary>
      public ValidationResult Register(MapT map) {
        if (null == map) return ValidationResult.Failure(Name).Append(string.Empty);

        try {
          __r1.Insert(map);
          return ValidationResult.Success(Name);
        } catch (Exception xe) {
          if (null != __logger) __logger.Exception(xe.StackTrace);
          return ValidationResult.Failure(Name);
        }
      }
      public ValidationResult Register(MapCellT cell) {
        if (null == cell) return ValidationResult.Failure(Name).Append(string.Empty);

        try {
          __r2.Insert(cell);

          return ValidationResult.Success(Name);
        } catch (Exception xe) {
          if (null != __logger) __logger.Exception(xe.StackTrace);

          return ValidationResult.Failure(Name).Append(string.Empty);
        }
      }
      public ValidationResult Register(MapPosT pos) {
        if (null == pos) return ValidationResult.Failure(Name).Append("");

        try {
          __r3.Insert(pos);

          return ValidationResult.Success(null);
        } catch (Exception xe) {
          if (null != __logger) __logger.Exception(xe.StackTrace);

          return ValidationResult.Failure(Name);
        }
      }

      /// <summary>
      /// Compute sets HashCode from the current values before the write. A null map throws inside
      /// the try and so comes back as a failure.
      /// </summary>
      public ValidationResult Update(MapT map) {
        try {
          __r1.Update(Compute(map));
          return ValidationResult.Success(Name);
        } catch (Exception xe) {
          if (null != __logger) __logger.Exception(xe.StackTrace);
        }
        return ValidationResult.Failure(Name);
      }
      public ValidationResult Update(MapCellT cell) {
        try {
          __r2.Update(Compute(cell));
          return ValidationResult.Success(Name);
        } catch (Exception xe) {
          if (null != __logger) __logger.Exception(xe.StackTrace);
        }
        return ValidationResult.Failure(Name);
      }
      public ValidationResult Update(MapPosT pos) {
        try {
          __r3.Update(Compute(pos));
          return ValidationResult.Success(Name);
        } catch (Exception xe) {
          if (null != __logger) __logger.Exception(xe.StackTrace);
        }
        return ValidationResult.Failure(Name);
      }
      /// <summary>
      /// Each position goes through Insert without Compute, so HashCode is stored as the caller set
      /// it. A null or empty sequence counts as success, and an error stops the loop partway.
      /// </summary>
      public ValidationResult Update(IEnumerable<MapPosT> positions) {
        if (null == positions || positions.Count() == 0) {
          return ValidationResult.Success(Name);
        }

        try {
          foreach (var p in positions) {
            __r3.Insert(p);
          }
          return ValidationResult.Success(Name);
        } catch (Exception xe) {
          if (null != __logger) __logger.Exception(xe.StackTrace);
        }
        return ValidationResult.Failure(Name);
      }

      /// <summary>
      /// Deletes the map row and all cells and positions with its category and type code, sent as
      /// one batch. map is read first, so it must not be null.
      /// </summary>
      public ValidationResult Unregister(MapT map) {
        IAssignRepositoryFilter criteria = new MapServiceCriteria(map.CategoryCode, map.TypeCode);
        using (var dropMap = criteria.Assign(__set.Map.DeleteBuilder())) {
          using (var dropCell = criteria.Assign(__set.Cell.DeleteBuilder())) {
            using (var dropPos = criteria.Assign(__set.Position.DeleteBuilder())) {
              // pIdx is passed by ref through each builder, so each statement numbers its
              // parameters after the previous one's.
              int pIdx = 0;
              int rowsAffected = SqlQuery.New()
                  .AddQuery(dropMap.NewSqlQuery(ref pIdx))
                  .AddQuery(dropCell.NewSqlQuery(ref pIdx))
                  .AddQuery(dropPos.NewSqlQuery(ref pIdx))
                  .NonQuery(__sqlconn, true);

              // At least one row must be affected; deleting something already gone reports
              // failure.
              if (0 < rowsAffected) {
                return ValidationResult.Success(Name);
              } else {
                return ValidationResult.Failure(Name);
              }
            }
          }
        }
      }
      /// <summary>
      /// Same as the map overload, but also narrowed by name and scale, and the map row stays.
      /// </summary>
      public ValidationResult Unregister(MapCellT cell) {
        IAssignRepositoryFilter criteria = new MapServiceCriteria(cell.CategoryCode, cell.TypeCode, cell.Name, cell.Scale);
        using (var dropCell = criteria.Assign(__set.Cell.DeleteBuilder())) {
          using (var dropPos = criteria.Assign(__set.Position.DeleteBuilder())) {
            int pIdx = 0;
            int rowsAffected = SqlQuery.New()
                .AddQuery(dropCell.NewSqlQuery(ref pIdx))
                .AddQuery(dropPos.NewSqlQuery(ref pIdx))
                .NonQuery(__sqlconn, true);

            if (0 < rowsAffected) {
              return ValidationResult.Success(Name);
            } else {
              return ValidationResult.Failure(Name);
            }
          }
        }
      }
      /// <summary>
      /// A null position means there is nothing to delete and reports success.
      /// </summary>
      public ValidationResult UnregisterSeq(MapPosT pos) {
        try {
          if (null == pos) {
            return ValidationResult.Success(Name);
          }

          __r3.Delete(pos);

          return ValidationResult.Success(Name);
        } catch (Exception xe) {
          if (null != __logger) __logger.Exception(xe.StackTrace);

          return ValidationResult.Failure(Name);
        }
      }
      /// <summary>
      /// Removes the cells and positions that match category, type, name, scale and group id; the
      /// map row stays.
      /// </summary>
      public ValidationResult UnregisterGroup(MapPosT pos) {
        IAssignRepositoryFilter criteria = new MapServiceCriteria(pos.CategoryCode, pos.TypeCode, pos.Name, pos.Scale
            , null, null, pos.GroupId, -1);
        using (var dropCell = criteria.Assign(__set.Cell.DeleteBuilder())) {
          using (var dropPos = criteria.Assign(__set.Position.DeleteBuilder())) {
            int pIdx = 0;
            int rowsAffected = SqlQuery.New()
                .AddQuery(dropCell.NewSqlQuery(ref pIdx))
                .AddQuery(dropPos.NewSqlQuery(ref pIdx))
                .NonQuery(__sqlconn, true);

            if (0 < rowsAffected) {
              return ValidationResult.Success(Name);
            } else {
              return ValidationResult.Failure(Name);
            }
          }
        }
      }

      /// <summary>
      /// A null criteria counts every row, whereas the Select methods return nothing for null.
      /// </summary>
      public long CountMaps(MapServiceCriteria criteria = null) {
        return ((null == criteria) ? __r1.Count() : __r1.Count(criteria));
      }
      public long CountCells(MapServiceCriteria criteria = null) {
        return ((null == criteria) ? __r2.Count() : __r2.Count(criteria));
      }
      public long CountPositions(MapServiceCriteria criteria = null) {
        return ((null == criteria) ? __r3.Count() : __r3.Count(criteria));
      }

      /// <summary>
      /// A null criteria gives an empty list, not all rows; SelectMapsAll pages through every map.
      /// </summary>
      public IEnumerable<MapT> SelectMaps(MapServiceCriteria criteria) {
        if (null == criteria) { return new List<MapT>(0); }
        return __r1.Find(criteria);
      }
      public Block<MapT> SelectMaps(MapServiceCriteria criteria, int index, int maxRows = 10, int maxBlock = 10) {
        if (null == criteria) { return new Block<MapT>(0, 0L, new List<MapT>(0)); }

        return __r1.Find(criteria, index, maxRows, maxBlock);
      }
      public Block<MapT> SelectMapsAll(int index, int maxRows = 10, int maxBlock = 10) {
        return __r1.FindAll(index, maxRows, maxBlock);
      }
      public IEnumerable<MapCellT> SelectCells(MapServiceCriteria criteria) {
        if (null == criteria) { return new List<MapCellT>(0); }

        return __r2.Find(criteria);
      }
      public Block<MapCellT> SelectCells(MapServiceCriteria criteria, int index, int maxRows = 10, int maxBlock = 10) {
        if (null == criteria) { return new Block<MapCellT>(0, 0L, new List<MapCellT>(0)); }

        return __r2.Find(criteria, index, maxRows, maxBlock);
      }
      public IEnumerable<MapPosT> SelectPositions(MapServiceCriteria criteria) {
        if (null == criteria) { return new List<MapPosT>(0); }

        return __r3.Find(criteria);
      }
      public Block<MapPosT> SelectPositions(MapServiceCriteria criteria, int index, int maxRows = 10, int maxBlock = 10) {
        if (null == criteria) { return new Block<MapPosT>(0, 0L, new List<MapPosT>(0)); }

        return __r3.Find(criteria, index, maxRows, maxBlock);
      }

      #endregion

      #region IDispose Members

      /// <summary>
      /// Each disposal's exceptions are swallowed, so one failure doesn't stop the others.
      /// </summary>
      public void Dispose() {
        foreach (var z in new IDisposable[] { __r1, __r2, __r3 }) {
          if (null != z) {
            try { z.Dispose(); } catch (Exception) { }
          }
        }
      }

      #endregion

      #region HASH Member
      /// <summary>
      /// Copies name, scale, title and edition into a MapCell, hashes it, writes the hash into the
      /// same instance and returns it. Fields that aren't copied don't affect the hash.
      /// </summary>
      private MapCellT Compute(MapCellT instance) {
        var dest = new MapCell {
          Name = instance.Name,
          Scale = instance.Scale,
          Title = instance.Title,
          Edition = instance.Edition,
        };

        __f2.Compute(dest);

        instance.HashCode = dest.Hash.Value;

        return instance;
      }

      /// <summary>
      /// Example: a stored longitude of 126978000 becomes 126.978 before hashing.
      /// </summary>
      private MapPosT Compute(MapPosT instance) {
        // The stored coordinates are millionths of a degree; the hash is computed from degrees.
        var dest = new Position {
          Longitude = instance.Longitude / 1000000M,
          Latitude = instance.Latitude / 1000000M,
        };

        __f3.Compute(dest);

        instance.HashCode = dest.Hash.Value;
        return instance;
      }

      private MapT Compute(MapT instance) {
        var dest = new MapMetadata {
          CategoryCode = instance.CategoryCode,
          TypeCode = instance.TypeCode,
          DateStamp = instance.DateStamp,
          Edition = instance.Edition,
        };
        __f1.Compute(dest);

        instance.HashCode = dest.Hash.Value;
        return instance;
      }
      #endregion

      #region IAcceptLogger Members
      /// <summary>
      /// Explicit member, so the logger can be set only through an IAcceptLogger reference.
      /// </summary>
      void IAcceptLogger.Accept(ILogger logger) {
        __logger = logger;
      }
      #endregion

      private string Name {
        get { return KEY_NM; }
      }
    }
}
