/*
 * Reads code categories and code details from a database through two generic repositories that
 * share one connection supplied by the caller. The constructor prepares a schema for each entity
 * type and creates both repositories before any query can run. Each Get method turns its arguments
 * into a criteria object and passes it to the matching repository. Disposing releases the
 * repositories, but nothing here closes the connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Catalog.Code;
using Galtalix.Data.Definitions;
using Galtalix.Data.Repository;
using Catalog.Domain.Service;

namespace Catalog.Client
{
    public sealed class ClientCodeService : ICodeService, IDisposable
    {
        // SQL User 별 Connection 객체
        private System.Data.IDbConnection __sqlconn;
        private IDataRepository<CodeDetail> __repository1;
        private IDataRepository<CodeCategory> __repository2;

        /// <summary> 코드 테이블의 스키마 </summary>
        private readonly TableSchema __schema1 = TableSchema.New(typeof(CodeDetail), false);
        private readonly TableSchema __schema2 = TableSchema.New(typeof(CodeCategory), false);
        private bool disposedValue = false;

        public ClientCodeService(System.Data.IDbConnection sqlconn)
        {
            __sqlconn = sqlconn;
            // Both schema objects get their Schema value here, before the next lines create the
            // repositories from them, so the repositories receive the schema as already set.
            __schema1.Schema = String.Empty;
            __schema2.Schema = String.Empty;
            // Both repositories share the same connection and name the SqlClient provider.
            __repository1 = DataRepository.Create<CodeDetail>(__sqlconn, __schema1, "System.Data.SqlClient");
            __repository2 = DataRepository.Create<CodeCategory>(__sqlconn, __schema2, "System.Data.SqlClient");
        }
        ~ClientCodeService()
        {
            Dispose(false);
        }
        /// <summary> 코드 서비스를 생성한다. </summary>
        public static ICodeService New(System.Data.IDbConnection sqlconn) 
        {
            return new ClientCodeService(sqlconn);
        }

        /// <summary>  CODE 카테고리를 얻는다. </summary>
        public IEnumerable<CodeCategory> GetCategories(CodeCategoryCriteria criteria)
        {
            return __repository2.Find(criteria);
        }

        /// <summary>  CODE 카테고리를 얻는다. </summary>
        public CodeCategory GetCategory(String code)
        {
            // FirstOrDefault gives the first matching category, or the type's default when no row
            // matches.
            return __repository2.Find(new CodeCategoryCriteria(code)).FirstOrDefault();
        }

        /// <summary> CODE 카테고리를 얻는다. </summary>
        public IEnumerable<CodeCategory> GetCategoryAll()
        {
            return __repository2.FindAll();
        }
        /// <summary> CODE 세부 정보를 얻는다. </summary>
        public IEnumerable<CodeDetail> GetCodeDetails(CodeDetailCriteria criteria)
        {
            // A null criteria yields an empty array without reaching the repository; the other Get
            // methods have no such check.
            if (null == criteria) return new CodeDetail[] { };
            return __repository1.Find(criteria);
        }
        /// <summary> CODE 세부 정보를 얻는다. </summary>
        public IEnumerable<CodeDetail> GetCodeDetails(String category)
        {
            return __repository1.Find(new CodeDetailCriteria(category: category));
        }

        /// <summary> CODE 세부 정보를 얻는다. </summary>
        public CodeDetail GetCodeDetail(String category, String code)
        {
            return __repository1.Find(new CodeDetailCriteria(category: category, code: code)).FirstOrDefault();
        }
        private void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing further, including a finalizer run
            // after an explicit Dispose.
            if (!disposedValue)
            {
                // On the finalizer path (disposing false) only the flag is set, and the
                // repositories are not touched.
                if (disposing)
                {
                    if (null != __repository1) __repository1.Dispose();
                    if (null != __repository2) __repository2.Dispose();
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // 이 코드를 변경하지 마세요. Dispose(disposing As Boolean) 에 정리 코드를 입력합니다.
            Dispose(true);
        }
    } 
}
