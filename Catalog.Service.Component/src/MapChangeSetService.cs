/*
 * Writes a bundle of map change sets to the database in one transaction, and can also turn the
 * same bundle into map objects without touching the database. Each kind of change set (map, cell,
 * position, unit of sale) is converted to its Tx row type, stamped with the bundle's version.
 * Update replaces every such row and then records the bundle's version against its type in the
 * catalogue version table, committing everything or rolling everything back. Select feeds the same
 * converted rows to a converter that builds map objects. The connection comes from the caller and
 * is not closed here.
 */
namespace Catalog.Service
{
  using System;
  using System.Data;
  using System.Linq;
  using System.Collections.Generic;

  using Catalog.Map;
  using Catalog.Core;
  using Catalog.Domain.Owner;
  using Catalog.Domain.Scheduler;
  using Catalog.Map.Model;
  using Catalog.Map.Model.TX;
  using Galtalix.Data.Columns.Common;
  using Galtalix.Data.Repository;

  /// <summary>map-object이 Tx로 handle됨</summary>
  public sealed class MapChangeSetService : IUpdate, IDisposable
  {
    private static readonly string KEY_NM = "update/transactional/change_set_bundle";
    private readonly IDbConnection __sqlconn;
    private readonly Feather.Core.ILogger __logger = null;

    private readonly Galtalix.Data.Definitions.TableSchema __scmMap = Galtalix.Data.Definitions.TableSchema.New(typeof(TxMap), true);
    private readonly Galtalix.Data.Definitions.TableSchema __scmCell = Galtalix.Data.Definitions.TableSchema.New(typeof(TxMapCell), true);
    private readonly Galtalix.Data.Definitions.TableSchema __scmPos = Galtalix.Data.Definitions.TableSchema.New(typeof(TxMapPos), true);
    private readonly Galtalix.Data.Definitions.TableSchema __scmUos = Galtalix.Data.Definitions.TableSchema.New(typeof(TxMapUnitOfSale), true);
    private int __version = -1;

    /// <summary>call by New of Factory</summary>
    MapChangeSetService(IDbConnection sqlconn, int version = -1, Feather.Core.ILogger logger = null)
    {
      __version = version;
      __sqlconn = sqlconn;
      __logger = logger;
    }

    /// <summary>Use of MapChangeSetService class</summary>
    public static IUpdate New(int version, IDbConnection sqlconn, Feather.Core.ILogger logger = null)
    {
      return new MapChangeSetService(sqlconn, version, logger);
    }

    /// <summary>
    /// Maps a row state to its one-letter code; any state other than Added, Removed or Modified,
    /// including Unchanged, becomes "U".
    /// </summary>
    private string StateString(Feather.Core.Data.DataState state = Feather.Core.Data.DataState.Unchanged)
    {
      switch(state)
      {
        case Feather.Core.Data.DataState.Added: return "A";
        case Feather.Core.Data.DataState.Removed: return "D";
        case Feather.Core.Data.DataState.Modified: return "M";
        default: return "U";
      }
    }

    /// <summary>
    /// Converts a unit-of-sale change set to its row: a missing next hash is stored as 0, and the
    /// state as its one-letter code. It returns object so the results of all four converters can be
    /// merged into one sequence in Update.
    /// </summary>
    private object ToTxUnitOfSale(UnitOfSaleChangeSet set, int ver)
    {
      return new TxMapUnitOfSale()
      {
        CategoryCode = set.CategoryCode,
        TypeCode = set.TypeCode,
        SysMapVersion = ver,
        Id = set.Id,                      
        CatalogueNumber = set.CatalogueNumber,          
        Title = set.Title,
        Usage = set.Usage,             
        UnitType = set.UnitType,
        HashCode = set.NextHash ?? 0,
        State = StateString(set.State)
      };
    }

    /// <summary>
    /// OriginalMapVersion takes the change set's Edition, while SysMapVersion takes the bundle
    /// version passed in.
    /// </summary>
    private object ToTxMap(MapChangeSet set, int ver)
    {
      return new TxMap()
      {
        CategoryCode = set.CategoryCode,
        TypeCode = set.TypeCode,
        SysMapVersion = ver,
        SchemaVersion = set.SchemaVersion,
        OriginalMapVersion = set.Edition,
        DateStamp = set.DateStamp,   
        HashCode = set.NextHash ?? 0,   
        State = StateString(set.State)
      };
    }

    private object ToTxCell(CellChangeSet set, int ver)
    {
      return new TxMapCell()
      {
        CategoryCode = set.CategoryCode,
        TypeCode = set.TypeCode,
        Name = set.Name,
        Title = set.Title,
        Usage = set.Usage,
        Scale = set.Scale,
        Edition = set.Edition,
        UnitId = set.UnitId,
        SysMapVersion = ver,
        HashCode = set.NextHash ?? 0,
        State = StateString(set.State)
      };
    }

    /// <summary>
    /// A missing latitude, longitude or next hash is stored as 0.
    /// </summary>
    private object ToTxPosition(PositionChangeSet set, int ver)
    {
      return new TxMapPos()
      {
        CategoryCode = set.CategoryCode,
        TypeCode = set.TypeCode,
        Name = set.Name,
        Scale = set.Scale,
        SysMapVersion = ver,
        GroupId = set.GroupId, 
        SeqNo = set.SeqNo,
        Latitude = set.Latitude ?? 0, 
        Longitude = set.Longitude ?? 0,
        HashCode = set.NextHash ?? 0,
        State = StateString(set.State)
      };
    }

    /// <summary>
    /// Keeps one catalogue version row per type, under subtype "101" and customer "TORVELIN",
    /// matching what _Criteria filters on; inserts it on first use, otherwise overwrites its
    /// version with the bundle's.
    /// </summary>
    private void UpdateCatalogVer(ChangeSetBundle bundle, ITxObjectDataPersistence txobj)
    {
      var cv = txobj.Find<CatalogVersion>(new _Criteria(bundle.Type)).FirstOrDefault();
      if(null == cv)
      {
        txobj.Insert(new CatalogVersion()
        {
          Type = bundle.Type,
          Subtype = "101",
          CustCode = "TORVELIN",
          Version = bundle.Version,
          RegId = "TORVELIN",
          RegIP = "127.0.0.1"
        });
      }
      else
      {
        cv.Version = bundle.Version;
        txobj.Update(cv);
      }
    }

    public IEnumerable<MapObject> Select(ChangeSetBundle input)
    {
      // The object-typed converter results are cast back to their Tx types. Each cast matches the
      // converter used, so none of them yields null.
      return TxMapConverter.New(
        input.Maps.Select(map => ToTxMap(map, input.Version) as TxMap),
        input.Cells.Select(cell => ToTxCell(cell, input.Version) as TxMapCell),
        input.Positions.Select(pos => ToTxPosition(pos, input.Version) as TxMapPos),
        input.UnitOfSales.Select(uos => ToTxUnitOfSale(uos, input.Version) as TxMapUnitOfSale))
      .GenerateMap();
    }

    public Feather.Core.Net.ValidationResult Update(object input)
    {
      // Any input that is not a ChangeSetBundle, including null, fails before any connection work
      // starts.
      var bundle = input as ChangeSetBundle;
      if(null == bundle) return Feather.Core.Net.ValidationResult.Failure(KEY_NM).Append("Argument input is not ChangeSetBundle");

      // The transactional repository is disposed when the using block ends, after either the
      // commit or the rollback.
      using(var txobj = DataRepository.CreateTx(__sqlconn))
      {
        try
        {
          txobj.BeginTransaction();
          // Rows of all four kinds are merged into one sequence. Union also drops any row that
          // compares equal, under its type's equality, to a row already yielded.
          foreach(var row in bundle.Maps.Select(m => ToTxMap(m, bundle.Version)).Union(
                              bundle.Cells.Select(m => ToTxCell(m, bundle.Version))).Union(
                              bundle.Positions.Select(m => ToTxPosition(m, bundle.Version))).Union(
                              bundle.UnitOfSales.Select(m => ToTxUnitOfSale(m, bundle.Version))))
          {
            // Each row is deleted and then inserted, so whatever stored row the delete matches is
            // replaced by the new one. A removed change set is still inserted, carrying state D,
            // rather than being left deleted.
            txobj.Delete(row);
            txobj.Insert(row);
          }

          // Bundles without a type skip the catalogue version update. With an empty type, the
          // version criteria would drop its type filter.
          if(!string.IsNullOrEmpty(bundle.Type))
          {
            UpdateCatalogVer(bundle, txobj);
          }
          // Commit runs only after all rows and the version row are written, so a failure in any
          // of them rolls back the whole bundle.
          txobj.Commit();
          return Feather.Core.Net.ValidationResult.Success(KEY_NM);
        }
        catch(Exception ex)
        {
          // Any exception, including one from Commit, rolls back and is reported as a failure
          // result with a generic message. Only the stack trace reaches the logger, and only when
          // one was given.
          txobj.Rollback();
          if(null != __logger) __logger.Exception(ex.StackTrace);
          return Feather.Core.Net.ValidationResult.Failure(KEY_NM).Append("ChangeSet update process is failed because of database.");
        }
      }
    }

    /// <summary>
    /// Nothing to release: the transactional repository lives only inside Update, and the
    /// connection belongs to the caller.
    /// </summary>
    public void Dispose()
    {

    }

    private class ChangeSetCriteria : Feather.Core.Criteria
    {
      public ChangeSetCriteria(int version)
      {
        Storage.SetWhenNull("S0", version);
      }

      private bool HasVersion { get { return 0 < Version; } }
      [Galtalix.Data.Definitions.ColumnDefinitionAttribute("V_MAP")]
      private int Version { get { return Storage.Get<int>("S0", -1); } }
    }

    /// <summary>
    /// Looks up the catalogue version row for one type under the fixed subtype and customer code
    /// that UpdateCatalogVer writes.
    /// </summary>
    private class _Criteria : Feather.Core.Criteria
    {
      public _Criteria(string catcd)
      {
        Storage.SetWhenNull("S0", catcd).SetWhenNull("S1", "101").SetWhenNull("S2", "TORVELIN"); ;
      }

      protected override Galtalix.Data.Builder.SqlQueryBuilder Assign(Galtalix.Data.Builder.SqlQueryBuilder builder)
      {
        // With an empty type, only subtype and customer code are filtered, so a row of any type
        // could match.
        if(HasType)
        {
          builder.Where.AddClause(qr => qr.Equals(b => b.Column<CatalogVersion>(o => o.Type), Type));
        }
        builder.Where.AddClause(qr => qr.Equals(b => b.Column<CatalogVersion>(o => o.Subtype), Subtype));
        builder.Where.AddClause(qr => qr.Equals(b => b.Column<CatalogVersion>(o => o.CustCode), CustCode));
        return builder;
      }

      private bool HasType { get { return !string.IsNullOrEmpty(Type); } }
      private string Type { get { return Storage.Get<string>("S0", string.Empty); } }
      private string Subtype { get { return Storage.Get<string>("S1"); } }
      private string CustCode { get { return Storage.Get<string>("S2"); } }
    }
  }
}
