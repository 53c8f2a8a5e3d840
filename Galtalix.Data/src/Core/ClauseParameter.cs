/*
 * Wraps one value of a conditional clause as a named query parameter. The constructor reads the
 * value from the clause's Values array at the given ordinal and fixes the value type. It also
 * fixes a provider-neutral base name from the column name and a unique index. The column's
 * container converter then turns that base name into the form used in SQL text and in the
 * parameter object.
 */
using System;
using System.ComponentModel;

namespace Galtalix.Data.Core
{
    [Serializable]
    public sealed class ClauseParameter: Parameter
    {
        ConditionalClause __clause;
        Columns.DBColumn __column;
        int __ordinal;
        int __uniqueIdx;
        object __value;
        string __parameterName;

        Type __type;


        public ClauseParameter(ConditionalClause clause, Columns.DBColumn column, int ordinal, int uniqueIdx)
        {
            if (null == clause) throw new ArgumentNullException("clause");

            // The clause must already hold its Values, because the value at the given ordinal is
            // read here and never reread.
            __clause = clause;
            __column = column;
            __ordinal = ordinal;
            __value = __clause.Values[__ordinal];
            __uniqueIdx = uniqueIdx;
            // Type comes from the column definition when there is one, otherwise from the value's
            // runtime type, and falls back to object when the value is null.
            __type = (null != column.ColumnDefinition) ? column.ColumnDefinition.Type : ((null != __value) ? __value.GetType() : typeof(object));
            // Base name is the column name, an underscore and the unique index, so column "Age"
            // with index 3 gives "Age_3".
            __parameterName = string.Format("{0}_{1}", column.ColumnName, uniqueIdx);
        }

        /// <summary>
        /// MemberwiseClone is shallow, so the copy shares the same clause and column objects.
        /// </summary>
        protected override object Clone()
        {
            return MemberwiseClone();
        }

        public ConditionalClause Clause { get { return __clause; } }
        public int Ordinal { get { return __ordinal; } }
        public int UniqueID { get { return __uniqueIdx; } set { __uniqueIdx = value; } }

        #region IDataParameter Members

        public override object Value
        {
            get { return __value; }
        }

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

        public override string ColumnName
        {
            get { return __column.ColumnName; }
        }

        public override string QueryParameterName { get { return __column.Container.ParameterName.InSqlQuery(__parameterName); } }
        public override string ParameterName { get { return __column.Container.ParameterName.InParameter(__parameterName); } }

        private string ParameterNameByDbProvider(string parameter)
        {
            if (string.IsNullOrWhiteSpace(parameter))
                return string.Empty;

            return "@" + __parameterName;
        }

        #endregion
    }
}
