/*
 * Serves as a base for services that update a database through a subclass's Update(T, ILogger).
 * The public Update turns a null input or any thrown exception into a failure result carrying
 * Name, so callers get a result instead of an exception. Dispose runs its work once, calling the
 * subclass's Dispose(true), then closing the connection and dropping the logger; the finalizer
 * calls Dispose(false).
 */
using System;
using System.Linq;
using System.Data;
using System.Net.Mail;

namespace Catalog.Service
{
    using Core = Feather.Core;
    /// <summary>
    /// Provides simple routine to update a catalog database with ISqlUpdate objects.
    /// </summary>
    /// <typeparam name="T">Arbitary type.</typeparam>
    public abstract class SqlUpdateService<T> : IUpdate<T>, IUpdate, IDisposable, Core.IAcceptLogger
        where T : class
    {
        bool __disposed = false;
        Core.ILogger __logger;
        readonly IDbConnection __sqlconn;

        /// <summary>
        /// 데이터 갱신에 대한 로직을 구현합니다.
        /// </summary>
        /// <param name="input">ISqlUpdate을 구현하는 개체</param>
        /// <param name="logger">로깅을 위한 도구</param>
        /// <returns></returns>
        protected abstract Core.Net.ValidationResult Update(T input, Core.ILogger logger);

        /// <summary>
        /// 데이타베이스 정리와 같은 잠재적으로 무거운 작업을 구현하는 함수
        /// </summary>
        /// <param name="disposing"></param>
        protected abstract void Dispose(bool disposing);

        protected internal abstract string Name {
            get;
        }

        /// <param name="sqlconn"></param>
        /// <param name="logger"></param>
        protected SqlUpdateService(IDbConnection sqlconn, Core.ILogger logger = null)
        {
            this.__sqlconn = sqlconn;
            this.__logger = logger;
        }

        ~SqlUpdateService()
        {
            // Dispose does not suppress this finalizer, so Dispose(false) can still run after
            // Dispose(true), and subclass code must tolerate being called with false after true.
            this.Dispose(false);
        }

        public Core.Net.ValidationResult Update(T input)
        {
            try
            {
                if (input == null) {
                    return Core.Net.ValidationResult.Failure(this.Name).Append("SqlUpdateService.Update method doesn't allow null value.");
                }
                return this.Update(input, this.__logger);
            }
            catch (Exception ex) {
                if (this.__logger != null) {
                    // Only the stack trace is logged, and only when a logger is set.
                    this.__logger.Exception(ex.StackTrace);
                }

                return Core.Net.ValidationResult.Failure(this.Name);
            }
        }

        public void Dispose()
        {
            if (false == this.__disposed) {
                // The flag is set in finally, so even if Dispose(true) throws, later Dispose calls
                // do nothing; a failing Close is swallowed so that the logger is still cleared.
                try {
                    this.Dispose(true);
                    if (this.__sqlconn != null) {
                        try {
                            this.__sqlconn.Close();
                        }
                        catch { }
                    }
                    this.__logger = null;
                }
                catch { }
                finally {
                    this.__disposed = true;
                }
            }
        }

        ///<inheritdoc/>
        Core.Net.ValidationResult IUpdate.Update(object input)
        {
            // An input that is not a T becomes null through the as cast, so it gets the null-input
            // failure instead of an InvalidCastException.
            return this.Update(input as T);
        }

        ///<inheritdoc/>
        void Core.IAcceptLogger.Accept(Core.ILogger logger) {
            // Replaces the logger at any time, including after Dispose has set it to null.
            this.__logger = logger;
        }

        protected Core.ILogger Logger {
            get {
                return this.__logger;
            }
        }

        protected IDbConnection Connection {
            get {
                return this.__sqlconn;
            }
        }
    }

}
