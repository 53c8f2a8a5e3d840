/*
 * Builds SQL text from a template by replacing each stored key with its stored value, and wraps
 * the text in a SqlQuery with no parameters. The template is either set directly or loaded from an
 * embedded resource. Assembly<T>() must be called before SetTemplateKey, because resources are
 * looked up in that assembly; without it the template becomes empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Galtalix.Core;
using Galtalix.Data.Builder;

namespace Galtalix.Data
{
    public sealed class SqlTemplateText
        : IDisposable
    {
        /// <summary>
        /// Per-instance cache of loaded resource text, keyed by resource name.
        /// </summary>
        private IDictionary<string, string>   __templates = new Dictionary<string, string>();
        private Assembly              __asm;
        private string                __template;
        private ValueStorage          __storage = new ValueStorage();


        private SqlTemplateText()
        { }

        public static SqlTemplateText New()
        {
            return new SqlTemplateText();
        }

        public SqlQuery NewQuery()
        {
            return SqlQuery.New(GetSqlText(), new List<Core.Parameter>(0));
        }

        public SqlTemplateText Set(string key, string value)
        {
            __storage.Set(key, value);

            return this;
        }

        public string GetText(string key)
        {
            // An unset key yields an empty string.
            return __storage.Get<string>(key, string.Empty);
        }

        public SqlTemplateText SetText(string template)
        {
            __template = template ?? string.Empty;
            return this;
        }

        public SqlTemplateText SetTemplateKey(string key)
        {
            lock (__templates)
            {
                if (ContainsTemplateKey(key))
                {
                    if (!__templates.ContainsKey(key))
                    {
                        using (Stream stream = __asm.GetManifestResourceStream(key))
                        using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                        {
                            __templates.Add(key, reader.ReadToEnd());
                        }
                    }
                }

                // An unknown key, or one whose resource is not in the assembly, sets an empty
                // template instead of throwing.
                __template = __templates.ContainsKey(key) ? __templates[key] : string.Empty;
                return this;
            }
        }

        public SqlTemplateText Assembly<T>()
        {
            __asm = typeof(T).Assembly;
            return this;
        }

        public void Dispose()
        {
            // Clears the stored values and the cached resources but keeps the current template
            // text.
            __storage.Clear();
            __templates.Clear();
        }

        #region Private methods

        private string GetSqlText()
        {
            // If no template was set, the builder starts empty.
            StringBuilder builder = new StringBuilder(__template);
            foreach (string key in __storage.Keys)
            {
                // Replacement is literal and covers every occurrence: after Set("{table}",
                // "Orders"), each "{table}" becomes "Orders". Each key gets one pass, in turn.
                builder.Replace(key, __storage.Get<string>(key));
            }

            return builder.ToString();
        }

        private bool ContainsTemplateKey(string key)
        {
            return null != __asm && __asm.GetManifestResourceNames().Any(n => n.Equals(key, System.StringComparison.CurrentCultureIgnoreCase));
        }

        #endregion
    }
}
