/*
 * Stores one named argument as text plus the full name of its type, and turns it back into a typed
 * object on demand. The constructor records v.ToString() and the runtime type name, so 5 becomes
 * value "5" with type "System.Int32". GetValue then resolves that name and converts the text back
 * with Convert.ChangeType. Equality and hashing use only the name, ignoring case.
 */
using System;
using System.Xml.Serialization;

namespace Feather.Core.SetUp
{
    [Serializable]
    [XmlType(TypeName = "param", Namespace = "http://www.galtalix.com/lwf/1.0.0.0")]
    public sealed class Parameter : Data.CoreObject
    {
        public Parameter() : base() { }

        public Parameter(string n, object v)
        {
            Name = n;
            ValueType = (null == v) ? null : v.GetType().FullName;
            ValueString = (null == v) ? null : v.ToString();
        }

        internal Parameter(Data.CoreObject o)
            : base(o)
        {
        }

        public override bool Equals(object obj)
        {
            if (null == obj) return false;
            if (ReferenceEquals(this, obj)) return true;

            if (!(obj is Parameter)) return false;

            Parameter p = obj as Parameter;

            return Name.Equals(p.Name, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Hashes the name ignoring case, in step with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return StringComparer.InvariantCultureIgnoreCase.GetHashCode(this.Name);
        }

        /// <summary>
        /// A missing or null name becomes "arg0", so Name is never null when it is compared
        /// elsewhere.
        /// </summary>
        [XmlAttribute("name")]
        public string Name { get { return Storage.SetWhenNull("name", string.Format("arg{0}", 0)).Get<string>("name"); } set { Storage.Set("name", value ?? string.Format("arg{0}", 0)); } }

        [XmlAttribute("ordinal")]
        public int Ordinal { get { return Storage.SetWhenNull("ordinal", 0).Get<int>("ordinal"); } set { Storage.Set("ordinal", value); } }

        [XmlElement("value", Order = 1)]
        public string ValueString { get { return Storage.Get<string>("value"); } set { Storage.Set("value", value); } }

        /// <summary>
        /// With no stored type name, the value is treated as a string.
        /// </summary>
        [XmlElement("type", Order = 2)]
        public string ValueType { get { return Storage.SetWhenNull("type", typeof(string).FullName).Get<string>("type"); } set { Storage.Set("type", value); } }

        public Type GetValueType()
        {
            // Type.GetType returns null for a name it cannot resolve; GetValue's conversion then
            // fails and yields null.
            try { return Type.GetType(ValueType); }
            catch
            {
                return typeof(string);
            }
        }

        public object GetValue()
        {
            if (GetValueType() == typeof(string)) return ValueString;

            try
            {
                return Convert.ChangeType(ValueString, GetValueType());
            }
            catch
            {
                // A failed conversion gives null rather than an exception, for example when the
                // text does not parse as the stored type or the type has no IConvertible
                // conversion.
                return null;
            }
        }
    }
}
