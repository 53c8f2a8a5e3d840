/*
 * Base class for turning an input of type TArg into the DataPackage given to the constructor.
 * Build returns the package unchanged for null input. Otherwise it passes the package, its
 * manifest designer and the logger to the subclass's Build overload, logging the stack trace of
 * any exception before rethrowing it. Subclasses draw new ids from the package context's issuers
 * through the Generate*Id helpers. Dispose runs the subclass's Dispose(true) at most once.
 */
using Catalog.Package.Designer;

using Feather.Core;
using Feather.Core.SetUp;
using Feather.Messaging; 

using System;
using System.Linq;

namespace Catalog.Package
{
    public abstract class PackageBuilder<TArg> : IBuilder<TArg, DataPackage>, IDisposable
        where TArg : class
    {
        #region Field(s)

        private readonly DataPackage __package;
        private readonly ILogger __logger;
        private bool __disposed = false; 

        #endregion 

        #region Init

        protected PackageBuilder(DataPackage package, ILogger logger = null)
        {
            __logger = logger; 
            __package = package;
        }

        protected abstract void Dispose(bool disposing);

        /// <summary>
        /// Calls the subclass's Dispose(false) directly, without checking __disposed.
        /// </summary>
        ~PackageBuilder()
        {
            Dispose(false); 
        }

        #endregion 

        #region IBuilder implementation 

        public DataPackage Build(TArg input)
        {
            try
            {
                if (input == null)
                    return __package; 

                return Build(input, __package, __package.GetManifestDesigner(), __logger);
            }
            catch(Exception ex)
            {
                if (__logger != null)
                    __logger.Exception(ex.StackTrace);
                throw ex; 
            }
        }
        
        #endregion

        #region Protected

        protected abstract DataPackage Build(TArg input, DataPackage package, IManifestDesigner desinger, ILogger logger = null);

        /// <summary>
        /// New ids are checked against the manifest's sequences, ignoring case.
        /// </summary>
        protected string GenerateSeqId()
        {
            return GenerateId(__package.Context.Sequence, __package.Manifest.Sequences, (i, v) => v.Any((v1) => v1.Id.Equals(i, StringComparison.InvariantCultureIgnoreCase)));            
        }

        protected string GenerateEntryId()
        {
            return GenerateId(__package.Context.Entry, __package.Manifest.Entries, (i, v) => v.Any((v1) => v1.Id.Equals(i, StringComparison.InvariantCultureIgnoreCase)));
            
        }

        protected string GenerateFileId()
        {
            // The candidate must be absent from both the manifest's file ids and the attached
            // source keys, compared exactly.
            return GenerateId(__package.Context.File,
                __package.Manifest.Files.Select((f) => f.Id).Union(__package.FileKeys).Distinct(), (i, v) => v.Contains(i));
        }

        protected string GenerateInvokerId()
        {
            return GenerateId(__package.Context.Invoker,
                __package.Manifest.Invokers.Select((f) => f.Id).Union(__package.InvokerKeys).Distinct(), (i, v) => v.Contains(i)); 
        }

        /// <summary>
        /// Keeps asking the issuer for an id until callback reports it as unused. Example: if the
        /// issuer yields "f1", which is taken, then "f2", which is free, the result is "f2". The
        /// loop ends only once the issuer yields an unused id.
        /// </summary>
        private string GenerateId<T>(IIssuer issuer, T value, Func<string, T, bool> callback)
        {
            string id = null;
            while (callback.Invoke(id = issuer.Issue(null), value));

            return id;
        }

        #endregion

        #region System.IDisposable implementations

        /// <summary>
        /// Exceptions from the subclass's Dispose(true) are swallowed, and the flag is set anyway,
        /// so a failed dispose is not retried.
        /// </summary>
        public void Dispose()
        {
            if(!__disposed)
            {
                try
                {
                    Dispose(true); 
                }
                catch { }
                
                __disposed = true; 
            }
        }

        #endregion 
        
    }
}
