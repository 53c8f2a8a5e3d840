/*
 * Defines the string constants used as XML type and property names, plus the XML namespaces, for
 * the package manifest. PackageInvokerCollection, for example, takes its XmlType name from
 * Type.InvokerCollection and its namespace from Namespace.Default.
 */
namespace Catalog
{
    /// <summary>
    /// Only groups constants in nested classes, so callers write names such as Key.Type.File or
    /// Key.Property.RefId.
    /// </summary>
    internal class Key
    {
        /// <summary>
        /// Element type names, mostly in singular and plural pairs, such as "file" for one item and
        /// "files" for its collection.
        /// </summary>
        public sealed class Type
        {
            public const string Entry = "entry";
            public const string EntryCollection = "entries";
            public const string File = "file";
            public const string FileCollection = "files";
            public const string Invoker = "invoker";
            public const string InvokerCollection = "invokers";
            public const string Sequence = "sequence";
            public const string SequenceCollection = "sequences";
            public const string Manifest = "manifest";
            public const string Ref = "ref";
            public const string RefCollection = "refs";
        }

        /// <summary>
        /// Property names for items and references; the "-ref" forms name a reference by id rather
        /// than the item itself.
        /// </summary>
        public sealed class Property
        {
            public const string Id = "id";
            public const string Name = "name";
            public const string Size = "size";
            public const string Hash = "hash";
            public const string RefId = "ref-id";
            public const string SIN = "sin";
            public const string MIN = "min";
            public const string Assembly = "assembly";
            /// <summary>
            /// This is a string constant, Key.Property.Type, and is distinct from the nested class
            /// Key.Type.
            /// </summary>
            public const string Type = "type";

            /// <summary>
            /// The constant is called Ordinal, but the name written out is "order".
            /// </summary>
            public const string Ordinal = "order";

            public const string File = "file";
            public const string FileRef = "file-ref";
            public const string FileCollection = "files";
            public const string FileRefCollection = "file-refs";

            public const string Entry = "entry";
            public const string EntryRef = "entry-ref";
            public const string EntryCollection = "entries";
            public const string EntryRefCollection = "entry-refs";

            public const string Invoker = "invoker";
            public const string InvokerRef = "invoker-ref";
            public const string InvokerCollection = "invokers";
            public const string InvokerRefCollection = "invoker-refs";

            public const string Sequence = "sequence";
            public const string SequenceCollection = "sequences";

            public const string Parameter = "parameter";
            public const string ParameterCollection = "parameters";

            public const string Prefix = "prefix";
        }
        
        /// <summary>
        /// Namespace URIs for the XML types; Default is the one given to the serialized
        /// collections.
        /// </summary>
        public static class Namespace
        {
            public const string Default = "http://catalog.vendor.example/2017/05/catalogue/package";
            public const string LWF = "http://www.galtalix.com/lwf/1.0.0.0";
        }
    }
}
