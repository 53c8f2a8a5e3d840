/*
 * Builds and caches the message providers of every queue group in a TaskContext, then hands out
 * TaskBus instances over them. At construction each group id gets its input and output providers.
 * Each provider is paired with a flag that marks whether this source created it and so owns it.
 * Providers found as server variables or created as in-memory queues stay with the server and are
 * flagged false. Other queue types get a new provider from the factory, flagged true, and Dispose
 * disposes only those.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Feather.Messaging;

namespace Feather.Core
{
	using Core.SetUp;

	public sealed class TaskMessageSource<T> : IDisposable
		where T : class
	{
		private readonly TaskContext __context;
		/// <summary>
		/// Maps group id to direction to (provider, owned) pairs; both directions are added for
		/// every id, so the Direction lookups below always find their key.
		/// </summary>
		private readonly IDictionary<string, Dictionary<Direction, IEnumerable<Tuple<IMessageProvider<T>, bool>>>> __indexes =
			new Dictionary<string, Dictionary<Direction, IEnumerable<Tuple<IMessageProvider<T>, bool>>>>();
		private TaskMessageSource(TaskContext context)
		{
			this.__context = context;

			lock (__indexes)
			{

				foreach (var g in this.__context.GetQueueGroupAll().GroupBy(g => g.Id, g => g.Queues.ToList()))
				{
					if(!__indexes.ContainsKey(g.Key))
					{
						__indexes.Add(g.Key, new Dictionary<Direction, IEnumerable<Tuple<IMessageProvider<T>, bool>>>());
					}

					if (!__indexes[g.Key].ContainsKey(Direction.Input))
					{
						// GetMessageSource is a lazy iterator, so it is materialised here to create
						// the providers once.
						__indexes[g.Key].Add(Direction.Input, GetMessageSource(this.__context.GetInputs(g.Key)).ToArray());
					}

					if (!__indexes[g.Key].ContainsKey(Direction.Output))
					{
						__indexes[g.Key].Add(Direction.Output, GetMessageSource(this.__context.GetOutputs(g.Key)).ToArray());
					}
				}
			}
		}

		public static TaskMessageSource<T> New(TaskContext context)
		{
			return (new TaskMessageSource<T>(context));
		}

		private IEnumerable<IMessageProvider<T>> GetInputs(string id)
		{
			// An unknown id yields no providers, so the resulting TaskBus sends to no provider and
			// receives nothing.
			if (!__indexes.ContainsKey(id))
			{
				return (new IMessageProvider<T>[] { });
			}

			return (__indexes[id][Direction.Input].Select(i => i.Item1).ToArray());
		}

		private IEnumerable<IMessageProvider<T>> GetOutputs(string id)
		{
			if (!__indexes.ContainsKey(id))
			{
				return (new IMessageProvider<T>[] { });
			}

			return (__indexes[id][Direction.Output].Select(i => i.Item1).ToArray());
		}

		public IEnumerable<Tuple<IMessageProvider<T>, bool>> GetMessageSource(IEnumerable<QueueSetUp> collection)
		{
			var __server = this.__context.ServerContext;
			// The provider factory is a server variable fetched with a null key; without it, only
			// queues already registered on the server are used.
			var __mpfac = __server.GetVariable<MessageProvider<T>>(null);

			foreach (var q in collection.ToArray())
			{
				var __imsg = __server.GetVariable<IMessageProvider<T>>(q.Id);

				if (__imsg != null)
				{
					yield return (new Tuple<IMessageProvider<T>, bool>(__imsg, false));

					continue;
				}

				if (__mpfac == null)
				{
					continue;
				}

				if (QueueType.Memory == q.Type)
				{
					// An in-memory queue is registered on the server under its id before it is
					// yielded, so a later lookup by that id returns the same provider; the server
					// keeps it, hence false.
					__server.SetVariable(q.Id, __mpfac.InMemory(q.Id, __server.ServerCancellationToken));

					yield return (
						new Tuple<IMessageProvider<T>, bool>(
							__server.GetVariable<IMessageProvider<T>>(q.Id),
							false
						)
					);

					continue;
				}

				// Any other queue type gets a new provider built from its QueuePath, and true
				// marks it as owned by this source.
				yield return (
					new Tuple<IMessageProvider<T>, bool>(
						__mpfac.MessageQueue(q.Id, (string)q.QueuePath),
						true
					)
				);
			}
		}

		public TaskBus<T> Bus(string id, TaskBusOption option = null)
		{
			lock (this.__context)
			{
				// A missing option is replaced with a default one, so TaskBus.Receive always has a
				// MaxSize to read.
				return (new TaskBus<T>(this.GetInputs(id), this.GetOutputs(id), option ?? new TaskBusOption()));
			}
		}

		public void Dispose()
		{
			lock (this.__indexes)
			{
				foreach (var provider in this.__indexes.Values.ToArray().SelectMany(
							dictionary => dictionary.Values.SelectMany(k => k)))
				{
					// Only providers this source created are disposed; an error from one is
					// swallowed so the remaining providers are still disposed.
					if (provider.Item2)
					{
						try
						{
							provider.Item1.Dispose();
						}
						catch { }
					}
				}
			}
		}

		public IEnumerable<string> Names
		{
			get
			{
				// Returns a copy of the group ids taken at the time of the call.
				return (this.__indexes.Keys.ToArray());
			}
		}
	}
}
