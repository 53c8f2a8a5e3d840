using System;
using System.Linq;
using System.Xml.Serialization;
using Feather.Core.Data;

namespace Catalog.Package.Zip {
    /// <summary>
    /// Represents the information for package file.
    /// </summary>
    [Serializable, XmlType(Namespace = "http://catalog.torvelin.co.kr/2017/05/catalogue/package")]
    public sealed class PackageZipFile : CoreObject {
        /// <summary>
        /// Creates a new instance of the <see cref="PackageZipFile"/> class.
        /// </summary>
        public PackageZipFile() { }

        /// <summary>
        /// Creates a new instance of the <see cref="PackageZipFile"/> class
        /// using the specified parameters.
        /// </summary>
        /// <param name="fname"></param>
        /// <param name="size"></param>
        public PackageZipFile(String fname, Int32 size = 1024) {
            // The 1024 default applies only when no size is passed; the zip handler always passes
            // the real file length.
            Storage
                .SetWhenNull("file", fname)
                .SetWhenNull("size", size);
        }

        /// <summary>
        /// Gets the name of the package file.
        /// </summary>
        [XmlElement("name", Order = 1)]
        public String FileName {
            get {
                return Storage.Get<String>("file");
            }
            set {
                Storage.Set("file", value);
            }
        }

        /// <summary>
        /// Gets th segment size of the package file.
        /// </summary>
        [XmlElement("size", Order = 2)]
        public Int32 Size { 
            get{
                // Reads 0 when the size is unset, unlike PackageZip.SegmentSize, which falls back
                // to 1024.
                return Storage.Get<Int32>("size", 0);
            }
            set{
                // Negative sizes are stored as 0.
                Storage.Set("size", Math.Max(0, value));
            }
        }

        #region Clone implements
        internal PackageZipFile(PackageZipFile o) : base(o) { }
        #endregion
    }
}
