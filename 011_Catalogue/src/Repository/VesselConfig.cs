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
    /// The VESSEL part; the vessel window keeps its IMO number and ship name equal to the
    /// registration's.
    /// </summary>
    public class VesselInfo
    {
        [XmlElement("IMO")]
        public string IMO { get; set; } = "";

        [XmlElement("SHIPNAME")]
        public string SHIPNAME { get; set; } = "";
    }
}
