using System;
using System.Xml.Serialization;
using Feather.Core.Data;
using Feather.Core.SetUp;

namespace Catalog.Package {
    /// <summary>
    /// Represents a construct type definition of <see cref="PackageInvoker"/>.
    /// </summary>
    [Serializable, XmlType(Namespace = "http://www.galtalix.com/lwf/1.0.0.0")]
    public sealed class PackageInvokerTypeDefinition : TypeDefinition {
        /// <summary>
        /// Creates a new instance of the <see cref="PackageInvokerTypeDefinition"/> class.
        /// </summary>
        public PackageInvokerTypeDefinition() { }

        /// <summary>
        /// Creates a new instance of the <see cref="PackageInvokerTypeDefinition"/> class
        /// using the specified type.
        /// </summary>
        /// <param name="type"></param>
        public PackageInvokerTypeDefinition(Type type) : base(type) { }

        #region Clone implementation        
        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        internal PackageInvokerTypeDefinition(PackageInvokerTypeDefinition o) : base(o) { }
        #endregion
    }
}
