/*
 * Turns one received distribution record into a stored order and its items. Update takes the
 * record's index and loads the record, reads the order file at its path through VslOrderManager,
 * and loads the matching reception header from the reception service. It then draws the next
 * sequence number for today's order number and inserts the order header and every item in one
 * transaction. Update calls the reception service directly, so Use(IDataReceptionTaskService) must
 * run before it; the CatalogCodes passed to the other Use overload are handed to the order reader.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;

using Feather.Core;
using Feather.Core.Net;
using Feather.Messaging;

using Galtalix.Data.Builder;
using Galtalix.Data.Columns;
using Galtalix.Data.Columns.Common;
using Galtalix.Data.Definitions;
using Galtalix.Data.Repository;

using Catalog.Code;
using Catalog.Domain;
using Catalog.Domain.Owner;
using Catalog.Domain.Trade;
using Catalog.Service.Domain;

namespace Catalog.Service.Component {
    /// <summary>
    /// Order process task service module.
    /// </summary>
    public sealed class OrderProcTaskService : SqlUpdateService<Object>, IOrderProcTaskService {
		/// <summary>
		/// Order record criteria.
		/// </summary>
		internal sealed class OrderCriteria : Criteria {
			public OrderCriteria(String ordno, Int32 seqno = -1) {
				// An order number given as null is stored as an empty string, so HasOrderNo treats
				// null and empty the same.
				Storage.SetWhenNull("S0", ordno, String.Empty)
					.SetWhenNull("S1", seqno);
			}
			/// <summary>
			/// Assigns query parameter.
			/// </summary>
			/// <param name="builder">The query builder.</param>
			/// <returns>The assigned instance.</returns>
			protected override SqlQueryBuilder Assign(SqlQueryBuilder builder) {
				// With no order number and a sequence of -1, the criteria add a clause that can
				// never be true (1 = 2), so the query returns no rows instead of the whole table.
				if (None) {
					builder.Where.AddClause(qr => qr.Equals(builder.Text("1"), builder.Text("2")));
					return builder;
				}
				if (HasOrderNo) {
					builder.Where.AddClause(qr => qr.Equals(b => b.Column<OrderCriteria>(o => o.OrderNo), OrderNo));
				}
				// Zero counts as a sequence number here; only negative values are left out of the
				// filter.
				if(HasSeqNo) {
					builder.Where.AddClause(qr => qr.Equals(b => b.Column<OrderCriteria>(o => o.SeqNo), SeqNo));
				}
				return builder;
			}

			[ColumnDefinition("ORD_NUM")]
			internal String OrderNo {
				get { return Storage.Get<String>("S0"); }
			}
			[ColumnDefinition("ORD_SEQ1")]
			internal Int32 SeqNo {
				get { return Storage.Get<Int32>("S1"); }
			}
			internal Boolean HasOrderNo {
				get { return !String.IsNullOrEmpty(OrderNo); }
			}
			internal Boolean HasSeqNo {
				get { return -1 < SeqNo; }
			}
			internal Boolean None {
				get { return !HasOrderNo && !HasSeqNo; }
			}
		} // OrderCriteria
		internal sealed class OrderNoIssuer : IIssuer {
			#region IIssuer Members
			/// <summary>
			/// The argument is ignored. The order number is the current date as yyyyMMdd, so all
			/// orders issued on one day share it and differ only by SeqNo.
			/// </summary>
			public String Issue(Object obj) {
				return String.Format("{0:yyyyMMdd}", DateTime.Now);
			}
			#endregion
		} // OrderNoIssuer
		internal sealed class OrderSeqNoProvider : IRequestVersion, IDisposable {
			/// <summary>
			/// Fallback maximum used when a date has no orders yet, so the first order of a day
			/// gets sequence 4999 + 1 = 5000.
			/// </summary>
			private static readonly Int32 SEQ_NO_MIN = 4999;
			private readonly IDbConnection __sqlconn;
			private readonly TableSchema __schema = TableSchema.New(typeof(OrderInfo), true);
			private OrderSeqNoProvider(IDbConnection sqlconn) {
				__sqlconn = sqlconn;
			}
			public static IRequestVersion New(IDbConnection sqlconn) {
				return new OrderSeqNoProvider(sqlconn);
			}
			#region IRequestVersion Members
			/// <summary>
			/// The next sequence is the current maximum for the requested order number plus one.
			/// For example, if that maximum is 5003, the next is 5004.
			/// </summary>
			public VersionResult Request(VersionRequestor requestor) {
				using (SqlQueryBuilder sql = Sql(requestor)) {
					try {
						return new VersionResult {
							Ref = 0,
							Requestor = requestor,
							Version = V(sql) + 1,
							Success = true
						};
					} catch(Exception) {
						// Any query error yields Success false and Version -1; Update then stores
						// nothing and fails.
						return new VersionResult {
							Ref = -1,
							Requestor = requestor,
							Version = -1,
							Success = false
						};
					}
				}
			}
			public void Dispose() {
			}
			#endregion
			private SqlQueryBuilder Sql(VersionRequestor req) {
				// Builds a query that returns the highest SeqNo for each order number. The HAVING
				// clause keeps only the group whose order number equals the requestor's type code,
				// which is the issued date string.
				var builder = __schema.SelectBuilder("T1", "System.Data.SqlClient");
				builder.Add((b, n) => b.Column<OrderInfo>(o => o.SeqNo).Max("M"), String.Empty);
				builder.UseGroupBy = true;
				builder.GroupBy.Add(
					builder.Column<OrderInfo>(o => o.OrderNo)
				);
				builder.Having.AddClause(qr => qr.Equals(b => b.Column<OrderInfo>(o => o.OrderNo), req.TypeCode));
				return builder;
			}
			private Int32 V(SqlQueryBuilder sql) {
				// When no group matches, the scalar is null and the minimum is used instead.
				return Convert.ToInt32(sql.NewSqlQuery().Scalar<Object>(__sqlconn) ?? SEQ_NO_MIN);
			}
		} // OrderSeqNoProvider
		#region Extensions
		/// <summary>
		/// Primary criteria for order process service.
		/// </summary>
		internal sealed class PKCriteria : Criteria {
			public PKCriteria(Int32 idx) {
			}
			protected override SqlQueryBuilder Assign(SqlQueryBuilder builder) {
				return builder;
			}
		} // PKCriteria
		#endregion

		/// <summary>
		/// Returned by Name and passed to every ValidationResult this service produces.
		/// </summary>
		private static readonly String KEY_NM = "service/task/order";

		private readonly IDataRepository<AOSDistData> __r1;
		private readonly IDataRepository<OrderInfo> __r2;
		private readonly IDataRepository<OrderItem> __r3;
		private readonly ITxObjectDataPersistence __tx1;
		private readonly IRequestVersion __seqNo;
		private readonly IIssuer __issuer = new OrderNoIssuer();

		private CatalogCodes __codes;
		private IDataReceptionTaskService __s1;
		private OrderProcTaskService(IDbConnection sqlconn) : base(sqlconn, null) {
			__r1 = DataRepository.Create<AOSDistData>(sqlconn);
			__r2 = DataRepository.Create<OrderInfo>(sqlconn);
			__r3 = DataRepository.Create<OrderItem>(sqlconn);
			__tx1 = DataRepository.CreateTx(sqlconn);
			__seqNo = OrderSeqNoProvider.New(sqlconn);
		}
		/// <summary>
		/// Gets a new instance of service by sql connection.
		/// </summary>
		/// <param name="sqlconn">The sql connection object.</param>
		/// <returns>A new instance.</returns>
		public static IOrderProcTaskService New(IDbConnection sqlconn) {
			return new OrderProcTaskService(sqlconn);
		}
		/// <summary>
		/// Use instance from IDataReceptationTaskService.
		/// </summary>
		/// <param name="service">An IDataReceptationTaskService instance.</param>
		/// <returns>A service instance.</returns>
		public IOrderProcTaskService Use(IDataReceptionTaskService service) {
			// Both Use overloads store their argument and return this, so configuration calls can
			// be chained after New.
			__s1 = service;
			return this;
		}
		/// <summary>
		/// Use Codes.
		/// </summary>
		/// <param name="codes">The CatalogCodes object.</param>
		/// <returns>A service instance.</returns>
		public IOrderProcTaskService Use(CatalogCodes codes) {
			__codes = codes;
			return this;
		}
		/// <summary>
		/// Selects a order object.
		/// </summary>
		/// <param name="ordNo">Order Number.</param>
		/// <param name="seqNo">Order Sequence No.</param>
		/// <returns>An Order object.</returns>
		public Catalog.Domain.Trade.Order Select(String ordNo, Int32 seqNo) {
			// Header and items are found with the same criteria. Info is null when no order
			// matches.
			return new Catalog.Domain.Trade.Order {
				Info = __r2.Find(new OrderCriteria(ordNo, seqNo)).FirstOrDefault(),
				Items = __r3.Find(new OrderCriteria(ordNo, seqNo))
			};
		}
		/// <summary>
		/// Update object.
		/// </summary>
		/// <param name="input">index no(int32 type object).</param>
		/// <param name="logger">The logger object.</param>
		/// <returns>The execution result.</returns>
		protected override ValidationResult Update(Object input, ILogger logger) {
			// The input must be a boxed Int32; any other type fails at this cast before any lookup
			// runs.
			AOSDistData data = Single((Int32)input);
			if (null == data) {
				// error;
				return ValidationResult.Failure(Name);
			}
			VslOrderManager vomgr = VslOrderManager.New(TransferSource.ReadOnly(data.Path)).Use(__codes);
			AOSRecvData head = __s1.Select(data.PIdx);
			Catalog.Order.VslOrder order = vomgr.ToNonAos();
			// The issued date becomes the requestor's type code. The returned Requestor.TypeCode
			// and Version are then used as the new order's number and sequence.
			VersionResult result = __seqNo.Request(new VersionRequestor(__issuer.Issue(null), null, null));
			if (!result.Success) {
				return ValidationResult.Failure(Name);
			}
			Int32 i = 0;
			try {
				__tx1.BeginTransaction();
				// The inserted header is used below so that each item carries the same order
				// number and sequence.
				OrderInfo info = __tx1.Insert(ToOrderInfo(result.Requestor.TypeCode, result.Version, order, head, data)) as OrderInfo;
				foreach(var item in order.OrderItems) {
					// Items are numbered from 0 in enumeration order, and the parsed items
					// themselves are modified.
					item.ItemNo = i++;
					__tx1.Insert(ToOrderItem(info, item));
				}
				__tx1.Commit();
				if (null != logger) {
					// SeqNo is formatted with at least three digits; a value such as 5000 prints
					// unpadded.
					logger.Trace(String.Format("{0}{1:000} order has been registered.", info.OrderNo, info.SeqNo));
				}
				return ValidationResult.Success(Name);
			} catch (Exception e) {
				// Rolling back discards the header and any items already inserted, so no partial
				// order remains.
				__tx1.Rollback();
				throw e;
			}
		}
		/// <summary>
		/// Disposes the object.
		/// </summary>
		/// <param name="disposing">flag variable.</param>
		protected override void Dispose(Boolean disposing) {
			if (disposing) {
				// Each dispose is wrapped on its own so that a failure in one does not stop the
				// others.
				foreach (IDisposable disposable in new IDisposable[] { __tx1, __r1, __r2, __r3 }) {
					try { disposable.Dispose(); } catch { }
				}
			}
		}
		/// <summary>
		/// Gets service name
		/// </summary>
		protected override String Name {
			get { return KEY_NM; }
		}
		/// <summary>
		/// Here data is the reception header and result is the distribution record. Ship, email and
		/// customer fields come from the header, PIdx comes from the record's index, and voyage,
		/// license and port data come from the parsed order profile.
		/// </summary>
		private OrderInfo ToOrderInfo(String orderNo, Int32 seqNo, Catalog.Order.VslOrder order, AOSRecvData data, AOSDistData result) {
			return new OrderInfo {
				OrderNo = orderNo,
				SeqNo = seqNo,
				PIdx = result.Idx,
				IMO = order.Profile.IMO,
				ShipCode = data.ShipCode,
				ShipName = data.ShipName,
				EmailDisplayName = String.Empty,
				EmailAddr = data.EmailAddr,
				CustName = data.CustName,
				VoyageNo = order.Profile.Voyage,
				LicensePeriod = order.Profile.License,
				ArrivalLatitude = order.Profile.Arrival.Latitude,
				ArrivalLongitude = order.Profile.Arrival.Longitude,
				ArrivalPort = order.Profile.Arrival.Port,
				ETA = order.Profile.Arrival.EstimatedDate,
				DepartureLatitude = order.Profile.Departure.Latitude,
				DepartureLongitude = order.Profile.Departure.Longitude,
				DeparturePort = order.Profile.Departure.Port,
				ETD = order.Profile.Departure.EstimatedDate,
				Status = String.Empty
			};
		}
		/// <summary>
		/// ProductNumber and ItemCode are both filled from the item's Number.
		/// </summary>
		private OrderItem ToOrderItem(OrderInfo info, Catalog.Order.OrderItem item) {
			return new OrderItem {
				OrderNo = info.OrderNo,
				OrderSeqNo = info.SeqNo,
				ItemNo = item.ItemNo,
				ProductNumber = item.Number,
				ProductTitle = (String)item.Title,
				ProductType = item.Type,
				LicensePeriod = item.License,
				ItemCode = item.Number,
				Scale = item.Scale
			};
		}
		private AOSDistData Single(Int32 pk) {
			return __r1.Find(new _Criteria(pk)).FirstOrDefault();
		}
	} // OrderProcTaskService
}
