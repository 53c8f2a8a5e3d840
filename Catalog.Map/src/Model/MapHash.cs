/*
 * Wraps a single int hash value for XML serialization, with value equality. GetHashCode returns
 * the value itself, and Equals compares the values, so two instances holding the same number
 * match. Clone is a plain MemberwiseClone, which is a full copy because the only field is an int.
 */
namespace Catalog.Map.Model
{
    using System;
    using System.Xml.Serialization;

    [Serializable, XmlType(Namespace = "http://Catalog.Map.torvelin.example/2017/05/Catalog.Mapue", TypeName = "hash")]
    public sealed class MapHash : ICloneable
    {
        #region Fields

        private int __value = 0;

        #endregion

        #region Public Constructors

        public MapHash() { }

        public MapHash(int v)
        {
            __value = v;
        }

        #endregion

        #region Public Methods

        public override int GetHashCode() => Value;

        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is MapHash))
            {
                return false;
            }

            // With operands typed as object, == compares references here. Equal values from
            // different instances fall through to the Value comparison below.
            if (this == obj)
            {
                return true;
            }

            MapHash cast = obj as MapHash;

            return Value.Equals(cast.Value);
        }

        public override string ToString() => string.Format("Hash = {0}", Value);

        #endregion

        #region ICloneable Implements

        public object Clone() => MemberwiseClone();

        #endregion

        #region Public Properties

        [XmlElement("hash", Order = 1)]
        public int Value
        {
            get => __value;
            set => __value = value;
        }

        #endregion

        #region Public Properties

        [XmlIgnore]
        public bool HasValue { get => 0 < Value; }

        #endregion
    }
}
