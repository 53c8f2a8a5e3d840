/*
 * Declares read-only lookups of CatalogDir records. A record can be found by integer index, or by
 * category code and directory string. Each list query comes in two forms: a full sequence and a
 * paged Block.
 */
using System;
using System.Collections.Generic;
using Feather.Core;
using Catalog.Domain.Scheduler;
using Galtalix.Data.Repository;

namespace Catalog.Service
{
    public interface ICatalogQueryService : IAcceptLogger, IDisposable
    {
        String GetDir(Int32 idx);
        CatalogDir Select(Int32 idx);
        CatalogDir Select(String catcd, String dir);
        CatalogDir SelectPrevious(Int32 idx);
        CatalogDir SelectMax(String catcd);
        IEnumerable<CatalogDir> SelectAll();
        /// <summary>
        /// Paged overload: index gives the starting position, and maxRows and maxBlock default to
        /// 10 when omitted.
        /// </summary>
        Block<CatalogDir> SelectAll(Int32 index, Int32 maxRows = 10, Int32 maxBlock = 10);
        IEnumerable<CatalogDir> SelectByCategoryCode(String catcd);
        Block<CatalogDir> SelectByCategoryCode(String catcd, Int32 index, Int32 maxRows = 10, Int32 maxBlock = 10);
    }
}
