/*
 * Root of the vessel configuration XML, element AOS, holding one VESSEL section and one
 * REGISTRATION section.
 */
using System.Xml.Serialization;

namespace UpdateWizard.Repository
{
    [XmlRoot("AOS", IsNullable = false)]
    public class VesselConfig
    {
        /// <summary>
        /// Both sections are created up front, so they read as empty objects rather than null
        /// unless null is assigned.
        /// </summary>
        private VesselInfo __vessel = new VesselInfo();
        private RegistrationInfo __registrationInfo = new RegistrationInfo();
        [XmlElement("VESSEL")]
        public VesselInfo Vessel
        {
            get { return __vessel; }
            set { __vessel = value; }
        }
        [XmlElement("REGISTRATION")]
        public RegistrationInfo Registration
        {
            get { return __registrationInfo; }
            set { __registrationInfo = value; }
        }
    }
}
