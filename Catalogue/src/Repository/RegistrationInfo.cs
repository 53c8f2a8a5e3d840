/*
 * Shapes a ship registration record for XmlSerializer. Each free-text field (ship name, customer
 * name, email, display name) has two properties over one backing field: a string property that the
 * serializer skips, and an XmlCDataSection property that writes and reads the value as CDATA, so
 * its markup characters need no escaping. The identifier fields are plain string elements, and IMO
 * drops its spaces when read. The Order values fix the sequence of elements in the XML.
 */
using System.Xml;
using System.Xml.Serialization;

namespace Catalogue.Repository
{
    public class RegistrationInfo
    {
        #region 변수
        private string __shipName;
        private string __custName;
        private string __email;
        private string __emailDisplayName;
        private string __IMO;
        private string __callSign;
        private string __flag;
        private string __grossTonnage;
        private string __vslType;

        /// <summary>
        /// Code uses this string view, and XmlIgnore keeps it out of the XML so the same field is
        /// not written twice.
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
            // A fresh XmlDocument is made on every read only to build the section around the
            // current field value, and the setter copies the section's text back into that same
            // field.
            get { return new XmlDocument().CreateCDataSection(__shipName); }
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
            get { return new XmlDocument().CreateCDataSection(__custName); }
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
            get { return new XmlDocument().CreateCDataSection(__email); }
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
            get { return new XmlDocument().CreateCDataSection(__emailDisplayName); }
            set { __emailDisplayName = value.Value; }
        }

        /// <summary>
        /// XmlSerializer requires that once any member sets Order, every serialized member does, so
        /// any new element here needs its own Order value too.
        /// </summary>
        [XmlElement(ElementName = "IMO", Order = 5)]
        public string IMO 
        { 
            // A null IMO reads as null and is left out of the export; "IMO 123 4567" is written
            // as "IMO1234567".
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

        /// <summary>
        /// GROSS_TONE is the last element, at Order 9, and the tonnage is kept as text with no
        /// numeric check.
        /// </summary>
        [XmlElement(ElementName = "GROSS_TONE", Order = 9)]
        public string GrossTonnage 
        { 
            get { return __grossTonnage; }
            set { __grossTonnage = value; }
        }

        #endregion
    }
}
