using System;
using System.IO;
using System.Threading;
using Feather.Messaging;

namespace Catalog.Package {
    /// <summary>
    /// Represents a context behavior during package processing.
    /// </summary>
    public sealed class PackageContext {
        private String
            __inputPath,
            __outputPath,
            __probingPath;

        private PackageContext() { }
        
        /// <summary>
        /// Creates a new instance of the <see cref="PackageContext"/>.
        /// </summary>
        /// <returns></returns>
        public static PackageContext New() { 
            return new PackageContext(); 
        }

        /// <summary>
        /// Gets the output path of the specified filename.
        /// </summary>
        /// <param name="fname">The name of the file.</param>
        /// <returns></returns>
        public String GetOutputPath(String fname) { 
            // Path.Combine throws on a null OutputPath, and a rooted fname replaces the base path
            // entirely.
            return Path.Combine(__outputPath, fname); 
        }

        /// <summary>
        /// Gets the input path of the specified filename.
        /// </summary>
        /// <param name="fname">The name of the file.</param>
        /// <returns></returns>
        public String GetInputPath(String fname) { 
            return Path.Combine(__inputPath, fname); 
        }

        /// <summary>
        /// Gets the probing path of the specified file.
        /// </summary>
        /// <param name="fpath"></param>
        /// <returns></returns>
        public String GetProbingPath(String fpath) {
            // The probing path is where AbstractPackageZipHandler collects package files and the
            // manifest before zipping.
            return Path.Combine(__probingPath, fpath);
        }

        #region Issuer implementations
        /// <summary>
        /// Issues ids of the prefix plus a counter padded to four digits, starting at 1: prefix "S"
        /// gives S0001, S0002, and so on.
        /// </summary>
        internal sealed class PrefixIssuer : IIssuer {
            private readonly String __prefix;
            private Int32 __index = 0;

            public PrefixIssuer(String prefix) {
                __prefix = prefix;
            }

            public String Issue(Object obj) {
                // Interlocked keeps ids unique across threads; past 9999 the number simply grows
                // wider (S10000).
                return string.Format("{0}{1:0000}", __prefix, Interlocked.Increment(ref __index));
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the issuer of the sequence.
        /// </summary>
        public IIssuer Sequence {
            get {
                return __seq;
            }
            set {
                __seq = value;
            }
        }

        /// <summary>
        /// Gets or sets the issuer of the entry.
        /// </summary>
        public IIssuer Entry {
            get {
                return __entry;
            }
            set {
                __entry = value;
            }
        }

        /// <summary>
        /// Gets or sets the issuer of the file.
        /// </summary>
        public IIssuer File {
            get {
                return __file;
            }
            set {
                __file = value;
            }
        }

        /// <summary>
        /// Gets or sets the issuer of the invoker.
        /// </summary>
        public IIssuer Invoker {
            get {
                return __invoker;
            }
            set {
                __invoker = value;
            }
        }

        /// <summary>
        /// Gets or sets the input path of the current package context.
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
        /// Gets or sets the output path of the current package context.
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
        /// Gets or sets the probing path of the entry.
        /// </summary>
        public String ProbingPath {
            get {
                return __probingPath;
            }
            set {
                __probingPath = value;
            }
        }
        #endregion

        #region Fields
        /// <summary>
        /// Each context starts its own counters, so ids are unique within one context only;
        /// replacing an issuer resets numbering for that kind.
        /// </summary>
        private IIssuer 
            __seq = new PrefixIssuer("S"),
            __entry = new PrefixIssuer("E"),
            __file = new PrefixIssuer("F"),
            __invoker = new PrefixIssuer("INKR");
       
        #endregion
    }
}
