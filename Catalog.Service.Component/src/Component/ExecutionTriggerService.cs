using System;
using System.Collections.Generic;
using System.Linq;
using Galtalix.Data;
using Galtalix.Data.Builder;
using Galtalix.Data.Columns;
using Galtalix.Data.Columns.Common;
using Galtalix.Data.Core;
using Galtalix.Data.Repository;
using Catalog.Domain.Service;
using System.Data;
using System.Data.SqlClient;
using Feather.Core;
using Feather.Core.Net;

namespace Catalog.Service.Component
{
    /// <summary>
    /// 스케줄러를 데이터베이스 테이블로 관리합니다.
    /// </summary>
    public sealed class ExecutionTriggerService
        : IExecutionTriggerService
        , IDisposable
        , Galtalix.Data.Repository.IDataPersistence<ExecutionTimeT>
        , Feather.Core.IAcceptLogger
        {
            /// <summary>
            /// Object condition 클래스입니다.
            /// </summary>
            private class __Criteria
                : Criteria
                {
                    /// <summary>
                    /// The storage keys A1 (use flag) and A2 (name) are read back by the InUse and
                    /// Name properties below and must stay in step with them.
                    /// </summary>
                    public __Criteria(string name = null, string use = null)
                    {
                        this.Storage
                            .SetWhenNull("A1", use)
                            .SetWhenNull("A2", name);
                    }

                    protected override SqlQueryBuilder Assign(SqlQueryBuilder builder)
                    {
                        if(this.HasName) { builder.Where.AddClause(qr => qr.Equals(b => b.Column<ExecutionTimeT>(o=>o.Name), this.Name)); }
                        if(this.HasInUse){ builder.Where.AddClause(qr=> qr.Equals(b=>b.Column<ExecutionTimeT>(o=>o.InUse), this.InUse)); }
                        return builder;
                    }

                    string Name
                    { get { return this.Storage.Get<string>("A2", string.Empty); } }

                    string InUse
                    { get { return this.Storage.Get<string>("A1", string.Empty); } }

                    /// <summary>
                    /// Only a non-empty name adds a Name filter; an empty name matches every job.
                    /// </summary>
                    bool HasName
                    { get { return !string.IsNullOrEmpty(this.Name); } }

                    /// <summary>
                    /// "Y|N".IndexOf returns 0 for an empty string, so an empty or missing flag
                    /// still counts as set and filters on InUse = ''. Only a value that is not a
                    /// substring of "Y|N", such as "X", skips the filter.
                    /// </summary>
                    bool HasInUse
                    { get { return 0 <= "Y|N".IndexOf(this.InUse); } }
                }


            /// <summary>
            /// 인스턴스를 생성합니다.
            /// </summary>
            /// <returns>스케줄러 노출 인터페이스</returns>
            public static IExecutionTriggerService New(IDbConnection sqlconn)
            {
                return new ExecutionTriggerService(sqlconn); 
            }


            // 생성자입니다.
            private ExecutionTriggerService(IDbConnection sqlconn)
            {
                this.__sqlconn = sqlconn;
                this.__r = DataRepository.Create<ExecutionTimeT>(this.__sqlconn, null, "System.Data.SqlClient");
            }

            /// <summary>
            /// 모든 항목을 반환합니다.
            /// </summary>
            /// <returns>IEnumerable&lt;ExecutionTimeT&gt;</returns>
            public IEnumerable<Catalog.Domain.Service.ExecutionTimeT> SelectAll()
            {
                return this.__r.FindAll();
            }

            /// <summary>
            /// 수행 가능한 항목을 반환합니다.
            /// </summary>
            /// <returns>IEnumerable&lt;ExecutionTimeT&gt;</returns>
            public IEnumerable<Catalog.Domain.Service.ExecutionTimeT> SelectAvailables()
            { return this.__r.Find(new __Criteria(string.Empty, "Y")); }

            /// <summary>
            /// 이름으로 항목을 검색합니다.
            /// </summary>
            /// <param name="name">작업이름</param>
            /// <returns><see cref="Catalog.Domain.Service.ExecutionTimeT"/> 인스턴스. 만약 존재하지 않으면 null.</returns>
            public ExecutionTimeT SelectByName(string name)
            {
                // Null or empty names return null before any query is run, so callers see the same
                // result as for an unknown job.
                if (string.IsNullOrEmpty(name))
                {
                    return null;
                }

                // Both lookups filter on InUse = "Y", so a disabled job is reported as missing.
                // Init would then insert a second row under the same name unless the table
                // prevents it.
                return this.__r.Find(new __Criteria(name, "Y")).ElementAtOrDefault(0);
            }

            /// <summary>
            /// 초기화합니다.
            /// </summary>
            /// <param name="name">작업이름</param>
            /// <param name="displayName">표시이름</param>
            /// <param name="desc">작업설명</param>
            /// <returns>스케줄러 노출 인터페이스</returns>
            public IExecutionTriggerService Init(string name, string displayName, string desc = null)
            {
                ExecutionTimeT inst = this.SelectByName(name);
                if (null == inst)
                {
                    // An insert failure is only logged, and only when a logger was accepted; Init
                    // still returns this, so the caller cannot tell the registration failed.
                    try
                    {
                        // 이항목은 항상 즉시 수행할 수 있도록 현재 시간보다 1분 전으로 설정합니다.
                        ((IDataPersistence<ExecutionTimeT>)this.__r).Insert(new ExecutionTimeT
                        {
                             Name           = name
                            ,DisplayName    = displayName
                            ,Description    = desc ?? string.Empty
                            ,Interval       = 60 * 24 /* 기본값은 하루의 시간으로 설정. 분 단위 */
                            ,NextTime       = DateTime.Now.AddMinutes(-1 /*분*/)
                            ,Processed      = "Y"
                            ,InUse          = "Y"
                            ,RegDate        = DateTime.Now
                        });
                    }
                    catch(Exception x)
                    {
                        if(this.__log != null)
                        {
                            this.__log.Exception(x.StackTrace);
                        }
                    }
                }
                return this;
            }

            /// <summary>
            /// 수행 가능한 시간인지 검사
            /// </summary>
            /// <param name="name">작업이름</param>
            /// <returns>수행 가능하면 true, 아니면 false입니다.</returns>
            public bool InTime(string name)
            {
                ExecutionTimeT inst = this.SelectByName(name);
                if (null != inst)
                {
                    DateTime now = DateTime.Now;
                    // Runnable when the last run finished ("Y") and NextTime has strictly passed,
                    // or when Processed is "N". A job stuck at "N" after a failed run therefore
                    // stays runnable, so this flag does not by itself block a second concurrent
                    // run.
                    if ("Y".Equals(inst.Processed) && 0 < now.Subtract(inst.NextTime.Value).TotalSeconds || "N".Equals(inst.Processed))
                    {
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// 수행은 불가능하도록 합니다.
            /// </summary>
            /// <param name="name">작업이름</param>
            /// <returns>변경이 성공하면 성공 결과, 아니면 실패 결과입니다.</returns>
            public ValidationResult BeginExecution(string name)
            {
                ExecutionTimeT inst = this.SelectByName(name);
                if (null != inst)
                {
                    // Marks the job as running until EndExecution sets it back to "Y".
                    inst.Processed = "N";   // 현재 수행중입니다. 동시 다중 수행할 수 없도록 한다
                    if (this.Update(inst)) { return ValidationResult.Success(this.Name); }
                }
                return ValidationResult.Failure(this.Name);
            }

            /// <summary>
            /// once 수행이 끝나면, 다음의 배치일을 재 계산합니다.
            /// </summary>
            /// <param name="name">작업이름</param>
            /// <returns>변경이 성공하면 성공 결과, 아니면 실패 결과입니다.</returns>
            public Feather.Core.Net.ValidationResult EndExecution(string name)
            {
                ExecutionTimeT inst = this.SelectByName(name);
                if (null != inst)
                {
                    inst.Processed = "Y";
                    // The next run is measured from when this run ended, not from its planned
                    // start, so run time shifts the schedule. Example: Interval 1440 ending at
                    // 10:05 gives NextTime 10:05 the next day.
                    inst.NextTime = DateTime.Now.AddMinutes(inst.Interval);
                    if (this.Update(inst)) { return ValidationResult.Success(this.Name); }
                }
                return ValidationResult.Failure(this.Name);
            }

            /// <summary>
            /// 로그를 기록할 수 있도록 <see cref="Feather.Core.ILogger"/>를 지정합니다.
            /// </summary>
            /// <param name="log">로거</param>
            void Feather.Core.IAcceptLogger.Accept(Feather.Core.ILogger log)
            { this.__log = log; }

            /// <summary>
            /// 대상 객체를 추가합니다.
            /// </summary>
            /// <param name="instance">대상 객체</param>
            /// <returns>추가된 객체를 반환합니다.</returns>
            public Catalog.Domain.Service.ExecutionTimeT Insert(ExecutionTimeT instance)
            {
                if(null == instance){ return instance; }
                return ((IDataPersistence<ExecutionTimeT>)this.__r).Insert(instance);
            }

            /// <summary>
            /// 대상 객체를 삭제합니다.
            /// </summary>
            /// <param name="instance">대상 객체</param>
            /// <returns>성공이면 true, 아니면 false을 반환합니다.</returns>
            public bool Delete(ExecutionTimeT instance)
            {
                if (null == instance){ return false; }
                return ((IDataPersistence<ExecutionTimeT>)this.__r).Delete(instance);
            }

            /// <summary>
            /// 대상 객체를 수정합니다.
            /// </summary>
            /// <param name="instance">대상 객체</param>
            /// <returns>성공이면 true, 아니면 false을 반환합니다.</returns>
            public bool Update(ExecutionTimeT instance)
            {
                if (null == instance){ return false; }
                return ((IDataPersistence<ExecutionTimeT>)this.__r).Update(instance);
            }

            #region IDisposable Members

            /// <inheritdoc />
            public void Dispose()
            {
                if(null != this.__r)
                {
                    // Errors while disposing the repository are swallowed so Dispose does not
                    // throw.
                    try { ((IDisposable)this.__r).Dispose(); } catch{}
                }
            }

            #endregion

            /// <summary>
            /// Empty name passed to every ValidationResult from this service.
            /// </summary>
            string Name
            { get { return string.Empty; } }

            IDataRepository<ExecutionTimeT> __r;
            ILogger __log;
            IDbConnection __sqlconn;
        }

}
