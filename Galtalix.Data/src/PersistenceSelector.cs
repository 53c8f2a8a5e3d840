/*
 * Holds a set of named connection targets and finds the first one that yields a usable result for
 * a caller's callback. Each Sample overload walks the selectors in the dictionary's enumeration
 * order, creates a connection, runs the callback, then disposes the connection before moving on or
 * returning. The callback must therefore finish its work with the connection inside the call.
 * Exceptions from creating a connection or from the callback are logged, and the next selector is
 * tried.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Galtalix.Common.Logger;

namespace Galtalix.Data
{
    public sealed class PersistenceSelector
        : IDisposable
    {
        private static readonly Selector[]    __empty     = new Selector[0];
        private static readonly ILogger __nullLogger      = new NullTraceLogger();
        private readonly string                         __tytpe;
        private readonly ILogger                        __logger;
        /// <summary>
        /// Keyed by selector name; the constructor replaces this initial dictionary with one built
        /// from the given selectors.
        /// </summary>
        private readonly IDictionary<string, Selector>  __indexes = new Dictionary<string, Selector>();
        private bool                                    __disposed = false;

        #region Constructor

        private PersistenceSelector(string type,
                                    IEnumerable<Selector> selectors,
                                    ILogger logger = null)
        {
            this.__tytpe     = type;
            this.__logger    = logger;
            // ToDictionary throws ArgumentException if two selectors share a name.
            this.__indexes   = selectors.ToDictionary(s => s.Name, s => s);
        }

        public static PersistenceSelector New(string type, IEnumerable<Selector> selectors = null, ILogger logger = null)
        {
            // Null arguments fall back to an empty selector list and to a logger that discards
            // output, so instances made here always have a logger.
            return new PersistenceSelector(type, selectors ?? __empty, logger ?? __nullLogger);
        }

        public PersistenceSelector SetSelector(Selector selector)
        {
            if (null == selector)
            {
                return this;
            }

            // A selector with the same name replaces the stored one, and a null selector is
            // ignored.
            if (__indexes.ContainsKey(selector.Name))
            {
                __indexes.Remove(selector.Name);
            }

            __indexes.Add(selector.Name, selector);

            return this;
        }

        #endregion

        public Selector Sample(Func<IDbConnection, bool> callback)
        {
            foreach (Selector selector in __indexes.Values)
            {
                try
                {
                    __logger.WriteTrace(string.Format("Use persistence selector - {0}.", selector.Name));
                    using (IDbConnection sqlconn = selector.NewConnection())
                    {
                        try
                        {
                            // Returns the first selector whose callback returns true. The using
                            // block disposes the connection on return, so only the selector stays
                            // usable.
                            if (callback(sqlconn))
                            {
                                return selector;
                            }
                        }
                        catch (Exception ex)
                        {
                            __logger.WriteException(ex);
                        }
                    }
                }
                catch (Exception ex)
                {
                    __logger.WriteException(ex);
                }
            }

            // Returns null when every selector threw or returned false, and also when none are
            // set.
            return null;
        }

        private bool Guard<T>(T value)
        {
            // Treats null and a value type's default, such as 0 for int or false for bool, as no
            // result. An empty IList also counts as no result, so Sample moves on to the next
            // selector.
            if (null == value || typeof(T).IsValueType && default(T).Equals(value))
            {
                return false;
            }

            if (value is IList)
            {
                return ((IList)(object)value).Count != 0;
            }

            return true;
        }

        public SelectorResult<T> Sample<T>(Func<IDbConnection, object, T> callback, object value)
        {
            foreach (Selector selector in __indexes.Values)
            {
                try
                {
                    __logger.WriteTrace(string.Format("Use persistence selector - {0}.", selector.Name));
                    using (IDbConnection sqlconn = selector.NewConnection())
                    {
                        try
                        {
                            var result = callback(sqlconn, value);
                            if (false == Guard(result))
                            {
                                // The using block still disposes the connection when continue
                                // skips to the next selector.
                                continue;
                            }

                            return new SelectorResult<T>(selector, result);
                        }
                        catch (Exception ex)
                        {
                            __logger.WriteException(ex);
                        }
                    }
                }
                catch (Exception ex)
                {
                    __logger.WriteException(ex);
                }
            }

            // When no selector gave a result, the result holds a null selector and default(T).
            return new SelectorResult<T>(null, default(T));
        }

        public void Dispose()
        {
            // Once the flag is set, later calls return at once.
            if (__disposed)
            {
                return;
            }

            try
            {
                __indexes.Clear();
            }
            catch (Exception) { }
            finally
            {
                __disposed = true;
            }
        }

        public string Type
        {
            get { return __tytpe; }
        }

        public IEnumerable<Selector> Selectors
        {
            // Returns a copy, so callers cannot change the map through it.
            get { return __indexes.Values.ToArray(); }
        }
    }
}
