/*
 * Manages notices (NoticeT) and their files (NoticeFileT), and sends them to NoticeTarget
 * recipients through nominate, accept and schedule calls. Nominate pairs notices, given as objects
 * or indexes, with targets and a Holder, and returns a Guid. The overloads that also take a Guid
 * token pass an existing token in. Tx reads return transaction-side records by token, by token and
 * IMO, or by IMO and version range. Register, Update and the Unregister calls maintain notices and
 * files directly.
 */
using System;
using System.Collections.Generic;

using Feather.Core;
using Feather.Core.Net;
using Feather.Messaging;

using Galtalix.Data.Repository;

using Catalog.Service.Domain;
using Catalog.Domain.Owner;

namespace Catalog.Service
{
    public interface INoticeService : IAcceptLogger, IDisposable
    {
        ValidationResult AcceptNominate(Guid token, Holder holder);

        IBuilder<Tuple<Guid, SchedulerArg>, Byte[]> GetBuilder();
        IResolver<Byte[], Tuple<Guid, SchedulerArg>> GetResolver();

        Guid Nominate(IEnumerable<NoticeT> notices, IEnumerable<NoticeTarget> targets, Holder holder);
        Guid Nominate(IEnumerable<Int32> idxs, IEnumerable<NoticeTarget> targets, Holder holder);

        /// <summary>
        /// Same inputs as the two overloads above, plus an existing token.
        /// </summary>
        Guid Nominate(Guid token, IEnumerable<NoticeT> notices, IEnumerable<NoticeTarget> targets, Holder holder);
        Guid Nominate(Guid token, IEnumerable<Int32> idxs, IEnumerable<NoticeTarget> targets, Holder holder);
        ValidationResult Register(NoticeT notice, IEnumerable<NoticeFileT> files);

        /// <summary>
        /// args defaults to null, so a caller can schedule with only the token and the holder.
        /// </summary>
        IEnumerable<Int32> Schedule(Guid token, Holder holder, SchedulerArg args = null);
        // no schedule all for notice - no default target

        NoticeT Select(Int32 idx);
        NoticeFileT SelectFile(Int32 idx);
        IEnumerable<NoticeT> Select(NoticeCriteria criteria);
        IEnumerable<NoticeT> Select(IEnumerable<Int32> idxs);
        IEnumerable<NoticeT> SelectByOwner(String owner);
        /// <summary>
        /// Version-range reads by IMO take a start version, and to defaults to -1.
        /// </summary>
        IEnumerable<TxNotice> SelectByVer(String imo, Int32 from, Int32 to = -1);
        IEnumerable<NoticeFileT> SelectFiles(Int32 pidx);
        IEnumerable<NoticeFileT> SelectFiles(IEnumerable<Int32> pidxs);
        IEnumerable<TxNoticeFile> SelectFilesTxByVer(String imo, Int32 from, Int32 to = -1);
        IEnumerable<TxNoticeFile> SelectFilesTx(Guid token);
        IEnumerable<TxNoticeFile> SelectFilesTxByShip(Guid token, String imo);
        IEnumerable<TxNoticeRel> SelectRelsTxByVer(String imo, Int32 from, Int32 to = -1);
        IEnumerable<TxNoticeRel> SelectRelsTx(Guid token);
        IEnumerable<TxNotice> SelectTx(Guid token);
        IEnumerable<TxNotice> SelectTxByShip(Guid token, String imo);

        /// <summary>
        /// The paged reads here have no defaults for index, maxRows or maxBlock.
        /// </summary>
        Block<NoticeT> Select(NoticeCriteria criteria, Int32 index, Int32 maxRows, Int32 maxBlock);
        Block<NoticeT> SelectByOwner(String owner, Int32 index, Int32 maxRows, Int32 maxBlock);
        Block<NoticeT> SelectAll(Int32 index, Int32 maxRows, Int32 maxBlock);

        ValidationResult Unnominate(Guid token);
        /// <summary>
        /// Takes an IMO string in addition to the token.
        /// </summary>
        ValidationResult Unnominate(Guid token, String imo);

        ValidationResult Unregister(NoticeT notice);
        ValidationResult Unregister(Int32 idx);
        ValidationResult Unregister(IEnumerable<NoticeT> notices);
        ValidationResult Unregister(IEnumerable<Int32> idxs);

        ValidationResult UnregisterFile(Int32 idx);
        /// <summary>
        /// File removal takes either NoticeFileT objects or their integer indexes.
        /// </summary>
        ValidationResult UnregisterFiles(IEnumerable<NoticeFileT> files);
        ValidationResult UnregisterFiles(IEnumerable<Int32> idxs);
        /// <summary>
        /// Takes a notice and its file list together, in the same shape as Register.
        /// </summary>
        ValidationResult Update(NoticeT notice, IEnumerable<NoticeFileT> files);
    }
}
