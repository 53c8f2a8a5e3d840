/*
 * Turns one received record into per-order-type XML files, distribution rows and queue messages,
 * and can undo that work for a parent index. Before Update runs, the Use overloads must supply the
 * repository set, code table and task bus; the issuer defaults to UniqueNameIssuer. Update reads
 * the record's file and asks the order manager which order types it holds. For each type, Process
 * builds a dated path, writes the XML, inserts an AOSDistData row and sends the new row's index to
 * the queue named in that type's ProcessArg. _Criteria supplies the IDX/PIDX filter for every
 * lookup.
 */
using Feather.Core;
using Feather.Core.Net;
using Galtalix.Data;
using Galtalix.Data.Builder;
using Galtalix.Data.Columns.Common;
using Galtalix.Data.Definitions;
using Galtalix.Data.Repository;
using System;
using System.IO;
using System.Data;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Net.Sockets;
using Catalog.Code;
using Catalog.Core;
using Catalog.Domain.Owner;
using Catalog.Service;
using Catalog.Order;
using Feather.Messaging;

namespace Catalog.Service.Component
{
	public sealed class DataDistTaskService : SqlUpdateService<AOSRecvData> , IDataDistTaskService
	{
		/// <summary>
		/// Matches bus queue names against a ProcessArg queue id without regard to case.
		/// </summary>
		private readonly Func<string,string,bool> __eq = ( n1, n2 ) => n1.Equals( n2, StringComparison.InvariantCultureIgnoreCase );
		private static readonly string KEY_NM = "service/task/distributor";

		private IDataRepository<AOSRecvData> __r1;
		private IDataRepository<AOSDistData> __r2;
		private IIssuer __issuer = new UniqueNameIssuer();
		private IRepositorySet __rset;
		private CatalogCodes __codes;
		private TaskBus<byte[]> __busPrc;

		/// <summary>
		/// Both factories below return this same class under different interfaces, so query-only
		/// callers share the constructor and its two repositories.
		/// </summary>
		private DataDistTaskService( IDbConnection sqlconn ) : base( sqlconn )
		{
			__r1 = DataRepository.Create<AOSRecvData>( sqlconn, sqlProviderName: "System.Data.SqlClient" );
			__r2 = DataRepository.Create<AOSDistData>( sqlconn, sqlProviderName: "System.Data.SqlClient" );
		}

		#region IDataDistTaskService 멤버

		public static IDataDistTaskService New( IDbConnection sqlconn ) { return new DataDistTaskService( sqlconn ); }

		public static IDataDistQueryService NewQuery( IDbConnection sqlconn ) { return new DataDistTaskService( sqlconn ); }

		/// <summary>
		/// The argument goes in as the first _Criteria value, so it is matched against the IDX
		/// column of the received table; -1 leaves PIDX unfiltered.
		/// </summary>
		public AOSRecvData SelectRefByPIdx( Int32 pidx )
		{
			return __r1.Find( new _Criteria( pidx, -1 ) ).FirstOrDefault();
		}

		public AOSDistData Select( Int32 idx ) { return __r2.Find( new _Criteria( idx, -1 ) ).FirstOrDefault(); }

		/// <summary>
		/// Returns every distribution row whose PIDX equals pidx, which is the set Rollback
		/// removes.
		/// </summary>
		public IEnumerable<AOSDistData> SelectByPIdx( Int32 pidx ) { return __r2.Find( new _Criteria( -1, pidx ) ); }

		public IDataDistTaskService Use( IRepositorySet set )
		{
			__rset = set;
			return this;
		}

		/// <summary>
		/// A null argument restores a new default issuer, so GetPath never sees a null issuer after
		/// this call.
		/// </summary>
		public IDataDistTaskService Use( IIssuer issuer = null )
		{
			__issuer = issuer ?? new UniqueNameIssuer();
			return this;
		}

		public IDataDistTaskService Use( TaskBus<byte[]> bus )
		{
			__busPrc = bus;
			return this;
		}

		public IDataDistTaskService Use( CatalogCodes codes )
		{
			__codes = codes;
			return this;
		}

		public ValidationResult Rollback( Int32 pidx )
		{
			// With no rows for pidx there is nothing to undo, and the call succeeds without
			// opening a transaction.
			var items = __r2.Find( new _Criteria( -1, pidx ) ).ToArray();
			if( !items.Any() ) return ValidationResult.Success( Name );

			using( var tx = DataRepository.CreateTx( Connection ) ) {
				try {
					tx.BeginTransaction();
					foreach( var item in items ) {
						// A failed file delete is swallowed so the row is still deleted. Files are
						// removed outside the transaction and are not restored if it later rolls
						// back.
						try { File.Delete( item.Path ); }
						catch( Exception ) { }
						tx.Delete( item );
					}
					tx.Commit();
					return ValidationResult.Success( Name );
				}
				catch( Exception err ) {
					// Any failure while deleting rows or committing undoes all row deletions and
					// reports Failure under this service's name.
					tx.Rollback();
					Logger.Exception( err.StackTrace );
					return ValidationResult.Failure( Name );
				}
			}
		}

		#endregion

		#region SqlUpdateService 멤버

		/// <summary>
		/// Types are processed in the order GetAvailables yields them, and the first failing one
		/// ends the loop. Its result is returned, while types already done keep their files, rows
		/// and sent messages. Example: with three types, if the second fails, only the first has
		/// output.
		/// </summary>
		protected override ValidationResult Update( AOSRecvData fnd, ILogger logger )
		{
			ValidationResult result = null;

			var src = TransferSource.ReadOnly( fnd.Path );
			if( !( result = src.Validate() ).Valid ) return result;

			var proc = VslOrderManager.New( src ).Use( __codes );
			foreach( var type in proc.GetAvailables() ) {
				if( !( result = Process( fnd.Idx, proc, ProcessArg.Get( type ) ) ).Valid ) return result;
			}

			return ValidationResult.Success( Name );
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing ) {
				// Disposes only the two repositories, and errors are ignored so one failure does
				// not skip the other.
				foreach( var ds in new IDisposable[] { __r1, __r2 } ) {
					if( ds != null ) {
						try { ds.Dispose(); }
						catch { }
					}
				}
			}
		}

		#endregion

		private ValidationResult Process( Int32 pidx, VslOrderManager vslord, ProcessArg arg )
		{
			ValidationResult result = null;

			// The repository key picks a folder from the injected set; the type code goes into the
			// file name so types sharing a key do not collide.
			String path = GetPath( __rset.Get( arg.RepositoryKey ), pidx, arg.TypeCode );
			if( ( result = vslord.ToXml( TransferSource.Writable( path ), arg.OrderType ) ).Valid ) {
				var item = GetResult( pidx, path, arg.TypeCode );
				if( ( result = Insert( item, arg.QueueId ) ).Valid ) return ValidationResult.Success( Name );
				else return result;
			}
			else return result;
		}

		private AOSDistData GetResult( Int32 pidx, String path, String typecd = "000" )
		{
			// Idx -1 marks an unsaved row; the repository assigns the real index on insert, which
			// Insert reads back.
			return new AOSDistData() {
				Idx = -1,
				PIdx = pidx,
				Path = path,
				Type = typecd,
				ProcStatus = "000",
				ProcTime = DateTime.Now,
				RegDate = DateTime.Now
			};
		}

		private ValidationResult Insert( AOSDistData instance, String queue )
		{
			// Success needs both a positive database index and a send accepted by a queue whose
			// name matches. The message body is the four-byte BitConverter form of the index, in
			// machine byte order. For example, on a little-endian machine 258 becomes 02 01 00 00.
			Int32 idx = __r2.Insert( instance ).Idx;
			if( 0 < idx ) {
				if( __busPrc.Send( BitConverter.GetBytes( idx ), n => __eq( n, queue ) ) ) return ValidationResult.Success( Name );
				else return ValidationResult.Failure( Name ).Append( string.Format( "{0} 으로 메시지 전송 실패", queue ) );
			}
			else {
				return ValidationResult.Failure( Name ).Append( "분산 결과 데이터베이스 저장 실패" );
			}
		}

		private String GetPath( IRepositoryHandler parent, Int32 pidx, String typecd = "000" )
		{
			// Each day gets a subfolder named by the eight-digit year-month-day date. The create
			// result is ignored, so a path is returned whether the folder was just created or
			// already existed.
			var hnd = parent.New( DateTime.Now.ToString( "yyyyMMdd" ) ).NewRepository();
			if( hnd.CreateRepository() ) { ; }
			return hnd.GetPath( __issuer.Issue( new Object[] { typecd, pidx } ) );
		}

		protected override String Name
		{
			get { return KEY_NM; }
		}

		#region

		internal sealed class UniqueNameIssuer : IIssuer
		{
			public UniqueNameIssuer() { ; }

			/// <summary>
			/// obj must be an Object[]; elements are joined by underscores in their ToString form.
			/// </summary>
			private String Join( Object arg ) { return String.Join( "_", ( arg as Object[] ).Select( o => o.ToString() ) ); }

			/// <summary>
			/// Example: { "001", 42 } becomes "ORD_001_42.xml". ChangeExtension replaces anything
			/// after the last dot, so an element containing a dot would lose its tail.
			/// </summary>
			public String Issue( Object obj ) { return "ORD_" + Path.ChangeExtension( Join( obj ), ".xml" ); }
		}

		/// <summary>
		/// Holds fixed per-order-type settings: queue name, repository key, type code and order
		/// type. The static constructor builds five instances and indexes them by OrderType. Aos
		/// and NonAos share the "data_order" key and are told apart by type code.
		/// </summary>
		internal sealed class ProcessArg
		{
			private String __queid;
			private String __rkey;
			private String __typecd = "000";
			private OrderType __ordType = OrderType.None;

			public ProcessArg() { ; }

			public String QueueId { get { return __queid; } }

			public String RepositoryKey { get { return __rkey; } }

			public String TypeCode { get { return __typecd; } }

			public OrderType OrderType { get { return __ordType; } }

			static ProcessArg()
			{
				__aos = new ProcessArg() {
					__queid = "qe_recv_aos_req",
					__rkey = "data_order",
					__typecd = "001",
					__ordType = OrderType.Aos
				};
				__order = new ProcessArg() {
					__queid = "qe_recv_order_req",
					__rkey = "data_order",
					__typecd = "002",
					__ordType = OrderType.NonAos
				};
				__req = new ProcessArg() {
					__queid = "qe_recv_update_req",
					__rkey = "data_req",
					__typecd = "003",
					__ordType = OrderType.Request
				};
				__stock = new ProcessArg() {
					__queid = "qe_recv_stock_req",
					__rkey = "data_stock",
					__typecd = "004",
					__ordType = OrderType.Stock
				};
				__registration = new ProcessArg() {
					__queid = "qe_recv_reg_req",
					__rkey = "ship_reg",
					__typecd = "005",
					__ordType = OrderType.Registration
				};

				__indexes = new Dictionary<OrderType, ProcessArg>();
				__indexes.Add( OrderType.Aos, __aos );
				__indexes.Add( OrderType.NonAos, __order );
				__indexes.Add( OrderType.Request, __req );
				__indexes.Add( OrderType.Stock, __stock );
				__indexes.Add( OrderType.Registration, __registration );
			}

			internal static readonly ProcessArg __aos;
			internal static readonly ProcessArg __order;
			internal static readonly ProcessArg __req;
			internal static readonly ProcessArg __stock;
			internal static readonly ProcessArg __registration;

			private static readonly IDictionary<OrderType,ProcessArg> __indexes;

			/// <summary>
			/// Throws KeyNotFoundException for OrderType.None or any type not added in the static
			/// constructor.
			/// </summary>
			public static ProcessArg Get( OrderType ordtype ) { return __indexes[ ordtype ]; }

			public static ProcessArg Aos { get { return __aos; } }

			public static ProcessArg NonAos { get { return __order; } }

			public static ProcessArg Request { get { return __req; } }

			public static ProcessArg Stock { get { return __stock; } }

			public static ProcessArg Registration { get { return __registration; } }
		}

		#endregion
	}

	/// <summary>
	/// A value of -1 means unset, and 0 counts as set because the checks are -1 &lt; value.
	/// </summary>
	[Serializable]
	sealed class _Criteria : Criteria
	{
		public _Criteria( Int32 idx = -1, Int32 pidx = -1 )
		{
			Storage.SetWhenNull( "S1", idx ).SetWhenNull( "S0", pidx );
		}

		protected override SqlQueryBuilder Assign( SqlQueryBuilder builder )
		{
			// With neither value set, the clause compares the text 1 with 2, which never matches.
			// An empty criteria therefore returns no rows rather than the whole table.
			if( None ) {
				builder.Where.AddClause( qr => qr.Equals( builder.Text( "1" ), builder.Text( "2" ) ) );
				return builder;
			}

			if( HasIdx ) {
				builder.Where.AddClause( ( qr ) => qr.Equals( b => b.Column<_Criteria>( o => o.Idx ), Idx ) );
			}

			if( HasPIdx ) {
				builder.Where.AddClause( ( qr ) => qr.Equals( b => b.Column<_Criteria>( o => o.PIdx ), PIdx ) );
			}
			return builder;
		}

		[ColumnDefinition( "IDX" )]
		internal Int32 Idx { get { return Storage.Get<Int32>( "S1", -1 ); } }

		[ColumnDefinition( "PIDX" )]
		internal Int32 PIdx { get { return Storage.Get<Int32>( "S0", -1 ); } }

		internal Boolean None { get { return !HasIdx && !HasPIdx; } }

		internal Boolean HasIdx { get { return -1 < Idx; } }

		internal Boolean HasPIdx { get { return -1 < PIdx; } }
	}
}
