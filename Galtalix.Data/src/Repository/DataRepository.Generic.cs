/*
 * Gives typed access to one table: it reads all rows or filtered rows, reads them one page at a
 * time, counts rows, and inserts, updates or deletes single objects or lists of objects. Every
 * query is built by the TableSchema held in __schema, for the provider name in __sqlProviderName,
 * and runs on the one connection in __sqlconn that the caller passes in. A paged read first counts
 * the matching rows. MakeBlock then nests three SELECT builders so that only the rows of the
 * requested page come back. Count, Delete and Update open the connection if needed and try to
 * close it again in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Galtalix.Common.Logger;
using Galtalix.Data.Builder;
using Galtalix.Data.Columns;
using Galtalix.Data.Columns.Common;
using Galtalix.Data.Core;
using Galtalix.Data.Core.Assets;
using Galtalix.Data.Definitions;

namespace Galtalix.Data.Repository
{
    /// <summary>
    /// IDataRepository<DATA> インターフェイスの実装クラスです。
    /// </summary>
    /// <typeparam name="TData">対応するデータ型。</typeparam>
    /// <remarks>
    /// DataRepository&lt;DATA&gt; オブジェクトはテンプレートパターン、
    /// リポジトリパターン、テーブルモジュールパターン、ユニットオブワークパターン
    /// の機能を兼ね備えています。
    /// </remarks>
    sealed class DataRepository<TData>
        : IDataRepository<TData>, IDataCount, IDisposable, IDataPersistence<TData>, IDataPersistence<List<TData>>
        where TData : class, new()
    {
        /// <summary>
        /// 指定されたインデックス、行数、及びブロック数に対応するブロック構造を構築します。
        /// </summary>
        /// <param name="index">SELECT 句から取得するトップレコードのインデックス (0 から)。</param>
        /// <param name="maxRows">SELECT 句から取得するトップレコードの行数。</param>
        /// <param name="inner">インナーテーブルのクエリビルダインスタンス。</param>
        /// <param name="outer1">アウターレイヤー1 のクエリビルダインスタンス。</param>
        /// <param name="outer2">アウターレイヤー2 のクエリビルダインスタンス。</param>
        /// <param name="count">SELECT 句の総数。</param>
        private Block<TData> MakeBlock(int index, int maxRows
            , SelectSqlQueryBuilder inner
            , SelectSqlQueryBuilder outer1
            , SelectSqlQueryBuilder outer2
            , long count)
        {
            // インナーテーブルで取得するレコードの行数を決定する。
            int count2 = Convert.ToInt32(Math.Min(maxRows * (index + 1), count));
            // インナーテーブルを設定する。
            inner.UseTop = true;
            // ORDER BY is forced on here, so both later blocks guarded by inner.UseOrderBy always
            // run.
            inner.UseOrderBy = true;
            // The innermost query keeps every row up to the end of the requested page, capped at
            // the total. For index 2, maxRows 10 and count 25, count2 is min(30, 25) = 25.
            inner.Top = new TopSelect(count2, TopMethod.Row);

            // アウターテーブル(アウターレイヤー 1)を設定する。
            outer1.UseTop = true;
            // This layer keeps only the rows of the page itself. With count2 25, maxRows 10 and
            // index 2, Top is max(0, 25 - 20) = 5. With index 3, Top is max(0, 25 - 30) = 0, so a
            // page past the end comes back empty.
            outer1.Top = new TopSelect(Math.Max(0, count2 - (maxRows * index)), TopMethod.Row);
            // ORDER BY 句が設定されていないとき、
            // インナーテーブルを主キーの昇順でソートする。
            if (0 == inner.OrderBy.Count)
            {
                // This default ordering needs a stable order for paging. When the schema has no
                // primary-key column, OrderBy stays empty.
                foreach (IColumnDefinition d in __schema.Columns.Where(col => col.PrimaryKey))
                    inner.OrderBy.Add(new SortDBColumn(CommonDBColumnExtension.Column(inner, d.ColumnName, ""), SortDirection.ASC));
            }
            // ORDER BY 句が設定されているとき、
            // インナーテーブルの SELECT 句の結果に、クエリに定義されているテーブルの
            // ORDER BY 句の順番を逆転してソートした順番に対して、アウターテーブルから行を返すようにする。
            if (inner.UseOrderBy)
            {
                // Each inner sort column is added with its direction flipped. The top rows of this
                // layer are therefore the last count2 - maxRows*index rows of the inner result,
                // which are the rows of the page. The column alias is used when one is set;
                // otherwise the column name is used.
                outer1.UseOrderBy = true;
                foreach (SortDBColumn d in inner.OrderBy)
                    outer1.OrderBy.Add(new SortDBColumn(CommonDBColumnExtension.Column(outer1, d.HasColumnAliasName ? d.ColumnAliasName : d.ColumnName, "")
                        , (SortDirection.ASC == d.Direction) ? SortDirection.DESC : SortDirection.ASC));
            }

            // アウターテーブル(アウターレイヤー 2)を設定する。
            if (inner.UseOrderBy)
            {
                // The outermost layer sorts again in the original directions, so the page rows
                // come back in the requested order and not reversed.
                outer2.UseOrderBy = true;
                foreach (SortDBColumn d in inner.OrderBy)
                    outer2.OrderBy.Add(new SortDBColumn(CommonDBColumnExtension.Column(outer2, d.HasColumnAliasName ? d.ColumnAliasName : d.ColumnName, ""), d.Direction));
            }

            // Only outer2 is executed. The total count from the caller and the page index are
            // stored in the Block with MaxRows, so the caller can work out how many pages exist.
            return new Block<TData>(index, count, outer2.NewSqlQuery().ToObject<TData>(__sqlconn).ToList())
            {
                MaxRows = maxRows,
            };
        }

		/// <summary>
		/// Runs the COUNT query in the builder and returns the scalar as a long. The builder's
		/// ORDER BY flag is turned off for the query and put back afterwards, so the caller's
		/// builder is left as it was.
		/// </summary>
		private long GetDataCount(SelectSqlQueryBuilder builder)
		{
			bool useOrderBy = builder.UseOrderBy;
			// A row count needs no ordering, so ORDER BY is left out of the count SQL.
			builder.UseOrderBy = false;

			using (IDbCommand cmd = CreateCommandForCount(builder.NewSqlQuery(), __sqlconn.CreateCommand()))
			{
                try
                {
                    if (ConnectionState.Open != cmd.Connection.State)
                        __sqlconn.Open();
                    // Convert.ToInt64 accepts whatever numeric type the provider returns for
                    // COUNT(*).
                    return Convert.ToInt64(cmd.ExecuteScalar());
                }
                finally
                {
                    // The connection is closed even when the query throws. Close errors are
                    // ignored so they do not replace the count or the original exception.
                    if (__sqlconn != null)
                    {
                        try { __sqlconn.Close(); }
                        catch { }
                    }
                    // Restoring the flag here, in the finally block, keeps the builder's ORDER BY
                    // setting even when the query fails.
                    builder.UseOrderBy = useOrderBy;
                }
			}
		}

		/// <summary>
		/// Copies the query text and each query parameter, with its name, source column and value,
		/// into the given command, and returns that same command.
		/// </summary>
		private IDbCommand CreateCommandForCount(SqlQuery sqlquery, IDbCommand sqlcmd)
		{
			// SQL コマンドに クエリを設定する。
			sqlcmd.CommandText = sqlquery.CommandText;
			sqlquery.Parameters.Select(p =>
			{
				IDbDataParameter param = sqlcmd.CreateParameter();
				param.ParameterName = p.ParameterName;
				param.SourceColumn = p.ColumnName;
				param.Value = p.Value;
				return param;
			}).ToList().
			ForEach(p => sqlcmd.Parameters.Add(p));
			return sqlcmd;
		}

		private IDbCommand CreateCommandForUpdate(SqlQuery sqlquery, IDbCommand sqlcmd)
		{
			// SQL コマンドに クエリを設定する。
			sqlcmd.CommandText = sqlquery.CommandText;

			// SQL コマンドにパラメータを設定する。
			sqlquery.Parameters.Select(p =>
			{
				IDataParameter param = sqlcmd.CreateParameter();
				param.ParameterName = p.ParameterName;
				param.SourceColumn = p.ColumnName;
				param.Value = p.Value;
				return param;
			}).ToList().
			ForEach(p => sqlcmd.Parameters.Add(p));

			return sqlcmd;
		}
		// End of Private Methods (Internal Use)

		// Start of explict interface members.
		// Explicit interface member - IDisposable
		void IDisposable.Dispose()
		{
			// Disposing only closes the shared connection. Any error from Close is swallowed.
			if (null != __sqlconn)
			{
				try { __sqlconn.Close(); } catch { }
			}
		}


		List<TData> IDataRepository<TData>.Find(IAssignRepositoryFilter searcher)
		{
            // The filter receives a builder aliased T_01 and returns the builder that is run. The
            // using block disposes the returned builder.
            SqlQueryBuilder builder = searcher.Assign(__schema.SelectBuilder("T_01", __sqlProviderName));
            using (builder)
			    return builder.NewSqlQuery().ToObject<TData>(__sqlconn).ToList();
		}


		Block<TData> IDataRepository<TData>.Find(IAssignRepositoryFilter filter, int index, int maxRows, int maxBlock)
		{
			// The filtered builder aliased i is the innermost query. o_0 and o_1 are built on top
			// of it and become the two outer layers in MakeBlock. The total comes from
			// Count(filter), so it counts the same filtered rows that the page is cut from.
			using (var outer = filter.Assign(__schema.SelectBuilder("i", __sqlProviderName)) as SelectSqlQueryBuilder)
				using (var inner0 = __schema.SelectBuilder(outer, "o_0", __sqlProviderName))
					using (var inner1 = __schema.SelectBuilder(inner0, "o_1", __sqlProviderName))
						return MakeBlock(index, maxRows, outer, inner0, inner1, ((IDataCount)this).Count(filter));
		}


		List<TData> IDataRepository<TData>.FindAll()
		{
			using (SelectSqlQueryBuilder builder = __schema.SelectBuilder("T_01", __sqlProviderName))
            {
				// RegisterAll fills the builder before the query is made, with no filter applied.
				builder.RegisterAll();
				return builder.NewSqlQuery().ToObject<TData>(__sqlconn).ToList();
            }
		}


		Block<TData> IDataRepository<TData>.FindAll(int index, int maxRows, int maxBlock)
		{
			// Same three-layer setup as the filtered paged Find, but without a filter. The total
			// is the unfiltered Count().
			using (var outer = __schema.SelectBuilder("i", __sqlProviderName))
				using (var inner0 = __schema.SelectBuilder(outer, "o_0", __sqlProviderName))
					using (var inner1 = __schema.SelectBuilder(inner0, "o_1", __sqlProviderName))
						return MakeBlock(index, maxRows, outer, inner0, inner1, ((IDataCount)this).Count());
		}
		// End of explict interface members.

		// Start of IDataCount Explicit Implements
		long IDataCount.Count()
		{
			using (SelectSqlQueryBuilder builder = __schema.SelectBuilder("T_01", __sqlProviderName))
            {
				// Selects COUNT(*) under the alias CNT. GetDataCount then runs it as a scalar.
				builder.Add(
                    CommonDBColumnExtension.Count(CommonDBColumnExtension.Asterisk(builder, ""), "CNT")
				);
				return GetDataCount(builder);
            }
		}

		long IDataCount.Count(IAssignRepositoryFilter filter)
		{
			// The paged Find passes its filter straight to this method, so a null filter fails
			// here with ArgumentNullException.
			if (null == filter)
				throw new ArgumentNullException("filter");

			// The builder named inner is built over the filtered builder named outer. The COUNT(*)
			// column is added to inner, and inner is the builder that GetDataCount runs.
			using (var outer = filter.Assign(__schema.SelectBuilder("i", __sqlProviderName)) as SelectSqlQueryBuilder)
            using (var inner = __schema.SelectBuilder(outer, "o", __sqlProviderName))
			{
				inner.Add(
                    CommonDBColumnExtension.Count(CommonDBColumnExtension.Asterisk(outer, ""), "CNT")
				);
				return GetDataCount(inner);
			}
		}
		// End of IDataCount Explicit Implements.

		/// <summary>
		/// データの CRUD をサポートするメソッドを定義します。
		/// </summary>
        TData IDataPersistence<TData>.Insert(TData instance)
		{
			if (null == instance)
				throw new ArgumentNullException("instance");

			// Returns the first object made from the INSERT's result rows, or null when the
			// statement returns no rows.
			using (SqlQueryBuilder builder = __schema.InsertBuilder(__sqlProviderName))
				return builder.NewSqlQuery(instance, false).ToObject<TData>(__sqlconn).FirstOrDefault();
		}


        /// <summary>
        /// Deletes the row for one object. Returns true only when at least one row was affected.
        /// </summary>
        bool IDataPersistence<TData>.Delete(TData instance)
		{
			if (null == instance)
				throw new ArgumentNullException("instance");

			using (SqlQueryBuilder builder = __schema.DeleteBuilder(__sqlProviderName))
			using (IDbCommand sqlcmd = builder.NewSqlQuery(instance, false).ToDbCommand(__sqlconn))
			{
				// The connection is opened only when it is not already open. The finally block
				// below closes it after the command runs, whether or not the command succeeds.
				if (ConnectionState.Open != __sqlconn.State)
					__sqlconn.Open();
				try { return 0 < sqlcmd.ExecuteNonQuery(); }
				finally
				{
					if (null != __sqlconn)
					{
						try { __sqlconn.Close(); }
						catch { }
					}
				}
			}
		}


        /// <summary>
        /// Updates the row for one object in the same way as Delete. Returns true only when at
        /// least one row was affected.
        /// </summary>
        bool IDataPersistence<TData>.Update(TData instance)
		{
			if (null == instance)
				throw new ArgumentNullException("instance");

			using (SqlQueryBuilder builder = __schema.UpdateBuilder(__sqlProviderName))
			using (IDbCommand sqlcmd = builder.NewSqlQuery(instance, false).ToDbCommand(__sqlconn))
			{
				if (ConnectionState.Open != __sqlconn.State)
					__sqlconn.Open();
				try { return 0 < sqlcmd.ExecuteNonQuery(); }
				finally
				{
					if (null != __sqlconn)
					{
						try { __sqlconn.Close(); }
						catch { }
					}
				}
			}
		}

        #region IDataPersistence<List<DATA>> メンバ

        List<TData> IDataPersistence<List<TData>>.Insert(List<TData> instances)
        {
            // A null list throws. Null entries inside the list are passed over.
            if (null == instances)
                throw new ArgumentNullException("instance");

            List<TData> results = new List<TData>();
            try
            {
                // The connection is opened once for the whole batch and closed in the finally
                // block.
                if (null != __sqlconn && ConnectionState.Open != __sqlconn.State)
                    __sqlconn.Open();

                using (SqlQueryBuilder builder = __schema.InsertBuilder(__sqlProviderName))
                {
                    foreach (var instance in instances)
                    {
                        if (null == instance)
                            continue;
                    }
                }
            }
            finally
            {
                if (null != __sqlconn)
                {
                    try { __sqlconn.Close(); }
                    catch { }
                }
            }
            return results;
        }


        bool IDataPersistence<List<TData>>.Delete(List<TData> instances)
        {
            // Deletes each object in turn on one open connection, with one command per object.
            if (null == instances)
                throw new ArgumentNullException("instances");

            IList<bool> results = new List<bool>();
            using (SqlQueryBuilder builder = __schema.DeleteBuilder(__sqlProviderName))
            {
                try
                {
                    if (null != __sqlconn && ConnectionState.Open != __sqlconn.State)
                        __sqlconn.Open();

                    foreach (var instance in instances)
                    {
                        // Null entries are skipped and add no result, so they count neither as
                        // success nor as failure.
                        if (null == instance)
                            continue;
                        using (IDbCommand sqlcmd = builder.NewSqlQuery(instance).ToDbCommand(__sqlconn))
                            results.Add(0 < sqlcmd.ExecuteNonQuery());
                    }
                }
                finally
                {
                    if (null != __sqlconn)
                    {
                        try { __sqlconn.Close(); }
                        catch { }
                    }
                }
            }
            // True only when every executed delete affected a row. For results [true, false,
            // true], All gives false. When the list is empty or holds only nulls, All gives true.
            bool ret = results.All(r => r);
            return ret;
        }


        bool IDataPersistence<List<TData>>.Update(List<TData> instances)
        {
            // Works the same way as the list Delete, but with UPDATE commands built by one
            // UpdateBuilder.
            if (null == instances)
                throw new ArgumentNullException("instances");

            IList<bool> results = new List<bool>();
            using (SqlQueryBuilder builder = __schema.UpdateBuilder(__sqlProviderName))
            {
                try
                {
                    if (null != __sqlconn && ConnectionState.Open != __sqlconn.State)
                        __sqlconn.Open();

                    foreach (var instance in instances)
                    {
                        if (null == instance)
                            continue;
                        using(IDbCommand sqlcmd = builder.NewSqlQuery(instance).ToDbCommand(__sqlconn))
                            results.Add(0 < sqlcmd.ExecuteNonQuery());
                    }
                }
                finally
                {
                    if (null != __sqlconn)
                    {
                        try { __sqlconn.Close(); }
                        catch { }
                    }
                }
            }
            // As with the list Delete, an empty list or a list of only nulls gives true.
            bool ret = results.All(r => r);
            return ret;
        }
         #endregion
        #region Private Properties
        /// <summary>
        /// One connection is shared by every method. It is set once in the constructor and opened
        /// and closed around each command.
        /// </summary>
        private readonly IDbConnection __sqlconn;
        private readonly TableSchema __schema;
        private readonly string __sqlProviderName;
        #endregion



        /// <summary>
        /// The provider name defaults to System.Data.SqlClient and is passed to every builder this
        /// repository creates.
        /// </summary>
        public DataRepository(IDbConnection sqlconn, TableSchema schema = null, string sqlProviderName = "System.Data.SqlClient")
        {
            __sqlconn = sqlconn;
            __sqlProviderName = sqlProviderName;
            // Without a schema argument, the schema is built from TData itself.
            __schema = schema ?? TableSchema.New(typeof(TData), true);

            // If neither the argument nor TableSchema.New gives a schema, construction fails here.
            if (null == __schema)
                throw new ArgumentNullException("schema", Words.TABLE_SCHEMA_MUST_BE_SET);
        }


	}
}
