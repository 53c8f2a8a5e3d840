/*
 * Holds one port entry as four XML child elements: PORT, ETDT, LAT and LON. VesselInfo uses it for
 * both departure and arrival.
 */
using System.Xml.Serialization;

namespace eManager
{
    public class PortInfo
    {
        private string __port;

        /// <summary>
        /// Backs ETDT. Like the coordinates, it is kept as raw text, and nothing here parses or
        /// checks it.
        /// </summary>
        private string __estdt;

        private string __lat;

        private string __lon;

        [XmlElementAttribute( "PORT" )]
        public string PORT
        {
            get { return __port; }
            set { __port = value; }
        }

        [XmlElementAttribute( "ETDT" )]
        public string ETDT
        {
            get { return __estdt; }
            set { __estdt = value; }
        }

        [XmlElementAttribute( "LAT" )]
        public string LAT
        {
            get { return __lat; }
            set { __lat = value; }
        }

        [XmlElementAttribute( "LON" )]
        public string LON
        {
            get { return __lon; }
            set { __lon = value; }
        }
    }
}
