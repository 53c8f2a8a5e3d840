/*
 * Exposes a sequence of objects of T as a forward-only DbDataReader, so code that consumes readers
 * can take in-memory objects. The constructor builds the table schema and the mapping definitions
 * for T. Initialize then numbers each mapped property and compiles one getter per ordinal. Read
 * advances the wrapped enumerator, and every value getter applies the compiled getter to its
 * current item, so values are only available after Read has returned true. Lookup by name goes
 * through the mapped column name, while GetName reports the property name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Galtalix.Core;
using Galtalix.Data.Core;
using Galtalix.Data.Definitions;
using Galtalix.Data.Definitions.Helper;

namespace Galtalix.Data
{
    public sealed class ObjectDataReader<T>
        : DbDataReader
        where T : class
    {
        #region Private fields

        /// <summary>
        /// Maps property name to ordinal. It is filled in the same loop as the other two maps, so
        /// all three share the same ordinals.
        /// </summary>
        private readonly IDictionary<string, int> __idx     = new Dictionary<string, int>();
        /// <summary>
        /// Maps ordinal to property name and is read by GetName; its size is FieldCount.
        /// </summary>
        private readonly IDictionary<int, string> __ridx    = new Dictionary<int, string>();
        /// <summary>
        /// Maps column name to ordinal; GetOrdinal reads it directly and GetFieldType searches it
        /// in reverse.
        /// </summary>
        private readonly IDictionary<string, int> __cidx    = new Dictionary<string, int>();

        private IColumnDefinitionProperty __colprop;
        private IEnumerator<T> __iterator;
        /// <summary>
        /// Holds the compiled getters indexed by ordinal. The array is sized by the count of public
        /// properties of T, but only the leading entries are filled, one per mapping definition.
        /// </summary>
        private Func<T, object>[] __func;
        
        private DataTable __schema;
        private TableSchema __tschema;

        #endregion

        public ObjectDataReader(IEnumerator<T> items)
        {
            this.__iterator = items;
            // Both the schema and the cached definitions must be assigned before Initialize runs,
            // because it reads both.
            this.__tschema  = TableSchema.New(typeof(T), true);
            this.__colprop  = POCOCache.Default.Get(__tschema.MappingObjectID());

            Initialize();
        }

        #region Private methods

        private void Initialize()
        {
            PropertyInfo[] PropInfos = typeof(T).GetProperties();
            __func = new Func<T, object>[PropInfos.Length];

            // The schema table has one row per schema column, which can differ from the mapped
            // columns read by ordinal.
            __schema = new DataTable();
            __schema.Columns.Add("ColumnName", typeof(string));
            __schema.Columns.Add("DataType", typeof(Type));
            if (null != __tschema)
            {
                foreach (IColumnDefinition col in __tschema.Columns)
                {
                    // The table name is reassigned on every column, so with no columns it keeps
                    // its default.
                    __schema.TableName = __tschema.Source;
                    __schema.Rows.Add(col.ColumnName, col.Type);
                }
            }

            int index = 0;
            // Ordinals follow the enumeration order of the definitions: the first gets 0, the next
            // 1, and so on.
            foreach (var pair in __colprop.Definitions)
            {
                string name = pair.Key.Name;
                __idx.Add(name, index);
                __ridx.Add(index, name);
                // Dictionary.Add throws ArgumentException if two definitions share a property name
                // or a column name.
                __cidx.Add(pair.Value.ColumnName, index);

                // These lines build x1 => (object)x1.Name for the property, boxing value types.
                // The lambda is compiled once here, so each row read avoids reflection.
                var param = Expression.Parameter(typeof(T), "x1");
                var func  = (Expression.Lambda(
                                Expression.Convert(Expression.Property(param, name), typeof(object)), param)) as Expression<Func<T, object>>;

                __func[index++] = func.Compile();
            }
        }

        #endregion

        public override bool Read()
        {
            // Each call moves to the next item; once it has returned false, Current must not be
            // read.
            return __iterator.MoveNext();
        }

        public override object this[int ordinal]
        {
            get { return GetValue(ordinal); }
        }

        public override object this[string name]
        {
            get { return GetValue(GetOrdinal(name)); }
        }

        public override int Depth
        {
            get { return 0; }
        }

        public override int FieldCount
        {
            get { return __ridx.Count; }
        }

        public override bool HasRows
        {
            // Reports true without checking the enumerator, even for an empty sequence.
            get { return true; }
        }

        public override bool IsClosed
        {
            get { return null == __iterator; }
        }

        public override int RecordsAffected
        {
            get { return 0; }
        }

        public override bool GetBoolean(int ordinal)
        {
            // Typed getters unbox the value, so the property type must match exactly: reading an
            // int property with GetInt16 throws InvalidCastException, and a null value throws
            // NullReferenceException.
            return (bool)this.GetValue(ordinal);
        }

        public override byte GetByte(int ordinal)
        {
            return (byte)this.GetValue(ordinal);
        }

        public override long GetBytes(
            int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            throw new NotImplementedException();
        }

        public override char GetChar(int ordinal)
        {
            return (char)this.GetValue(ordinal);
        }

        public override long GetChars(
            int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            throw new NotImplementedException();
        }

        public override string GetDataTypeName(int ordinal)
        {
            throw new NotImplementedException();
        }

        public override DateTime GetDateTime(int ordinal)
        {
            return (DateTime)this.GetValue(ordinal);
        }

        public override decimal GetDecimal(int ordinal)
        {
            return (decimal)this.GetValue(ordinal);
        }

        public override double GetDouble(int ordinal)
        {
            return (double)this.GetValue(ordinal);
        }

        public override Type GetFieldType(int ordinal)
        {
            try
            {
                // Finds the column name for this ordinal by reverse lookup, and an unknown ordinal
                // gives a null name. If no column matches or any exception is thrown, the method
                // returns object.
                string columnName = __cidx.FirstOrDefault(p => p.Value == ordinal).Key;
                if (__tschema.HasColumnName(columnName))
                {
                    return __tschema.ByColumnName(columnName).Type;
                }

                return typeof(object);
            }
            catch
            {
                return typeof(object);
            }
        }

        public override Guid GetGuid(int ordinal)
        {
            return (Guid)this.GetValue(ordinal);
        }

        public override Int16 GetInt16(int ordinal)
        {
            return (short)this.GetValue(ordinal);
        }

        public override Int32 GetInt32(int ordinal)
        {
            return (Int32)this.GetValue(ordinal);
        }

        public override Int64 GetInt64(int ordinal)
        {
            return (Int64)this.GetValue(ordinal);
        }

        public override float GetFloat(int ordinal)
        {
            return (float)this.GetValue(ordinal);
        }

        public override string GetString(int ordinal)
        {
            return (string)this.GetValue(ordinal);
        }

        public override string GetName(int ordinal)
        {
            string name = null;
            // Returns the property name, not the column name, and null for an unknown ordinal.
            if (__ridx.TryGetValue(ordinal, out name))
            {
                return name;
            }

            return name;
        }

        public override int GetOrdinal(string name)
        {
            // Expects the mapped column name and returns -1 for an unmapped one. The string
            // indexer then passes -1 into the getter array, which throws.
            int index = 0;
            if (__cidx.TryGetValue(name, out index))
            {
                return index;
            }

            return -1;
        }

        public override object GetValue(int ordinal)
        {
            // Indexes the getter array directly, so an ordinal outside the mapped range throws;
            // the value comes from the enumerator's current item.
            Func<T, object> func = __func[ordinal];
            return func(__iterator.Current);
        }

        public override int GetValues(object[] values)
        {
            // Copies at most FieldCount values: a 10-slot array with 4 fields fills slots 0 to 3
            // and returns 4. Null values become DBNull.Value, and each non-null value is computed
            // twice, once inside IsDBNull.
            int last = Math.Min(values.Length, this.FieldCount);
            for (int id = 0; id < last; id++)
            {
                values[id] = this.IsDBNull(id) ? DBNull.Value : GetValue(id);
            }

            return last;
        }

        public override bool NextResult()
        {
            return false;
        }

        public override bool IsDBNull(int ordinal)
        {
            // Invokes the getter, so the property is read on every call.
            return null == this.GetValue(ordinal);
        }

        public override DataTable GetSchemaTable()
        {
            // The rows describe the schema's columns, with only ColumnName and DataType, and need
            // not line up with the reader's ordinals.
            return __schema;
        }

        public override System.Collections.IEnumerator GetEnumerator()
        {
            // Returns the wrapped enumerator itself, so enumerating it advances this reader too.
            return __iterator;
        }

        /// <summary>
        /// Does nothing; the enumerator is not disposed here.
        /// </summary>
        public override void Close()
        {
        }
    }
}
