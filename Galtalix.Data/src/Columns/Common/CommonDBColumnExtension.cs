/*
 * Extension methods that start column expressions from a query builder or wrap an existing column
 * in a sort or aggregate object. Column, Text, Number and Asterisk bind the new column to the
 * SqlQueryBuilder they are called on. Sort, Sum, Max, Min and Count take an existing DBColumn and
 * name no builder. The generic Column overloads turn a property expression into a column name, and
 * use a mapped name from the POCO cache when the builder's table maps to the same type.
 */
using System;
using System.Linq.Expressions;
using Galtalix.Data.Builder;
using Galtalix.Data.Definitions;
using Galtalix.Data.Definitions.Helper;
using Galtalix.Data.Core;

namespace Galtalix.Data.Columns.Common
{
    public static class CommonDBColumnExtension
    {
        public static DBColumn Column(this SqlQueryBuilder container, string columnName, string columnAliasName = "")
        {
            return new SimpleDBColumn(columnName, container, columnAliasName);
        }

        public static SortDBColumn Sort(this DBColumn column, SortDirection direction)
        {
            return new SortDBColumn(column, direction);
        }

        public static DBColumn Sum(this DBColumn column, string columnAliasName = "")
        {
            return new SumDBColumn(column, columnAliasName);
        }

        public static DBColumn Max(this DBColumn column, string columnAliasName = "")
        {
            return new MaxDBColumn(column, columnAliasName);
        }

        public static DBColumn Min(this DBColumn column, string columnAliasName = "")
        {
            return new MinDBColumn(column, columnAliasName);
        }

        public static DBColumn Count(this DBColumn column, string columnAliasName = "")
        {
            return new CountDBColumn(column, columnAliasName);
        }

        /// <summary>
        /// The column name is chosen in three steps. If the builder's schema maps to a Type other
        /// than T, the name comes straight from DBColumnHelper.Column. Otherwise, if the cached
        /// definition for the schema has the property, its mapped ColumnName is used. If neither
        /// applies, DBColumnHelper.Column is the fallback. Example: with the schema mapped to T and
        /// a cached definition mapping property Name to column full_name, the result is a column
        /// named full_name, bound to this builder.
        /// </summary>
        public static DBColumn Column<T>(this SqlQueryBuilder container, Expression<Func<T, object>> expression, string columnAliasName = "")
            where T : class
        {
            string __morphPropertyName = DBColumnHelper.Property<T>(expression);
            TableSchema __factTableSchema = container.TableSchema;
            ColumnDefinitionProperty __defProp = POCOCache.Default.Get(DefinitionHelper.MappingObjectID(container.TableSchema));

            if (__factTableSchema != null && __factTableSchema.MapTo is Type)
            {
                if (!(__factTableSchema.MapTo == typeof(T)))
                {
                    return new SimpleDBColumn(DBColumnHelper.Column<T>(expression), container, columnAliasName);
                }
            }

            if ((__defProp != null) && __defProp.HasProperty(__morphPropertyName))
            {
                return new SimpleDBColumn(__defProp.ByProperty(__morphPropertyName).Value.ColumnName, container, columnAliasName);
            }
            return new SimpleDBColumn(DBColumnHelper.Column<T>(expression), container, columnAliasName);
        }

        /// <summary>
        /// Finds the builder registered under tableAliasName and delegates to the single-builder
        /// overload, so the column is bound to that table's builder rather than to the join. An
        /// unknown alias returns null rather than throwing, so callers must check the result.
        /// </summary>
        public static DBColumn Column<T>(this SelectJoinSqlQueryBuilder container, string tableAliasName, Expression<Func<T, object>> expr, string columnAliasName = "")
            where T : class
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            SelectSqlQueryBuilder __findBuilder = container.FindSqlBuilder(tableAliasName);

            if (__findBuilder != null)
            {
                return Column<T>(__findBuilder, expr, columnAliasName);
            }
            return null;
        }


        public static DBColumn Text(this SqlQueryBuilder container, string contents, string columnAliasName = "")
        {
            return new TextDBColumn(contents, container, columnAliasName);
        }

        public static DBColumn Number(this SqlQueryBuilder container, int number, string columnAliasName = "")
        {
            // The integer is passed to NumberDBColumn as its digit text, e.g. 42 becomes "42".
            return new NumberDBColumn(number.ToString(), container, columnAliasName);
        }

        public static AsteriskDBColumn Asterisk(this SqlQueryBuilder container, string columnAliasName = "")
        {
            return new AsteriskDBColumn(container, columnAliasName);
        }

    }
}
