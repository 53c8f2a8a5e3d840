using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;

namespace Catalog.Package.Zip {
    /// <summary>
    /// Represents a collection of <see cref="PackageZipFile"/>.
    /// </summary>
    [Serializable, XmlType(Namespace = "http://catalog.torvelin.co.kr/2017/05/catalogue/package")]
    public sealed class PackageZipFileCollection : Collection<PackageZipFile>, ICloneable {
        /// <summary>
        /// Creates a new instance of the <see cref="PackageZipFileCollection"/>.
        /// </summary>
        public PackageZipFileCollection() { }

        /// <summary>
        /// Creates a new instance of the <see cref="PackageZipFileCollection"/> class
        /// using the specifeid packages.
        /// </summary>
        /// <param name="list"></param>
        public PackageZipFileCollection(IList<PackageZipFile> list) : base(list) { }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns></returns>
        public object Clone() {
            // Deep copy: each PackageZipFile is cloned.
            return new PackageZipFileCollection(Items.Select(i => i.Clone() as PackageZipFile).ToList());
        }
    }
}
