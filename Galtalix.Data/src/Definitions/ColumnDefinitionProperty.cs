/*
 * Wraps a map from reflected properties to their column definitions and answers lookups by
 * property name or by column name, both compared ignoring case under the current culture. The Has*
 * checks guard the ValueBy* readers, which read a property from a source object by reflection and
 * fall back to a caller default when the name is unknown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Galtalix.Data.Definitions
{
    public class ColumnDefinitionProperty : IColumnDefinitionProperty
    {
        /// <summary>
        /// Held by reference: Definitions hands back this same dictionary, so changes made through
        /// either side show in both.
        /// </summary>
        private IDictionary<PropertyInfo, IColumnDefinition> __lookup;

        public ColumnDefinitionProperty( IDictionary<PropertyInfo, IColumnDefinition> lookup )
        {
            __lookup = lookup;
        }

        #region IColumnDefinitionProperty Members

        public IDictionary<PropertyInfo, IColumnDefinition> Definitions
        {
            get
            {
                return __lookup;
            }
        }

        public KeyValuePair<PropertyInfo, IColumnDefinition> ByProperty( string propertyName )
        {
            // Property names are matched ignoring case under the current culture, as in HasProperty.
            return __lookup.Where( lookup => lookup.Key.Name.Equals( propertyName, StringComparison.CurrentCultureIgnoreCase ) ).FirstOrDefault();
        }

        public KeyValuePair<PropertyInfo, IColumnDefinition> ByDBColumn( string columnName )
        {
            // With no match this yields a default pair whose Key and Value are null; if two
            // columns share a name ignoring case, the first one enumerated wins.
            return __lookup.Where( lookup => lookup.Value.ColumnName.Equals( columnName, StringComparison.CurrentCultureIgnoreCase ) ).FirstOrDefault();
        }

        public bool HasProperty( string propertyName )
        {
            // Null or blank names return false without scanning the keys.
            return string.IsNullOrWhiteSpace( propertyName ) ? false : __lookup.Keys.Any( lookup => lookup.Name.Equals( propertyName, StringComparison.CurrentCultureIgnoreCase ) );
        }

        public bool HasDBColumn( string columnName )
        {
            return string.IsNullOrWhiteSpace( columnName ) ? false : __lookup.Values.Any( lookup => lookup.ColumnName.Equals( columnName, StringComparison.CurrentCultureIgnoreCase ) );
        }

        public T ValueByDBColumn<T>( string columnName, object source, T @default = default( T ) )
        {
            var result = @default;
            if ( HasDBColumn( columnName ) )
                result = (T)ByDBColumn( columnName ).Key.GetValue( source, new object[] { } );
            return result;
        }

        public T ValueByProperty<T>( string propertyName, object source, T @default = default( T ) )
        {
            var result = @default;
            // The check and ByProperty both ignore case, so a name that passes the check finds its pair.
            if ( HasProperty( propertyName ) )
                result = (T)ByProperty( propertyName ).Key.GetValue( source, new object[] { } );
            return result;
        }

        #endregion
    }
}
