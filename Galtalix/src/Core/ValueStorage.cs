/*
 * Stores named values of any type in a dictionary and offers typed reads with fallbacks and writes
 * that substitute a default for missing values. Set and SetWhenNull return the instance so calls
 * can be chained. Keys that are null, empty or whitespace are ignored by writes and read as
 * missing or null. Enumeration yields the stored values, not the keys.
 */
namespace Galtalix.Core
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    #region Using Directive

    #endregion

    [Serializable]
    public partial class ValueStorage : IEnumerable, IDisposable, ICloneable
    {
        private IDictionary<string, object> __storage = new Dictionary<string, object>();

        public ValueStorage()
        {
        }

        #region Method

        public bool Has(string key)
        {
            return this.__storage.ContainsKey(key);
        }

        /// <summary>
        /// Uses the stored value's Equals; a stored null throws inside and yields false.
        /// </summary>
        public bool Match(string key, object value)
        {
            if (string.IsNullOrWhiteSpace(key)) return false;

            try
            {
                return this.__storage.ContainsKey(key) ? this.__storage[key].Equals(value) : false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Missing keys and stored nulls both count as null.
        /// </summary>
        public bool Null(string key)
        {
            if (string.IsNullOrWhiteSpace(key)) return true;

            return this.__storage.ContainsKey(key) ? this.__storage[key] == null : true;
        }

        /// <summary>
        /// Relies on Optional from elsewhere in the class; a null result or one equal to default(T)
        /// counts as empty, so a stored 0 is empty for int.
        /// </summary>
        public bool Empty<T>(string key)
        {
            var current = this.Optional<T>(key, default(T));

            if (null == current) return true;

            return current.Equals(default(T));
        }

        public ValueStorage SetWhenNull(string key, string value, string @default, bool trim = true)
        {
            if (null != value && trim) value = value.Trim();

            return this.Null(key) ? this.Set(key, value, @default) : this;
        }

        /// <summary>
        /// Reference types replace a null value with the default; value types replace default(T),
        /// e.g. SetWhenNull&lt;int&gt;("n", 0, 5) stores 5 when n is missing or null.
        /// </summary>
        public ValueStorage SetWhenNull<T>(string key, T value, T @default)
        {
            return !typeof(T).IsValueType
                          ? this.SetWhenNull(key, (object)value ?? @default)
                          : this.SetWhenNull(key, value.Equals(default(T)) ? @default : value);
        }

        public ValueStorage SetWhenNull(string key, object value)
        {
            return this.Null(key) ? this.Set(key, value) : this;
        }

        public ValueStorage Set(string key, object value)
        {
            if (string.IsNullOrWhiteSpace(key)) return this;

            this.__storage[key] = value;
            return this;
        }

        /// <summary>
        /// Same rule as SetWhenNull&lt;T&gt; but always writes, e.g. Set&lt;int&gt;("n", 0, 7)
        /// stores 7 over any existing value.
        /// </summary>
        public ValueStorage Set<T>(string key, T value, T @default)
        {
            return typeof(T).IsClass
                          ? this.Set(key, (object)value ?? @default)
                          : this.Set(key, value.Equals(default(T)) ? @default : (object)value);
        }

        public ValueStorage Set(string key, string value, string @default, bool trim = true)
        {
            // Trimming happens before the null test, so "  " becomes "" and is stored as is rather
            // than replaced by the default.
            if (null != value && trim) value = value.Trim();

            return this.Set<string>(key, value, @default);
        }

        public ValueStorage Set(IDictionary<string, object> values)
        {
            foreach (var current in values)
            {
                this.Set(current.Key, current.Value);
            }

            return this;
        }

        public T Get<T>(string key)
        {
            if (string.IsNullOrWhiteSpace(key)) return default(T);

            return this.Get<T>(key, default(T));
        }

        public T Get<T>(string key, T @default)
        {
            object current;
            T other;

            if (string.IsNullOrWhiteSpace(key))
            {
                return @default;
            }

            if (this.__storage.TryGetValue(key, out current))
            {
                if (null == current) return @default;

                if (current is T)
                {
                    other = (T)current;
                    return other;
                }

                // Stored values of another type are converted, e.g. "42" read as int gives 42;
                // values that cannot convert make ChangeType throw.
                return (T)Convert.ChangeType(current, typeof(T));
            }

            return @default;
        }

        public bool Remove(string key)
        {
            return this.__storage.Remove(key);
        }

        public void Clear()
        {
            // Dispose sets the dictionary to null, which this check guards against.
            if (null == __storage) return;
            this.__storage.Clear();
        }

        #endregion

        #region Selector

        public object this[string key]
        {
            get
            {
                // Missing keys and stored nulls both read as null.
                return this.__storage.ContainsKey(key) ? this.__storage[key] : null;
            }
        }

        public IEnumerable<string> Keys
        {
            get
            {
                return this.__storage.Keys;
            }
        }

        #endregion

        #region Interface Implementations

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.__storage.Values.GetEnumerator();
        }

        void IDisposable.Dispose()
        {
            if (null == this.__storage) return;

            this.__storage.Clear();
            this.__storage = null;
        }

        object ICloneable.Clone()
        {
            var v = new ValueStorage();
            foreach (var i in this.__storage)
            {
                // Null entries are not copied, so the clone lacks those keys entirely.
                if (i.Value == null) continue;

                // Cloneable values get their own copy; other values are shared between both
                // storages.
                if (i.Value is ICloneable)
                {
                    v.__storage[i.Key] = (this.__storage[i.Key] as ICloneable).Clone();
                }
                else
                {
                    v.__storage[i.Key] = i.Value;
                }
            }

            return v;
        }

        #endregion
    }
}
