/*
 * Declares the client notice service: reading a single notice by idx, paged, filtered and full
 * reads, counts, and updates from a NoticeBundle through IUpdate.
 */
using System;
using System.Collections.Generic;
using Galtalix.Data.Repository;
using Catalog.Service;
using Catalog.Notice;

namespace Catalog.Client
{
    using Notice = global::Catalog.Notice.Notice;

    public interface IClientNoticeService : IUpdate<NoticeBundle>, IUpdate, IDisposable
    {
        Notice Select(int idx, bool loadFiles = false);
        Block<Notice> Select(int index, int maxRows = 10, int maxBlock = 10);
        Block<Notice> Select(NoticeCriteria criteria, int index, int maxRows = 10, int maxBlock = 10);
        IEnumerable<Notice> Select(NoticeCriteria criteria);
        IEnumerable<Notice> SelectAll();
        long Count();
        long Count(NoticeCriteria criteria);
    }
}
