/*
 * Manages InventoryTx records through register, nominate and schedule calls. Nominate returns a
 * Guid for a set of transactions, given as objects, as indexes or as all of them. AcceptNominate,
 * Schedule, SelectByTokenId, SelectRelByTokenId, Unnominate and Unregister(Guid) each take a Guid
 * token. Use plugs in scheduler and deploy setup services and returns this interface. GetBuilder
 * and GetResolver convert between a (Guid, SchedulerArg) tuple and a byte array.
 */
using System;
using System.Collections.Generic;

using Feather.Core;
using Feather.Core.Net;
using Feather.Messaging;

using Galtalix.Data.Repository;

using Catalog.Domain.Owner;

namespace Catalog.Service
{
    public interface IInventoryService : IDisposable, IAcceptLogger
    {
        Guid Nominate(IEnumerable<InventoryTx> input);
        Guid Nominate(IEnumerable<Int32> idx);
        Guid NominateAll();

        ValidationResult AcceptNominate(Guid token, Holder holder);

        ValidationResult Register(InventoryTx input);
        ValidationResult Register(IEnumerable<InventoryTx> input);
        /// <summary>
        /// Takes the token, the scheduling arguments and a Holder, and returns a sequence of Int32
        /// values.
        /// </summary>
        IEnumerable<Int32> Schedule(Guid token, SchedulerArg args, Holder holder);

        InventoryTx Select(Int32 idx);

        IEnumerable<InventoryTx> Select(InventoryCriteria criteria);
        IEnumerable<InventoryTx> SelectByTokenId(Guid token);
        IEnumerable<InventoryTx> SelectByCust(String custcd);
        IEnumerable<InventoryTx> SelectByShip(String shipcd);

        /// <summary>
        /// These paged overloads have no defaults for maxRows and maxBlock, unlike SelectRelAll and
        /// SelectRel below.
        /// </summary>
        Block<InventoryTx> Select(InventoryCriteria criteria, Int32 index, Int32 maxRows, Int32 maxBlock);
        Block<InventoryTx> Select(Guid token, Int32 index, Int32 maxRows, Int32 maxBlock);
        Block<InventoryTx> SelectByCust(String custcd, Int32 index, Int32 maxRows, Int32 maxBlock);
        Block<InventoryTx> SelectByShip(String shipcd, Int32 index, Int32 maxRows, Int32 maxBlock);

        /// <summary>
        /// Reads transactions for an IMO from a version; to defaults to -1 when omitted.
        /// </summary>
        IEnumerable<InventoryTx> SelectByVer(String imo, Int32 from, Int32 to = -1);
        /// <summary>
        /// include defaults to false.
        /// </summary>
        IEnumerable<InventoryRelTx> SelectRelByTokenId(Guid token, Boolean include = false);

        IEnumerable<InventoryRelTx> SelectRelAll();
        Block<InventoryRelTx> SelectRelAll(Int32 index, Int32 maxRows = 10, Int32 maxBlock = 10);
        IEnumerable<InventoryRelTx> SelectRel(InventoryReqCriteria criteria);
        Block<InventoryRelTx> SelectRel(InventoryReqCriteria criteria, Int32 index, Int32 maxRows = 10, Int32 maxBlock = 10);

        ValidationResult Unnominate(Guid token);

        ValidationResult Unregister(InventoryTx input);
        ValidationResult Unregister(Int32 idx);
        ValidationResult Unregister(IEnumerable<Int32> idx);
        ValidationResult Unregister(Guid token);

        IInventoryService Use(ISchedulerService service);
        IInventoryService Use(IDeploySetUpService service);

        /// <summary>
        /// The builder turns the tuple into bytes, and the resolver maps bytes back to the same
        /// tuple type.
        /// </summary>
        IBuilder<Tuple<Guid, SchedulerArg>, Byte[]> GetBuilder();
        IResolver<Byte[], Tuple<Guid, SchedulerArg>> GetResolver();
    }
}
