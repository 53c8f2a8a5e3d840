/*
 * Holds a holder's id and IP address in the inherited Storage and maps them to XML as a "holder"
 * element whose "holder-id" and "ip" children are written in that order. Both properties read back
 * string.Empty when nothing is stored, so callers test HasHolderId rather than null.
 */
namespace Catalog.Service
{
    using Feather.Core;
    using Feather.Core.Data;
    using System;
    using System.Xml.Serialization;

    [Serializable]
    [XmlType("holder", Namespace = "http://catalog.example/2017/05/catalogue/service")]
    public sealed class Holder : CoreObject
    {
        public Holder()
        {
        }

        public Holder(string holderId, string ip)
        {
            this.Storage
                .SetWhenNull("holder-id", holderId)
                .SetWhenNull("ip", ip)
            ;
        }

        internal Holder(Holder o) : base(o)
        {
        }

        [XmlElement("holder-id", Order = 1)]
        public string Id
        {
            get { return this.Storage.Get<string>("holder-id", string.Empty); }
            // The id setter calls SetWhenNull, as the two-argument constructor does, whereas the
            // IP setter calls Set.
            set { this.Storage.SetWhenNull("holder-id", value); }
        }

        [XmlIgnore]
        public bool HasHolderId { get { return !string.IsNullOrEmpty(Id); } }

        [XmlElement("ip", Order = 2)]
        public string IP
        {
            get { return this.Storage.Get<string>("ip", string.Empty); }
            set { this.Storage.Set("ip", value); }
        }
    }
}
