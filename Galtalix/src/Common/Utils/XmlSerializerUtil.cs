/*
 * Serializes and deserializes one reference type to and from XML with XmlSerializer. Each call
 * builds a fresh, empty namespace set and passes it to an optional callback, so callers can add
 * prefixes. When reading, the entry with a blank prefix, if there is one, becomes the default
 * namespace. Reading rewinds seekable input first and parses with DTDs prohibited and no resolver.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Galtalix.Common.Utils
{
    public
    class XmlSerializerUtil<TSource> where TSource : class
    {
        /// <summary>
        /// Called on each new namespace set; null means no namespaces are added.
        /// </summary>
        private Action<XmlSerializerNamespaces> __callback;

        #region ::  CTOR :

        private XmlSerializerUtil(Action<XmlSerializerNamespaces> callback = null)
        {
            __callback = callback;
        }

        #endregion

        public static XmlSerializerUtil<TSource> New()
        {
            return new XmlSerializerUtil<TSource>();
        }

        public static XmlSerializerUtil<TSource> New(Action<XmlSerializerNamespaces> callback)
        {
            return new XmlSerializerUtil<TSource>(callback);
        }

        #region ::  ToStream + overload : (from instance) :

        public Stream ToStream(TSource instance, Stream output)
        {
            XmlSerializer serializer = null;

            // Uses an empty default namespace plus the callback's namespace set; the stream is
            // returned without being rewound, so its position is after the written XML.
            serializer = new XmlSerializer(typeof(TSource), string.Empty); // -Namespace削除
            serializer.Serialize(output, instance, __Namespaces());

            return output;
        }
        #endregion

        #region ::  ToXml + overload : (from instance) :

        public string ToXml(TSource instance)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(TSource));

            // The serializer writes into the reader's underlying MemoryStream, and the reader then
            // reads the same bytes back; a byte order mark, if present, overrides UTF-8.
            using (StreamReader reader = new StreamReader(new MemoryStream(), Encoding.UTF8, true))
            {
                serializer.Serialize(reader.BaseStream, instance, __Namespaces());

                // Rewinds so that ReadToEnd starts at the first byte.
                if (reader.BaseStream.CanSeek)
                {
                    reader.BaseStream.Seek(0, SeekOrigin.Begin);
                }

                return reader.ReadToEnd();
            }
        }
        #endregion

        #region ::  FromXml + overload : (from XML string) :

        public TSource FromXml(string xml)
        {
            // Null or empty input yields null.
            if (string.IsNullOrEmpty(xml)) { return default(TSource); }

            // The XML is written to memory as UTF-8 and parsed from there; the writer stays open
            // until FromStream returns, because disposing it closes the stream.
            using (StreamWriter writer = new StreamWriter(new MemoryStream(), Encoding.UTF8, 1024))
            {
                writer.Write(xml);
                writer.Flush();

                return FromStream(writer.BaseStream);
            }
        }

        #endregion

        #region ::  FromStream + overload : (from input Stream object) :

        public TSource FromStream(Stream input)
        {
            if (input == null) return null;

            if (input.CanSeek)
            {
                input.Seek(0, SeekOrigin.Begin);
            }

            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            using (XmlReader xmlReader = XmlReader.Create(input, settings))
            {
                // Deserializes with the blank-prefix namespace found by __Xqn, which is empty when
                // no callback adds one.
                return new XmlSerializer(typeof(TSource), __Xqn().Namespace).Deserialize(xmlReader) as TSource;
            }
        }
        
        #endregion


        #region ::  privates :
        private XmlQualifiedName __Xqn()
        {
            // Picks the first entry with a blank prefix, and both DefaultIfEmpty and ?? fall back
            // to an empty name; for example, entries (x, ns1) and ("", ns2) give ns2.
            return __Namespaces().ToArray().DefaultIfEmpty(new XmlQualifiedName(string.Empty)).FirstOrDefault(n => string.IsNullOrWhiteSpace(n.Name)) ?? new XmlQualifiedName(string.Empty);
        }

        private XmlSerializerNamespaces __Namespaces()
        {
            XmlSerializerNamespaces nss = null;

            nss = new XmlSerializerNamespaces(new XmlQualifiedName[] { });
            if (__callback != null)
            {
                __callback(nss);
            }
            return nss;
        }
        #endregion
    }
}
