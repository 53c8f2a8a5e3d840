using System;

namespace Catalog.App.Core
{
	using Feather.Core;
	using Feather.Messaging;

	/// <summary>
	/// Builds an object of type V
	/// Note: The abstract base class is to take advantage of its built-in loggable property which allows warnings to be logged during the build process
	/// but it may not be convenient for all scenarios.  In those cases, use this template which is a bare-bones standard builder implementation
	/// </summary>
	/// <typeparam name="T">The type of the input parameter</typeparam>
	/// <typeparam name="V">The type of the object to build</typeparam>
	public abstract class ObjectTemplate<T, V> : IBuilder<T, V>, IDisposable, IAcceptLogger
		where T : class
		where V : class
	{
		private ILogger __logger;

		/// <summary>
		/// Build the template
		/// </summary>
		/// <param name="input"></param>
		/// <param name="logger">Used to log trace, informational and error messages</param>
		protected abstract V Build(T input, ILogger logger);

		public ObjectTemplate() { }

		/// <summary>
		/// Build the template
		/// </summary>
		/// <param name="input"></param>
		public V Build(T input)
		{ try { return Build(input, __logger); } catch (Exception x) { if(__logger != null) __logger.Exception(x.StackTrace); return default(V); } }

		/// <summary>
		/// This is here so that standard dispose patterns may be strategically sprinkled about
		/// as necessary e.g. for unit tests, using block
		/// </summary>
		public void Dispose() { }

		#region IAcceptLogger members
		/// <summary>
		/// Until a logger is accepted, failures are dropped without any record.
		/// </summary>
		void IAcceptLogger.Accept(ILogger logger) { __logger = logger; }
		#endregion
	}
}
