/*
 * Maps the root AOS element, which holds one VESSEL and one REGISTRATION child.
 */
using System.Xml.Serialization;

namespace eManager
{
    [XmlRootAttribute( "AOS", IsNullable = false )]
    public class VesselConfig
    {
        /// <summary>
        /// Both children are pre-created, so a file that lacks either element still yields a
        /// non-null object.
        /// </summary>
        private VesselInfo __vessel = new VesselInfo();

        private RegistrationInfo __registrationInfo = new RegistrationInfo();

        [XmlElementAttribute( "VESSEL" )]
        public VesselInfo Vessel
        {
            get { return __vessel; }
            set { __vessel = value; }
        }

        [XmlElementAttribute( "REGISTRATION" )]
        public RegistrationInfo Registration
        {
            get { return __registrationInfo; }
            set { __registrationInfo = value; }
        }
    }
}
