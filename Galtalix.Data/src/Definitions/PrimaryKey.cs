/*
 * Immutable pair of a key column name and its value, built only inside this assembly.
 */
using Galtalix.Data.Columns;
using System;

namespace Galtalix.Data.Definitions
{
    [Serializable]
    public sealed class PrimaryKey
    {
        #region members

        private string __columnName;
        private object __value;

        #endregion

        #region constructors

        internal PrimaryKey( string columnName, object value )
        {
            ColumnName = columnName;
            Value = value;
        }

        #endregion

        #region properties

        public string ColumnName
        {
            get
            {
                return __columnName;
            }
            private set
            {
                // Rejects null or blank names with ArgumentNullException and stores the rest
                // trimmed, so " ID " becomes "ID".
                if ( string.IsNullOrWhiteSpace( value ) )
                    throw new ArgumentNullException( "columnName" );
                __columnName = value.Trim();
            }
        }

        public object Value
        {
            get
            {
                return __value;
            }
            private set
            {
                // Any value is kept as given, null included.
                __value = value;
            }
        }

        #endregion
    }
}
