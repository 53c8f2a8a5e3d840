/*
 * Reads and writes configuration objects as XML files with XmlSerializer. LoadConfig builds an
 * object of a caller-given type from a file and returns null on any failure. Save writes only
 * SettingInfo or VesselConfig objects and reports success as a bool.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.IO;

namespace Catalogue.Manager
{
    class XmlHandlerClass
    {
        public XmlHandlerClass()
        { 
        }

        public Object LoadConfig(string filename,Type classType)
        {
            try
            {
                
                XmlSerializer serializer = new XmlSerializer(classType);
                // An attribute the type does not map makes the handler throw, and the catch below
                // turns that into a null result.
                serializer.UnknownAttribute += new XmlAttributeEventHandler(serializer_UnknownAttribute);
                // FileMode.Open fails when the file is missing, which also ends in null.
                using (FileStream fs = new FileStream(filename, FileMode.Open))
                {
                       return  serializer.Deserialize(fs);
                }
            }
            catch
            {
                return null;
            }
        }


        public bool Save(Object obj, string filename)
        {
            
            try{
            XmlSerializer serializer;
                // The serializer is chosen by runtime type, and any other type returns false
                // without touching the file.
                if (obj is Catalogue.Repository.SettingInfo)
                {
                    serializer = new XmlSerializer(typeof(Catalogue.Repository.SettingInfo));
                }
                else if (obj is Catalogue.Repository.VesselConfig)
                {
                    serializer = new XmlSerializer(typeof(Catalogue.Repository.VesselConfig));
                }
                else
                    return false;

                // Passing false for append overwrites an existing file.
                using (TextWriter textWriter = new StreamWriter(filename, false, Encoding.UTF8))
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
            throw new InvalidOperationException("Unknown attribute in configuration file.");
        }
    }
}
