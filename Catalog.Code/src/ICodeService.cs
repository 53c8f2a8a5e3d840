/*
 * Declares a disposable lookup service for code categories and their code details, queried by
 * category name, by category plus code, or by criteria objects.
 */
using System;
using System.Collections.Generic;

using Catalog.Domain.Service;

namespace Catalog.Code
{
    public interface ICodeService : IDisposable
    {
        IEnumerable<CodeDetail> GetCodeDetails(string category);
        CodeDetail GetCodeDetail(string category, string code);

        IEnumerable<CodeCategory> GetCategoryAll();
        IEnumerable<CodeCategory> GetCategories(CodeCategoryCriteria criteria);
        CodeCategory GetCategory(string category);

        IEnumerable<CodeDetail> GetCodeDetails(CodeDetailCriteria criteria);
    }
}
