/*
 * Pairs a file id and name with the transfer source that supplies the file's bytes. Get reads that
 * source to produce a PackageFile carrying the byte count and a SHA-256 hash. DataPackage builds
 * these in ApplySetting for files found under the probing path, returns them from GetSource and
 * GetSourceByName, and calls Get from GetFile.
 */
using Feather.Core.Net;

using System;
using System.Security.Cryptography;

namespace Catalog.Package
{
    public sealed class PackageFileSource : IDisposable
    {
        #region Field(s)

        private string __id;
        private string __fname; 
        private INetworkTransferSource __source;
        private bool __disposedValue = false;

        #endregion 

        #region Init

        private PackageFileSource(string id, string fname, INetworkTransferSource source)
        {
            __id = id;
            __fname = fname;
            __source = source; 
        }

        public static PackageFileSource New( string id, string fname, INetworkTransferSource source)
        {
            return new PackageFileSource(id, fname, source); 
        }
        
        #endregion

        #region Public 
        
        /// <summary>
        /// Opens a new stream for each call and disposes it before returning, so the result always
        /// reflects the source's current contents.
        /// </summary>
        public PackageFile Get()
        {
            using( var s = __source.GetStream() )
            {
                using( var hash = SHA256.Create() )
                {
                    // Length is read before hashing; Convert.ToInt32 throws OverflowException for
                    // files longer than int.MaxValue bytes.
                    var size = Convert.ToInt32(s.Length);
                    // ComputeHash reads from the stream's current position to its end and returns
                    // a 32-byte digest.
                    var value = hash.ComputeHash(s);

                    return new PackageFile(this.Id, this.Name) { Size = size, Hash = value }; 
                }
            }
        }

        #endregion 

        #region Properties

        public string Id
        {
            get
            {
                return __id;
            }
        }

        public string Name
        {
            get
            {
                return __fname; 
            }
        }

        public INetworkTransferSource Source
        {
            get
            {
                return __source;
            }
        }

        #endregion 

        #region System.IDisposable

        /// <summary>
        /// The transfer source is not disposed here; only the flag changes.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if(!__disposedValue)
            {
                #region [.dispose managed objects.]

                if (disposing)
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
    }
}
