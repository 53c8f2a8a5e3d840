/*
 * Read-only queries over send-request data: requests, their ships and packages, requested
 * versions, processing status and sent versions. Most lookups use a request index, reqIdx. A
 * package can also be found by file name. Where the paged Block variants give defaults, they are
 * index 0, 10 rows and 10 blocks.
 */
using System;
using System.Collections.Generic;

using Feather.Core;

using Catalog.Domain.Scheduler;
using Galtalix.Data.Repository;

namespace Catalog.Service
{
    public interface ISchedulerQuery : IDisposable, IAcceptLogger
    {
        SendRequest SelectRequest(Int32 reqIdx);
        SendRequestShip SelectReqShipByIdx(Int32 idx);
        SendRequestPackage SelectReqPackageByIdx(Int32 idx);
        SendRequestPackage SelectReqPackageByFileName(String filename);

        IEnumerable<SendRequest> SelectRequest(SendRequestCriteria criteria);
        Block<SendRequest> SelectRequest(SendRequestCriteria criteria, Int32 index = 0, Int32 maxRows = 10, Int32 maxBlock = 10);
        /// <summary>
        /// Unlike SelectRequest above, index has no default here.
        /// </summary>
        Block<SendRequest> SelectRequestAll(Int32 index, Int32 maxRows = 10, Int32 maxBlock = 10);

        IEnumerable<SentVersion> SelectReqShip(SentVersionCriteria criteria);
        IEnumerable<SendRequestShip> SelectReqShipByReqIdx(Int32 reqIdx);
        IEnumerable<SendRequestPackage> SelectReqPackageByReqIdx(Int32 reqIdx);
        IEnumerable<SendRequestVersion> SelectReqVersionByReqIdx(Int32 reqIdx);
        IEnumerable<SendRequestVersion> SelectReqVersionByIdx(Int32 idx);
        /// <summary>
        /// vslIdx defaults to -1 when omitted; the paged form also defaults index to 0.
        /// </summary>
        IEnumerable<SendRequestProcStatus> SelectReqProc(Int32 reqIdx, Int32 vslIdx = -1);
        Block<SendRequestProcStatus> SelectReqProcByBlock(Int32 reqIdx, Int32 vslIdx = -1, Int32 index = 0, Int32 maxRows = 10, Int32 maxBlock = 10);

        /// <summary>
        /// Takes no criteria and returns the SendRequest entries it selects for periodic runs.
        /// </summary>
        IEnumerable<SendRequest> SelectPeriodicTargets();
    }
}
