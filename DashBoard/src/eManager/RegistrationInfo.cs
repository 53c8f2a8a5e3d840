/*
 * Maps the REGISTRATION element. Ship name, customer name, email and display name are each written
 * as CDATA through a serialised companion property. Their plain string properties are marked
 * XmlIgnore, so code uses the strings and the serializer uses the CDATA form. The other values are
 * plain elements. The Order values 1 to 9 fix the element sequence in the written file.
 */
using System.Xml;
using System.Xml.Serialization;

namespace eManager
{
    public class RegistrationInfo
    {
        private string __shipName;

        private string __custName;

        private string __email;

        private string __emailDisplayName;

        private string __IMO;

        private string __callSign;

        private string __flag;

        private string __grossTonnage;

        private string __vslType;

        [XmlIgnore]
        public string SHIPNAME
        {
            get { return __shipName; }
            set { __shipName = value; }
        }

        /// <summary>
        /// Each read builds a fresh CDATA node from a new XmlDocument, so nothing is cached. The
        /// setter keeps only the node's text.
        /// </summary>
        [XmlElementAttribute( ElementName = "SHIPNAME", Order = 1 )]
        public XmlCDataSection SHIPNAMECDATA
        {
            get { return new XmlDocument().CreateCDataSection( __shipName ); }
            set { __shipName = value.Value; }
        }

        [XmlIgnore]
        public string CUSTNAME
        {
            get { return __custName; }
            set { __custName = value; }
        }

        [XmlElementAttribute( ElementName = "CUST_NAME", Order = 2 )]
        public XmlCDataSection CUSTNAMECDATA
        {
            get { return new XmlDocument().CreateCDataSection( __custName ); }
            set { __custName = value.Value; }
        }

        [XmlIgnore]
        public string EMAIL
        {
            get { return __email; }
            set { __email = value; }
        }

        [XmlElementAttribute( ElementName = "EMAIL", Order = 3 )]
        public XmlCDataSection EMAILCDATA
        {
            get { return new XmlDocument().CreateCDataSection( __email ); }
            set { __email = value.Value; }
        }

        /// <summary>
        /// The property name and the FROM_EMAIL_DISPLAY_NAME element name differ, so the XML uses
        /// the element name and code uses the property name.
        /// </summary>
        [XmlIgnore]
        public string EMIL_DISPLAY_NAME
        {
            get { return __emailDisplayName; }
            set { __emailDisplayName = value; }
        }

        [XmlElementAttribute( ElementName = "FROM_EMAIL_DISPLAY_NAME", Order = 4 )]
        public XmlCDataSection EMIL_DISPLAY_NAMECDATA
        {
            get { return new XmlDocument().CreateCDataSection( __emailDisplayName ); }
            set { __emailDisplayName = value.Value; }
        }

        [XmlElementAttribute( ElementName = "IMO", Order = 5 )]
        public string IMO
        {
            // Spaces are stripped on every read, so "93 12 345" is saved and checked as "9312345".
            // A value made only of spaces becomes "" and fails UserRegistrationCheck.
            get { return __IMO == null ? null : __IMO.Replace(" ", "");}
            set { __IMO = value; }
        }

        /// <summary>
        /// XmlSerializer requires Order on every serialised element once any element has it, so a
        /// new element here needs an Order as well.
        /// </summary>
        [XmlElementAttribute( ElementName = "VSL_TYPE", Order = 6 )]
        public string VslType
        {
            get { return __vslType; }
            set { __vslType = value; }
        }

        [XmlElementAttribute( ElementName = "CALL_SIGN", Order = 7 )]
        public string CallSign
        {
            get { return __callSign; }
            set { __callSign = value; }
        }

        [XmlElementAttribute( ElementName = "FLAG", Order = 8 )]
        public string Flag
        {
            get { return __flag; }
            set { __flag = value; }
        }

        [XmlElementAttribute( ElementName = "GROSS_TONE", Order = 9 )]
        public string GrossTonnage
        {
            get { return __grossTonnage; }
            set { __grossTonnage = value; }
        }
    }
}
