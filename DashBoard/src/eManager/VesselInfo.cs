/*
 * Maps the VESSEL element: IMO, voyage, ship name, departure and arrival ports, rotation and
 * license. Order fixes the sequence of the child elements. ROTATION goes through a CDATA companion
 * property, so its text is written as CDATA, while the plain string property is ignored by the
 * serializer.
 */
using System.Xml;
using System.Xml.Serialization;

namespace eManager
{
    public class VesselInfo
    {
        private string __IMO;

        private string __voyageNumber;

        private string __shipName;

        /// <summary>
        /// The ports are pre-created, so DEPARTURE and ARRIVAL are non-null even when the file
        /// omits them.
        /// </summary>
        private PortInfo __departureInfo = new PortInfo();

        private PortInfo __arrivalInfo = new PortInfo();

        private string __rotation;

        private string __license;


        /// <summary>
        /// The serializer also reads the IMO through this getter, so the saved value never contains
        /// spaces.
        /// </summary>
        [XmlElementAttribute( ElementName = "IMO", Order = 1 )]
        public string IMO
        {
            //공백제거해서 Return할것
            get { return __IMO == null ? null : __IMO.Replace( " ", "" ); }
            set { __IMO = value; }
        }

        [XmlElementAttribute( ElementName = "VOYAGE", Order = 2 )]
        public string VOYAGE
        {
            get { return __voyageNumber; }
            set { __voyageNumber = value; }
        }

        [XmlElementAttribute( ElementName = "SHIPNAME", Order = 3 )]
        public string SHIPNAME
        {
            get { return __shipName; }
            set { __shipName = value; }
        }

        [XmlElementAttribute( ElementName = "DEPARTURE", Order = 4 )]
        public PortInfo DEPARTURE
        {
            get { return __departureInfo; }
            set { __departureInfo = value; }
        }

        [XmlElementAttribute( ElementName = "ARRIVAL", Order = 5 )]
        public PortInfo ARRIVAL
        {
            get { return __arrivalInfo; }
            set { __arrivalInfo = value; }
        }

        [XmlIgnore]
        public string ROTATION
        {
            get { return __rotation; }
            set { __rotation = value; }
        }

        /// <summary>
        /// This reads and writes through the ROTATION property, not the field, so any logic added
        /// to ROTATION also applies to the XML.
        /// </summary>
        [XmlElementAttribute( ElementName = "ROTATION", Order = 6 )]
        public XmlCDataSection RotationCDATA
        {
            get { return new XmlDocument().CreateCDataSection( ROTATION ); }
            set { this.ROTATION = value.Value; }
        }

        [XmlElementAttribute( ElementName = "LICENSE", Order = 7 )]
        public string LICENSE
        {
            get { return __license; }
            set { __license = value; }
        }
    }
}
