namespace Feather.Core {
    using Feather.Messaging;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>Exchange a message between components.</summary>
    public sealed class MessageBus<T> : IDisposable where T : class {
        private readonly IMessageProvider<T> __provider;

        internal MessageBus(IMessageProvider<T> provider) {
            __provider = provider;
        }

        /// <summary>Sends a specified payload.</summary>
        /// <param name="payload">The payload.</param>
        /// <returns><c>true</c> if sending message successfully; otherwise <c>false</c>.</returns>
        public Boolean Send(T payload) {
            try {
                // Any enqueue failure is reported as false, and the exception is discarded.
                __provider.Enqueue(payload);
                return true;
            } catch (Exception) {
                return false;
            }
        }

        /// <summary>Receives specified amount of messages.</summary>
        /// <param name="size">The amount of messages to receive.</param>
        /// <param name="filter">The filter.</param>
        /// <returns></returns>
        public IEnumerable<T> Receive(Int32 size, Func<T, Boolean> filter = null) {
            // ToArray pulls the whole batch before filtering, so items rejected by the filter are
            // still removed from the queue. Dequeue runs only when enumeration starts.
            foreach (var item in __provider.Dequeue(size).ToArray()) {
                if (filter == null || filter(item)) {
                    yield return item;
                }
            }
        }

        public void Dispose() {
            if (__provider != null) {
                try {
                    __provider.Dispose();
                } catch {
                }
            }
        }
    }
}
