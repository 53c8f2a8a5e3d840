using System;
using System.Text;

namespace Catalog.App.Core
{
	using Feather.Core;
	using Feather.Messaging;

	/// <summary>
	/// A template implementation that encapsulates a base string
	/// and enables replacing tokenized sections before returning
	/// the finished string.  This is an accelerator base
	/// class for more dedicated building facilities.
	/// </summary>
	public abstract class StringTemplate<T> : IBuilder<T, string>, IDisposable, IAcceptLogger
		where T : class
	{
		private readonly string __template;
		private bool __disposed;
		private ILogger __logger;

		/// <summary>
		/// The work action to replace specific tokens appearing in the base template.  This is the
		/// derived class' responsibility to implement
		/// </summary>
		/// <param name="template">The template to fill in the blanks upon</param>
		/// <param name="content">The data to replace the blanks with</param>
		/// <param name="logger">Passed in case there are any messages to log</param>
		protected abstract void Build(StringBuilder template, T content, ILogger logger = null);

		/// <summary>
		/// Handle the usual
		/// </summary>
		/// <param name="disposing"></param>
		protected abstract void Dispose(bool disposing);

		/// <summary>
		/// Sets up a tokenized template
		/// </summary>
		/// <param name="template">The base template to fill in the blanks.  
		/// This must be a tokenized format e.g. "Hello, my name is &lt;name&gt; and my hobby is &lt;hobby&gt;"
		/// </param>
		protected StringTemplate(string template) { __template = template; }

		#region IBuilder members
		/// <summary>
		/// Returns a tokenized string
		/// </summary>
		/// <param name="input">The template to process</param>
		/// <returns>The processed string</returns>
		public string Build(T input)
		{
			// A fresh builder is seeded from the template on every call, so one build's token
			// replacements never carry into the next.
			var builder = new StringBuilder(__template);
			// If the derived build throws partway, the exception is swallowed and the partly
			// replaced text is still returned. Tokens already filled stay filled and the rest keep
			// their placeholders. Only the stack trace is logged, and only when a logger is set.
			try { Build(builder, input, __logger); } catch (Exception x) { if (__logger != null) __logger.Exception(x.StackTrace); }
			return builder.ToString();
		}

		/// <summary>
		/// As usual
		/// </summary>
		public void Dispose()
		{
			if (!__disposed)
			{
				// The flag is set in finally, so derived cleanup runs at most once even if it
				// throws. Any exception it throws is discarded.
				try { Dispose(true); }
				catch { }
				finally { __disposed = true; }
			}
		}
		#endregion

		#region IAcceptLogger Members
		void IAcceptLogger.Accept(ILogger logger) { __logger = logger; }
		#endregion
	}
}
