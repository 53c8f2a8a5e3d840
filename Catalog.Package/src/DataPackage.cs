/*
 * Represents a package as a manifest designer plus two id-keyed dictionaries, one of invokers and
 * one of file sources. New and Load choose how the designer is made, and the private constructor
 * then calls ApplySetting. ApplySetting attaches a read-only source for each manifest file found
 * inside the probing path and copies the manifest's invokers in. After that, the AddInvoker and
 * AddFileSource methods insert or replace entries by id, and the getters return null for ids they
 * do not know. PackageBuilder subclasses fill a package through these methods.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

using Feather.Core.Net;
using Feather.Core.SetUp;

using Catalog.Package.Designer;
using Catalog.Package.Designer.Impl;

namespace Catalog.Package
{
    public sealed class DataPackage : IDisposable
    {
        #region Field(s)

        /// <summary>
        /// Source of the Manifest property; manifest reads in this class go through it.
        /// </summary>
        private readonly IManifestDesigner __designer;             
        private PackageContext __setting;

        /// <summary>
        /// Keyed with the default string comparer, so ids here match case-sensitively, unlike
        /// PackageInvokerCollection.Find.
        /// </summary>
        private IDictionary<string, PackageInvoker> __invokers = new Dictionary<string, PackageInvoker>();
        private IDictionary<string, PackageFileSource> __sources = new Dictionary<string, PackageFileSource>();

        private bool __disposedValue = false;

        #endregion

        #region Init

        /// <summary>
        /// ApplySetting runs here, so a package already holds its manifest's files and invokers
        /// when construction returns.
        /// </summary>
        private DataPackage(IManifestDesigner designer, PackageContext setting)
        {            
            __setting = setting;
            __designer = designer;
            this.ApplySetting(__setting); 
        }

        ~DataPackage()
        {
            Dispose(false); 
        }

        public static DataPackage New(PackageContext context)
        {
            return new DataPackage(ManifestDesigner.New(), context);
        }

        public static DataPackage Load(INetworkTransferSource manifestSource, PackageContext setting)
        {
            Contract.Result<DataPackage>(); 

            return new DataPackage(ManifestDesigner.Load(manifestSource), setting);
        }

        public static DataPackage Load(Manifest manifest, PackageContext setting)
        {
            Contract.Result<DataPackage>(); 

            return new DataPackage(ManifestDesigner.Load(manifest), setting); 
        }

        /// <summary>
        /// Manifest invoker ids must be distinct, and must not already be in __invokers, because
        /// Dictionary.Add throws ArgumentException on a repeated key.
        /// </summary>
        internal DataPackage ApplySetting(PackageContext setting)
        {
            __setting = setting;

            foreach(var f in __designer.Manifest.Files)
            {
                // Path.Combine returns f.Name unchanged if it is rooted, and ".." parts are not
                // resolved here; both cases are settled by the check that follows.
                var path = Path.Combine(setting.ProbingPath, f.Name); 
                // Example: with probing path C:\pkg, the name "..\x.txt" resolves to C:\x.txt and
                // is skipped. A manifest file that is missing or outside the path gets no source,
                // so GetSource and GetFile return null for its id.
                if(IsUnderProbingPath(setting.ProbingPath, path) && File.Exists(path))
                {
                    var source = TransferSource.ReadOnly(path);
                    this.AddFileSource(PackageFileSource.New(f.Id, f.Name, source));
                }
            }

            foreach(var i in __designer.Manifest.Invokers)
            {
                __invokers.Add(i.Id, i); 
            }

            return this; 
        }

        /// <summary>
        /// Resolves both paths to full form and tests whether path lies under the probing root.
        /// </summary>
        private static bool IsUnderProbingPath(string probingPath, string path)
        {
            // A null or empty probing path means the current directory.
            var root = Path.GetFullPath(string.IsNullOrEmpty(probingPath) ? "." : probingPath);
            // The trailing separator stops C:\pkg from matching C:\pkg2\a.txt as a prefix.
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;

            var full = Path.GetFullPath(path);
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        #endregion; 

        #region Public 

        /// <summary>
        /// Reads the attribute from T or its base classes; AllowMultiple is false, so
        /// SingleOrDefault finds at most one. Returns null when T has no attribute.
        /// </summary>
        public PackageInvoker AddInvoker<T>() where T : class
        {
            var attr = typeof(T).GetCustomAttributes(typeof(PackageInvokerAttribute), true).SingleOrDefault() as PackageInvokerAttribute;

            if (attr == null)
                return null;

            // With User true the invoker records T as its type; with User false it is a plain
            // invoker carrying only id, SIN and MIN.
            return attr.User ? this.AddInvoker<T>(attr.Id, attr.SIN, attr.MIN) : this.AddInvoker(attr.Id, attr.SIN, attr.MIN);
        }

        /// <summary>
        /// Adds a typed invoker, or replaces any invoker already stored under the same id. A null
        /// or empty id returns null and adds nothing.
        /// </summary>
        public PackageInvoker AddInvoker<T>(string id, int sin, int min) where T : class
        {
            if (string.IsNullOrEmpty(id))
                return null; 

            // The key is checked again inside the lock, so two callers adding the same new id at
            // once do not both reach Add.
            if(!__invokers.ContainsKey(id))
            {
                lock(__invokers)
                {
                    if (!__invokers.ContainsKey(id))
                        __invokers.Add(id, new PackageInvoker(id, sin, min) { Type = new PackageInvokerTypeDefinition(typeof(T)) });
                }
            }
            else
            {
                lock(__invokers)
                {
                    __invokers[id] = new PackageInvoker(id, sin, min) { Type = new PackageInvokerTypeDefinition(typeof(T)) };
                }
            }

            return __invokers[id]; 
        }
        
        /// <summary>
        /// Same insert-or-replace rule as the typed overload, but the invoker records no type.
        /// </summary>
        public PackageInvoker AddInvoker(string id, int sin, int min)
        {
            if (string.IsNullOrEmpty(id))
                return null;

            if (!__invokers.ContainsKey(id))
            {
                lock (__invokers)
                {
                    if (!__invokers.ContainsKey(id))
                        __invokers.Add(id, new PackageInvoker(id, sin, min));
                }
            }
            else
            {
                lock (__invokers)
                {
                    __invokers[id] = new PackageInvoker(id, sin, min);
                }
            }

            return __invokers[id];
        }

        /// <summary>
        /// A null source is ignored. A source whose id is already present replaces the earlier one.
        /// Returns this so calls can be chained.
        /// </summary>
        public DataPackage AddFileSource(PackageFileSource source)
        {
            if (source == null)
                return this;
                
            if(!__sources.ContainsKey(source.Id))
            {
                lock(__sources)
                {
                    if (!__sources.ContainsKey(source.Id))
                        __sources.Add(source.Id, source);
                }
            }
            else
            {
                lock(__sources)
                {
                    __sources[source.Id] = source; 
                }
            }

            return this; 
        }

        /// <summary>
        /// Returns null for an unknown id; a null id throws ArgumentNullException from ContainsKey.
        /// </summary>
        public PackageFileSource GetSource(string id)
        {
            if ( !__sources.ContainsKey(id) )
                return null;
            return __sources[id]; 
        }

        /// <summary>
        /// Searches only the attached sources, not the manifest's file list, matching the name
        /// case-insensitively and returning the first match or null.
        /// </summary>
        public PackageFileSource GetSourceByName(string name)
        {
            return Files.FirstOrDefault((f) => f.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase)); 
        }

        /// <summary>
        /// Each call reads the whole source stream again to measure its size and hash it; see
        /// PackageFileSource.Get.
        /// </summary>
        public PackageFile GetFile(string id)
        {
            if ( !__sources.ContainsKey(id) )
                return null;
            return __sources[id].Get();
        }

        public PackageInvoker GetInvoker(string id)
        {
            if ( !__invokers.ContainsKey(id) )
                return null;

            return __invokers[id];     
        }

        public IManifestDesigner GetManifestDesigner()
        {
            return __designer;
        }

        #endregion 

        #region System.IDisposable

        /// <summary>
        /// Releases nothing and only sets the flag, so calling it again has no effect.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if(!__disposedValue)
            {
                #region [.dispose managed objects.]

                if(disposing)
                {
                }

                #endregion 

                __disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true); 
        }

        #endregion 

        #region Properties

        public PackageContext Context
        {
            get
            {
                return __setting; 
            }
        }

        /// <summary>
        /// Dictionary.Keys is a live view, so later AddInvoker calls show up in it; PackageBuilder
        /// uses it to avoid reusing ids.
        /// </summary>
        public IEnumerable<string> InvokerKeys
        {
            get
            {
                return __invokers.Keys; 
            }
        }

        public IEnumerable<string> FileKeys
        {
            get
            {
                return __sources.Keys; 
            }
        }

        /// <summary>
        /// A live view of the attached sources; manifest files without a source on disk do not
        /// appear.
        /// </summary>
        public IEnumerable<PackageFileSource> Files
        {
            get
            {
                return __sources.Values;
            }
        }

        public IEnumerable<PackageInvoker> Invokers
        {
            get
            {
                return __invokers.Values; 
            }
        }

        public Manifest Manifest
        {
            get
            {
                return __designer.Manifest; 
            }
        }

        #endregion 
    }
}
