/*
 * Host settings for POP3: Protocol is fixed to "pop3" and is not serialized, and EnableSsl is read
 * from the "enable-ssl" key with false as the fallback and written as an XML attribute of that
 * name.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace Feather.Core.SetUp
{
    [Serializable]
    [XmlType(TypeName = "pop3", Namespace = "http://www.galtalix.com/lwf/1.0.0.0")]
    public sealed class Pop3HostSetUp : HostSetUp
    {
        public Pop3HostSetUp() : base() { }
        public Pop3HostSetUp(string id,
            string host, int port) : base(id, host, port) { }

        internal Pop3HostSetUp(Data.CoreObject o)
            : base(o)
        {
        }

        [XmlAttribute("enable-ssl")]
        public bool EnableSsl { get { return Storage.Get<bool>("enable-ssl", false); } set { Storage.Set("enable-ssl",value); } }

        [XmlIgnore]
        public override string Protocol
        {
            get { return "pop3"; }
        }
    }
}
