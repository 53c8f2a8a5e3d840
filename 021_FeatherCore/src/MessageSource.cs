namespace Feather.Core {
    using Feather.Core.SetUp;
    using Feather.Messaging;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public sealed class MessageSource<T> : IDisposable where T : class {
        IDictionary<String, QueueSetUp> __indexes;
        MessageProvider<T>              __provider;
        MessageSource(QueueSetUpCollection queues, int size = 1024) {
            // Only queues marked Use are indexed. A duplicate Id throws from ToDictionary.
            __indexes = queues.Where(i => i.Use).ToDictionary(i => i.Id, i => i);
            __provider = MessageProviderFactory.New<T>(size);
        }

        /// <summary>Returns a new message-source.</summary>
        /// <param name="queues">The set-up.</param>
        public static MessageSource<T> New(QueueSetUpCollection queues, int size = 1024) {
            return new MessageSource<T>(queues ?? new QueueSetUpCollection(), size);
        }

        /// <summary>
        /// Returns a new message-bus instance containing a message queue specified name.
        /// </summary>
        /// <param name="name">Name of queue</param>
        public MessageBus<T> Bus(string name) {
            // The size argument is not passed on; the bus always uses 1024.
            var provider = CreateProvider(name, 1024);
            return null != provider ? (new MessageBus<T>(provider)) : null;
        }

        public IMessageProvider<T> CreateProvider(string name, int size = 1024) {
            // Returns null when the queue name is unknown or disabled, and also when opening the
            // queue throws.
            if (!__indexes.ContainsKey(name)) {
                return null;
            }
            var on = __indexes[name];
            if (null != on) {
                try {
                    return __provider.MessageQueue(on.Id, (String) on.QueuePath);
                } catch (Exception) {
                }
            }
            return null;
        }

        public void Dispose() {
            if (__indexes != null) {
                // After Dispose, Names and CreateProvider throw, because the index is null.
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
