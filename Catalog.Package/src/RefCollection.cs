using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;

namespace Catalog.Package {
    /// <summary>
    /// Represents a collection of <see cref="Ref"/>.
    /// </summary>
    [Serializable, XmlType("refs", Namespace = "http://catalog.torvelin.co.kr/2017/05/catalogue/package")]
    public sealed class RefCollection : Collection<Ref>, ICloneable {
        /// <summary>
        /// Creates a new instance of the <see cref="RefCollection"/> class.
        /// </summary>
        public RefCollection() { }

        /// <summary>
        /// Creates a new instance of the <see cref="RefCollection"/> class
        /// using the specified list.
        /// </summary>
        /// <param name="list"></param>
        internal RefCollection(System.Collections.Generic.List<Ref> list) : base(list) { }

        #region Clone implementation
        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns></returns>
        public object Clone() {
            // Deep copy: each Ref is cloned, so edits to the copy do not reach the original refs.
            return new RefCollection(Items.Select(i => i.Clone() as Ref).ToList());
        }
        #endregion
    }
}
