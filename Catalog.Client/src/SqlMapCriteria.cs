/*
 * Filters rows by category and type code, and sorts the result when the query source names
 * TB_INFO_POS. The constructor stores the two codes in the base Storage, and Assign adds an
 * equality clause for each non-empty one. SetOrderByWhenPos names its sort columns through
 * properties of this class that only carry column names.
 */
using System;
using System.Linq.Expressions;
using Galtalix.Common;
using Galtalix.Data;
using Galtalix.Data.Builder;
using Galtalix.Data.Columns;
using Galtalix.Data.Columns.Common;
using Galtalix.Data.Core;
using Galtalix.Data.Core.Clauses;
using Galtalix.Data.Definitions;
using Feather.Core;
using Feather.Core.Data;

namespace Catalog.Client
{
	#region Criteria

	[Serializable]
	public sealed class SqlMapCriteria : Criteria
	{

		#region Constructors

		/// <summary>
		/// Null codes are stored with string.Empty as the given fallback, so HasCategoryCode and
		/// HasTypeCode treat null and empty alike.
		/// </summary>
		public SqlMapCriteria(string catcd = null, string typecd = null)
			: base()
		{
			this.Storage
				.SetWhenNull<string>("S01", catcd, string.Empty)
				.SetWhenNull<string>("S02", typecd, string.Empty);
		}

		protected override SqlQueryBuilder Assign(SqlQueryBuilder builder)
		{
			// The schema is read only for its Source, which decides below whether sorting is
			// added. A source containing TB_INFO_POS anywhere, such as TB_INFO_POS_X, also counts.
			var c = TableSchema.Extract(builder);

			//CategoryCode
			if (this.HasCategoryCode)
			{
				// The column is named here as a literal, but in SetOrderByWhenPos it comes through
				// the ColumnDefinition of CategoryCode. Both must name CAT_CD, and the same goes
				// for TYPE.
				builder.Where.AddClause(
						qr => qr.Equals(builder.Column("CAT_CD"), this.CategoryCode)
					);
			}
			//TypeCode
			if (this.HasTypeCode)
			{
				builder.Where.AddClause(
						qr => qr.Equals(builder.Column("TYPE"), this.TypeCode)
					);
			}

			//정렬 일정보고 위함.
			if( -1 < c.Source.IndexOf("TB_INFO_POS") )
				SetOrderByWhenPos(builder);

			return builder;
		}

		/// <summary>
		/// This requires a SelectSqlQueryBuilder: the as cast gives null for any other builder, and
		/// setting UseOrderBy then throws NullReferenceException. The sort is ascending on
		/// category, type, name, scale, group id, then sequence number.
		/// </summary>
		private static void SetOrderByWhenPos(SqlQueryBuilder builder)
		{
			var sbuilder = builder as SelectSqlQueryBuilder;
			sbuilder.UseOrderBy = true;
			var catcd = builder.Column<SqlMapCriteria>(c => c.CategoryCode);
			var typecd = builder.Column<SqlMapCriteria>(c => c.TypeCode);
			var name = builder.Column<SqlMapCriteria>(c => c.Name);
			var scale = builder.Column<SqlMapCriteria>(c => c.Scale);
			var gid = builder.Column<SqlMapCriteria>(c => c.GroupId);
			var seq = builder.Column<SqlMapCriteria>(c => c.SeqNo);
			sbuilder.OrderBy.Add(new SortDBColumn(catcd, SortDirection.ASC));
			sbuilder.OrderBy.Add(new SortDBColumn(typecd, SortDirection.ASC));
			sbuilder.OrderBy.Add(new SortDBColumn(name, SortDirection.ASC));
			sbuilder.OrderBy.Add(new SortDBColumn(scale, SortDirection.ASC));
			sbuilder.OrderBy.Add(new SortDBColumn(gid, SortDirection.ASC));
			sbuilder.OrderBy.Add(new SortDBColumn(seq, SortDirection.ASC));
		}

		#endregion //Constructors

		#region Properties

		/// <summary>
		/// GroupId, SeqNo, Name and Scale have no setter or initializer and stay null. They serve
		/// only as targets for the column expressions in SetOrderByWhenPos.
		/// </summary>
		[ColumnDefinition("GRP_ID")]
		string GroupId { get; }

		[ColumnDefinition("SEQ_NO")]
		string SeqNo { get; }

		[ColumnDefinition("NAME")]
		string Name { get; }

		[ColumnDefinition("SCALE")]
		string Scale { get; }

		[ColumnDefinition("CAT_CD")]
		internal string CategoryCode
		{
			get { return this.Storage.Get<string>("S01", string.Empty); }
		}

		[ColumnDefinition("TYPE")]
		internal string TypeCode
		{
			get { return this.Storage.Get<string>("S02", string.Empty); }
		}

		internal bool HasCategoryCode { get { return !string.IsNullOrEmpty(this.CategoryCode); } }
		internal bool HasTypeCode { get { return !string.IsNullOrEmpty(this.TypeCode); } }
		#endregion //Properties
	}
	#endregion //Criteria
}
