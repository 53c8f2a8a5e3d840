/*
 * Builds the filter for catalog version queries from three optional values: catalog type, sub type
 * and customer code. The constructor stores them in Storage under fixed keys, and the properties
 * read them back. Assign then turns each non-empty value into an equality clause on the matching
 * CatalogVersion column.
 */
using System;
using Galtalix.Data.Builder;
using Galtalix.Data.Columns;
using Galtalix.Data.Columns.Common;
using Catalog.Domain.Scheduler;
using Feather.Core;

namespace Catalog.Service.Component 
{
	[Serializable]
	sealed class CatalogVerCriteria : Criteria
	{
		private const string CATALOG_TYPE     = "S0";
		private const string CATALOG_SUB_TYPE = "S1";
		private const string CUSTOMER_CODE    = "S2";
		private const string TEXT_1           = "1";
		private const string TEXT_2           = "2";

		/// <summary>
		/// Whatever SetWhenNull stores for a null argument, the Has properties treat null and empty
		/// alike, so either one means no filter on that column.
		/// </summary>
		public CatalogVerCriteria(string cdtype, string cdstype, string custcd) 
		{
			Storage
				.SetWhenNull(CATALOG_TYPE,     cdtype, string.Empty)
				.SetWhenNull(CATALOG_SUB_TYPE, cdstype, string.Empty)
				.SetWhenNull(CUSTOMER_CODE,    custcd, string.Empty)
			;
		}

		protected override SqlQueryBuilder Assign(SqlQueryBuilder builder)
		{
			// With no value set, the clause compares the distinct texts 1 and 2, which cannot
			// match, so an empty criteria selects no rows rather than the whole table.
			if(!Any) 
			{
				builder.Where.AddClause(qr => qr.Equals(builder.Text(TEXT_1), builder.Text(TEXT_2)));
				return builder;
			}

			if(HasType)
			{
				builder.Where.AddClause(qr => qr.Equals(b => b.Column<CatalogVersion>(o => o.Type), Type));				
			}

			if(HasSType)
			{
				builder.Where.AddClause(qr => qr.Equals(b => b.Column<CatalogVersion>(o => o.Subtype), SType));
			}

			if(HasCustCode)
			{
				builder.Where.AddClause(qr => qr.Equals(b => b.Column<CatalogVersion>(o => o.CustCode), CustCode));
			}
			return builder;
		}


		private bool Any
		{
			get { return HasType || HasSType || HasCustCode; }
		}

		private bool HasType
		{
			get { return !string.IsNullOrEmpty(Type); }
		}

		private bool HasSType
		{
			get { return !string.IsNullOrEmpty(SType); }
		}

		private bool HasCustCode
		{
			get { return !string.IsNullOrEmpty(CustCode); }
		}

		private string Type 
		{
			get { return Storage.Get<string>(CATALOG_TYPE); }
		}

		private string SType 
		{
			get { return Storage.Get<string>(CATALOG_SUB_TYPE); }
		}

		public string CustCode
		{
			get { return Storage.Get<string>(CUSTOMER_CODE); }
		}

	}
}
