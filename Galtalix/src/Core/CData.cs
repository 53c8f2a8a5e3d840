/*
 * Wraps a string so XML serialization writes it as a CDATA section, and converts to and from
 * string implicitly.
 */
namespace Galtalix.Core
{
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    #region Using Directives

    #endregion

    public sealed class CData : IXmlSerializable
    {
        private string _value;

        #region Constructors

        public CData()
            : this(string.Empty)
        {
        }

        public CData(string value)
        {
            this._value = value;
        }

        #endregion

        #region Implicit Conversions

        public static implicit operator CData(string value)
        {
            return new CData(value);
        }

        public static implicit operator string(CData cdata)
        {
            return cdata._value;
        }

        public override string ToString()
        {
            return this._value;
        }

        #endregion

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // When positioned on an end element there is no content to read, so the current value
            // is kept, which is an empty string after the default constructor.
            if (XmlNodeType.EndElement == reader.NodeType)
            {
                // Empty element
                return;
            }

            // Reads the text or CDATA content and moves the reader past the element.
            this._value = reader.ReadElementString();
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteCData(this._value);
        }

        #endregion
    }
}
