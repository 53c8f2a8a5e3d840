/*
 * Declares the kinds of mail template part and the contracts for building templates and
 * initializing them for a reference type T. Both factory and initializer methods return their own
 * interface, so calls can be chained, and both are disposable.
 */
using System;
using System.Reflection;
using Feather.Core;

namespace Catalog.App.Component.Mail {
	// ================================================
    // Definition of Template Type.
    // ================================================
    public enum TemplateType : byte {
        /// <summary>
        /// Stored as a byte. None is 0 and the other members follow as 1 to 4, so inserting a
        /// member renumbers those after it.
        /// </summary>
        None = 0,
        Subject,
        Body,
        Files,
        Initializer
    }

    // ================================================
    // Mail Template Exentions.
    // ================================================
    public interface IMailTemplateFactory<T> : IDisposable
	where T : class {
		/// <summary>
		/// The name is optional and defaults to null; only the code is required.
		/// </summary>
		MailTemplate<T> New(string code, string name = null);
		/// <summary>
		/// Returns the factory so several assemblies can be added in one chained expression.
		/// </summary>
		IMailTemplateFactory<T> AppendRef(Assembly assembly);
	}
    public interface IMailInitializer<T> : IDisposable
	where T : class {
		IMailInitializer<T> Init(T instance); 
	}
}
