/*
 * Creates notification mails and tracks their status. Each event method takes a recipient email, a
 * Holder and an optional refId, and returns an Int32. The events are orders, deploys, ship
 * registration, stock, catalog updates and failures. The failure-type methods also take a
 * NeedFactorCollection. Single returns the MailSendRequest for an Int32 index, and the
 * ChangeStatusAs methods set that record to preparing, sending, complete or failed. Use attaches a
 * byte-array TaskBus and returns the service.
 */
using System;
using System.Collections.Generic;

using Feather.Core;

using Catalog.Service.Domain;

using NetworkRequest = Catalog.Domain.Service.MailSendRequest;

namespace Catalog.Service
{
    public interface INotificationMailService : IDisposable, IAcceptLogger
    {
        INotificationMailService Use(TaskBus<Byte[]> bus);

        NetworkRequest Single(Int32 idx);
        /// <summary>
        /// Returns the mail template configurations, with no filter.
        /// </summary>
        IEnumerable<Catalog.Domain.Service.MailTemplateConfig> SelectTemplate();

        Int32 NonAosOrder(String email, Holder holder, String refId = null);
        Int32 DeployRequest(String email, Holder holder, String refId = null);
        Int32 DeploySuccess(String email, Holder holder, String refId = null);
        Int32 ShipRegSuccess(String email, Holder holder, String refId = null);
        Int32 ShipRegFail(String email, NeedFactorCollection factors, Holder holder, String refId = null);
        Int32 Fail(String email, NeedFactorCollection coll, Holder holder, String refId = null);
        Int32 OrderRequest(String email, Holder holder, String refId = null);
        /// <summary>
        /// This parameter is named refid, not refId, so callers that use named arguments must use
        /// this spelling.
        /// </summary>
        Int32 OrderSuccess(String email, Holder holder, String refid = null);
        Int32 StockReceipt(String email, Holder holder, String refId = null);
        Int32 StockSuccess(String email, Holder holder, String refId = null);
        Int32 CatalogUpdate(String email, Holder holder, String refId = null);

        Int32 StartCatalogUpdate(String email, Holder holder, String refId = null);
        Int32 CompleteCatalogUpdate(String email, Holder holder, String refId = null);

        /// <summary>
        /// Like ShipRegFail and Fail, these take a NeedFactorCollection that describes what was
        /// missing or wrong.
        /// </summary>
        Int32 CatalogUpdateFailure(String email, NeedFactorCollection factors, Holder holder, String refId = null);
        Int32 NoAttachment(String email, NeedFactorCollection factors, Holder holder, String refId = null);

        Boolean ChangeStatusAsPreparing(Int32 idx);
        Boolean ChangeStatusAsSending(Int32 idx);
        /// <summary>
        /// sent is nullable, so a completion can be recorded without a send time.
        /// </summary>
        Boolean ChangeStatusAsComplete(Int32 idx, DateTime? sent);
        /// <summary>
        /// Takes a description string with the failed status.
        /// </summary>
        Boolean ChangeStatusAsFailed(Int32 idx, String desc);
    }
}
