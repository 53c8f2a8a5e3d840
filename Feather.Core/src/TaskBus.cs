/*
 * Moves payloads between a task and its message providers. Send enqueues one payload into every
 * output provider whose name passes an optional filter, and Receive lazily drains the matching
 * input providers one after another. A logger arrives only through IAcceptLogger.Accept and is
 * used only to record Send failures. Dispose only suppresses finalization and leaves the providers
 * undisposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Feather.Core
{
	using Messaging;

	public sealed class TaskBus<T> : IDisposable, IAcceptLogger
		where T : class
	{
		// fields :

		private readonly IEnumerable<IMessageProvider<T>> __input;
		private readonly IEnumerable<IMessageProvider<T>> __output;
		private TaskBusOption __option;
		private readonly object __sync = new object();

		private ILogger __log;

		internal TaskBus(IEnumerable<IMessageProvider<T>> input, IEnumerable<IMessageProvider<T>> output, TaskBusOption option = null)
		{
			// A null provider sequence becomes a shared empty array; with no outputs Send returns
			// true at once, and with no inputs Receive yields nothing.
			this.__input = input ?? TaskBus<T>.__empty;
			this.__output = output ?? TaskBus<T>.__empty;
			this.__option = option;
		}

		public bool Send(T payload, Func<string, bool> func = null)
		{
			foreach (var mp in this.__output.ToArray())
			{
				// A null filter selects every provider; otherwise only providers whose Name the
				// filter accepts are used.
				if(null == func || null != func && func(mp.Name))
				{
					try
					{
						mp.Enqueue(payload);
					}
					catch(Exception e)
					{
						if (this.__log != null)
						{
							this.__log.Exception(e.StackTrace);
						}

						// Stops at the first failing provider: providers before it already hold
						// the payload, and later ones are not tried.
						return false;
					}
				}
			}

			return (true);
		}

		public IEnumerable<T> Receive(Func<string, bool> func = null)
		{
			foreach (var mp in this.__input.ToArray())
			{
				if (null == func || null != func && func(mp.Name))
				{
					// MaxSize goes to each provider's Dequeue separately, and the option is read
					// as each provider is reached, so a replaced Option applies to providers not
					// yet visited.
					foreach(var r in mp.Dequeue(this.__option.MaxSize))
					{
						yield return (r);
					}
				}
			}
		}

		public void Dispose()
		{
			GC.SuppressFinalize(this);
		}

		void IAcceptLogger.Accept(ILogger log)
		{
			this.__log = log;
		}

		public TaskBusOption Option
		{
			get
			{
				return (this.__option);
			}
			set
			{
				// The lock is taken on a dedicated object that never changes.
				lock (this.__sync)
				{
					this.__option = value;
				}
			}
		}

		private static readonly IEnumerable<IMessageProvider<T>> __empty = new IMessageProvider<T>[]{ };
	}
}
