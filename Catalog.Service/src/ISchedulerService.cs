/*
 * Offers state-change calls for a Scheduler request: Register and Unregister, Wait,
 * PrepareSending, Sending, SendCompleted, Failed, Cancel and MergedState. Most of these take a
 * request index and an optional vessel index that defaults to -1. Reads cover the scheduler, its
 * packages, targets and versions, and Query returns an ISchedulerQuery for the wider read side.
 * Name is read-only.
 */
using System;
using System.Collections.Generic;

using Feather.Core;
using Feather.Core.Net;

using Catalog.Core;
using Catalog.Code;
using Catalog.Order;

namespace Catalog.Service
{
    public interface ISchedulerService : IDisposable, IAcceptLogger
    {
        /// <summary>
        /// Uses a catalog code.
        /// </summary>
        /// <param name="codes">A catalog code.</param>
        /// <returns>Service object</returns>
        ISchedulerService Use(CatalogCodes codes);

        /// <summary>
        /// detail defaults to false.
        /// </summary>
        Scheduler Select(Int32 reqIdx, Boolean detail = false);

        SchedulerPackage SelectPackage(Int32 reqIdx, Int32 vslIdx);

        SchedulerTarget SelectTarget(Int32 vslIdx);

        IEnumerable<SchedulerVersion> SelectSchedulerVersion(Int32 vslIdx);

        /// <summary>
        /// CatalogVersion and SentVersion take the same criteria type and both return IVersionData.
        /// </summary>
        IEnumerable<IVersionData> CatalogVersion(SchedulerVersionCriteria criteria);

        /// <summary>
        /// Select sent version data associated with SchedulerVersionCriteria.
        /// </summary>
        /// <param name="criteria">Criteria. <see cref="SchedulerVersionCriteria"/></param>
        /// <returns>Fetched data.</returns>
        IEnumerable<IVersionData> SentVersion(SchedulerVersionCriteria criteria);

 
        ValidationResult Cancel(Int32 reqIdx, Int32 vslIdx = -1);
        ValidationResult Wait(Int32 reqIdx, Holder holder, Int32 vslIdx = -1);

        ValidationResult Register(Scheduler scheduler, Holder holder);
        ValidationResult Unregister(Int32 reqIdx, Int32 vslIdx = -1);

        /// <summary>
        /// Sent versions are recorded by IMO string, not by request index.
        /// </summary>
        ValidationResult RegisterSentVersions(String imo, IEnumerable<Catalog.Domain.Scheduler.SentVersion> sents);
        /// <summary>
        /// Records a package for a request and a vessel, with its path, a count and a Holder.
        /// </summary>
        ValidationResult RegisterPackage(Int32 rqidx, Int32 vslIdx, String path, Int32 count, Holder holder);

        ValidationResult PrepareSending(Int32 reqIdx, Holder holder, Int32 vslIdx = -1);
        ValidationResult Sending(Int32 reqIdx, Holder holder, Int32 vslIdx = -1);
        ValidationResult SendCompleted(Int32 reqIdx, Holder holder, Int32 vslIdx = -1);
        /// <summary>
        /// Unlike the other state calls, MergedState takes an IMO and a refId instead of a Holder
        /// and a vessel index.
        /// </summary>
        ValidationResult MergedState(Int32 reqIdx, String imo, Int32 refId);
        /// <summary>
        /// desc defaults to null, so a failure can be recorded without a description.
        /// </summary>
        ValidationResult Failed(Int32 reqIdx, Holder holder, Int32 vslIdx = -1, String desc = null);

        ISchedulerQuery Query();

        String Name { get; }
    }
}
