/*
 * Records the lifecycle of one task, given at construction, in the database. There is one status
 * row per task name and one log row per change. Each public transition method passes a fixed code
 * to UpdateStatusToPersistence. That method looks up the current row, then inserts it or updates
 * its status and time, and adds a log row. The write and the log row commit together, or both roll
 * back. It returns true or false and never throws. Lookups go through the same status repository.
 */
namespace Catalog.Service.Component {
  using System;
  using System.Collections.Generic;
  using System.Data;
  using System.Linq;

  using Catalog.Domain.Service;

  using Galtalix.Data.Builder;
  using Galtalix.Data.Columns.Common;
  using Galtalix.Data.Core;
  using Galtalix.Data.Definitions;
  using Galtalix.Data.Repository;

  using Feather.Core;

  public sealed class TaskStatusService : ITaskStatusService, IDisposable, IAcceptLogger {
    /// <summary>
    /// Each transition method writes exactly one of these codes.
    /// </summary>
    private static class Status {
      public const string StartRequest = "101";
      public const string Start = "102";

      public const string Running = "301";
      public const string KeepAlive = "302";
      
      public const string StopRequest = "201";
      public const string Stop = "202";
    }

    private ILogger __logger;
    private IDbConnection __sqlconn;
    private IDataRepository<TaskStatus> __r1;
    private IDataRepository<TaskStatusLog> __r2;
    private ITxObjectDataPersistence __tx;
    private ITaskInfo __taskInfo;

    private TaskStatusService(ITaskInfo taskInfo, IDbConnection sqlconn) {
      __sqlconn = sqlconn;
      __taskInfo = taskInfo;

      __r1 = DataRepository.Create<TaskStatus>(__sqlconn);
      __r2 = DataRepository.Create<TaskStatusLog>(__sqlconn);
      __tx = DataRepository.CreateTx(__sqlconn);
    }

    public static TaskStatusService New(ITaskInfo taskInfo, IDbConnection sqlconn) {
      return new TaskStatusService(taskInfo, sqlconn);
    }

    /// <summary>
    /// 서비스 상태 정보 
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    private TaskStatus Select(string name) {
      return __r1.Find(new TaskStatusCriteria(name)).FirstOrDefault();
    }

    /// <summary>
    /// JIT Task Status
    /// </summary>
    private TaskStatus NewTaskStatus(ITaskInfo taskInfo, string status) {
      return new TaskStatus {
        Idx = -1,
        ServerName = taskInfo.ServerName,
        Name = taskInfo.Name,
        Description = taskInfo.Description,
        Type = taskInfo.Type,
        Status = status,
        LastDate = DateTime.Now,
        RegDate = DateTime.Now,
      };
    }

    private TaskStatusLog NewTaskStatusLog(ITaskInfo taskInfo, string status, string desc = null) {
      return new TaskStatusLog {
        Idx = -1,
        Name = taskInfo.Name,
        Description = desc,
        Status = status,
        ProcessTime = DateTime.Now,
        RegDate = DateTime.Now,
      };
    }

    private TaskStatus ChangeStatus(TaskStatus obj, string status) {
      obj.LastDate = DateTime.Now;
      obj.Status = status;
      return obj;
    }

    /// <summary>
    /// Inserts the task's status row or changes the one it has, and logs the change, in one
    /// transaction.
    /// </summary>
    private bool UpdateStatusToPersistence(ITaskInfo taskInfo, string status, string desc = null) {
      // Select runs before BeginTransaction, so the lookup is outside the transaction. A missing
      // row is inserted and an existing one updated; the log row is inserted in both cases. An Idx
      // of 0 or less, or a false from Update, throws, which rolls everything back and returns
      // false.
      try {
        var obj = Select(taskInfo.Name);
        __tx.BeginTransaction();
        if (null == obj) {
          if (0 >= (__tx.Insert(NewTaskStatus(taskInfo, status)) as TaskStatus).Idx) throw new Exception();
        } else if (!__tx.Update(ChangeStatus(obj, status))) {
          throw new Exception();
        }
        if (0 >= (__tx.Insert(NewTaskStatusLog(taskInfo, status, desc)) as TaskStatusLog).Idx) throw new Exception();
        __tx.Commit();
        return true;
      } catch (Exception xe) {
        if (null != this.__logger) __logger.Exception(xe.StackTrace);

        __tx.Rollback();
        return false;
      }
    }

    #region IAcceptLogger Members

    void IAcceptLogger.Accept(ILogger logger) {
      this.__logger = logger;
    }

    #endregion

    #region ITaskStatusService Members

    public bool StartRequest() {
      return UpdateStatusToPersistence(__taskInfo, Status.StartRequest);
    }
    public bool Start() {
      return UpdateStatusToPersistence(__taskInfo, Status.Start);
    }

    public bool Running() {
      return UpdateStatusToPersistence(__taskInfo, Status.Running);
    }
    /// <summary>
    /// Only StopRequest and Stop take a description, and it goes to the log row alone, not to the
    /// status row.
    /// </summary>
    public bool StopRequest(string desc = null) {
      return UpdateStatusToPersistence(__taskInfo, Status.StopRequest, desc);
    }
    public bool Stop(string desc = null) {
      return UpdateStatusToPersistence(__taskInfo, Status.Stop, desc);
    }
    public bool KeepAlive() {
      return UpdateStatusToPersistence(__taskInfo, Status.KeepAlive);
    }

    #endregion

    #region ITaskInfoProvider members
    public IEnumerable<TaskStatus> FindAll() {
      return __r1.FindAll();
    }

    /// <summary>
    /// A null criteria gives an empty list, not every row; FindAll returns all rows.
    /// </summary>
    public IEnumerable<TaskStatus> Find(Criteria criteria) {
      if (null == criteria) {
        return new List<TaskStatus>(0);
      }

      return __r1.Find(criteria);
    }
    #endregion

    #region IDispose Members
    /// <summary>
    /// Each disposal's errors are swallowed; __sqlconn isn't disposed here and stays with the
    /// caller.
    /// </summary>
    public void Dispose() {
      foreach (var z in new IDisposable[] { __r1, __r2, __tx }) {
        if (null != z) {
          try { z.Dispose(); } catch { }
        }
      }
    }
    #endregion

    /// <summary>
    /// Matches status rows by exact NAME. The name sits in Storage under "S0" and is set only while
    /// that slot is still null.
    /// </summary>
    [Serializable]
    class TaskStatusCriteria : Criteria {
      public TaskStatusCriteria(string name) {
        Storage.SetWhenNull("S0", name);
      }

#pragma warning disable 0169

      [ColumnDefinition("NAME")]
      internal string Name {
        get { return Storage.Get<string>("S0"); }
      }

#pragma warning restore 0169

      internal bool HasName {
        get { return !string.IsNullOrEmpty(Name); }
      }

      /// <summary>
      /// The equality clause is added even when HasName is false.
      /// </summary>
      protected override Galtalix.Data.Builder.SqlQueryBuilder Assign(Galtalix.Data.Builder.SqlQueryBuilder builder) {
        builder.Where.AddClause(qr => qr.Equals(b => b.Column<TaskStatusCriteria>(o => o.Name), Name));
        return builder;
      }
    }
  }
}
