using System.Xml;
using System.Xml.Serialization;

namespace Catalogue.Repository
{
    /// <summary>
    /// Root of Registration_config.xml, the file the launcher and the update wizard read too:
    /// AOS with VESSEL and REGISTRATION children. Both parts start empty so a fresh config can be
    /// saved.
    /// </summary>
    [XmlRoot("AOS", IsNullable = false)]
    public class VesselConfig
    {
        [XmlElement("VESSEL")]
        public VesselInfo Vessel { get; set; } = new VesselInfo();

        [XmlElement("REGISTRATION")]
        public RegistrationInfo Registration { get; set; } = new RegistrationInfo();
    }

    /// <summary>
    /// The VESSEL part, with every element the launcher keeps there, so a save writes back what
    /// was loaded; the vessel window keeps its IMO number and ship name equal to the
    /// registration's.
    /// </summary>
    public class VesselInfo
    {
        [XmlElement("IMO")]
        public string IMO { get; set; } = "";

        [XmlElement("VOYAGE")]
        public string VOYAGE { get; set; }

        [XmlElement("SHIPNAME")]
        public string SHIPNAME { get; set; } = "";

        [XmlElement("DEPARTURE")]
        public PortInfo DEPARTURE { get; set; }

        [XmlElement("ARRIVAL")]
        public PortInfo ARRIVAL { get; set; }

        [XmlIgnore]
        public string ROTATION { get; set; }

        /// <summary>
        /// ROTATION goes in and out as a CDATA section, as the launcher writes and reads it.
        /// </summary>
        [XmlElement("ROTATION")]
        public XmlCDataSection RotationCDATA
        {
            get { return new XmlDocument().CreateCDataSection(ROTATION); }
            set { ROTATION = value.Value; }
        }

        [XmlElement("LICENSE")]
        public string LICENSE { get; set; }
    }

    /// <summary>
    /// A departure or arrival port of the voyage.
    /// </summary>
    public class PortInfo
    {
        public string PORT { get; set; }
        public string ETDT { get; set; }
        public string LAT { get; set; }
        public string LON { get; set; }
    }
}
