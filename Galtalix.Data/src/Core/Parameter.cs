/*
 * Defines the shared contract for query parameters: a name for the SQL text, a name for the
 * parameter object, a column, a value and a settable value type. Cloning goes through a protected
 * virtual Clone that the explicit ICloneable method forwards to. DataParameter is the column-bound
 * implementation with an explicit value and unique index.
 */
using System;

namespace Galtalix.Data.Core
{
    [Serializable]
    public abstract class Parameter : ICloneable
    {
        public abstract string QueryParameterName { get; }
        public abstract string ParameterName { get; }
        public abstract string ColumnName { get; }
        public abstract object Value { get; }
        /// <summary>
        /// The setter lets callers override the type that would otherwise be inferred from the
        /// value.
        /// </summary>
        public abstract Type VauleType { get; set; }

        protected abstract object Clone();
        object ICloneable.Clone()
        {
            return Clone();
        }
    }

    [Serializable]
    public sealed class DataParameter : Parameter
    {
        Columns.DBColumn __column;
        int __ordinal;
        int __uniqueIdx;
        object __value;
        string __parameterName;

        Type __type;

        /// <summary>
        /// Unlike ClauseParameter, the value is passed in directly and no type is fixed here.
        /// </summary>
        public DataParameter(Columns.DBColumn column, object value, int ordinal, int uniqueIdx)
        {
            __column = column;
            __ordinal = ordinal;
            __uniqueIdx = uniqueIdx; 
            __value = value;

            // Same base name scheme as clause parameters: column "Name" with index 5 gives
            // "Name_5".
            __parameterName = string.Format("{0}_{1}", column.ColumnName, uniqueIdx);
        }

        #region IDataParameter Members

        public override string ColumnName
        {
            get { return __column.ColumnName; }
        }

        public override string QueryParameterName
        {
            get { return __column.Container.ParameterName.InSqlQuery(__parameterName); }
        }

        public override string ParameterName
        {
            get { return __column.Container.ParameterName.InParameter(__parameterName); }
        }

        public override object Value
        {
            get { return __value; }
        }

        /// <summary>
        /// Without an explicit type this falls back to the value's runtime type, and to null when
        /// the value is null.
        /// </summary>
        public override Type VauleType
        {
            get 
            {
                if (null != __type)
                    return __type;

                return (null == __value) ? null : __value.GetType(); 
            }
            set { __type = value; }
        }
        #endregion

        public int Ordinal { get { return __ordinal; } }
        public int UniqueID { get { return __uniqueIdx; } }

        #region ICloneable Members

        protected override object Clone()
        {
            return MemberwiseClone();
        }

        #endregion
    }
}
