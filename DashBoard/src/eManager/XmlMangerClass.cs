/*
 * Reads and writes a VesselConfig as XML with XmlSerializer. LoadConfig reports a missing file as
 * null and an unreadable one as an empty config. Save only accepts a VesselConfig and signals any
 * failure by returning false.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.IO;

namespace eManager
{
    class XmlMangerClass
    {
        public XmlMangerClass()
        { 
        }

        public VesselConfig LoadConfig(string filename)
        {

            try
            {
                if (!File.Exists(filename)) return null;

                XmlSerializer serializer = new XmlSerializer(typeof(VesselConfig));
                // An unknown attribute makes the handler throw. Deserialize surfaces that as
                // InvalidOperationException, so such a file ends up as an empty config.
                serializer.UnknownAttribute += new XmlAttributeEventHandler(serializer_UnknownAttribute);
                using (FileStream stream = new FileStream(filename, FileMode.Open))
                {
                    return (VesselConfig)serializer.Deserialize(stream);
                }
            }
            catch (System.InvalidOperationException)
            {
                // Malformed XML ends up here too. I/O errors such as a locked file are not
                // InvalidOperationException, so they reach the caller.
                return new VesselConfig();
            }
        }

        public bool Save(object obj, string filename)
        {
            try
            {
                XmlSerializer serializer;
                if (obj is VesselConfig)
                {
                    serializer = new XmlSerializer(typeof(VesselConfig));
                }
                else
                {
                    return false;
                }

                // The file is overwritten, not appended to, and written as UTF-8.
                using (System.IO.TextWriter textWriter = new StreamWriter(filename, false, Encoding.UTF8))
                {
                    serializer.Serialize(textWriter, obj);
                    textWriter.Close();
                }

                return true;
            }
            catch
            {
                return false;
            }

        }

        private void serializer_UnknownAttribute(object sender, XmlAttributeEventArgs e)
        {
            throw new InvalidOperationException("Unknown attribute : " + e.Attr.Name);
        }
    }
}
