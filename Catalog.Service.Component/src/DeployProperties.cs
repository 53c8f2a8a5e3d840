/*
 * Turns a list of named DeploySetUpProperty records into typed deployment settings.
 * DeployProperties indexes the records by name and converts each raw string once, at construction,
 * through the DeployPropertyType registered for that name, so the four typed properties only read
 * stored objects. DeployPropertyType is a fixed registry, built in its static constructor, that
 * pairs each of the four keys with a value kind and turns strings into int, bool or string values.
 * GetDefaults supplies one record per key for a given pidx.
 */
using Catalog.Domain.Scheduler;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Catalog.Service
{
    public sealed class DeployProperties
    {
        /// <summary>
        /// Maps each property name to its source record and the value converted from it; a name
        /// with no registered type keeps a null value.
        /// </summary>
        private IDictionary<string, Tuple<DeploySetUpProperty, object>> __properties;

        private DeployProperties(IEnumerable<DeploySetUpProperty> properties)
        {
            // ToDictionary throws on two records with the same Name, and every conversion runs
            // here, so a string that Convert cannot parse fails construction rather than a later
            // read.
            __properties = properties.ToDictionary(i => i.Name, i => new Tuple<DeploySetUpProperty, object>(i, GetValue(i)));
        }

        public static DeployProperties New(IEnumerable<DeploySetUpProperty> properties) => new DeployProperties(properties);

        public static IEnumerable<DeploySetUpProperty> GetDefaults(int pidx) {

            // Boolean defaults use bool.TrueString ("True"), which Convert.ToBoolean reads back as
            // true.
            yield return new DeploySetUpProperty("P_ZIP_APP", bool.TrueString, (int)PropertyTypeFlag.Boolean, pidx: pidx); 
            yield return new DeploySetUpProperty("P_TRNS_ZIP", bool.TrueString, (int)PropertyTypeFlag.Boolean, pidx: pidx);
            // Numeric defaults are stored as strings: 600 * 1024 gives "614400", and the next
            // record's 5 * 1024 * 1024 gives "5242880".
            yield return new DeploySetUpProperty("P_SZ_ZIP", (600 * 1024).ToString(), (int)PropertyTypeFlag.Numeric, pidx: pidx);
            yield return new DeploySetUpProperty("P_SZ_MAX", (5 * 1024 * 1024).ToString(), (int)PropertyTypeFlag.Numeric, pidx: pidx);

        }

        public bool ApplyZippingWhenMaxFileExceed => Value<bool>("P_ZIP_APP");

        public bool SendEachZipSegment => Value<bool>("P_TRNS_ZIP");

        public int MaxFileSize => Value<int>("P_SZ_MAX");

        public int ZipFileSize => Value<int>("P_SZ_ZIP");


        private T Value<T>(string key) {
            Tuple<DeploySetUpProperty, object> value;
            // A key absent from the dictionary returns default(T), so a missing "P_SZ_MAX" record
            // reads as 0 and a missing "P_ZIP_APP" as false.
            if (__properties.TryGetValue(key, out value)) return (T)(value == null? default(T) : value.Item2);

            return default(T);
        }

        private object GetValue(DeploySetUpProperty p) {
            // Lookup uses the registry's dictionary, built with the default string comparer, so
            // names match case-sensitively, unlike Equals.
            DeployPropertyType type = DeployPropertyType.GetProperty(p.Name);
            return type != null ? type.Value(p.Value) : null;
        }
    }
    public class DeployPropertyType
    {
        public static class Keys {

            public const string MaxFileSize = "P_SZ_MAX";
            public const string ZipFileSize = "P_SZ_ZIP";
            public const string ApplyZip = "P_ZIP_APP";
            public const string SendEachZipSegment = "P_TRNS_ZIP";

            /// <summary>
            /// Lists the keys in the same order the static constructor registers their types;
            /// PropertyKeys returns this array.
            /// </summary>
            public static readonly string[] Items = {
                MaxFileSize
                , ZipFileSize
                , ApplyZip
                , SendEachZipSegment
            };
        }

        private readonly string __key;
        private readonly string __desc;
        private readonly PropertyTypeFlag __flag;
        private static readonly IList<DeployPropertyType> __types;
        private static readonly IDictionary<string, DeployPropertyType> __lookup;

        static DeployPropertyType() {

            __types = new List<DeployPropertyType>();
            __lookup = new Dictionary<string, DeployPropertyType>();

            __types.Add(new DeployPropertyType(Keys.MaxFileSize, PropertyTypeFlag.Numeric, ""));
            __types.Add(new DeployPropertyType(Keys.ZipFileSize, PropertyTypeFlag.Numeric, ""));            
            __types.Add(new DeployPropertyType(Keys.ApplyZip, PropertyTypeFlag.Boolean, ""));
            __types.Add(new DeployPropertyType(Keys.SendEachZipSegment, PropertyTypeFlag.Boolean, ""));
            
            // The lookup is built from __types, so every type added above needs a distinct key or
            // ToDictionary throws while the class initializes.
            __lookup = __types.ToDictionary(i => i.Key, i => i);
        }

        private DeployPropertyType(string key, PropertyTypeFlag type, string desc = null) {
            __key = key;
            __flag = type;
            __desc = desc;
        }

        public override bool Equals(object obj) {

            if (obj == null) return false;
            if (obj == this) return true;

            DeployPropertyType other = obj as DeployPropertyType;
            // Key comparison ignores case, and GetHashCode hashes the key ignoring case too.
            if (other != null) return (other.__key.Equals(__key, StringComparison.InvariantCultureIgnoreCase)
                                        && other.__flag.Equals(__flag));
            return false;
        }

        /// <summary>
        /// Hashes the key case-insensitively and XORs in the flag hash, so two instances equal
        /// under Equals share a hash code.
        /// </summary>
        public override int GetHashCode() => StringComparer.InvariantCultureIgnoreCase.GetHashCode(__key) ^ __flag.GetHashCode();

        public override string ToString() => string.Format("{0} | {1}", __key, __flag);

        /// <summary>
        /// Returns null rather than throwing for an unknown key; DeployProperties stores that null
        /// for unregistered names.
        /// </summary>
        public static DeployPropertyType GetProperty(string key) => __lookup.TryGetValue(key, out DeployPropertyType i) ? i : null;

        public static IEnumerable<DeployPropertyType> Types => __types;

        public static IEnumerable<string> PropertyKeys => Keys.Items;


        public string Key => __key;

        public string Description => __desc;

        public PropertyTypeFlag Type => __flag;

        /// <summary>
        /// Returns null unless this type is flagged Xml; otherwise deserializes the string into T
        /// through the XML serializer helper.
        /// </summary>
        public T Xml<T>(string value) where T: class {
            if (IsXml) return Galtalix.Common.Utils.XmlSerializerUtil<T>.New().FromXml(value);
            return null;
        }

        /// <summary>
        /// Converts by flag: numeric uses Convert.ToInt32, so "614400" becomes 614400 and null
        /// becomes 0; boolean uses Convert.ToBoolean, where null becomes false; string maps null to
        /// an empty string; any other flag, Xml included, returns the string unchanged.
        /// </summary>
        public object Value(string value) {
            if (IsNumeric) return Convert.ToInt32(value);
            if (IsString) return value ?? string.Empty;
            if (IsBoolean) return Convert.ToBoolean(value);
            return value;
        }

        public bool IsNumeric => __flag == PropertyTypeFlag.Numeric;

        public bool IsString => __flag == PropertyTypeFlag.String;

        public bool IsXml => __flag == PropertyTypeFlag.Xml;

        public bool IsBoolean => __flag == PropertyTypeFlag.Boolean;
    }
}
