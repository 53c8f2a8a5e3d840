/*
 * Builds a table's column definitions from a CLR type by reading column attributes on its
 * properties. The importer gathers every property along the inheritance chain and turns each one
 * with a ColumnDefinitionAttribute into a definition, filling its name and type from the property
 * when they are blank. It then applies override attributes and drops properties marked with
 * cancellation attributes. The resulting map from property to definition is stored once per schema
 * in the shared POCO cache, and the definitions are returned as a list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Galtalix.Data.Definitions.Import
{
    internal sealed class POCOTableSchemaImporter : SchemaImporter<Type>
    {
        #region ISchemaImporter<Type> 멤버

        /// <summary>
        /// The schema and type go straight to the base class; Import later reads this.Schema to
        /// build the POCO cache key.
        /// </summary>
        public POCOTableSchemaImporter(TableSchema schema, Type type)
            : base(schema, type)
        {
        }

        protected override IList<IColumnDefinition> Import(Type target)
        {
            // Steps run in order: gather attributes, apply overrides, then remove cancellations,
            // so a cancellation wins over an override.
            IDictionary<PropertyInfo, IColumnDefinition> collect = new Dictionary<PropertyInfo, IColumnDefinition>();
            // This array is reused, first for the override scan and then for the cancellation
            // scan.
            PropertyInfo[] properities = null;
            // Keyed by property name, so each name appears once no matter how many levels declare
            // it.
            IDictionary<string, PropertyInfo> props = new Dictionary<string, PropertyInfo>();

            // Collects properties from the type up its base chain; a name found on a derived type
            // hides the same name below.
            Recursive(target, props);

            foreach (PropertyInfo prop in props.Values)
            {
                // The search starts from target, not the property's declaring type, so an
                // attribute on the most derived declaration is found first.
                IColumnDefinition column = DetectColumnDefinition(target, prop.Name);
                if (null != column)
                {
                    // Only properties carrying ColumnDefinitionAttribute somewhere in the chain
                    // become columns.
                    collect[prop] = Normalize(prop, (column as ColumnDefinitionAttribute).ToDefinition());
                }
            }

            // Only properties returned by target.GetProperties are scanned, and inherit is false,
            // so an override attribute counts only when it is declared directly on that property.
            properities =
                target.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(
                    prop => 0 < prop.GetCustomAttributes(typeof (ColumnDefinitionOverrideAttribute), false).Length).Select(
                        prop => prop).ToArray();
            foreach (
                var @override in
                    properities.ToDictionary(prop => prop, prop => GetOverrideDefinition(prop)))
            {
                // An override on a property without a column definition makes the collect lookup
                // throw KeyNotFoundException.
                collect[@override.Key] = OverrideDefinition(@override.Value, collect[@override.Key]);
            }

            // Same scan for cancellations; a cancelled property that never became a column is
            // skipped by the ContainsKey check below.
            properities =
                target.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(
                    prop => 0 < prop.GetCustomAttributes(typeof (ColumnDefinitionCancellationAttribute), false).Length).
                    Select(prop => prop).ToArray();

            foreach (
                var cancelDef in
                    properities.ToDictionary(prop => prop, prop => GetCancellationDefinition(prop)))
            {
                if (collect.ContainsKey(cancelDef.Key))
                {
                    collect.Remove(cancelDef.Key);
                }
            }

            // The first definitions cached for a schema are kept; later imports do not replace
            // them.
            if (!Core.POCOCache.Default.Contains(Helper.DefinitionHelper.MappingObjectID(this.Schema)))
            {
                Core.POCOCache.Default.Set(Helper.DefinitionHelper.MappingObjectID(this.Schema),
                                           new ColumnDefinitionProperty(collect));
            }

            // The list follows the dictionary's enumeration order; nothing here sorts the columns
            // by Ordinal.
            var ll = collect.Values.ToList();

            return ll;
        }

        /// <summary>
        /// Fills collect by walking from target through each BaseType.
        /// </summary>
        private void Recursive(Type target, IDictionary<string, PropertyInfo> collect)
        {
            // Recursion ends at object, so its members are never collected.
            if (typeof (object) == target)
            {
                return;
            }

            foreach (
                var prop in target.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                // Because the derived type is visited first, its PropertyInfo is kept; for
                // example, a Name declared on both Child and Base keeps Child's.
                if (collect.ContainsKey(prop.Name))
                {
                    continue;
                }

                collect.Add(prop.Name, prop);
            }

            Recursive(target.BaseType, collect);
        }

        /// <summary>
        /// Returns the first ColumnDefinitionAttribute found walking from current toward object, or
        /// null once object is reached.
        /// </summary>
        private IColumnDefinition DetectColumnDefinition(Type current, string propertyName)
        {
            if (typeof (object) == current)
            {
                return null;
            }

            // Searches from the given type upward until a declaring type has the attribute.
            PropertyInfo prop = current.GetProperty(propertyName,
                                                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (null != prop)
            {
                // Passing inherit as true also lets an attribute on an overridden base declaration
                // count for this property.
                ColumnDefinitionAttribute def =
                    prop.GetCustomAttributes(typeof (ColumnDefinitionAttribute), true).FirstOrDefault() as
                    ColumnDefinitionAttribute;
                if (null != def)
                {
                    return def;
                }
            }

            return DetectColumnDefinition(current.BaseType, propertyName);
        }

        /// <summary>
        /// Changes the given column in place and returns the same instance, so the caller stores
        /// the adjusted object.
        /// </summary>
        private IColumnDefinition Normalize(PropertyInfo prop, IColumnDefinition column)
        {
            // A blank column name or missing type falls back to the property's name or type.
            if (string.IsNullOrWhiteSpace(column.ColumnName))
            {
                column.ColumnName = prop.Name;
            }

            if(null == column.Type)
            {
                column.Type = prop.PropertyType;
            }

            return column;
        }

        /// <summary>
        /// Only fields whose Override flag is set are copied; the others keep the source value.
        /// </summary>
        private IColumnDefinition OverrideDefinition(IColumnDefinitionOverride @override, IColumnDefinition source)
        {
            // Example: with only OverrideColumnName and OverrideMaxSize set, the name and MaxSize
            // change and the other seven fields stay as they were.
            if (@override.OverrideColumnName)
            {
                source.ColumnName = @override.ColumnName;
            }

            if (@override.OverrideType)
            {
                source.Type = @override.Type;
            }

            if (@override.OverridePrimaryKey)
            {
                source.PrimaryKey = @override.PrimaryKey;
            }

            if (@override.OverrideOptional)
            {
                source.Optional = @override.Optional;
            }

            if (@override.OverrideMaxSize)
            {
                source.MaxSize = @override.MaxSize;
            }

            if (@override.OverrideOrdinal)
            {
                source.Ordinal = @override.Ordinal;
            }

            if (@override.OverrideAutoGenerated)
            {
                source.AutoGenerated = @override.AutoGenerated;
            }

            if (@override.OverrideAutoIncrementalSeed)
            {
                source.AutoIncrementalSeed = @override.AutoIncrementalSeed;
            }

            if (@override.OverrideAutoIncrementalStep)
            {
                source.AutoIncrementalStep = @override.AutoIncrementalStep;
            }

            return source;
        }

        /// <summary>
        /// The property must carry a ColumnDefinitionAttribute, because v is used without a null
        /// check.
        /// </summary>
        private IColumnDefinition GetDefinition(PropertyInfo prop)
        {
            ColumnDefinitionAttribute v =
                prop.GetCustomAttributes(typeof(ColumnDefinitionAttribute), true).FirstOrDefault() as
                ColumnDefinitionAttribute;

            return v.ToDefinition();
        }

        /// <summary>
        /// Returns null when no cancellation attribute is declared directly on the property; Import
        /// passes only properties already filtered to have one.
        /// </summary>
        private ColumnDefinitionCancellationAttribute GetCancellationDefinition(PropertyInfo prop)
        {
            ColumnDefinitionCancellationAttribute v =
                prop.GetCustomAttributes(typeof (ColumnDefinitionCancellationAttribute), false).FirstOrDefault() as
                ColumnDefinitionCancellationAttribute;

            return v;
        }

        /// <summary>
        /// Returns null when no override attribute is declared directly on the property; Import
        /// passes only filtered properties, and the result feeds OverrideDefinition.
        /// </summary>
        private ColumnDefinitionOverrideAttribute GetOverrideDefinition(PropertyInfo prop)
        {
            ColumnDefinitionOverrideAttribute v =
                prop.GetCustomAttributes(typeof (ColumnDefinitionOverrideAttribute), false).FirstOrDefault() as
                ColumnDefinitionOverrideAttribute;

            return v;
        }

        #endregion
    }
}
