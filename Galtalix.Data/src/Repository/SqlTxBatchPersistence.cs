/*
 * Runs inserts, updates and deletes for objects of any mapped type inside one database transaction
 * on a single connection. BeginTransaction must come first, because Insert, Update and Delete
 * throw InvalidOperationException until it has run. Commit or Rollback then ends the transaction.
 * Each write builds its SQL from a schema cached per type in __relTypeToSchems and keeps its
 * command in __sqlcmds, keyed by a PersistenceResultTx that records the outcome and is exposed
 * through Results. Find and Count read inside the open transaction when there is one. Otherwise
 * they hand the work to a DataRepository on the same connection. Dispose disposes every kept
 * command and closes the connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Galtalix.Common.Logger;
using Galtalix.Data.Builder;
using Galtalix.Data.Columns;
using Galtalix.Data.Columns.Common;
using Galtalix.Data.Definitions;

namespace Galtalix.Data.Repository
{
    /// <summary>
    /// トランザクション機能を備えた SQL Server データベースとの永続化を行うためのクラスです。
    /// </summary>
    public sealed class SqlTxBatchPersistence
        : ITxBatchPersistence, ITxObjectDataPersistence, IDisposable, ILoggable
    {
        private IDbConnection __sqlconn;
        private IDbTransaction __tx;
        /// <summary>
        /// True between BeginTransaction and Commit or Rollback. Writes are allowed only while it
        /// is set.
        /// </summary>
        private bool __beginTx = false;
        /// <summary>
        /// Each write adds a fresh PersistenceResultTx as its key, so keys never collide. Commands
        /// are kept until Dispose.
        /// </summary>
        private IDictionary<PersistenceResultTx, IDbCommand> __sqlcmds = new Dictionary<PersistenceResultTx, IDbCommand>();
        private IDictionary<Type, TableSchema> __relTypeToSchems = new Dictionary<Type, TableSchema>();
        private ILogger __logger = new NullTraceLogger();

        private SqlTxBatchPersistence(IDbConnection sqlconn)
        {
            __sqlconn = sqlconn;
        }

        /// <summary>
        /// 当クラスオブジェクトの新しいインスタンスを初期化して返します。
        /// </summary>
        /// <param name="sqlconn">System.Data.IDbConnection オブジェクト。</param>
        /// <returns>初期化されたインスタンス。</returns>
        public static ITxBatchPersistence New(IDbConnection sqlconn)
        {
            return new SqlTxBatchPersistence(sqlconn);
        }

        public IEnumerable<TData> Find<TData>(IAssignRepositoryFilter filter) where TData : class, new()
        {
            // Inside a transaction the rows are read here with the command bound to __tx. A row
            // whose values cannot be applied is still added, with whatever values it received.
            if (__beginTx)
            {
                IList<TData> objs = new List<TData>();
                using (IDbCommand cmd = GetSelectQueryCommand<TData>(filter))
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        objs.Add(PersistenceResultTx.New(new TData(), SqlCommand.Select)
                            .Apply(reader).Instance as TData
                        );
                    }
                    return objs;
                }
            }

            // With no transaction, a separate repository runs the query.
            using (IDataRepository<TData> repository = DataRepository.Create<TData>(__sqlconn))
                return repository.Find(filter);
        }

        public int Count<TData>(IAssignRepositoryFilter filter) where TData : class, new()
        {
            // A null filter gives 0 rather than an exception.
            if (null == filter)
                return 0;

            if (__beginTx)
            {
                using (SelectSqlQueryBuilder builder = filter.Assign(GetSchema(typeof(TData)).SelectBuilder("T01", "System.Data.SqlClient")) as SelectSqlQueryBuilder)
                {
                    builder.Add(CommonDBColumnExtension.Count(CommonDBColumnExtension.Asterisk(builder, ""), "CNT"));
                    using (IDbCommand cmd = builder.NewSqlQuery().ToDbCommand(__sqlconn))
                    {
                        cmd.Transaction = __tx;
                        // Inside a transaction the scalar is unboxed straight to int. The
                        // non-transaction path converts the repository's long count with
                        // Convert.ToInt32.
                        return (int)cmd.ExecuteScalar();
                    }
                }
            }

            using (IDataRepository<TData> repository = DataRepository.Create<TData>(__sqlconn))
                return Convert.ToInt32(((IDataCount)repository).Count(filter));
        }

        public object Insert(object instance)
        {
            if (false == __beginTx)
                throw new System.InvalidOperationException();
            // A null instance is returned as is, and no command is recorded.
            if (null == instance)
                return instance;

            PersistenceResultTx ret = PersistenceResultTx.New(instance, SqlCommand.Insert);
            IDbCommand cmd = null;
            cmd = GetSchema(instance.GetType()).InsertBuilder("System.Data.SqlClient")
                .NewSqlQuery(instance).ToDbCommand(__sqlconn);
            cmd.Transaction = __tx;
            __sqlcmds.Add(ret, cmd);
            // Every returned row is applied to the same result object, so when several rows come
            // back, the last row's values remain in the instance.
            using (IDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                    ret.Apply(reader);
            }
            return ret.Instance;
        }

        public bool Update(object instance)
        {
            if (false == __beginTx)
                throw new System.InvalidOperationException();
            if (null == instance)
                return false;

            PersistenceResultTx ret = PersistenceResultTx.New(instance, SqlCommand.Update);
            IDbCommand cmd = null;
            cmd = GetSchema(instance.GetType()).UpdateBuilder("System.Data.SqlClient")
                .NewSqlQuery(instance).ToDbCommand(__sqlconn);
            cmd.Transaction = __tx;
            __sqlcmds.Add(ret, cmd);
            // Updated is true when the UPDATE affected at least one row, and the same value is
            // returned.
            return (ret.Updated = (0 < __sqlcmds[ret].ExecuteNonQuery()));
        }
            

        public bool Delete(object instance)
        {
            if (false == __beginTx)
                throw new System.InvalidOperationException();
            if (null == instance)
                return false;

            PersistenceResultTx ret = PersistenceResultTx.New(instance, SqlCommand.Delete);
            IDbCommand cmd = null;
            cmd = GetSchema(instance.GetType()).DeleteBuilder("System.Data.SqlClient")
                .NewSqlQuery(instance).ToDbCommand(__sqlconn);
            cmd.Transaction = __tx;
            __sqlcmds.Add(ret, cmd);
            return (ret.Updated = (0 < cmd.ExecuteNonQuery()));
        }

        public void BeginTransaction()
        {
            if (ConnectionState.Open != __sqlconn.State)
                __sqlconn.Open();
            if (false == __beginTx)
            {
                // A second call while a transaction is active does nothing more than make sure the
                // connection is open. All writes in the transaction run under RepeatableRead
                // isolation.
                __tx = __sqlconn.BeginTransaction(IsolationLevel.RepeatableRead);
                __beginTx = true;
            }
        }

        public void Commit()
        {
            if(false == __beginTx)
                throw new System.InvalidOperationException();
            // __tx is not cleared after Commit, so Tx still returns the committed transaction.
            if (null == __sqlconn || null == __tx)
                throw new System.InvalidOperationException();

            __tx.Commit();
            __beginTx = false;
        }
            

        public void Rollback()
        {
            // With no active transaction, Rollback returns quietly instead of throwing.
            if (null == __sqlconn || null == __tx || false == __beginTx)
                return;

            try
            {
                // Errors from the rollback are swallowed, and __beginTx is cleared afterwards.
                __tx.Rollback();
            }
            catch 
            {
            }
            __beginTx = false;
        }


        /// <summary>
        /// このインスタンスに関連付けられているすべてのリソースを解放します。
        /// </summary>
        public void Dispose()
        {
            if (null != __sqlconn)
            {
                // The values are copied to an array before disposal. A command that fails to
                // dispose is logged, and the remaining commands are still disposed.
                foreach (IDbCommand cmd in __sqlcmds.Values.ToArray())
                {
                    try
                    {
                        cmd.Dispose();
                    }
                    catch (Exception e)
                    {
                        __logger.WriteException(e);
                    }
                }
                try
                {
                    __sqlconn.Close();
                }
                catch (Exception e0)
                {
                    __logger.WriteException(e0);
                }
            }

            // The caches and the transaction state are reset even when there is no connection.
            __sqlcmds.Clear();
            __relTypeToSchems.Clear();
            __beginTx = false;
            __tx = null;
        }

		/// <summary>
		/// Builds a schema the first time a type is seen and reuses it after that.
		/// </summary>
		private TableSchema GetSchema(Type type)
		{
			if(false == __relTypeToSchems.ContainsKey(type))
				__relTypeToSchems.Add(type, TableSchema.New(type, true));
			return __relTypeToSchems[type];
		}

		/// <summary>
		/// The filter receives a builder aliased T_01. With tx left at true, the command joins the
		/// current transaction.
		/// </summary>
		private IDbCommand GetSelectQueryCommand<TData>(IAssignRepositoryFilter filter, bool tx = true) where TData : class, new()
		{
			IDbCommand sqlcmd = filter.Assign(GetSchema(typeof(TData)).SelectBuilder("T_01", "System.Data.SqlClient")).NewSqlQuery().ToDbCommand(__sqlconn);
            if(tx)
			    sqlcmd.Transaction = __tx;
			return sqlcmd;
		}



        #region Properties

		/// <summary>
		/// データベースへの挿入処理の際に、識別子の共存を許すかを判断する値を取得するか、
		/// 設定します。
		/// </summary>
        public bool EnforceInsertIdentity { get { return true; } set {} }

        /// <summary>
        /// データベースの永続化処理の結果を表す PersistenceResultTx オブジェクト
        /// セットを取得します。
        /// </summary>
        public IEnumerable<PersistenceResultTx> Results
            { get { return __sqlcmds.Keys.ToArray(); } }

        /// <summary>
        /// Setting this replaces the transaction that later writes and reads attach to, but it does
        /// not change __beginTx.
        /// </summary>
        public IDbTransaction Tx {
            get { return __tx; }
            set { __tx = value; }
        }

        ILogger ILoggable.Log {
            get { return __logger; }
            set {
                // Null is ignored, so __logger always holds a logger for Dispose to write to.
                if (null == value)
                    return;
                __logger = value;
            }
        }

        #endregion

    }
}
