/*
 * One latitude and longitude point with a number, a MapHash and a data state. The value
 * constructor truncates both coordinates to six decimal places. Equality and hashing use only the
 * two coordinates. Clone gives the copy its own MapHash.
 */
namespace Catalog.Map.Model
{
    using Feather.Core.Data;
    using System;
    using System.Xml.Serialization;

    [Serializable, XmlType(Namespace = "http://Catalog.Map.torvelin.example/2017/05/Catalog.Mapue", TypeName = "position")]
    public sealed class Position : ICloneable, IDataState, IMapHash
    {
        #region Fields

        private short __no = 0;
        private decimal __lat;
        private decimal __lon;
        private MapHash __hash = new MapHash(0);
        private DataState __state = DataState.Unchanged;

        #endregion

        #region Public Constructors

        public Position() { }

        public Position(decimal lat, decimal lon)
        {
            // The constructor truncates toward zero rather than rounding: 12.3456789 becomes
            // 12.345678, and -1.2345679 becomes -1.234567. The Latitude and Longitude setters,
            // including those used by the XML reader, store values without truncating.
            __lat = Normalize(lat);
            __lon = Normalize(lon);
        }

        #endregion

        #region Public Methods

        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is Position))
            {
                return false;
            }

            if (this == obj)
            {
                return true;
            }

            Position cast = obj as Position;

            // Decimal equality ignores trailing zeros, so 1.50 and 1.5 are equal. No, Hash and
            // State do not take part.
            return cast.Latitude == Latitude && cast.Longitude == Longitude;
        }

        /// <summary>
        /// Equal decimals give equal hashes, which keeps this consistent with Equals.
        /// </summary>
        public override int GetHashCode() => Latitude.GetHashCode() ^ Longitude.GetHashCode();

        public override string ToString() => string.Format("{0:00}. Latitude={1}/Longitude={2}, Hash={3}, State={4}", No, Latitude, Longitude, Hash.Value, State);

        #endregion

        #region ICloneable Implements

        public object Clone()
        {
            Position clone = null;

            clone = MemberwiseClone() as Position;
            // Replacing the hash keeps the clone's MapHash separate from this position's, so
            // changing one Value does not affect the other.
            clone.Hash = __hash.Clone() as MapHash;

            return clone;
        }

        #endregion

        #region Internal Methods

        internal decimal Normalize(decimal value, int scale = 1000000)
        {
            // With the default scale of 1000000: 0.12345678 × 1000000 = 123456.78, truncated to
            // 123456, then divided back to 0.123456.
            return Math.Truncate(value * scale) / scale;
        }

        #endregion

        #region Public Properties

        [XmlAttribute("no")]
        public short No
        {
            get => __no;
            set => __no = value;
        }

        [XmlElement("lat", Order = 1)]
        public decimal Latitude
        {
            get => __lat;
            // The setter does not truncate, so a value stored this way can carry more than six
            // decimals. It only equals a constructed position if the digits match exactly.
            set => __lat = value;
        }

        [XmlElement("long", Order = 2)]
        public decimal Longitude
        {
            get => __lon;
            set => __lon = value;
        }

        [XmlElement("hash", Order = 3)]
        public MapHash Hash
        {
            get => __hash;
            set => __hash = value ?? new MapHash(0);
        }

        [XmlElement("data-state", Order = 4)]
        public DataState State
        {
            get => __state;
            set => __state = value;
        }

        #endregion
    }
}
