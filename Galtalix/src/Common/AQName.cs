/*
 * Holds the parts of an assembly-qualified type name (type, assembly, version, culture, public key
 * token) and rebuilds the full strings from them on demand. Parse and TryParse hand the text to
 * AQNameParser, which fills the internal constructor. Equality and hashing both use the rebuilt
 * qualified name compared case-insensitively, so the two stay consistent when instances are used
 * as dictionary keys. TryLoad resolves the assembly step by step, from what the domain already
 * holds to files on disk, and Load wraps it to return null on failure.
 */
namespace Galtalix.Common
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Collections.Generic;

    #region Using Directives

    using Galtalix.Common.Utils;

    #endregion

    [Serializable]
    public sealed class AQName
    {
        [NonSerialized]
        private const string FMT_ASSEMBLY_QUALIFIED_NAME = "{0}, {1}, Version={2}, Culture={3}, PublicKeyToken={4}";

        [NonSerialized]
        private const string FMT_ASSEMBLY_FULL_NAME = "{0}, Version={1}, Culture={2}, PublicKeyToken={3}";

        private readonly string __type;

        private readonly string __assembly;

        private readonly string __token;

        private readonly string __culture;

        private readonly Version __version;

        /// <summary>
        /// Directories searched for AssemblyName plus .dll when loading by full name fails; they
        /// are checked in list order.
        /// </summary>
        private readonly List<string> __probing = new List<string>();

        #region Constructor

        internal AQName(string type, string assembly, string version, string culture, string token)
        {
            this.__type = type;
            this.__assembly = assembly;
            this.__culture = culture;
            this.__token = token;

            // Version needs two to four numeric components, so text such as "1" makes this
            // constructor throw.
            this.__version = new Version(version);
        }

        #endregion

        #region Static Method

        public static AQName Parse(string assemblyQualifedName)
        {
            return AQNameParser.Parse(assemblyQualifedName);
        }

        public static bool TryParse(string assemblyQualifiedName, out AQName aqname)
        {
            return AQNameParser.TryParse(assemblyQualifiedName, out aqname);
        }

        #endregion

        #region Equality

        public override bool Equals(object obj)
        {
            var current = obj as AQName;
            if (null == current)
                return false;

            // Compares the rebuilt strings, so names differing only in letter case are equal;
            // GetHashCode uses the same comparer so equal names hash alike.
            return this.AssemblyQualifiedName.Equals(current.AssemblyQualifiedName, StringComparison.InvariantCultureIgnoreCase);
        }

        public override int GetHashCode()
        {
            return StringComparer.InvariantCultureIgnoreCase.GetHashCode(this.AssemblyQualifiedName);
        }

        #endregion

        #region Method

        public bool TryLoad(out Assembly assembly)
        {
            try
            {
                // First step: reuse an assembly already in the domain whose full name matches,
                // ignoring case.
                assembly = AppDomain.CurrentDomain.GetAssemblies()
                    .FirstOrDefault(a => a.FullName.Equals(this.AssemblyFullName, StringComparison.CurrentCultureIgnoreCase));
                if (null != assembly) return true;

                try
                {
                    // Second step: let the runtime resolve the full display name; any failure
                    // falls through to the file search below.
                    assembly = AppDomain.CurrentDomain.Load(this.AssemblyFullName);
                    return true;
                }
                catch
                {
                    // The file search uses only the simple name, e.g. Foo becomes Foo.dll; the
                    // first probing directory holding that file wins.
                    var fileName = this.AssemblyName + ".dll";
                    if (this.__probing.Any())
                    {
                        foreach (var item in this.__probing)
                        {
                            if (File.Exists(Path.Combine(item, fileName)))
                            {
                                assembly = this.__LoadFile(Path.Combine(item, fileName));
                                break;
                            }
                        }
                    }

                    if (null != assembly) return true;

                    // Last step: try the private bin path of the domain, used only when it is set
                    // and exists as a directory.
                    if (AppDomain.CurrentDomain.SetupInformation.PrivateBinPath.IsNotNullOrEmpty() && Directory.Exists(AppDomain.CurrentDomain.SetupInformation.PrivateBinPath))
                    {
                        assembly = this.__LoadFile(Path.Combine(AppDomain.CurrentDomain.SetupInformation.PrivateBinPath, fileName));
                    }

                    if (null != assembly) return true;
                    assembly = null;
                    return false;
                }
            }
            catch
            {
                // Any exception outside the file search, including from the domain lookup, reports
                // failure instead of propagating.
                assembly = null;
                return false;
            }
        }

        public Assembly Load()
        {
            Assembly assembly = null;

            return this.TryLoad(out assembly) ? assembly : null;
        }

        /// <summary>
        /// Loads from the given path while keeping the full identity (version, culture, token) so
        /// the runtime can match it; returns null on any failure so TryLoad can move on.
        /// </summary>
        private Assembly __LoadFile(string filePath)
        {
            try
            {
                AssemblyName assemname = null;

                assemname = new AssemblyName(this.AssemblyFullName);
                assemname.CodeBase = filePath;

                return AppDomain.CurrentDomain.Load(assemname);
            }
            catch (Exception)
            {
                return null;
            }
        }

        #endregion

        #region Selector

        public string AssemblyQualifiedName
        {
            get
            {
                return string.Format(FMT_ASSEMBLY_QUALIFIED_NAME, this.TypeFullName, this.AssemblyName, this.Version,
                    this.Culture, this.PublicKeyToken);
            }
        }

        public string TypeFullName
        {
            get { return this.__type; }
        }

        public string AssemblyName
        {
            get { return this.__assembly; }
        }

        public string AssemblyFullName
        {
            get { return string.Format(FMT_ASSEMBLY_FULL_NAME, this.AssemblyName, this.Version, this.Culture, this.PublicKeyToken); }
        }

        public string Culture
        {
            get { return this.__culture; }
        }

        public string PublicKeyToken
        {
            get { return this.__token; }
        }

        public System.Version Version
        {
            get { return this.__version; }
        }

        #endregion

    }
}
