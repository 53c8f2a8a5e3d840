/*
 * Answers read-only lookups over six scheduler tables, each through its own repository opened on
 * the shared connection in the constructor. Most lookups return null or an empty array for
 * non-positive indexes or null criteria without touching the database. The nested criteria classes
 * build the WHERE clauses for periodic targets, package file names and version indexes. Dispose
 * releases the repositories but leaves the connection to its owner.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Galtalix.Data.Columns;
using Galtalix.Data.Columns.Common;
using Catalog.Core;
using Feather.Core;
using Galtalix.Data;
using Galtalix.Data.Repository;
using Catalog.Domain.Scheduler;
using Catalog.Code;
using Feather.Core.Net;
using Galtalix.Data.Builder;
using Catalog.Domain.Owner;

namespace Catalog.Service.Component
{
	internal sealed class SchedulerQuery : ISchedulerQuery
	{
		private CatalogCodes __codes;
		private ILogger __logger;
		private IDbConnection __sqlconn;
		private IDataRepository<SendRequest> __r1;
		private IDataRepository<SendRequestPackage> __r2;
		private IDataRepository<SendRequestShip> __r3;
		private IDataRepository<SendRequestVersion> __r4;
		private IDataRepository<SendRequestProcStatus> __r5;
		private IDataRepository<SentVersion> __r6;

		#region Constructor

		private SchedulerQuery( IDbConnection sqlconn, CatalogCodes codes )
		{
			__sqlconn = sqlconn;
			// The code table is read only by SelectPeriodicTargets to get the periodic and wait
			// codes.
			__codes = codes;
			__r1 = DataRepository.Create<SendRequest>( __sqlconn, sqlProviderName: "System.Data.SqlClient" );
			__r2 = DataRepository.Create<SendRequestPackage>( __sqlconn, sqlProviderName: "System.Data.SqlClient" );
			__r3 = DataRepository.Create<SendRequestShip>( __sqlconn, sqlProviderName: "System.Data.SqlClient" );
			__r4 = DataRepository.Create<SendRequestVersion>( __sqlconn, sqlProviderName: "System.Data.SqlClient" );
			__r5 = DataRepository.Create<SendRequestProcStatus>( __sqlconn, sqlProviderName: "System.Data.SqlClient" );
			__r6 = DataRepository.Create<SentVersion>( __sqlconn, sqlProviderName: "System.Data.SqlClient" );
		}

		#endregion

		public static ISchedulerQuery New( IDbConnection sqlconn, CatalogCodes codes ) { return new SchedulerQuery( sqlconn, codes ); }

		#region IAcceptLogger 멤버

		void IAcceptLogger.Accept( ILogger proxy )
		{
			// Implemented explicitly, so the logger is set only through an IAcceptLogger
			// reference.
			__logger = proxy;
		}

		#endregion

		public SendRequest SelectRequest( Int32 reqIdx ) { return __r1.Find( new SchedulerCriteria( reqIdx, -1 ) ).FirstOrDefault(); }

		public IEnumerable<SendRequest> SelectRequest( SendRequestCriteria criteria )
		{
			// A null criteria yields an empty array here, unlike the paged overload, which returns
			// every row for null.
			if( criteria == null ) return new SendRequest[ 0 ];
			return __r1.Find( criteria );
		}

		public Block<SendRequest> SelectRequest( SendRequestCriteria criteria, Int32 index = 0, Int32 maxRows = 10, Int32 maxBlock = 10 )
		{
			if( criteria == null ) return __r1.FindAll( index, maxRows, maxBlock );
			return __r1.Find( criteria, index, maxRows, maxBlock );
		}

		/// <summary>
		/// Passing null makes the paged overload call FindAll, giving every request page by page.
		/// </summary>
		public Block<SendRequest> SelectRequestAll( Int32 index = 0, Int32 maxRows = 10, Int32 maxBlock = 10 ) => SelectRequest( null, index, maxRows, maxBlock );

		public SendRequestPackage SelectReqPackageByIdx( Int32 idx )
		{
			// Non-positive indexes return null without a query; the index goes in as the second
			// criteria value.
			if( 0 >= idx ) return null;
			return __r2.Find( new SchedulerCriteria( -1, idx ) ).FirstOrDefault();
		}

		public SendRequestPackage SelectReqPackageByFileName( String filename )
		{
			// The guard is required: SendPackageCriteria adds no clause for an empty name, so the
			// query would otherwise return an arbitrary package.
			if( String.IsNullOrEmpty( filename ) ) return null;
			return __r2.Find( new SendPackageCriteria( filename ) ).FirstOrDefault();
		}

		public IEnumerable<SendRequestPackage> SelectReqPackageByReqIdx( Int32 reqIdx )
		{
			if( 0 >= reqIdx ) return new SendRequestPackage[ 0 ];
			return __r2.Find( new SchedulerCriteria( reqIdx, -1 ) );
		}

		public IEnumerable<SendRequestProcStatus> SelectReqProc( Int32 reqIdx, Int32 vslIdx = -1 )
		{
			// The query runs when either index is positive; both values, including a non-positive
			// one, go to the criteria as given.
			if( 0 >= reqIdx && 0 >= vslIdx ) return new SendRequestProcStatus[ 0 ];
			return __r5.Find( new SchedulerCriteria( reqIdx, vslIdx ) );
		}

		public Block<SendRequestProcStatus> SelectReqProcByBlock( Int32 reqIdx, Int32 vslIdx = -1, Int32 index = 0, Int32 maxRows = 10, Int32 maxBlock = 10 )
		{
			// Returns an empty block with zero counts only when neither index is positive, as the
			// non-paged form does.
			if( 0 >= reqIdx && 0 >= vslIdx ) return new Block<SendRequestProcStatus>( 0, 0, new SendRequestProcStatus[0] );
			return __r5.Find( new SchedulerCriteria( reqIdx, vslIdx ), index, maxRows, maxBlock );
		}

		public SendRequestShip SelectReqShipByIdx( Int32 idx )
		{
			if( 0 >= idx ) return null;
			return __r3.Find( new SchedulerCriteria( -1, idx ) ).FirstOrDefault();
		}

		public IEnumerable<SendRequestShip> SelectReqShipByReqIdx( Int32 reqIdx )
		{
			if( 0 >= reqIdx ) return new SendRequestShip[ 0 ];
			return __r3.Find( new SchedulerCriteria( reqIdx, -1 ) );
		}

		public IEnumerable<SendRequestVersion> SelectReqVersionByIdx( Int32 idx )
		{
			if( 0 >= idx ) return new SendRequestVersion[ 0 ];
			// Matches the version row's own Idx column, not the request index used by
			// SelectReqVersionByReqIdx.
			return __r4.Find( new SendVersionCriteria( idx ) );
		}

		public IEnumerable<SendRequestVersion> SelectReqVersionByReqIdx( Int32 reqIdx )
		{
			if( 0 >= reqIdx ) return new SendRequestVersion[ 0 ];
			return __r4.Find( new SchedulerCriteria( reqIdx, -1 ) );
		}

		public IEnumerable<SentVersion> SelectReqShip( SentVersionCriteria criteria )
		{
			// Null criteria returns an empty array; otherwise rows come from the sent-version
			// repository.
			if( criteria == null ) return new SentVersion[ 0 ];
			return __r6.Find( criteria );
		}

		/// <summary>
		/// Selects requests whose type is the periodic code and whose status is the wait code. The
		/// codes passed to New must not be null.
		/// </summary>
		public IEnumerable<SendRequest> SelectPeriodicTargets() => __r1.Find( new PeriodicScheduleCriteria( __codes.SchedulerTypes, __codes.SchedulerStatusTypes ) );

		#region IDisposable 멤버

		public void Dispose()
		{
			// Errors are swallowed per repository, so one failing Dispose does not stop the rest.
			foreach( var dt in new IDisposable[] { __r1, __r2, __r3, __r4, __r5, __r6 } ) {
				if( dt == null ) continue;
				try { dt.Dispose(); }
				catch { ; }
			}
		}

		#endregion

		#region Sub

		[Serializable]
		class PeriodicScheduleCriteria : Criteria
		{
			private readonly SchedulerTypes __types;
			private readonly SchedulerStatusTypes __status;

			public PeriodicScheduleCriteria( SchedulerTypes types, SchedulerStatusTypes status )
			{
				__types = types;
				__status = status;
			}

			protected override Galtalix.Data.Builder.SqlQueryBuilder Assign( Galtalix.Data.Builder.SqlQueryBuilder builder )
			{
				// Both clauses use the code tables given at construction, read when the query is
				// built.
				builder.Where.AddClause( qr => qr.Equals( b => b.Column<SendRequest>( o => o.RequestType ), __types.Periodic.Code ) );
				builder.Where.AddClause( qr => qr.Equals( b => b.Column<SendRequest>( o => o.Status ), __status.Wait.Code ) );
				return builder;
			}
		}

		[Serializable]
		class SendPackageCriteria : Criteria
		{
			public SendPackageCriteria( String fname ) { Storage.Set( "A01", fname ); }

			protected override Galtalix.Data.Builder.SqlQueryBuilder Assign( Galtalix.Data.Builder.SqlQueryBuilder builder )
			{
				// An empty or null name adds no clause, leaving the query unfiltered.
				if( HasName ) {
					builder.Where.AddClause( qr => qr.Equals( b => b.Column<SendRequestPackage>( o => o.FileName ), Name ) );
				}
				return builder;
			}

			private Boolean HasName { get { return !String.IsNullOrEmpty( Name ); } }

			private String Name { get { return Storage.Get<String>( "A01", String.Empty ); } }
		}

		[Serializable]
		class SendVersionCriteria : Criteria
		{
			public SendVersionCriteria( Int32 idx ) { Storage.Set( "A01", idx ); }

			protected override Galtalix.Data.Builder.SqlQueryBuilder Assign( Galtalix.Data.Builder.SqlQueryBuilder builder )
			{
				// A clause is always added, so SendVersionCriteria filters even for index values
				// that SelectReqVersionByIdx would reject.
				builder.Where.AddClause( qr => qr.Equals( b => b.Column<SendRequestVersion>( o => o.Idx ), Storage.Get<Int32>( "A01" ) ) );
				return builder;
			}
		}

		#endregion
	}
}
