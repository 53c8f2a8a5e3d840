using System;
using System.IO;

namespace Catalog.Package.Zip {
    /// <summary>
    /// Represents a package zip setting of <see cref="IPackageZip"/>.
    /// </summary>
    public sealed class PackageZipSetting {
        /// <summary>
        /// The default segment is 1 MiB (1048576 bytes).
        /// </summary>
        private Int32 
            __segmentSize= 1048576; /* 1024 * 1024 */
        
        /// <summary>
        /// Paths default to empty, so Path.Combine then yields the bare file name, relative to the
        /// working directory.
        /// </summary>
        private String 
            __inputPath = string.Empty,
            __outputPath = string.Empty;

        private Boolean
            __useSegment = true;

        private PackageZipSetting() { }

        /// <summary>
        /// Creates a new instance of the <see cref="PackageZipSetting"/> class.
        /// </summary>
        /// <returns></returns>
        public static PackageZipSetting New() {
            return new PackageZipSetting();
        }

        public String GetInputPath(String @file) {
            return Path.Combine(__inputPath, @file);
        }

        public String GetOutputPath(String fname) {
            return Path.Combine(__outputPath, fname);
        }

        /// <summary>
        /// Gets or sets path to the input location.
        /// </summary>
        public String InputPath {
            get {
                return __inputPath;
            }
            set {
                __inputPath = value;
            }
        }

        /// <summary>
        /// Gets or sets the path to the output location.
        /// </summary>
        public String OutputPath {
            get {
                return __outputPath;
            }
            set {
                __outputPath = value;
            }
        }

        /// <summary>
        /// Gets or sets a segment size during read and write operations.
        /// </summary>
        public Int32 SegmentSize {
            get {
                // Reports 0 while segmenting is off; the stored size is kept and comes back when
                // segmenting is turned on.
                return (UseFileSegment ? __segmentSize : 0);
            }
            set {
                // Setting 0 is ignored, so segmenting can only be turned off through
                // UseFileSegment; negative values are stored as given.
                __segmentSize = value == 0 ? __segmentSize : value;
            }
        }

        /// <summary>
        /// Indicates whether the source file must be divided using the 'SegmentSize'.
        /// </summary>
        public Boolean UseFileSegment {
            get {
                return __useSegment;
            }
            set {
                __useSegment = value;
            }
        }
    }
}
