/*
 * Copies the mapping rows selected for one message-type code from a SQL connection into map.txt
 * under a repository handler. Callers create the service with New, supply catalog codes through
 * Use, then call Import. SqlBuilder turns the code into a filtered select over the ProductInfo
 * schema, and the persistence transfer source streams the result as text lines. Failures become a
 * ValidationResult named by the service key.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;

using Galtalix.Data.Definitions;
using Galtalix.Data.Columns;
using Galtalix.Data.Columns.Common;
using Galtalix.Data.Builder;
using Galtalix.Data.Core;
using Galtalix.Data.Repository;

using Feather.Core;
using Feather.Core.Net;

using Catalog.Code;
using Catalog.External.Domain;
using System.Data.SqlClient;

namespace Catalog.Service.Component {
  public sealed class MiscMapImportService : IAcceptLogger, IDisposable {
    private readonly IDbConnection __sqlconn;
    /// <summary>
    /// Set by Use and must be assigned before Import, because SqlBuilder reads MessageTypes from
    /// it.
    /// </summary>
    private CatalogCodes __codes;
    private ILogger __logger;
    private readonly TableSchema __schema = TableSchema.New(typeof(ProductInfo), true);

    private MiscMapImportService(IDbConnection sqlconn) {
      __sqlconn = sqlconn;
    }

    private static readonly String KEY_NM = "service/misc_map_import";

    #region 1. Method Part
    public static MiscMapImportService New(IDbConnection sqlconn) {
      return new MiscMapImportService(sqlconn);
    }

    public MiscMapImportService Use(CatalogCodes codes) {
      __codes = codes;
      return this;
    }

    public ValidationResult Import(string code, IRepositoryHandler target) {
      INetworkTransferSource source =
        TransferSource.Persistence(code, __sqlconn, SqlBuilder(code));

      try {
        // The target file is created or overwritten and opened with write-through.
        using(Stream stream = source.GetStream())
        using(StreamReader reader = new StreamReader(stream, true))
        using(Stream strm = File.Create(target.GetPath("map.txt"), 1024, FileOptions.WriteThrough))
        using(StreamWriter writer = new StreamWriter(strm, Encoding.UTF8, 1024)) {
          string line = null;

          // Copying stops at the first empty line as well as at end of stream, so lines after a
          // blank one are not written.
          while(string.IsNullOrEmpty(line = reader.ReadLine()) == false) {
            writer.WriteLine(line);
          }
        }

        return ValidationResult.Success(Name);
      }
      catch(Exception e) {
        if(__logger != null)
          __logger.Exception(e.StackTrace);

        return ValidationResult.Failure(Name).Append("");
      }
    }
    #endregion

    #region 2. Dispose handler part
    /// <summary>
    /// 객체가 현재 사용하는 자원 모두를 해제합니다.
    /// </summary>
    public void Dispose() {
    }

    #endregion

    #region 3. Logger handler part
    void IAcceptLogger.Accept(ILogger logger) {
      __logger = logger;
    }
    #endregion

    #region 4. Private method part
    private SelectSqlQueryBuilder SqlBuilder(String code) {
      // The looked-up code is stored as S0 and the full MessageTypes set as S1. The criteria read
      // both back through Info and Types.
      IAssignRepositoryFilter filter = new MiscMapCrtieria(__codes.MessageTypes.ByCode(code), __codes.MessageTypes);
      return filter.Assign(__schema.SelectBuilder("T1", "System.Data.SqlClient")) as SelectSqlQueryBuilder;
    }
    #endregion

    #region 5. Properties
    public String Name {
      get { return MiscMapImportService.KEY_NM; }
    }
    #endregion

    private sealed class MiscMapCrtieria : Criteria {
      public MiscMapCrtieria(CodeInfo info, MessageTypes types)
        : base() {
        base.Storage
            .SetWhenNull("S0", info)
            .SetWhenNull("S1", types)
            ;
      }

      protected override SqlQueryBuilder Assign(SqlQueryBuilder builder) {
        // Without a stored code info, the query returns no rows rather than running unfiltered.
        if(base.Has("S0") == false)
          return builder.NoResults();

        builder.Where.AddClause(query => query.Equals(b => b.Column<ProductInfo>(o => o.ItemLvl2), Info.Acronym));

        //ProductInfo 에서 ITEM_LVL1(대분류)가 1
        builder.Where.AddClause(query => query.Equals(b => b.Column<ProductInfo>(o => o.ItemLvl1), "1"));

        // Use and Temp1 are constant properties mapped to USEYN and TEMP1, so these clauses
        // require USEYN = 'Y' and TEMP1 = 'N'.
        builder.Where.AddClause(query => query.Equals(b => b.Column<MiscMapCrtieria>(o => o.Use), "Y"));

        builder.Where.AddClause(query => query.Equals(b => b.Column<MiscMapCrtieria>(o => o.Temp1), Temp1));

        // ItemLvl3 = '02' is added only for codes other than Domestic and Foreign. For example, a
        // Domestic code keeps items of every level-3 value.
        if(Types.Domestic.Equals(Info) == false && Types.Foreign.Equals(Info) == false) {
          builder.Where.AddClause(query => query.Equals(b => b.Column<ProductInfo>(o => o.ItemLvl3), "02"));
        }

        return builder;
      }

      private MessageTypes Types { get { return base.Storage.Get<MessageTypes>("S1"); } }

      private CodeInfo Info { get { return base.Storage.Get<CodeInfo>("S0"); } }

      [ColumnDefinition("USEYN")]
      private string Use { get { return "Y"; } }

      [ColumnDefinition("TEMP1")]
      private string Temp1 { get { return "N"; } }
    }
  }
}
