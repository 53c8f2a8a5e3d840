/*
 * Defines a one-byte scope value that XmlSerializer writes as "G" or "S".
 */
using System.Xml.Serialization;

namespace Catalog.Order
{
    public enum Scope : byte
    {
        [XmlEnum(Name = "G")]
        Global = 0x00,
        [XmlEnum(Name = "S")]
        Specific = 0x01,
    }
}
