/*
 * Maps each reflected property to its column definition, finds entries by property name or
 * database column name, and reads typed values from a source object with a default argument.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Galtalix.Data.Definitions {
	public interface IColumnDefinitionProperty {
		IDictionary<PropertyInfo, IColumnDefinition> Definitions { get; }

		KeyValuePair<PropertyInfo, IColumnDefinition> ByProperty(string propertyName);
		KeyValuePair<PropertyInfo, IColumnDefinition> ByDBColumn(string columnName);

		Boolean HasProperty(string propertyName);
		Boolean HasDBColumn(string columnName);

		T ValueByDBColumn<T>(string columnName, object source, T @default = default(T));
		T ValueByProperty<T>(string propertyName, object source, T @default = default(T));
	}
}
