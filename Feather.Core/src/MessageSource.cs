/*
 * Turns a queue set-up collection into message providers looked up by queue id. Only entries
 * marked Use are indexed. Bus wraps what CreateProvider returns in a MessageBus. CreateProvider
 * serves memory queues from the server context's variables when a context was given, and otherwise
 * from a queue at the set-up's path. Unknown ids and failures give null.
 */
namespace Feather.Core {
    using Feather.Core.SetUp;
    using Feather.Messaging;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public sealed class MessageSource<T> : IDisposable where T : class {
        IDictionary<String, QueueSetUp> __indexes;
        MessageProvider<T>              __provider;
        ServerContext                   __context;
        MessageSource(QueueSetUpCollection queues, int size = 1024, ServerContext context = null) {
            // ToDictionary throws when two used entries share an Id.
            __indexes = queues.Where(i => i.Use).ToDictionary(i => i.Id, i => i);
            __provider = MessageProviderFactory.New<T>(size);
            __context = context;
        }

        /// <summary>Returns a new message-source.</summary>
        /// <param name="queues">The set-up.</param>
        /// <param name="context">The server whose memory queues (registered under their ids) a
        /// memory queue of the set-up stands for.</param>
        public static MessageSource<T> New(QueueSetUpCollection queues, int size = 1024, ServerContext context = null) {
            // A null collection gives an empty index, so every lookup returns null.
            return new MessageSource<T>(queues ?? new QueueSetUpCollection(), size, context);
        }

        /// <summary>
        /// Returns a new message-bus instance containing a message queue specified name.
        /// </summary>
        /// <param name="name">Name of queue</param>
        public MessageBus<T> Bus(string name) {
            var provider = CreateProvider(name, 1024);
            return null != provider ? (new MessageBus<T>(provider)) : null;
        }

        public IMessageProvider<T> CreateProvider(string name, int size = 1024) {
            if (!__indexes.ContainsKey(name)) {
                return null;
            }
            var on = __indexes[name];
            if (null != on) {
                try {
                    // A memory queue without a context falls through to the path-based queue.
                    if (QueueType.Memory == on.Type && null != __context) {
                        return __context.GetVariable<IMessageProvider<T>>(on.Id);
                    }
                    return __provider.MessageQueue(on.Id, (String) on.QueuePath);
                } catch (Exception) {
                }
            }
            return null;
        }

        /// <summary>
        /// The index is left null, so Names, Bus and CreateProvider may only be used before
        /// Dispose; the shared provider is not disposed here.
        /// </summary>
        public void Dispose() {
            if (__indexes != null) {
                __indexes.Clear();
                __indexes = null;
            }
        }

        public IEnumerable<String> Names {
            get {
                return __indexes.Keys;
            }
        }
    }
}
