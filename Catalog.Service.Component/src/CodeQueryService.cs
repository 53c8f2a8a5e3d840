/*
 * Answers read-only lookups of code categories and code details by handing criteria objects to two
 * data repositories built over one caller-supplied connection. The constructor creates both
 * repositories, each query method forwards to one of them, and Dispose releases the repositories
 * but leaves the connection to its caller.
 */
namespace Catalog.Service
{
  using System;
  using System.Collections.Generic;
  using System.Data;
  using System.Linq;
  using Catalog.Code;
  using Catalog.Domain.Service;
  using Galtalix.Data.Repository;

  public sealed class CodeQueryService : ICodeService, IDisposable
  {
    private IDbConnection __sqlconn;
    private IDataRepository<CodeDetail> __repository1;
    private IDataRepository<CodeCategory> __repository2;

    public CodeQueryService(IDbConnection sqlconn)
    {
      __sqlconn = sqlconn;
      __repository1 = DataRepository.Create<CodeDetail>(__sqlconn);
      __repository2 = DataRepository.Create<CodeCategory>(__sqlconn);
    }

    public static ICodeService New(IDbConnection sqlconn)
    {
      return new CodeQueryService(sqlconn);
    }

    /* ICodeService */
    public IEnumerable<CodeCategory> GetCategories(CodeCategoryCriteria criteria)
    {
      return __repository2.Find(criteria);
    }

    public CodeCategory GetCategory(string code)
    {
      // Returns null when no category matches the code; if several match, the first one the
      // repository yields wins.
      return __repository2.Find(new CodeCategoryCriteria(code)).FirstOrDefault();
    }

    public IEnumerable<CodeCategory> GetCategoryAll()
    {
      return __repository2.FindAll();
    }

    public IEnumerable<CodeDetail> GetCodeDetails(CodeDetailCriteria criteria)
    {
      // A null criteria yields an empty array and never reaches the repository.
      if (null == criteria) return new CodeDetail[]{};
      return __repository1.Find(criteria);
    }

    public IEnumerable<CodeDetail> GetCodeDetails(string category)
    {
      // Passes null for the code, so only the category is set on the criteria.
      return __repository1.Find(new CodeDetailCriteria(null, category));
    }

    public CodeDetail GetCodeDetail(string category, string code)
    {
      return __repository1.Find(new CodeDetailCriteria(code, category)).FirstOrDefault();
    }

    #region IDisposable
    private bool disposedValue = false;
    ~CodeQueryService()
    {
      Dispose(false);
    }
    
    private void Dispose(bool disposing)
    {
      // Repositories are released only on the first explicit Dispose, and the finalizer path skips
      // them. The flag is set either way, so later calls do nothing.
      if(!disposedValue)
      {
        if(disposing)
        {
          if(null != __repository1) __repository1.Dispose();
          if(null != __repository2) __repository2.Dispose();
        }
      }
      this.disposedValue = true;
    }
    
    public void Dispose()
    {
      Dispose(true);
    }
    #endregion
  }
}
