/*
 * Turns stock items into one Stock header row plus one StockDetail row per item, written in a
 * single transaction. Items come either from an order passed in directly or from a file. For a
 * file, the path is read from a distribution-data record looked up by index, validated, then
 * parsed through VslOrderManager. Any error rolls the transaction back and returns a failure
 * carrying the message.
 */
namespace Catalog.Service.Component {
  using System;
  using System.Data;
  using System.IO;
  using System.Linq;

  using Catalog.Domain.Cat;
  using Catalog.Domain.Owner;
  using Catalog.Order;

  using Galtalix.Data.Builder;
  using Galtalix.Data.Core;
  using Galtalix.Data.Definitions;
  using Galtalix.Data.Repository;

  using Feather.Core;
  using Feather.Core.Net;

  /// <summary>
  /// 재고 파일 일괄 처리 서비스 입니다.
  /// </summary>
  public sealed class StockProcTaskService : IAcceptLogger, IDisposable, IStockTaskService {
    private static readonly string KEY_NM = "service/task/stock_proc";

    private ILogger __log;

    private bool __disposed;

    private readonly ITxObjectDataPersistence __txobj;
    private readonly IDataRepository<Stock> __r1;
    private readonly IDataRepository<StockDetail> __r2;
    private readonly IDataRepository<AOSDistData> __r3;

    private StockProcTaskService(IDbConnection sqlconn) {
      __r1 = DataRepository.Create<Stock>(sqlconn);
      __r2 = DataRepository.Create<StockDetail>(sqlconn);
      __r3 = DataRepository.Create<AOSDistData>(sqlconn);
      __txobj = DataRepository.CreateTx(sqlconn);
    }

    /// <summary>
    /// The finalizer uses the same path with disposing true; __disposed makes repeat calls do
    /// nothing.
    /// </summary>
    ~StockProcTaskService() {
      Dispose();
    }

    public void Dispose() {
      try {
        Dispose(true);
      } catch { }
    }

    public static StockProcTaskService New(IDbConnection sqlconn) {
      return new StockProcTaskService(sqlconn);
    }

    /// <summary>
    /// Save or Update stock items from order.
    /// </summary>
    /// <param name="ord">instance of order</param>
    /// <returns>result of processing</returns>
    public ValidationResult Update(VslOrder ord, int pidx = -1) {
      // ord is read outside the try, so a null order throws to the caller. An order without items
      // fails before any transaction starts.
      if (0 == ord.StockItems.Count) {
        return ValidationResult.Failure(Name);
      }

      try {
        __txobj.BeginTransaction();
        var conStock = __txobj.Insert(NewStock(pidx)) as Stock;
        if (0 < conStock.Idx) {
          int seqno = 0;
          foreach (StockItem e in ord.StockItems.ToArray()) {
            // Details are numbered from 0 in item order and point at the header's new Idx; three
            // items get SeqNo 0, 1 and 2. A detail with Idx of 0 or less throws, which rolls back
            // the header too.
            var conStockDetail = __txobj.Insert(NewStockDetail(conStock.Idx, seqno++, e)) as StockDetail;
            if (0 >= conStockDetail.Idx) {
              throw new Exception();
            }
          }
        }

        __txobj.Commit();
        return ValidationResult.Success(Name);
      } catch (Exception e) {
        if (null != __log) __log.Exception(e.StackTrace);

        __txobj.Rollback();
        return ValidationResult.Failure(Name).Append(e.Message);
      }
    }

    /// <summary>
    /// Save or Update stock items from file.
    /// </summary>
    /// <param name="idx">index of the distribution data</param>
    /// <returns>result of processing</returns>
    public ValidationResult Update(int idx) {
      // If no record exists for idx, nothing is written and the call reports success. A failed
      // validation result is returned as is. Otherwise the record's Idx becomes the header's PIdx.
      var cond = Single(idx);
      if (null != cond) {
        INetworkTransferSource transferSrc = TransferSource.ReadOnly(cond.Path);
        ValidationResult vresult = transferSrc.Validate();
        if (vresult.Valid) {
          using (var mgr = VslOrderManager.New(TransferSource.ReadOnly(cond.Path))) {
            return Update(mgr.ToStock(), cond.Idx);
          }
        } else {
          return vresult;
        }
      }
      return ValidationResult.Success(Name);
    }

    #region PRIVATE Members
    private Stock NewStock(int pidx) {
      return new Stock {
        Idx = -1,
        PIdx = pidx,
        Status = "000",
        RegDate = DateTime.Now,
      };
    }

    private StockDetail NewStockDetail(int pidx, int seqno, StockItem item) {
      return new StockDetail {
        Idx = -1,
        PIdx = pidx,
        SeqNo = seqno,
        Code = item.Code,
        Title = (string)item.Title,
        OnboardEdition = item.OnboardEdition,
        NewEdition = item.NewEdition,
        RegDate = System.DateTime.Now,
      };
    }

    private AOSDistData Single(int idx) {
      return __r3.Find(new _Criteria(idx, -1)).FirstOrDefault();
    }
    #endregion

    #region IDispose Members
    private void Dispose(bool disposing) {
      if (!__disposed) {
        if (disposing) {
          foreach (IDisposable e in new IDisposable[] { __r1, __r2, __r3, __txobj }) {
            if (null != e) {
              try { e.Dispose(); } catch { }
            }
          }
        }

        __disposed = true;
      }
    }
    #endregion

    #region IAcceptLogger Members
    void IAcceptLogger.Accept(ILogger logger) => __log = logger;
    #endregion

    public string Name {
      get { return KEY_NM; }
    }
  }
}
