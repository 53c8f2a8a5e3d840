/*
 * Extension methods that turn SqlQuery objects into ADO.NET commands and run them, plus shortcuts
 * that add WHERE conditions to a SqlQueryBuilder. ToDbCommand is the shared step: it copies the
 * query text and parameters into a command on the given connection, and the execute helpers build
 * on it. Overloads that take a connection-string name look it up in configuration, create a
 * provider connection, pass it to the connection overload and dispose it afterwards. Helpers that
 * take a connection open it if needed, and most close it before returning, whatever state the
 * caller left it in.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Linq.Expressions;
using Galtalix.Data.Columns;
using Galtalix.Data.Columns.Common;
using Galtalix.Data.Core;
using Galtalix.Data.Core.Clauses;
using Galtalix.Data.Definitions;
using Galtalix.Data.Definitions.Helper;
using System.Configuration;
using System.Data.Common;

namespace Galtalix.Data.Builder
{
	public static class SqlQueryExtentions
	{
		/// <summary>
		/// Adds an equality test between the two differing text values builder.Text("1") and
		/// builder.Text("2"), so the WHERE clause can't hold for any row and the query returns
		/// nothing.
		/// </summary>
		public static SqlQueryBuilder NoResults(this SqlQueryBuilder builder) 
		{
			builder.Where.AddClause(qr => qr.Equals(builder.Text("1"), builder.Text("2")));
			return builder;
		}

		/// <summary>
		/// Returns the affected row count, or -1 when execution fails; the exception is traced, not
		/// rethrown. With useTx the statement runs in its own transaction, which is committed on
		/// success and rolled back on failure.
		/// </summary>
		public static int NonQuery(this SqlQuery query, IDbConnection sqlconn, bool useTx = false)
		{
			using (var sqlcmd = query.ToDbCommand(sqlconn))
			{
				if (ConnectionState.Open != sqlconn.State) 
				{ sqlconn.Open(); }

				var tx = useTx ? sqlconn.BeginTransaction() : null;

				try
				{
					if(null != tx) {sqlcmd.Transaction = tx;}
					var result = sqlcmd.ExecuteNonQuery();
					// Commit only after ExecuteNonQuery succeeds, so a failing statement leaves
					// nothing committed.
					if(null != tx) {tx.Commit();}
					return result;
				}
				catch(Exception e)
				{
					Trace.WriteLine(e.StackTrace);

					if(null != tx) {tx.Rollback();}
					return -1;
				}
				finally
				{
					// The connection is closed even if the caller opened it beforehand; a failure
					// while closing is ignored so it can't hide the result.
					try{ sqlconn.Close();}
					catch { }
				}
			}
		}

		/// <summary>
		/// Exceptions propagate. The cast is an unboxing, so T must match the boxed type exactly: a
		/// long result read as Scalar&lt;int&gt; throws InvalidCastException. A DBNull result cast
		/// to any T also throws.
		/// </summary>
		public static T Scalar<T>(this SqlQuery query, IDbConnection sqlconn)
		{
			using (var sqlcmd = query.ToDbCommand(sqlconn))
			{
				if (ConnectionState.Open != sqlconn.State) 
				{ sqlconn.Open(); }

				try
				{
					return (T)sqlcmd.ExecuteScalar();
				}
				finally
				{
					try{ sqlconn.Close();}
					catch {}
				}
			}
		}

		/// <summary>
		/// Leaves the connection state unchanged, and the caller owns and disposes the command.
		/// SourceColumn is copied so the SingleRow overloads can later match parameters to columns.
		/// </summary>
		public static IDbCommand ToDbCommand(this SqlQuery query, IDbConnection sqlconn)
		{
			IDbCommand sqlcmd = null;
			sqlcmd = sqlconn.CreateCommand();

			sqlcmd.CommandText = query.CommandText;
			foreach (var p in query.Parameters)
			{
				var pm = sqlcmd.CreateParameter() as IDbDataParameter;
				pm.DbType = DbTypeMapper.Find(p.VauleType);
				pm.SourceColumn = p.ColumnName;
				pm.ParameterName = p.ParameterName;
				pm.Value = p.Value;
				sqlcmd.Parameters.Add(pm);
			}
			
			return sqlcmd;
		}

		/// <summary>
		/// An unknown connection-string name gives an empty table named localName rather than an
		/// error.
		/// </summary>
		public static DataTable ToTable(this SqlQuery query, String connStrName, String localName)
		{	
			var settings = ConfigurationManager.ConnectionStrings[connStrName];
			if (null != settings)
			{
				IDbConnection connection = null;
				using (connection = DbProviderFactories.GetFactory(settings.ProviderName).CreateConnection())
				{
					connection.ConnectionString = settings.ConnectionString;
					// ToTable fills the DataTable completely before returning, so disposing the
					// connection right after is fine.
					return query.ToTable(connection, localName);
				}
			}
			return new DataTable(localName);
		}

		public static DataTable ToTable(this SqlQuery query, IDbConnection sqlconn, String localName)
		{	
			var table = new DataTable(localName);

			using (var sqlcmd = query.ToDbCommand(sqlconn))
			{
				if (ConnectionState.Open != sqlconn.State) 
				{ sqlconn.Open(); }

				try
				{
					// CloseConnection closes the connection when the reader is disposed; the
					// finally block below also covers failures that happen before a reader exists.
					using (var rd = sqlcmd.ExecuteReader(CommandBehavior.CloseConnection))
						table.Load(rd, LoadOption.OverwriteChanges);
					
					return table;
				}
				finally
				{	
					if(null != sqlconn)
					{
						try{ sqlconn.Close();}
						catch { }
					}
				}
			}
		}

		/// <summary>
		/// Runs SELECT * on the schema's source with CommandBehavior.SchemaOnly, so the returned
		/// table, named after schema.Source, has the result columns but no rows.
		/// </summary>
		public static DataTable TableSchemaOnly(this TableSchema schema, IDbConnection sqlconn)
		{
			var table = new DataTable(schema.Source);
			using (var builder = schema.SelectBuilder(String.Empty))
			{
				builder.Add(builder.Asterisk());
				
				try
				{
					if(!(ConnectionState.Open == sqlconn.State))
					{sqlconn.Open();}
					
					using(var sqlcmd = builder.NewSqlQuery().ToDbCommand(sqlconn))
					{
						using (var rd = sqlcmd.ExecuteReader(CommandBehavior.SchemaOnly | CommandBehavior.CloseConnection))
							table.Load(rd, LoadOption.OverwriteChanges);
					}

				}
				finally
				{	
					if(null != sqlconn)
					{
						try{ sqlconn.Close();}
						catch { }
					}
				}
				return table;
			}
		}

		/// <summary>
		/// Returns an empty list for an unknown connection-string name. Disposing the connection
		/// after the call is fine because the connection overload returns a fully built List, not a
		/// lazy sequence.
		/// </summary>
		public static IEnumerable<TObject> ToObject<TObject>(this SqlQuery query, String connStrName, TableSchema schema = null) where TObject : class, new()
		{	
			var settings = ConfigurationManager.ConnectionStrings[connStrName];
			if (null != settings)
			{
				IDbConnection connection = null;
				using (connection = DbProviderFactories.GetFactory(settings.ProviderName).CreateConnection())
				{
					connection.ConnectionString = settings.ConnectionString;
					return query.ToObject<TObject>(connection, schema);
				}
			}
			return new List<TObject>(0);
		}

		/// <summary>
		/// Doesn't open or close anything: the command's connection must already be open and stays
		/// open afterwards, since the reader is not created with CloseConnection.
		/// </summary>
		public static IEnumerable<TObject> ToObject<TObject>(this IDbCommand sqlcmd, TableSchema schema = null) where TObject : class, new()
		{
			schema = schema ?? TableSchema.New(typeof(TObject));
			// TableSchema.New can yield null for a type it can't describe; that case gives an
			// empty result.
			if (null == schema) { return new List<TObject>(); }
			var mapping = POCOCache.Default.Get(schema.MappingObjectID());
			var objects = new List<TObject>();

			using (var rd = sqlcmd.ExecuteReader())
			{					
				// Takes the first column of each schema-table row, which is the column name, to
				// learn which columns the result actually contains.
				var schemaColumns = rd.GetSchemaTable().Rows.OfType<DataRow>().Select(r => r.ItemArray.ElementAt(0) as String).ToArray();					

				while (rd.Read())
				{						
					TObject instance = new TObject();
					
					// Value-bag objects receive only mapped columns that appear in the result and
					// hold non-null values, keyed by column name; properties aren't touched.
					if(instance is IValueBag)
					{
						var bag = instance as IValueBag;

						foreach (var item in mapping.Definitions)
						{
							if(!schemaColumns.Any(c => c.Equals(item.Value.ColumnName))) {continue;}

							var o = rd.GetOrdinal(item.Value.ColumnName);
							if(rd.IsDBNull(o)){continue;}
							bag.Add(item.Value.ColumnName, rd.GetValue(o));
							
						}
					}
					else
					{
						// Ordinary objects are filled by matching every result field to a mapped
						// property through its database column name.
						for (int i = 0; i < rd.FieldCount; i++)
						{
							var item = mapping.ByDBColumn(rd.GetName(i));
							try
							{
								var destType = item.Key.PropertyType;
								// A Nullable<T> property is set only for a non-null value,
								// converted to the underlying type, e.g. a decimal column into an
								// int? property, so a DBNull leaves it null.
								if(destType.IsGenericType && destType.GetGenericTypeDefinition() == typeof(Nullable<>))
								{
									Type u = Nullable.GetUnderlyingType(destType);
									if( null != u && !rd.IsDBNull(rd.GetOrdinal(item.Value.ColumnName)))
									{
										item.Key.SetValue(instance, Convert.ChangeType(rd.GetValue(rd.GetOrdinal(item.Value.ColumnName)), u), null);}
								}
								else
								{
									var dest = item.Key.PropertyType;
									var data = rd.GetValue(rd.GetOrdinal(item.Value.ColumnName));

									// Values are assigned directly when the types already match;
									// otherwise Convert.ChangeType converts them, e.g. an Int64
									// column into an int property.
									if (dest.IsInstanceOfType(data))
									{
										item.Key.SetValue(instance, data, null);}
									else
									{	
										item.Key.SetValue(instance, Convert.ChangeType(data, dest), null);
									}
								}
							}
							catch (Exception e)
							{
								// Any failure for one field is traced and that property keeps its
								// default value; the object is still added to the results.
								Trace.WriteLine(e.ToString());
							}
						}
					}
					
					objects.Add(instance);
				}					
			}
			return objects;
		}

		/// <summary>
		/// Same mapping as the IDbCommand overload, but this overload opens the connection, can
		/// switch databases, and closes the connection through the reader.
		/// </summary>
		public static IEnumerable<TObject> ToObject<TObject>(this SqlQuery query, IDbConnection sqlconn, TableSchema schema = null) where TObject : class, new()
		{
			schema = schema ?? TableSchema.New(typeof(TObject));
			
			if (null == schema) { return new List<TObject>(); }
			var mapping = POCOCache.Default.Get(schema.MappingObjectID());
			var objects = new List<TObject>();
			
			using (var sqlcmd = query.ToDbCommand(sqlconn))
			{
				if (ConnectionState.Open != sqlconn.State) 
				{ sqlconn.Open(); }
				
				// If need to change database more than connection string contains,
				// because TableSchema contained Database name
				if(null != schema && !String.IsNullOrWhiteSpace(schema.Database) && schema.Database != sqlconn.Database)
				{ sqlconn.ChangeDatabase(schema.Database); }

				using (var rd = sqlcmd.ExecuteReader(CommandBehavior.CloseConnection))
				{					
					var schemaTable = rd.GetSchemaTable();
					
					// When the provider gives no schema table, the schema's own column names stand
					// in for the set of returned columns.
					var schemaColumns = schemaTable != null
						? schemaTable.Rows.OfType<DataRow>().Select(r => r.ItemArray.ElementAt(0) as String)
						: schema.Columns.Select(i => i.ColumnName);
					
					while (rd.Read())
					{						
						TObject instance = new TObject();
						
						if(instance is IValueBag)
						{
							var bag = instance as IValueBag;

							foreach (var item in mapping.Definitions)
							{
								if(!schemaColumns.Any(c => c.Equals(item.Value.ColumnName))) {continue;}

								var o = rd.GetOrdinal(item.Value.ColumnName);
								if(rd.IsDBNull(o)){continue;}
								bag.Add(item.Value.ColumnName, rd.GetValue(o));
								
							}
						}
						else
						{
							for (int i = 0; i < rd.FieldCount; i++)
							{
								var item = mapping.ByDBColumn(rd.GetName(i));
								
								try
								{
									var destType = item.Key.PropertyType;
									if(destType.IsGenericType && destType.GetGenericTypeDefinition() == typeof(Nullable<>))
									{
										Type u = Nullable.GetUnderlyingType(destType);
										if( null != u && !rd.IsDBNull(rd.GetOrdinal(item.Value.ColumnName)))
										{
											item.Key.SetValue(instance, Convert.ChangeType(rd.GetValue(rd.GetOrdinal(item.Value.ColumnName)), u), null);}
									}
									else
									{
										var dest = item.Key.PropertyType;
										var data = rd.GetValue(rd.GetOrdinal(item.Value.ColumnName));

										if (dest.IsInstanceOfType(data))
										{
											item.Key.SetValue(instance, data, null);}
										else
										{	
											item.Key.SetValue(instance, Convert.ChangeType(data, dest), null);
										}
									}
								}
								catch (Exception e)
								{
									Trace.WriteLine(e.ToString());
								}
							}
						}
						
						objects.Add(instance);
					}					
				}
				return objects;
			}
		}

		/// <summary>
		/// Returns false for a null schema, a blank name or an unknown connection-string name
		/// instead of throwing.
		/// </summary>
		public static bool TableExists(this TableSchema schema, String connStrName)
		{
			if (null == schema || String.IsNullOrWhiteSpace(connStrName))
				return false;
			
			var settings = ConfigurationManager.ConnectionStrings[connStrName];
			if (null == settings)
				return false;

			using (var connection = DbProviderFactories.GetFactory(settings.ProviderName).CreateConnection())
			{
				connection.ConnectionString = settings.ConnectionString;
				return schema.TableExists(connection);
			}
		}

		/// <summary>
		/// Runs the TableExistQuery built from schema.Mapper and treats any positive scalar as
		/// existing. The (int) cast requires the provider to return a boxed int.
		/// </summary>
		public static bool TableExists(this TableSchema schema, IDbConnection sqlconn)
		{
			if (null == schema || null == sqlconn)
				return false;

			using (var sqlcmd = new TableExistQuery(schema.Mapper).ToDbCommand(sqlconn))
			{
				try
				{
					if (ConnectionState.Open != sqlconn.State) 
					{ sqlconn.Open(); }

					return 0 < (int)sqlcmd.ExecuteScalar();
				}
				finally
				{	
					if(null != sqlconn)
					{
						try{ sqlconn.Close();}
						catch { }
					}
				}
			}
		}

		/// <summary>
		/// Rebinds an already built command to another query's values by parameter name; parameters
		/// missing from the command are ignored and none are added.
		/// </summary>
		public static IDbCommand SingleRow(this IDbCommand cmd, SqlQuery query)
		{
			foreach (var q in query.Parameters) 
			{
				if (cmd.Parameters.Contains(q.ParameterName))
				{ 
					var pmt = cmd.Parameters[q.ParameterName] as IDbDataParameter;
					if (null != pmt)
					{
						pmt.SourceColumn = q.ColumnName;
						pmt.Value = q.Value;
					}
				}
			} 
			return cmd;
		}
		
		/// <summary>
		/// Maps each parameter to a position through its SourceColumn, so values must follow the
		/// schema's column order. For example, with columns Id and Name, the parameter sourced from
		/// Name receives values[1]. Parameters whose column isn't in the schema (index -1) keep
		/// their old values.
		/// </summary>
		public static IDbCommand SingleRow(this IDbCommand cmd, TableSchema schema, Object[] values)
		{
			int index = -1;
			foreach (IDbDataParameter pmt in cmd.Parameters)
			{					
				if (-1 < (index = schema.Index(pmt.SourceColumn)))
				{
					pmt.Value = values[index];
				}
			}
			return cmd;
		}

		/// <summary>
		/// Wraps the callback in a lambda and passes it to Column&lt;T&gt;, which picks the column
		/// the condition applies to; the condition is added to the builder's existing WHERE
		/// clauses.
		/// </summary>
		public static SqlQueryBuilder AddEquals<T>(this SqlQueryBuilder builder, Func<T, Object> callback, Object value) where T : class
		{
			builder.Where.AddClause(qr => qr.Equals(col => col.Column<T>(c=>callback(c)), value));
			return builder;
		}

		public static SqlQueryBuilder AddNotEquals<T>(this SqlQueryBuilder builder, Func<T, Object> callback, Object value) where T : class
		{
			builder.Where.AddClause(qr => qr.NotEquals(col => col.Column<T>(c=>callback(c)), value));
			return builder;
		}
		
		public static SqlQueryBuilder AddIn<T, V>(this SqlQueryBuilder builder, Func<T, V[]> callback, V[] values) where T : class
		{
			builder.Where.AddClause(qr => qr.In(col=>col.Column<T>(c=>callback(c)), values));
			return builder;
		}

		public static SqlQueryBuilder AddNotIn<T, V>(this SqlQueryBuilder builder, Func<T, V[]> callback, V[] values) where T : class
		{
			builder.Where.AddClause(qr => qr.NotIn(col=>col.Column<T>(c=>callback(c)), values));
			return builder;
		}
		
		public static SqlQueryBuilder AddLike<T, V>(this SqlQueryBuilder builder, Func<T, V> callback, V value) where T : class
		{
			// Suffix.Both matches the value anywhere; Postfix (value%) and Prefix (%value) below choose the other
			// wildcard placements.
			builder.Where.AddClause(qr => qr.Like(col => col.Column<T>(c=>callback(c)), value, Suffix.Both));
			return builder;
		}
		
		/// <summary>
		/// Differs from AddPostfixLike only in the Suffix value passed to Like: this method passes
		/// Suffix.Postfix.
		/// </summary>
		public static SqlQueryBuilder AddPrefixLike<T, V>(this SqlQueryBuilder builder, Func<T, V> callback, V value) where T : class
		{
			builder.Where.AddClause(qr => qr.Like(col => col.Column<T>(c=>callback(c)), value, Suffix.Postfix));
			return builder;
		}
		
		/// <summary>
		/// Passes Suffix.Prefix, the opposite placement from AddPrefixLike.
		/// </summary>
		public static SqlQueryBuilder AddPostfixLike<T, V>(this SqlQueryBuilder builder, Func<T, V> callback, V value) where T : class
		{
			builder.Where.AddClause(qr => qr.Like(col => col.Column<T>(c=>callback(c)), value, Suffix.Prefix));
			return builder;
		}

	}
}
