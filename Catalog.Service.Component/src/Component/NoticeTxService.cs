/*
 * Converts notice data between transfer rows and notice bundles through one NoticeService created
 * from the connection and codes given to New. Select groups one IMO's notices and files by token,
 * follows the relation rows to order them, and yields a single bundle; Update converts each
 * bundled notice and its files to storage records and registers them in turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galtalix.Core;
using Catalog.Code;
using Catalog.Domain.Owner;
using Catalog.Core;
using Catalog.Notice;
using Feather.Core.Net;
using TSet = Catalog.Notice.NoticeBundle ;
using System.Data;
using Feather.Core;
using Feather.Core.Data;

namespace Catalog.Service.Component
{
    public sealed class NoticeTxService : INoticeTxService, IUpdate<NoticeBundle>, IDisposable, IAcceptLogger
    {
        CatalogCodes __codes;
        NoticeService __service;
        IDbConnection __sqlconn;

        ILogger __logger;

        /// <summary>
        /// Private, so instances come only from New; the NoticeService built here is reused by
        /// every Select and Update call.
        /// </summary>
        NoticeTxService(IDbConnection sqlconn, CatalogCodes codes)
        {
            __sqlconn = sqlconn;
            __codes = codes;
            __service = NoticeService.New(__sqlconn, __codes);
        }

        public static NoticeTxService New(IDbConnection sqlconn, CatalogCodes codes)
        {
            return new NoticeTxService(sqlconn, codes);
        }

        /// <summary>
        /// The parameter to defaults to -1, which the version stamp below treats as an open range.
        /// </summary>
        public IEnumerable<NoticeBundle> Select(string imo, int from, int to = -1)
        {
            var rels = __service.SelectRelsTxByVer(imo, from, to);

            var ntc = __service.SelectByVer(imo, from, to).ToLookup(i => i.TokenId);
            var ntcf = __service.SelectFilesTxByVer(imo, from, to).ToLookup(i => i.TokenId);

            NoticeBundle bundle = null;
            bundle = new NoticeBundle { Metadata = new Metadata() };
            
            // Each relation row adds its token's notices again, so two relations with the same
            // token put each of those notices in the bundle twice, each copy carrying that
            // relation's version.
            foreach(var i in rels)
            {
                if (!ntc.Contains(i.TokenId))
                    continue;

                foreach (var n in ntc[i.TokenId])
                {
                    var notice = ToNotice(n,i);
                    bundle.AddNotice(notice);

                    if (!ntcf.Contains(i.TokenId))
                        continue;

                    // Files belong to the notice whose Idx equals their PIdx: with notices 5 and 6
                    // under one token and a file with PIdx 5, only notice 5 gets the file.
                    var fs = ntcf[i.TokenId].Where(v => v.PIdx == notice.Idx).ToArray();

                    foreach(var f in fs)
                    {
                        notice.AddFile(ToNoticeFile(f));
                    }
                }
            }

            // Max throws on an empty sequence, so a range with no matched notices yields an empty
            // bundle stamped with the end of the requested range (its start when the range is
            // open), never the metadata default of 1 that would set the ship's version back.
            bundle.Version = bundle.Notices.Any()
                ? (from n in bundle.Notices select n.Version).Max()
                : (-1 < to ? to : from);

            // Because this is an iterator, none of the three queries runs until the result is
            // enumerated.
            yield return bundle;

        }

        /// <summary>
        /// The non-generic entry casts with as, so any input that is not a NoticeBundle reaches the
        /// typed overload as null.
        /// </summary>
        ValidationResult IUpdate.Update(object input)
        {
            return Update(input as TSet);
        }

        /// <summary>
        /// Notices are registered in order and the first invalid result is returned at once;
        /// notices after it are never passed to Register.
        /// </summary>
        public ValidationResult Update(NoticeBundle input)
        {
            foreach (var i in input.Notices)
            {
                var valid = __service.Register(ToNoticeT(input.Metadata, i.Content), ToNoticeFileT(i.Files));
                if (!valid.Valid)
                    return valid;
            }           

            return ValidationResult.Success(nameof(NoticeTxService));
        }      

        public void Dispose()
        {
            return;
        }

        Metadata ToMetadata(TxNoticeRel r)
        {
            return new Metadata();
        }

        NoticeFile ToNoticeFile(TxNoticeFile f)
        {
            return new NoticeFile
            {
                Idx = f.Idx,
                RefId = f.PIdx.ToString(),
                Name = f.DisplayName,
                FileName = f.FileName,
                FileSize = f.FileSize,
                MimeType = f.MimeType,
                State = DataState.Unchanged,
                RegId = f.RegId,
                RegIP = f.RegIP,
                RegDate = f.RegDate
            };
        }

        /// <summary>
        /// The version comes from the relation row and the customer code from its IMO, not from the
        /// notice row; TypeCode is always the fixed value 305.
        /// </summary>
        Catalog.Notice.Notice ToNotice(TxNotice n, TxNoticeRel r)
        {
            return new Catalog.Notice.Notice
            {
                Idx = n.Idx,
                Version = r.Version,
                Content = new NoticeContent
                {
                    TypeCode = "305",
                    CustCode = r.IMO,
                    Subject = n.Subject,
                    Body = n.Body,
                    State = DataState.Unchanged,
                    RegId = n.RegId,
                    RegIP = n.RegIP,
                    RegDate = n.RegDate
                }

            };
        }



        /// <summary>
        /// The metadata argument is not read; Idx is -1 and Owner empty, so only subject, body and
        /// the registration stamp carry over.
        /// </summary>
        NoticeT ToNoticeT(Metadata m, NoticeContent n)
        {
            return new NoticeT
            {
                Idx = -1,
                Owner = string.Empty,
                Subject = (string)n.Subject,
                Body = (string)n.Body,
                RegId = (string)n.RegId,
                RegIP = n.RegIP,
                RegDate = n.RegDate
            };
        }


        /// <summary>
        /// Lazy: each file is converted only as Register enumerates the sequence, with both Idx and
        /// PIdx left at -1.
        /// </summary>
        IEnumerable<NoticeFileT> ToNoticeFileT(IEnumerable<NoticeFile> fs)
        {
            foreach (var i in fs)
            {
                yield return new NoticeFileT
                {
                    Idx = -1,
                    PIdx = -1,
                    Name = i.Name,
                    FileName = i.FileName,
                    FileSize = i.FileSize,
                    MimeType = i.MimeType,
                    RegId = (string)i.RegId,
                    RegIP = i.RegIP,
                    RegDate = i.RegDate
                    
                };
            }
        }

        /// <summary>
        /// Stores the logger; no method shown here writes to it.
        /// </summary>
        void IAcceptLogger.Accept(ILogger logger)
        {
            __logger = logger;
        }
    }
}
