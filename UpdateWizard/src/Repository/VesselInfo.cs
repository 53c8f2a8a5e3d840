/*
 * Maps the VESSEL and REGISTRATION sections of the vessel configuration, with a nested PortInfo
 * for departure and arrival. Rotation, ship name, customer name and the two email values each
 * appear twice. One copy is a string property marked XmlIgnore for use in code. The other is an
 * XmlCDataSection twin over the same field, which XmlSerializer reads and writes, so the text is
 * stored in a CDATA block instead of being entity-escaped. Both IMO getters remove spaces, and
 * because the serializer saves through the getter, a file that is loaded and saved again holds the
 * IMO without spaces.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace UpdateWizard.Repository
{
    public class VesselInfo
    {
        /// <summary>
        /// Every string starts empty and both ports start as new PortInfo objects, so an element
        /// missing from the XML keeps that default, and GetUpdateRequest's ToString calls on these
        /// values find a string.
        /// </summary>
        private string __IMO = string.Empty;
        private string __voyageNumber = string.Empty;
        private string __shipName = string.Empty;
        private string __rotation = string.Empty;
        private string __license = string.Empty;
        private PortInfo __departureInfo = new PortInfo();
        private PortInfo __arrivalInfo = new PortInfo();

        [XmlElement(ElementName = "IMO", Order = 1)]
        public string IMO
        {
            // Spaces are stripped on every read, so "IMO torvolio4567" is returned as "IMO1234567"
            // while the stored text is kept unchanged.
            get { return __IMO.Replace(" ", ""); }
            // The field keeps whatever was assigned, spaces included; only what is read back, and
            // so what XmlSerializer writes, is stripped.
            set { __IMO = value; }
        }
        [XmlElement(ElementName = "VOYAGE", Order = 2)]
        public string VOYAGE
        {
            get { return __voyageNumber; }
            set { __voyageNumber = value; }
        }
        [XmlElement(ElementName = "SHIPNAME", Order = 3)]
        public string SHIPNAME
        {
            get { return __shipName; }
            set { __shipName = value; }
        }
        [XmlElement(ElementName = "DEPARTURE", Order = 4)]
        public PortInfo DEPARTURE
        {
            get { return __departureInfo; }
            set { __departureInfo = value; }
        }
        [XmlElement(ElementName = "ARRIVAL", Order = 5)]
        public PortInfo ARRIVAL
        {
            get { return __arrivalInfo; }
            set { __arrivalInfo = value; }
        }
        /// <summary>
        /// Kept out of the XML here; RotationCDATA below serializes the same field.
        /// </summary>
        [XmlIgnore]
        public string ROTATION
        {
            get { return __rotation; }
            set { __rotation = value; }
        }

        [XmlElement(ElementName = "ROTATION", Order = 6)]
        public XmlCDataSection RotationCDATA
        {
            // A new XmlDocument is created on every read only to build the CDATA node; the node is
            // never inserted into that document.
            get { return (new XmlDocument()).CreateCDataSection(ROTATION); }
            // Loading stores the section's Value text through ROTATION.
            set { ROTATION = value.Value; }
        }
        /// <summary>
        /// Serialized with the vessel, but GetUpdateRequest does not read it and always sends
        /// license 0.
        /// </summary>
        [XmlElement(ElementName = "LICENSE", Order = 7)]
        public string LICENSE
        {
            get { return __license; }
            set { __license = value; }
        }
    }

    /// <summary>
    /// These fields start null, unlike VesselInfo's strings, so an absent PORT, ETDT, LAT or LON
    /// element stays null.
    /// </summary>
    public class PortInfo
    {
        private string __port;
        private string __estdt;
        private string __lat;
        private string __lon;
        [XmlElement("PORT")]
        public string PORT
        {
            get { return __port; }
            set { __port = value; }
        }
        [XmlElement("ETDT")]
        public string ETDT
        {
            get { return __estdt; }
            set { __estdt = value; }
        }
        /// <summary>
        /// Latitude and longitude are kept as text, and no format is checked here.
        /// </summary>
        [XmlElement("LAT")]
        public string LAT
        {
            get { return __lat; }
            set { __lat = value; }
        }
        [XmlElement("LON")]
        public string LON
        {
            get { return __lon; }
            set { __lon = value; }
        }
    }

    /// <summary>
    /// All registration fields start null, so until values are loaded the CDATA getters build their
    /// sections from null text.
    /// </summary>
    public class RegistrationInfo
    {
        private string __shipName;
        private string __custName;
        private string __email;
        private string __emailDisplayName;
        /// <summary>
        /// Unlike VesselInfo, this field starts as null, so reading IMO before it is set or loaded
        /// returns null.
        /// </summary>
        private string __IMO;
        private string __callSign;
        private string __flag;
        private string __grossTonnage;
        private string __vslType;
        /// <summary>
        /// This string and SHIPNAMECDATA below share __shipName, so setting either one changes the
        /// other; the same pairing holds for CUSTNAME, EMAIL and EMIL_DISPLAY_NAME.
        /// </summary>
        [XmlIgnore]
        public string SHIPNAME
        {
            get { return __shipName; }
            set { __shipName = value; }
        }

        [XmlElement(ElementName = "SHIPNAME", Order = 1)]
        public XmlCDataSection SHIPNAMECDATA
        {
            get { return (new XmlDocument()).CreateCDataSection(__shipName); }
            set { __shipName = value.Value; }
        }
        [XmlIgnore]
        public string CUSTNAME
        {
            get { return __custName; }
            set { __custName = value; }
        }
        [XmlElement(ElementName = "CUST_NAME", Order = 2)]
        public XmlCDataSection CUSTNAMECDATA
        {
            get { return (new XmlDocument()).CreateCDataSection(__custName); }
            set { __custName = value.Value; }
        }
        [XmlIgnore]
        public string EMAIL
        {
            get { return __email; }
            set { __email = value; }
        }

        [XmlElement(ElementName = "EMAIL", Order = 3)]
        public XmlCDataSection EMAILCDATA
        {
            get { return (new XmlDocument()).CreateCDataSection(__email); }
            set { __email = value.Value; }
        }
        [XmlIgnore]
        public string EMIL_DISPLAY_NAME
        {
            get { return __emailDisplayName; }
            set { __emailDisplayName = value; }
        }

        [XmlElement(ElementName = "FROM_EMAIL_DISPLAY_NAME", Order = 4)]
        public XmlCDataSection EMIL_DISPLAY_NAMECDATA
        {
            get { return (new XmlDocument()).CreateCDataSection(__emailDisplayName); }
            set { __emailDisplayName = value.Value; }
        }

        /// <summary>
        /// IMO, VslType, CallSign, Flag and GrossTonnage are plain elements, so markup characters
        /// in them are entity-escaped rather than wrapped in CDATA.
        /// </summary>
        [XmlElement(ElementName = "IMO", Order = 5)]
        public string IMO
        {
            // As in VesselInfo, serialization writes the stripped form, so spaces in a stored IMO
            // are lost on the next save.
            get { return __IMO == null ? null : __IMO.Replace(" ", ""); }
            set { __IMO = value; }
        }
        [XmlElement(ElementName = "VSL_TYPE", Order = 6)]
        public string VslType
        {
            get { return __vslType; }
            set { __vslType = value; }
        }
        [XmlElement(ElementName = "CALL_SIGN", Order = 7)]
        public string CallSign
        {
            get { return __callSign; }
            set { __callSign = value; }
        }
        [XmlElement(ElementName = "FLAG", Order = 8)]
        public string Flag
        {
            get { return __flag; }
            set { __flag = value; }
        }
        [XmlElement(ElementName = "GROSS_TONE", Order = 9)]
        public string GrossTonnage
        {
            get { return __grossTonnage; }
            set { __grossTonnage = value; }
        }
    }
}
