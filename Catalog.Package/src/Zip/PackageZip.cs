using System;
using System.Linq;
using System.Xml.Serialization;
using Feather.Core.Data;
using System.Collections.Generic;

namespace Catalog.Package.Zip {
    /// <summary>
    /// Represents a package file zip.
    /// </summary>
    [Serializable, XmlRoot(Namespace = "http://catalog.torvelin.co.kr/2017/05/catalogue/package")]
    public sealed class PackageZip : CoreObject {
        /// <summary>
        /// Creates a new instance of the <see cref="PackageZip"/> class.
        /// </summary>
        public PackageZip() { }

        /// <summary>
        /// Creates a new instance of the <see cref="PackageZip"/> class
        /// using the specified parameters.
        /// </summary>
        /// <param name="partitionSize"></param>
        /// <param name="files"></param>
        public PackageZip(Int32 partitionSize, IEnumerable<PackageZipFile> files) {
            // Negative sizes are clamped to 0, and the given files are copied into a new
            // collection.
            Storage
                .SetWhenNull("size", Math.Max(0, partitionSize))
                .SetWhenNull("files", files != null ? new PackageZipFileCollection(files.ToList()) : new PackageZipFileCollection());
        }

        internal PackageZip(CoreObject obj) : base(obj) { }

        internal PackageZip Append(PackageZipFile file) {
            // Null files are ignored so that calls can still be chained.
            if (file == null) return this;
            else {
                Files.Add(file);
                return this;
            }
        }

        #region Properties

        /// <summary>
        /// Gets or sets the prefix of the package zip file.
        /// </summary>
        [XmlElement("prefix", Order = 1)]
        public String FilePrefix {
            get {
                return Storage.SetWhenNull("prefix", string.Empty).Get<String>("prefix");
            }
            set {
                Storage.Set("prefix", value);
            }
        }

        /// <summary>
        /// Gets or sets the entire file size.
        /// </summary>
        [XmlElement("size", Order = 2)]
        public Int32 SegmentSize {
            get {
                // An unset size reads as 1024 and is stored on first read.
                return Storage.SetWhenNull("size", 1024).Get<Int32>("size");
            }
            set {
                Storage.Set("size", Math.Max(0, value));
            }
        }       

        /// <summary>
        /// Gets the package file list.
        /// </summary>
        [XmlElement("files", Order = 3)]
        public PackageZipFileCollection Files {
            get {
                return Storage.SetWhenNull("files", new PackageZipFileCollection()).Get<PackageZipFileCollection>("files");
            }
            set {
                Storage.Set("files", value);
            }
        }   
        #endregion
    }
}
