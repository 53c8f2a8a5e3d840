/*
 * Stores notice bundles in the catalog tables and reads them back as Notice objects. Update
 * applies every notice of a bundle inside one serializable transaction, rewriting each notice row
 * and replacing its file rows. After the commit it records the bundle version through the version
 * service. Writes go through two reusable command sets, one per table, and reads go through two
 * repositories over the same schemas and connection. All of these are built once in Initialize
 * from the connection passed to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Security.Cryptography;

using Catalog.Notice;
using Catalog.Service;

using Galtalix.Core;
using Galtalix.Data;
using Galtalix.Data.Core;
using Galtalix.Data.Repository;
using Galtalix.Data.Definitions;
using Galtalix.Data.Builder;
using Galtalix.Data.Columns;
using Galtalix.Data.Columns.Common;


using Feather.Core;
using Feather.Core.Data;
using Feather.Core.Net;

using Catalog.Client.Data.Sqlite;

namespace Catalog.Client
{
    using Notice = global::Catalog.Notice.Notice;

    public sealed class SqlNoticeService : SqlUpdateService<NoticeBundle>, IClientNoticeService
    {
        /// <summary>
        /// Records the bundle version once the notices are committed, and works on the same
        /// connection.
        /// </summary>
        private IUpdate<_VersionInfo>
            __version;

        private IDataRepository<Domain.Owner.NoticeT>
            __r1;

        private IDataRepository<Domain.Owner.NoticeFileT>
            __r2;

        private SqlCommandSet
            __setNtc;

        private SqlCommandSet
            __setNtcFile;

        /// <summary>
        /// Built from the empty marker classes at the end of the class, which carry only table
        /// names. Initialize fills MapTo from the live connection.
        /// </summary>
        private TableSchema
            __schema1 = TableSchema.New(typeof(NullNotice), false);

        private TableSchema
            __schema2 = TableSchema.New(typeof(NullNoticeFile), false);

        public SqlNoticeService(IDbConnection sqlconn)
            : base(sqlconn)
        {
            Initialize();
        }

        public static IClientNoticeService New(IDbConnection sqlconn)
        {
            return new SqlNoticeService(sqlconn);
        }

        protected override ValidationResult Update(NoticeBundle bundle, ILogger logger = null)
        {
            // The finally block of a previous call closes the connection, so it may need reopening
            // here.
            if (ConnectionState.Open != Connection.State)
                Connection.Open();

            // Each call opens a new transaction, so both command sets are rebound to it before any
            // command runs.
            IDbTransaction tx = Connection.BeginTransaction(IsolationLevel.Serializable);

            try
            {
                __setNtc.SetTx(tx);
                __setNtcFile.SetTx(tx);

                // Notices run in ascending version order, so if the bundle holds the same notice
                // twice, the higher version is written last and remains. For example, versions 7
                // and 5 of index 12 run as 5 then 7.
                Notice[] notices = bundle.Notices.OrderBy(n => n.Version).ToArray();

                for (int idx = 0; idx < notices.Length; idx += 1)
                {
                    // The delete runs before the insert with the same row values, so the insert
                    // that follows writes the notice afresh.
                    Notice notice = notices[idx];
                    // delete
                    __setNtc.GetCommand(DataState.Removed)
                        .SingleRow(__schema1, ToNoticeObject(notice.Idx, notice))
                        .ExecuteNonQuery();


                    // insert
                    __setNtc.GetCommand(DataState.Added)
                        .SingleRow(__schema1, ToNoticeObject(notice.Idx, notice))
                        .ExecuteNonQuery();

                    // delete first files
                    using (SqlQueryBuilder builder = __schema2.DeleteBuilder("System.Data.SqlClient"))
                    {
                        // The file delete matches on the parent column PIDX rather than on a row
                        // key, so it is built for each notice instead of being taken from
                        // __setNtcFile.
                        builder.Where.AddClause(qr => qr.Equals("PIDX", notice.Idx));

                        using (IDbCommand delete = builder.NewSqlQuery(null, false).ToDbCommand(Connection))
                        {
                            // This command is created here rather than in a command set, so SetTx
                            // never reached it. It joins tx itself so that a rollback also undoes
                            // it.
                            delete.Transaction = tx;
                            delete.ExecuteNonQuery();
                        }
                    }
                    // insert all files
                    foreach (NoticeFile file in notice.Files)
                    {
                        // Files are inserted only after all old files of the notice are gone, so
                        // the bundle's file list fully replaces the stored one. An empty list
                        // leaves the notice with no files.
                        int affect = __setNtcFile.GetCommand(DataState.Added)
                            .SingleRow(__schema2, ToNoticeFileObject(notice.Idx, file))
                            .ExecuteNonQuery();
                    }
                }

                // The commit comes before the version write, so the notices stay saved even when
                // the version update reports failure.
                tx.Commit();

                return __version.Update(new _VersionInfo("C201", "305", bundle.Version));
            }
            catch (Exception e)
            {
                // Any failing command aborts the whole bundle. The rollback undoes every notice
                // and file written so far, and the exception message goes into the failure result.
                if (logger != null)
                    logger.Exception(e.StackTrace);

                tx.Rollback();

                return ValidationResult.Failure(Name)
                    .Append(e.Message);
            }
            finally
            {
                // The connection is closed after both success and failure, which is why Update
                // reopens it at the start.
                if (Connection != null)
                {
                    try { Connection.Close(); }
                    catch { }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only the two command sets are disposed here. Each is guarded so that a null set
                // or a failing Dispose does not stop the other.
                foreach (IDisposable disposable in new IDisposable[] { __setNtc, __setNtcFile })
                {
                    if (disposable != null)
                    {
                        try { disposable.Dispose(); }
                        catch (Exception) { }
                    }
                }
            }
        }

        private void Initialize()
        {
            // The schemas are mapped to the live tables before the command sets and repositories
            // that use them are built.
            __schema1.MapTo = __schema1.TableSchemaOnly(Connection);
            __schema2.MapTo = __schema2.TableSchemaOnly(Connection);

            __setNtc = new SqlCommandSet(__schema1, Connection);
            __setNtcFile = new SqlCommandSet(__schema2, Connection);

            __version = VersionInfoService.New(Connection);

            __r1 = new SqliteDataRepository<Domain.Owner.NoticeT>(Connection, __schema1);
            __r2 = new SqliteDataRepository<Domain.Owner.NoticeFileT>(Connection, __schema2);
        }

        /// <summary>
        /// Values are passed by position. The last value is the local clock at the time of the
        /// write, not the notice's RegDate.
        /// </summary>
        private object[] ToNoticeObject(int idx, Notice notice)
        {
            NoticeContent
                c = notice.Content;

            return new object[] {
                idx, 
                c.CustCode, 
                c.Subject, 
                c.Body, 
                c.RegId, 
                c.RegIP,
                DateTime.Now
            };
        }

        /// <summary>
        /// Uses the same positional form for file rows. The parent index comes from pidx rather
        /// than from the file itself.
        /// </summary>
        private object[] ToNoticeFileObject(int pidx, NoticeFile f)
        {
            return new object[] {
                f.Idx, 
                pidx, 
                f.Name,
                f.FileName,
                f.FileSize,
                f.MimeType,
                f.RegId, 
                f.RegIP,
                DateTime.Now
            };
        }

        /// <summary>
        /// Null input, as when ToNotice is called without files, gives an empty collection. RefId
        /// carries the parent index as text.
        /// </summary>
        private NoticeFileCollection ToNoticeFiles(IEnumerable<Domain.Owner.NoticeFileT> files)
        {
            if (files == null)
                return new NoticeFileCollection();

            return new NoticeFileCollection(files.Select(i => new NoticeFile
                {
                    Idx = i.Idx,
                    FileName = i.FileName,
                    FileSize = i.FileSize,
                    MimeType = i.MimeType,
                    Name = i.Name,
                    RefId = i.PIdx.ToString(),
                    RegId = i.RegId,
                    RegDate = i.RegDate,
                    RegIP = i.RegIP,
                    State = DataState.Unchanged
                }).ToList());
        }

        private NoticeContent ToNoticeContent(Domain.Owner.NoticeT notice)
        {
            return new NoticeContent
            {
                CustCode = notice.Owner,
                TypeCode = string.Empty,
                Subject = notice.Subject,
                Body = notice.Body,
                RegId = notice.RegId,
                RegDate = notice.RegDate,
                RegIP = notice.RegIP,
                State = DataState.Unchanged
            };
        }

        private Notice ToNotice(Domain.Owner.NoticeT notice, IEnumerable<Domain.Owner.NoticeFileT> files = null)
        {
            return new Notice(
                notice.Idx,
                ToNoticeContent(notice),
                ToNoticeFiles(files));
        }

        private IEnumerable<Domain.Owner.NoticeT> SelectNoticeT(NoticeCriteria criteria)
        {
            return __r1.Find(criteria);
        }

        private Domain.Owner.NoticeT SelectNoticeT(int idx)
        {
            // If no row matches, this returns null, and Select then returns null.
            return __r1.Find(new NoticeCriteria("", new int[] { idx }, null, null))
                .FirstOrDefault();
        }

        private IEnumerable<Domain.Owner.NoticeFileT> SelectNoticeFileT(int pidx)
        {
            return __r2.Find(new NoticeFileCriteira(pidx));
        }

        #region [ Implements(IClientNoticeService) ]

        public Notice Select(int idx, bool loadFiles = false)
        {
            Domain.Owner.NoticeT notice = SelectNoticeT(idx);
            if (notice == null)
                return null;
            // Files are fetched by parent index only when requested; otherwise the notice gets an
            // empty file collection.
            IEnumerable<Domain.Owner.NoticeFileT> files = loadFiles ? SelectNoticeFileT(idx) : new Domain.Owner.NoticeFileT[0];

            return ToNotice(notice, files);
        }

        public IEnumerable<Notice> SelectAll()
        {
            // The projection is lazy, so ToNotice runs on each enumeration, and notices returned
            // this way never carry files.
            return __r1.FindAll().Select(i => ToNotice(i));
        }
        public IEnumerable<Notice> Select(NoticeCriteria criteria)
        {
            return SelectNoticeT(criteria).Select(i => ToNotice(i));
        }

        public Block<Notice> Select(NoticeCriteria criteria, int index, int maxRows = 10, int maxBlock = 10)
        {
            Block<Domain.Owner.NoticeT> block = __r1.Find(criteria, index, maxRows, maxBlock);

            // ToArray makes the block hold finished notices rather than a lazy query over the
            // repository result.
            IEnumerable<Notice> notices = block.Items.Select(i => ToNotice(i));
            return new Block<Notice>(index, block.TotalCount, notices.ToArray());
        }

        public Block<Notice> Select(int index, int maxRows = 10, int maxBlock = 10)
        {
            Block<Domain.Owner.NoticeT> block = __r1.FindAll(index, maxRows, maxBlock);

            IEnumerable<Notice> notices = block.Items.Select(i => ToNotice(i));
            return new Block<Notice>(index, block.TotalCount, notices.ToArray());
        }

        public long Count()
        {
            return __r1.Count();
        }

        public long Count(NoticeCriteria criteria)
        {
            return __r1.Count(criteria);
        }

        #endregion

        /// <summary>
        /// Appears in every result this service returns, so a failure can be traced back to it.
        /// </summary>
        protected override string Name
        {
            get { return "update/change_set/notice"; }
        }

        [TableMapper("TB_INFO_VERSION")]
        internal class NullVersion
        {
            internal NullVersion() { }
        }

        [TableMapper("TB_INFO_NOTICE")]
        internal class NullNotice
        {
            public NullNotice() { }
        }

        [TableMapper("TB_INFO_NOTICE_FILE")]
        internal class NullNoticeFile
        {
            public NullNoticeFile() { }
        }
    }
}
