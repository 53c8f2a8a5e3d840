/*
 * Holds the string constants shared by the inventory types. These are the XML namespace used by
 * their XmlType and XmlRoot attributes, the type names, and the property keys that serve both as
 * Storage keys and as XML element or attribute names. Because they are constants, they are
 * compiled into the attributes of the public types even though Key itself is internal.
 */
namespace Catalog.Inventory
{
    using System;

    internal sealed class Key
    {
        public static class Namespace
        {
            public const String Default = "http://catalog.example/2017/05/inventory";
            public const String LWF = "http://lwf.example/1.0.0.0";
        }

        public sealed class Type
        {
            /// <summary>
            /// Has the same value as Property.Metadata.
            /// </summary>
            public const String Metadata = "meta";
            public const String Inventory = "inventory";
            public const String InventoryItem = "item";
            public const String ItemCollection = "items";
        }

        public sealed class Property
        {
            public const String AutoGB = "auto_gb";
            public const String Code = "code";
            public const String CustCode = "cust_code";
            public const String CustName = "cust_name";
            public const String Edition = "edition";
            public const String Metadata = "meta";
            public const String IMO = "imo";
            public const String Inventory = "inventory";
            public const String Item = "item";
            public const String ItemName = "name";
            public const String ItemCollection = "items";
            /// <summary>
            /// These values are used as Storage keys as well as XML names, so changing one changes
            /// both where a value is kept and how it is serialized.
            /// </summary>
            public const String ItemCode = "item_code";
            /// <summary>
            /// Name and ItemName share the value "name"; in the shown code they are used by
            /// different types.
            /// </summary>
            public const String Name = "name";
            public const String Value1 = "value_1";
            public const String Value2 = "value_2";
            public const String Value3 = "value_3";
            public const String Scale = "scale";
            public const String ShipCode = "ship_code";
            public const String ShipName = "ship_name";
            public const String State = "state";
            public const String UseYN = "use";
            public const String Version = "version";
        }
    }
}
