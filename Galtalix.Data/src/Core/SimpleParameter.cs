/*
 * Holds a parameter whose column name, parameter name and optional query name are given directly
 * instead of being derived from a column and converter.
 */
using System;

namespace Galtalix.Data.Core
{
    [Serializable]
    public sealed class SimpleParameter : Parameter
    {
        string __col;
        string __param;
        string __qparam;
        object __value;
        Type __type;

        public SimpleParameter(string col, string param, object value, string qparam = null)
        {
            __col = col;
            __param = param;
            __qparam = qparam;
            __value = value;
            // A null value gives typeof(object) as the type instead of null.
            __type = (__value ?? new object()).GetType();
        }


        public override string ColumnName
        {
            get { return __col; }
        }

        public override string ParameterName
        {
            get { return __param; }
        }

        public override string QueryParameterName
        {
            // Without a separate query name, the SQL text uses the parameter name.
            get { return (__qparam ?? __param); }
        }

        public override object Value
        {
            get { return __value; }
        }

        public override Type VauleType {
            get { return __type; }
            set { __type = value; }
        }

        protected override object Clone()
        {
            return MemberwiseClone();
        }
    }
}
