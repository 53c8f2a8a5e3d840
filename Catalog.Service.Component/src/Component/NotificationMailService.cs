using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Feather.Core;

using Galtalix.Common.Utils;
using Galtalix.Data.Builder;
using Galtalix.Data.Columns.Common;
using Galtalix.Data.Definitions;
using Galtalix.Data.Repository;

using Catalog.Code;
using Catalog.Domain;
using Catalog.Domain.Service;
using Catalog.Service.Domain;

namespace Catalog.Service.Component {
	/// <summary>
	/// Describes notification mail service schema.
	/// </summary>
	public sealed class NotificationMailService : INotificationMailService, IDisposable, IAcceptLogger {
		private bool __disposed;
		private ILogger __logger;
		/// <summary>
		/// Set only through Use; when it stays null, Register stores the request but writes no log
		/// row and queues nothing.
		/// </summary>
		private TaskBus<byte[]> __bus;
		private readonly IDbConnection __sqlconn;
		private readonly IDataRepository<MailSendRequest> __r1;
		private readonly IDataRepository<MailSendResult> __r2;
		private readonly IDataRepository<MailTemplateConfig> __r3;
		/// <summary>
		/// Criteria for mail templates in use.
		/// </summary>
		[Serializable]
		internal sealed class UseYNCrieria : Criteria {
			/// <summary>
			/// Constructs a new instance.
			/// </summary>
			public UseYNCrieria() {
			}
			/// <summary>
			/// Assigns query parameter.
			/// </summary>
			/// <param name="builder">The query builder.</param>
			/// <returns>The assigned instance.</returns>
			protected override SqlQueryBuilder Assign(SqlQueryBuilder builder) {
				// Only templates whose InUse column holds exactly "Y" are returned; any other
				// value, including lowercase or null, is excluded.
				builder.Where.AddClause(qr => qr.Equals(b => b.Column<MailTemplateConfig>(o => o.InUse), "Y"));
				return builder;
			}
		} // UseYNCrieria
		/// <summary>
		/// Primary criteria for notification mail service.
		/// </summary>
		[Serializable]
		public sealed class PKCriteria : Criteria {
			/// <summary>
			/// Constructs a new instance.
			/// </summary>
			/// <param name="idx">The pk.</param>
			public PKCriteria(int idx) {
				// SetWhenNull keeps the first value stored under "S0"; Idx falls back to -1 when
				// nothing is stored.
				Storage.SetWhenNull("S0", idx);
			}
			/// <summary>
			/// Assigns query parameter.
			/// </summary>
			/// <param name="builder">The query builder.</param>
			/// <returns>The assigned instance.</returns>
			protected override SqlQueryBuilder Assign(SqlQueryBuilder builder) {
				builder.Where.AddClause(qr => qr.Equals(b => b.Column<MailSendRequest>(o => o.Idx), Idx));
				return builder;
			}
			internal int Idx {
				get { return Storage.Get("S0", -1); }
			}
			internal Boolean HasIdx {
				// A negative index counts as absent, so -1 means no key was given.
				get { return -1 < Idx; }
			}
		} // PKCriteria
		/// <summary>
		/// All three repositories share the one connection, which Dispose closes after disposing
		/// them.
		/// </summary>
		private NotificationMailService(IDbConnection sqlconn) {
			__sqlconn = sqlconn;
			__r1 = DataRepository.Create<MailSendRequest>(__sqlconn);
			__r2 = DataRepository.Create<MailSendResult>(__sqlconn);
			__r3 = DataRepository.Create<MailTemplateConfig>(__sqlconn);
		}
		/// <summary>
		/// Gets a new instance.
		/// </summary>
		/// <param name="sqlconn">The connection object.</param>
		/// <returns>The service instance.</returns>
		public static NotificationMailService New(IDbConnection sqlconn) {
			return new NotificationMailService(sqlconn);
		}
		/// <summary>
		/// Use Bus.
		/// </summary>
		/// <param name="bus">The Bus object.</param>
		/// <returns>A service instance.</returns>
		public INotificationMailService Use(TaskBus<byte[]> bus) {
			__bus = bus;
			return this;
		}
		/// <summary>
		/// Selects a single <see cref="MailSendRequest"/> row.
		/// </summary>
		/// <param name="idx">The index column.</param>
		/// <returns>The single <see cref="MailSendRequest"/> instance.</returns>
		public MailSendRequest Single(int idx) {
			return __r1.Find(new PKCriteria(idx)).FirstOrDefault();
		}
		/// <summary>
		/// Selects mail template configuration objects.
		/// </summary>
		/// <returns>The found <see cref="MailTemplateConfig"/> instances.</returns>
		public IEnumerable<MailTemplateConfig> SelectTemplate() {
			return __r3.Find(new UseYNCrieria());
		}
		/// <summary>
		/// Requests for non-aos's order or request.
		/// <para>Request code is "111".</para>
		/// </summary>
		/// <param name="email">E-Mail address</param>
		/// <param name="holder">The worker.</param>
		/// <param name="refId">Reference key.</param>
		/// <returns>The request index.</returns>
		public int NonAosOrder(String email, Holder holder, String refId = null) {
			return Register("111", refId, String.Empty, email, holder);
		}
		/// <summary>
		/// Requests for order or request.
		/// <para>Request code is "110".</para>
		/// </summary>
		/// <param name="email">E-Mail address</param>
		/// <param name="holder">The worker.</param>
		/// <param name="refId">Reference key.</param>
		/// <returns>The request index.</returns>
		public int OrderRequest(String email, Holder holder, String refId = null) {
			return Register("110", refId, String.Empty, email, holder);
		}
		/// <summary>
		/// Completes the registration of an order or request.
		/// <para>Request type code is "120".</para>
		/// </summary>
		/// <param name="email">E-Mail addresses to send.</param>
		/// <param name="holder">Reg-worker data.</param>
		/// <param name="refid">Reference key.</param>
		/// <returns>Request sequence number. -1: error.</returns>
		public int OrderSuccess(String email, Holder holder, String refid = null) {
			return Register("120", refid, null, email, holder);
		}
		/// <summary>
		/// Completes the deployment of an order or request.
		/// <para>Request type code is "210".</para>
		/// </summary>
		/// <param name="email">E-Mail addresses to send.</param>
		/// <param name="holder">Reg-worker data.</param>
		/// <param name="refId">Reference key.</param>
		/// <returns>Request sequence number. -1: error.</returns>
		public int DeploySuccess(String email, Holder holder, String refId = null) {
			return Register("210", refId, null, email, holder);
		}
		/// <summary>
		/// Request the Deloyment of an order or request.
		/// <para>Request type code is "220".</para>
		/// </summary>
		/// <param name="email">E-Mail addresses to send.</param>
		/// <param name="holder">Reg-worker data.</param>
		/// <param name="refId">Reference key.</param>
		/// <returns>Request sequence number. -1: error.</returns>
		public int DeployRequest(String email, Holder holder, String refId = null) {
			return Register("220", refId, null, email, holder);
		}
		/// <summary>
		/// Completes the shipping process.
		/// <para>Request type code is "330".</para>
		/// </summary>
		/// <param name="email">E-Mail addresses to send.</param>
		/// <param name="holder">Reg-worker data.</param>
		/// <param name="refId">Reference key.</param>
		/// <returns>Request sequence number. -1: error.</returns>
		public int ShipRegSuccess(String email, Holder holder, String refId = null) {
			return Register("330", refId, null, email, holder);
		}
		/// <summary>
		/// Notifies that there is a problem for shipping process.
		/// <para>Request type code is "340".</para>
		/// </summary>
		/// <param name="email">E-Mail addresses to send.</param>
		/// <param name="coll">The need factor collection.</param>
		/// <param name="holder">Reg-worker data.</param>
		/// <param name="refId">Reference key.</param>
		/// <returns>Request sequence number. -1: error.</returns>
		public int ShipRegFail(String email, NeedFactorCollection coll, Holder holder, String refId = null) {
			// A null collection is serialized as an empty one, so RefData always holds XML for
			// this type.
			return Register("340", refId, XmlSerializerUtil<NeedFactorCollection>.New().ToXml(coll ?? new NeedFactorCollection()), email, holder);
		}
		/// <summary>
		/// Notifies that there is a problem for processing.
		/// <para>Request type code is "910".</para>
		/// </summary>
		/// <param name="email">E-Mail addresses to send.</param>
		/// <param name="coll">The need factor collection.</param>
		/// <param name="holder">Reg-worker data.</param>
		/// <param name="refId">Reference key.</param>
		/// <returns>Request sequence number. -1: error.</returns>
		public int Fail(String email, NeedFactorCollection coll, Holder holder, String refId = null) {
			return Register("910", refId, XmlSerializerUtil<NeedFactorCollection>.New().ToXml(coll ?? new NeedFactorCollection()), email, holder);
		}
		/// <summary>
		/// Notifies that attachment file can not found.
		/// <para>Request type code is "112".</para>
		/// </summary>
		/// <param name="email">E-Mail addresses to send.</param>
		/// <param name="coll">The need factor collection.</param>
		/// <param name="holder">Reg-worker data.</param>
		/// <param name="refId">Reference key.</param>
		/// <returns>Request sequence number. -1: error.</returns>
		public int NoAttachment(String email, NeedFactorCollection coll, Holder holder, String refId = null) {
			return Register("112", refId, XmlSerializerUtil<NeedFactorCollection>.New().ToXml(coll ?? new NeedFactorCollection()), email, holder);
		}
		/// <summary>
		/// Completes the receiption of stock data.
		/// <para>Request type code is "310".</para>
		/// </summary>
		/// <param name="email">E-Mail addresses to send.</param>
		/// <param name="holder">Reg-worker data.</param>
		/// <param name="refId">Reference key.</param>
		/// <returns>Request sequence number. -1: error.</returns>
		public int StockReceipt(String email, Holder holder, String refId = null) {
			return Register("310", refId, null, email, holder);
		}
		/// <summary>
		/// Completes the registration of stock data.
		/// <para>Request type code is "320".</para>
		/// </summary>
		/// <param name="email">E-Mail addresses to send.</param>
		/// <param name="holder">Reg-worker data.</param>
		/// <param name="refId">Reference key.</param>
		/// <returns>Request sequence number. -1: error.</returns>
		public int StockSuccess(String email, Holder holder, String refId = null) {
			return Register("320", refId, null, email, holder);
		}
		/// <summary>
		/// Catalog update notification. Just send.
		/// </summary>
		/// <param name="email">E-Mail addresses to send.</param>
		/// <param name="holder">Reg-worker data.</param>
		/// <param name="refId">Reference key.</param>
		/// <returns>Request sequence number. -1: error.</returns>
		public Int32 CatalogUpdate(String email, Holder holder, String refId = null) {
			return Register("410", refId, null, email, holder);
		}
		/// <summary>
		/// Start catalog updating. Just send.
		/// </summary>
		/// <param name="email">E-Mail addresses to send.</param>
		/// <param name="holder">Reg-worker data.</param>
		/// <param name="refId">Reference key.</param>
		/// <returns>Request sequence number. -1: error.</returns>
		public int StartCatalogUpdate(String email, Holder holder, String refId = null) {
			return Register("420", refId, null, email, holder);
		}
		/// <summary>
		/// Complete catalog updating. Just send.
		/// </summary>
		/// <param name="email">E-Mail addresses to send.</param>
		/// <param name="holder">Reg-worker data.</param>
		/// <param name="refId">Reference key.</param>
		/// <returns>Request sequence number. -1: error.</returns>
		public Int32 CompleteCatalogUpdate(String email, Holder holder, String refId = null) {
			return Register("430", refId, null, email, holder);
		}
		/// <summary>
		/// Catalog update failure notification. Accepts failure infomations with NeedFactorCollection instance. Just send.
		/// </summary>
		/// <param name="email">E-Mail address.</param>
		/// <param name="factors">NeedFactorCollection instance.</param>
		/// <param name="holder">Reg-worker data.</param>
		/// <param name="refId">Reference key.</param>
		/// <returns>Request sequence number. -1: error.</returns>
		public Int32 CatalogUpdateFailure(String email, NeedFactorCollection factors, Holder holder, String refId = null) {
			// Unlike the other register methods, serialization and insert failures here are
			// caught, logged and reported as -1 instead of being thrown.
			try {
				String reftext = XmlSerializerUtil<NeedFactorCollection>.New().ToXml(factors);

				return Register("440", refId, reftext, email, holder);
			} catch (Exception e) {
				if (null != __logger) {
					// Only the stack trace text is logged, not the exception message.
					__logger.Exception(e.StackTrace);
				}
				return -1; // error
			}
		}		
		/// <summary>
		/// Change status to "sent".
		/// </summary>
		/// <param name="idx">The request sequence number.</param>
		/// <param name="sent">The sent time.</param>
		/// <returns>true if success; otherwise false.</returns>
		public Boolean ChangeStatusAsComplete(Int32 idx, DateTime? sent) {
			// The given sent time is also written to the request's SentDate; passing null clears
			// it.
			return ChangeState(idx, "201", sent);
		}
		/// <summary>
		/// Change status as failed.
		/// </summary>
		/// <param name="idx">The request seqno.</param>
		/// <param name="desc">The description for failure.</param>
		/// <returns>true if success; otherwise, return false.</returns>
		public Boolean ChangeStatusAsFailed(Int32 idx, String desc) {
			// SentDate is reset to null when a request is marked failed; the reason goes only into
			// the log row.
			return ChangeState(idx, "902", null, desc);
		}
		/// <summary>
		/// Change status as preparing.
		/// </summary>
		/// <param name="idx">The request seqno.</param>
		/// <returns>true if success; otherwise false.</returns>
		public Boolean ChangeStatusAsPreparing(Int32 idx) {
			// "102" is the same status Register assigns to new requests.
			return ChangeState(idx, "102", null);
		}
		/// <summary>
		/// Change status as sending.
		/// </summary>
		/// <param name="idx">The request seqno.</param>
		/// <returns>true if success; otherwise false.</returns>
		public Boolean ChangeStatusAsSending(Int32 idx) {
			return ChangeState(idx, "103", null);
		}
		/// <summary>
		/// Disposes the instance.
		/// </summary>
		public void Dispose() {
			// The flag is set in finally so a second call does nothing even if the first one
			// threw.
			if (!__disposed) {
				try {
					Dispose(true);
				} finally {
					__disposed = true;
				}
			}
		}
		/// <summary>
		/// Returns false when no request has this index. Update runs before the log insert, so the
		/// status can change even when logging fails and the method returns false.
		/// </summary>
		private Boolean ChangeState(Int32 idx, String status, DateTime? sent, String desc = null) {
			MailSendRequest request = __r1.Find(new PKCriteria(idx)).FirstOrDefault();
			if (null == request) {
				return false;
			}
			request.Status = status;
			request.SentDate = sent;
			// Every status change overwrites SentDate, so callers other than
			// ChangeStatusAsComplete clear it.
			return __r1.Update(request) && 0 < RegisterLog(idx, status, sent, desc);
		}
		private Int32 RegisterLog(Int32 idx, String status, DateTime? sent, String desc = null) {
			// Idx -1 marks a new row; the repository's Insert returns the stored row with its
			// assigned index.
			MailSendResult result = new MailSendResult {
				Idx = -1,
				SendRequestId = idx,
				ProcessTime = DateTime.Now,
				Status = status,
				Description = desc ?? String.Empty
			};
			return __r2.Insert(result).Idx;
		}
		/// <summary>
		/// New requests always start at status "102". The holder must not be null, because its Id
		/// and IP are read without a check.
		/// </summary>
		private Int32 Register(String type, String refId, String refData, String email, Holder holder) {
			var request = new MailSendRequest {
				Idx = -1,
				MailType = type,
				EmailAddrString = email,
				RefId = refId,
				RefData = refData,
				Status = "102",
				RegId = holder.Id,
				RegIP = holder.IP,
				RegDate = DateTime.Now
			};
			// A non-positive index means the insert produced no usable key; nothing is logged or
			// queued then.
			Int32 reqno = __r1.Insert(request).Idx;
			if(0 < reqno && null != __bus) {
				// A failed log insert does not stop the request from being queued.
				if (!(0 < RegisterLog(reqno, "102", DateTime.Now))) {
					// register error
				}
				// The bus carries only the request index as the 4 bytes of BitConverter in machine
				// byte order, so the receiver must decode it the same way. The index is returned
				// even if Send fails.
				if(__bus.Send(BitConverter.GetBytes(reqno))) {
					if (null != __logger) {
						__logger.Trace(String.Format("#{0} Request for Notification mail.", reqno));
					}
				}
			}
			return reqno;
		}
		private void Dispose(Boolean disposing) {
			if (disposing) {
				// Each repository is disposed on its own, so one failure does not stop the rest.
				foreach (IDisposable disposable in new IDisposable[] { __r1, __r2, __r3 }) {
					if (null != disposable) {
						try {
							disposable.Dispose();
						} catch {
						}
					}
				}
			}
			try {
				// Closing runs even when disposing is false, and any error is swallowed.
				__sqlconn.Close();
			} catch { }
		}
		#region IAcceptLogger Members		
		void IAcceptLogger.Accept(ILogger logger) {
			__logger = logger;
		}
		#endregion
	} // NotificationMailService
}
