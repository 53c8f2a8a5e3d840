/*
 * Maps TData objects to and from rows of one SQLite table, using a TableSchema and the Galtalix
 * query builders to produce the SQL. Paged reads go through MakeBlock, which sets LIMIT and OFFSET
 * on a SqliteSelectSqlQueryBuilder and pairs the page's rows with a total taken from a separate
 * count query. Counts go through GetDataCount, which switches ORDER BY off for the count, runs it
 * as a scalar and restores the flag afterwards. Count, Delete and Update open the single injected
 * connection when it is not open and close it when they finish, so that connection is closed
 * between those calls.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Galtalix.Data.Repository;
using Galtalix.Data.Definitions;
using Galtalix.Data.Builder;
using Galtalix.Data.Columns;
using Galtalix.Data.Columns.Common;
using Galtalix.Data.Core;
using System.Linq;
using System.Data.Common;

namespace Catalog.Client.Data.Sqlite
{
    /// <summary>
    /// The new() constraint on TData and the schema built from typeof(TData) tie each repository
    /// instance to one entity type and one table.
    /// </summary>
    public sealed class SqliteDataRepository<TData> : IDataRepository<TData> where TData : class, new()
    {
        private readonly IDbConnection __sqlconn;
        private readonly TableSchema __schema;
        /// <summary>
        /// Provider name passed to most of the builders created below.
        /// </summary>
        private readonly string __sqlProviderName = "System.Data.Sqlite";

        public SqliteDataRepository(IDbConnection sqlconn, TableSchema schema = null)
        {
            __sqlconn = sqlconn;
            // When no schema is supplied, one is built from TData's own type.
            __schema = schema ?? TableSchema.New(typeof(TData), true);
            // Guards against TableSchema.New producing no schema.
            if (__schema == null)
                throw new ArgumentNullException("schema", "");
        }

        /// <summary>
        /// Turns a zero-based page index into an offset. For example, index 2 with maxRows 10 gives
        /// LIMIT 10 OFFSET 20, which returns rows 21 to 30. The builder passed in is changed in
        /// place.
        /// </summary>
        private Block<TData> MakeBlock(int index, int maxRows, SqliteSelectSqlQueryBuilder builder, long count)
        {
            int offset = index * maxRows;
            // UseTop must be set because the SQLite builder writes LIMIT only when UseTop is on,
            // and writes OFFSET only when both UseTop and UseLimitOffset are on.
            builder.UseTop = true;
            builder.Top = new TopSelect(maxRows, TopMethod.Row);
            builder.UseLimitOffset = true;
            builder.Offset.Offset = offset;

            // if builder don't have order by, then set PK column as order by;
            if (0 == builder.OrderBy.Count)
            {
                // Ordering by the primary key keeps pages stable from one call to the next. A
                // composite key adds one sort column per key column, in schema order. A table with
                // no key gets no ORDER BY.
                var pks = __schema.Columns.Where(col => col.PrimaryKey);
                foreach (var pk in pks)
                    builder.OrderBy.Add(new SortDBColumn(builder.Column(pk.ColumnName), SortDirection.ASC));
            }

            var dataList = builder.NewSqlQuery().ToObject<TData>(__sqlconn).ToList();
            
            // The block records the page index, the total row count, the page's rows and the page
            // size.
            var block = new Block<TData>(index, count, dataList) { MaxRows = maxRows };
            return block;
        }

        /// <summary>
        /// Runs a count query as a scalar. The caller's builder is temporarily changed and then
        /// restored.
        /// </summary>
        private long GetDataCount(SelectSqlQueryBuilder builder)
        {
            bool builderOrderBy = builder.UseOrderBy;
            // Ordering has no effect on a count, so it is left out of the SQL. The finally block
            // restores the caller's setting even if the query throws.
            builder.UseOrderBy = false;

            using (var sqlcmd = CreateCommandForCount(builder.NewSqlQuery(), __sqlconn.CreateCommand()))
                try
                {
                    // The command was created from __sqlconn, so checking its connection state
                    // amounts to checking the shared connection.
                    if (ConnectionState.Open != sqlcmd.Connection.State)
                        __sqlconn.Open();
                    // Convert.ToInt64 accepts whatever numeric type the provider returns for
                    // COUNT.
                    return Convert.ToInt64(sqlcmd.ExecuteScalar());
                }
                finally
                {
                    // Errors while closing are swallowed so that they cannot replace the count
                    // result or an exception already in flight.
                    if (null != __sqlconn)
                        try
                        {
                            __sqlconn.Close();
                        }
                        catch
                        {
                        }
                    builder.UseOrderBy = builderOrderBy; /*** restore order by use attribute ***/
                }
        }

        /// <summary>
        /// Copies each builder parameter onto the ADO.NET command, keeping its name, source column
        /// and value.
        /// </summary>
        private IDbCommand CreateCommandForCount(SqlQuery sqlquery, IDbCommand sqlcmd)
        {
            sqlcmd.CommandText = sqlquery.CommandText;
            sqlquery.Parameters.Select(p =>
            {
                var param = sqlcmd.CreateParameter();
                param.ParameterName = p.ParameterName;
                param.SourceColumn = p.ColumnName;
                param.Value = p.Value;
                return param;
            }).ToList().ForEach(p => sqlcmd.Parameters.Add(p));
            return sqlcmd;
        }

        private IDbCommand CreateCommandForUpdate(SqlQuery sqlquery, IDbCommand sqlcmd)
        {
            sqlcmd.CommandText = sqlquery.CommandText;
            sqlquery.Parameters.Select(p =>
            {
                var param = sqlcmd.CreateParameter();
                param.ParameterName = p.ParameterName;
                param.SourceColumn = p.ColumnName;
                param.Value = p.Value;
                return param;
            }).ToList().ForEach(p => 
            {
                sqlcmd.Parameters.Add(p);
            });
            return sqlcmd;
        }

        #region IDisposable Support

        /// <summary>
        /// Both Dispose paths only close the shared connection, ignoring any error. They do not
        /// dispose it.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (null != __sqlconn)
                try
                {
                    __sqlconn.Close();
                }
                catch
                {
                }
        }

        public void Dispose()
        {
            if (null != __sqlconn)
                try
                {
                    __sqlconn.Close();
                }
                catch
                {
                }
        }

        #endregion

        #region IDataCount Support

        /// <summary>
        /// Count from all data.
        /// </summary>
        /// <returns>count value</returns>
        public long Count()
        {
            // Builds SELECT COUNT(*) AS CNT over the whole table, using the alias T_01.
            using (var builder = __schema.SelectBuilder("T_01", "System.Data.SqlClient"))
            {
                builder.Add(builder.Asterisk().Count("CNT"));
                return GetDataCount(builder);
            }
        }

        /// <summary>
        /// Count from selected rows using filter condition.
        /// </summary>
        /// <param name="filter">Filter implementation object.</param>
        /// <returns>count value</returns>
        public long Count(IAssignRepositoryFilter filter)
        {
            // The filter is applied to an inner select aliased i, which is wrapped by an outer
            // builder aliased o. The count is taken over the rows that the filtered inner query
            // produces.
            if (null == filter)
                throw new ArgumentNullException("filter");

            // make column part from alias i
            using (var innerBuilder = filter.Assign(__schema.SelectBuilder("i", __sqlProviderName)) as SelectSqlQueryBuilder)
            using (var builder = __schema.SelectBuilder(innerBuilder, "o", __sqlProviderName))
            {
                builder.Add(innerBuilder.Asterisk().Count("CNT"));
                return GetDataCount(builder);
            }
        }

        #endregion

        #region IDataPersistence<TData> Support

        /// <summary>
        /// Returns true when the delete affected at least one row. The statement is built from the
        /// instance's values.
        /// </summary>
        public bool Delete(TData instance)
        {
            if (null == instance)
                throw new ArgumentNullException("instance");

            using (var builder = __schema.DeleteBuilder(__sqlProviderName))
            using (var sqlcmd = builder.NewSqlQuery(instance, false).ToDbCommand(__sqlconn))
            {
                // The connection is opened before the try block, so if opening it fails, the
                // finally block does not run.
                if (ConnectionState.Open != __sqlconn.State)
                    __sqlconn.Open();
                try
                {
                    return 0 < sqlcmd.ExecuteNonQuery();
                }
                finally
                {
                    if (null != __sqlconn)
                        try
                        {
                            __sqlconn.Close();
                        }
                        catch
                        {
                        }
                }
            }
        }

        /// <summary>
        /// Returns the first object read back from the insert query, or null when that query yields
        /// no rows.
        /// </summary>
        public TData Insert(TData instance)
        {
            if (null == instance)
                throw new ArgumentNullException("instance");

            using (var builder = __schema.InsertBuilder(__sqlProviderName))
                return builder.NewSqlQuery(instance, false).ToObject<TData>(__sqlconn).FirstOrDefault();
        }

        /// <summary>
        /// Returns true when at least one row was updated. The open and close handling matches
        /// Delete.
        /// </summary>
        public bool Update(TData instance)
        {
            if (null == instance)
                throw new ArgumentNullException("instance");

            using (var builder = __schema.UpdateBuilder(__sqlProviderName))
            using (var sqlcmd = builder.NewSqlQuery(instance, false).ToDbCommand(__sqlconn))
            {
                if (ConnectionState.Open != __sqlconn.State)
                    __sqlconn.Open();
                try
                {
                    return 0 < sqlcmd.ExecuteNonQuery();
                }
                finally
                {
                    if (null != __sqlconn)
                        try
                        {
                            __sqlconn.Close();
                        }
                        catch
                        {
                        }
                }
            }
        }

        #endregion // end of IDataPersistence<TData> Support

        #region IDataRepository<TData> Support

        /// <summary>
        /// Applies the filter to a SQLite select aliased T1 and returns every matching row.
        /// </summary>
        public List<TData> Find(IAssignRepositoryFilter filter)
        {
            using (var builder = filter.Assign(__schema.SelectSqliteBuilder("T1")))
            {
                var sqlquery = builder.NewSqlQuery();
                return sqlquery.ToObject<TData>(__sqlconn).ToList();
            }
        }

        /// <summary>
        /// The page's rows come from the filtered select, and the total comes from Count(filter),
        /// which runs as a second query.
        /// </summary>
        public Block<TData> Find(IAssignRepositoryFilter filter, int index, int maxRows, int maxBlock)
        {
            using (var builder = filter.Assign(__schema.SelectSqliteBuilder("T1")) as SqliteSelectSqlQueryBuilder)
                return MakeBlock(index, maxRows, builder, Count(filter));
        }

        /// <summary>
        /// RegisterAll adds every schema column to the select list before the query is built.
        /// </summary>
        public List<TData> FindAll()
        {
            using (var builder = __schema.SelectBuilder("T_01", "System.Data.SqlClient"))
            {
                /***** Register All columns in schema and add *****/
                builder.RegisterAll();
                var sqlquery = builder.NewSqlQuery();
                return sqlquery.ToObject<TData>(__sqlconn).ToList();
            }
        }

        /// <summary>
        /// The page total comes from Count() over the whole table.
        /// </summary>
        public Block<TData> FindAll(int index, int maxRows, int maxBlock)
        {
            using (var builder = __schema.SelectSqliteBuilder("i"))
                return MakeBlock(index, maxRows, builder, Count());
        }

        #endregion
    }
}
