using System;
using System.Linq;
using Feather.Core;
using Feather.Core.Net;

namespace Catalog.Package {
    /// <summary>
    /// Represents an base class for <see cref="DataPackage"/> handler.
    /// </summary>
    public abstract class PackageInvokerTaskHandler<TArg> : ITaskHandler<TArg, ValidationResult>, IDisposable where TArg : class {
        #region Invariants
        private readonly DataPackage __package;
        private readonly ILogger __logger;
        
        private readonly String 
            __id, __name;
        
        private readonly Int32 
            __sin, __min;
        #endregion

        /// <summary>
        /// Execute invoker with the specified argument.
        /// </summary>
        /// <param name="obj">The input object.</param>
        /// <returns></returns>
        public ValidationResult Execute(TArg obj) {
            // Any exception from Support or the derived Execute is caught here, so callers always
            // get a ValidationResult back and never an exception.
            try {
                if (Support(obj)) {
                    return Execute(obj, __package, __logger);
                }
                else {
                    // Code 999 marks a handler that declined the input; this path does not log.
                    return ValidationResult.Failure(Name).FailureCode(999).Append("Invoker is not supported");
                }
            }
            catch(Exception e) {
                // A fresh id ties the returned message to the logged stack trace, so the result
                // names the log entry without carrying the trace itself.
                var errid = Guid.NewGuid();
                if (__logger != null) __logger.Exception(string.Format("[{0}] {1}", errid, e.StackTrace));
                // Name is null when the handler type has no PackageInvokerAttribute, so the
                // failure then carries no handler name.
                return ValidationResult.Failure(Name).Append(string.Format("* 예외 로그 {0} 참조", errid));
            }
        }

        /// <summary>
        /// Execute invoker with the specified argument.
        /// </summary>
        /// <param name="obj">The input object.</param>
        /// <returns></returns>
        protected abstract ValidationResult Execute(TArg obj, DataPackage package, ILogger logger = null);

        /// <summary>
        /// Indicates whether the invoker can be executable.
        /// </summary>
        /// <param name="obj">The input object.</param>
        /// <returns></returns>
        public Boolean Support(TArg obj) {
            // A throwing Support check is logged and treated as "not supported" rather than
            // propagated.
            try {
                return Support(obj, __package, __logger);
            }
            catch(Exception e) {
                if (__logger != null) __logger.Exception(e.StackTrace);
                return false;    
            }
        }

        /// <summary>
        /// Indicates whether the invoker can be executable.
        /// </summary>
        /// <param name="obj">The input object.</param>
        /// <returns></returns>
        protected abstract Boolean Support(TArg obj, DataPackage package, ILogger logger = null);

        #region Dispose implementation

        private Boolean __disposed = false;

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose() {
            // The flag is set even when Dispose(true) throws, so a failing cleanup is never
            // retried.
            if (!__disposed) {
                try {
                    Dispose(true);
                }
                catch(Exception) { 
                    /*
		             * Ignore.
		             */
                }

                __disposed = true;
            }
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected abstract void Dispose(Boolean disposing);

        #endregion

        /// <summary>
        /// Initialize instance of the <see cref="PackageInvokerTaskHandler{TArg}"/> class
        /// using the specified package context.
        /// </summary>
        /// <param name="package"></param>
        protected PackageInvokerTaskHandler(DataPackage package, ILogger logger = null) {
            __package = package;
            __logger = logger;

            // SingleOrDefault throws if more than one PackageInvokerAttribute applies through
            // inheritance; with none, Id, Name, SIN and MIN keep their defaults (null and 0).
            var attribute = GetType()
                .GetCustomAttributes(typeof(PackageInvokerAttribute), true)
                .Cast<PackageInvokerAttribute>()
                .SingleOrDefault();

            if (attribute != null) {
                __sin = attribute.SIN;
                __min = attribute.MIN; 
                __id = attribute.Id;
                // An empty or missing Name falls back to the Id.
                __name = string.IsNullOrEmpty(attribute.Name) ? __id : attribute.Name;
            }           
        }

        #region Interop
        /// <summary>
        /// The non-generic entry point casts with 'as', so an argument of the wrong type reaches
        /// the typed Execute as null instead of throwing here.
        /// </summary>
        object ITaskHandler.Execute(object obj) {
            return Execute(obj as TArg);
        }

        bool ITaskHandler.Support(object obj) {
            return Support(obj as TArg);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the id for invoker.
        /// </summary>
        protected virtual String Id { get { return __id; } }

        /// <summary>
        /// Gets the name for invoker.
        /// </summary>
        protected virtual String Name { get { return __name; } }

        /// <summary>
        /// Gets the SIN code for invoker processing.
        /// </summary>
        protected virtual Int32 SIN { get { return __sin; } }

        /// <summary>
        /// Gets the MIN code for invoker processing.
        /// </summary>
        protected virtual Int32 MIN { get { return __min; } }
        
        #endregion
    }
}
