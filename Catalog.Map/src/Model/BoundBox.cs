/*
 * Holds a geographic box as four decimal limits, which XmlSerializer writes as north, south, east
 * and west elements. The box can also be printed or copied. The limits are stored exactly as
 * given, and nothing checks how north relates to south or east to west.
 */
using System;
using System.Xml.Serialization;

namespace Catalog.Map.Model
{
    [Serializable]
    [XmlType("bound-box", Namespace = "http://Catalog.Map.torvelin.co.kr/2017/05/Catalog.Mapue")]
    public sealed class BoundBox : ICloneable
    {
        private decimal __north;
        private decimal __south;
        private decimal __east;
        private decimal __west;

        public BoundBox()
        {
        }

        public BoundBox(decimal north, decimal south, decimal east, decimal west)
        {
            __north = north;
            __south = south;
            __east = east;
            __west = west;
        }

        #region Method

        /// <summary>
        /// For limits 10, 5, 130 and 120 this prints "Box N=10 | S=5 | E=130 | W=120".
        /// </summary>
        public override string ToString()
        {
            return string.Format("Box N={0} | S={1} | E={2} | W={3}", __north, __south, __east, __west);
        }

        public object Clone()
        {
            // Every field is a decimal value type, so the memberwise copy shares nothing with the
            // original.
            return MemberwiseClone();
        }

        #endregion Method

        #region Property

        [XmlElement("north")]
        public decimal NorthLimit
        {
            get { return __north; }
            set { __north = value; }
        }

        [XmlElement("south")]
        public decimal SouthLimit
        {
            get { return __south; }
            set { __south = value; }
        }

        [XmlElement("east")]
        public decimal EastLimit
        {
            get { return __east; }
            set { __east = value; }
        }

        [XmlElement("west")]
        public decimal WestLimit
        {
            get { return __west; }
            set { __west = value; }
        }

        #endregion Property
    }
}
