/*
 * Defines a queue abstraction with two backings: an in-process bounded queue built on
 * BlockingCollection over a ConcurrentQueue, and a System.Messaging queue that stores
 * binary-serialized items. Callers get a MessageProvider<T> from MessageProviderFactory.New with a
 * size, then pick a backing through InMemory, MessageQueue or ThreadSafeMessageQueue. Each backing
 * exposes a SyncLock object, and the locking wrapper takes that same object for most calls, so the
 * wrapper and code that locks SyncLock directly serialize against each other. Single-item dequeues
 * and peeks wait at most a bounded time and report an empty queue as null or false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Messaging;
using System.Threading;

namespace Feather.Messaging
{
    /// <summary>
    /// Every backing implements this contract; the Try methods report through their bool whether
    /// anything was obtained, and SyncLock is the object callers and the wrapper lock to group
    /// several calls.
    /// </summary>
    public interface IMessageProvider<T> : 
        IEnumerable<T>, IDisposable
        where T : class
    {
        void Enqueue(T item);
        T Dequeue();
        T Peek();

        IEnumerable<T> Dequeue(int size);
        IEnumerable<T> Peek(int size);

        bool TryDequeue(out T item);
        bool TryDequeue(int size, out IEnumerable<T> items);
        bool TryPeek(out T item);
        bool TryPeek(int size, out IEnumerable<T> items);

        int Count { get; }
        string Name { get; }
        object SyncLock { get; }
    }

    /// <summary>
    /// Holds the size chosen at the factory and passes it to whichever backing is created; the
    /// constructor is internal, so instances come from MessageProviderFactory.New.
    /// </summary>
    public sealed class MessageProvider<T> 
        where T : class
    {
        /// <summary>
        /// Always replaced by the constructor argument, since the only constructor assigns it.
        /// </summary>
        private int __size = 1024;
        internal MessageProvider(int size)
        {
            __size = size;
        }
        /// <summary>
        /// The size becomes the BlockingCollection's bounded capacity, so with size 2 and nothing
        /// taken meanwhile, a third Enqueue waits up to one second for room and then throws.
        /// </summary>
        public IMessageProvider<T> InMemory(string name, CancellationToken ctoken)
        {
            return new ThreadSafeMemoryMessageProvider<T>(name, ctoken, __size);
        }
        public IMessageProvider<T> MessageQueue(string name, string path)
        {
            return new MessageQueueProvider<T>(name, path, __size);
        }
        /// <summary>
        /// Wraps a new MessageQueueProvider so most calls run while holding that provider's queue
        /// object as a lock.
        /// </summary>
        public IMessageProvider<T> ThreadSafeMessageQueue(string name, string path)
        {
            return new ThreadSafeMessageQueueProvider<T>(
                MessageQueue(name, path));
        }
    }

    public static class MessageProviderFactory
    {
        public static MessageProvider<T> New<T>(int size) 
            where T : class
        {
            return new MessageProvider<T>(size);
        }
    }

    /// <summary>
    /// Keeps items in FIFO order in a bounded BlockingCollection; the collection itself is the
    /// SyncLock, so the batch methods lock it to take or copy several items as one group.
    /// </summary>
    public sealed class ThreadSafeMemoryMessageProvider<T> :
        IMessageProvider<T>
        where T : class
    {
        private readonly string __name;
        private readonly CancellationToken __ctoken;
        private readonly BlockingCollection<T> __coll;
        public ThreadSafeMemoryMessageProvider(
            string name, CancellationToken ctoken, int size = int.MaxValue)
        {
            // A null name is stored as an empty string, so Name never returns null.
            __name = name ?? string.Empty;
            __ctoken = ctoken;
            __coll = new BlockingCollection<T>(
                new ConcurrentQueue<T>(), size);
        }
        public int Count
        {
            get
            {
                var count = 0;
                // Locking here makes Count wait while a locked batch operation is in progress.
                lock (__coll)
                {
                    count = __coll.Count;
                }
                return count;
            }
        }
        public string Name { get { return __name; } }
        object IMessageProvider<T>.SyncLock { get { return __coll; } }
        public T Dequeue()
        {
            var item = (T)null;
            // Waits up to 1000 ms for an item and returns null on timeout; cancelling the token
            // makes TryTake raise OperationCanceledException instead.
            if (__coll.TryTake(out item, 1000, __ctoken))
            { 
                return item; 
            }
            return null;
        }
        public void Enqueue(T item)
        {
            // After Dispose has called CompleteAdding, items passed here are ignored without an
            // exception.
            if (!__coll.IsAddingCompleted)
            {
                // When the collection is at capacity this waits up to 1000 ms for a consumer to
                // make room before the throw below.
                if (__coll.TryAdd(item, 1000, __ctoken))
                {
                    ;
                }
                else
                {
                    throw new InvalidOperationException("The item could not be added to the queue.");
                }
            }
        }
        public T Peek()
        {
            // Enumerating a BlockingCollection reads a snapshot without removing anything, so this
            // yields the oldest item, or null when empty.
            return __coll.FirstOrDefault();
        }
        /// <summary>
        /// Returns an empty list instead of null when nothing could be taken.
        /// </summary>
        public IEnumerable<T> Dequeue(int size)
        {
            var items = (IEnumerable<T>)new List<T>();
            if (TryDequeue(size, out items))
            {
                return items;
            }
            return new List<T>(0);
        }
        public IEnumerator<T> GetEnumerator()
        {
            // Iterates a snapshot of the current contents, oldest first; nothing is removed.
            foreach (var item in __coll)
            {
                yield return item;
            }
        }
        public IEnumerable<T> Peek(int size)
        {
            var items = (IEnumerable<T>)new List<T>();
            if (TryPeek(size, out items))
            {
                return items;
            }
            return new List<T>(0);
        }
        public bool TryDequeue(out T item)
        {
            return __coll.TryTake(out item, 1000, __ctoken);
        }
        /// <summary>
        /// Takes at most the smaller of size and the current count while holding the lock; for
        /// example size 5 with 3 queued takes 3, and size 2 with 3 queued takes 2.
        /// </summary>
        public bool TryDequeue(int size, out IEnumerable<T> items)
        {
            try
            {
                var item = (T)null;
                var list = new List<T>();
                lock (__coll)
                {
                    var count = Math.Min(size, __coll.Count);
                    var size2 = 0;
                    while (count > size2)
                    {
                        // A take that times out ends the batch early, keeping what was already
                        // taken.
                        if (__coll.TryTake(out item, 1000, __ctoken)) 
                        { 
                            list.Add(item); 
                            size2++; 
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                items = list;
                return 0 < list.Count;
            }
            catch (Exception)
            {
            }
            // Reached only after an exception such as cancellation; items removed before it are
            // not returned to the caller or the queue.
            items = new List<T>(0);
            return false;
        }
        public bool TryPeek(out T item)
        {
            lock (__coll)
            {
                // Checks the count first so First is never called on an empty collection.
                item = 0 >= __coll.Count ? default(T) : __coll.First();
                return item != null;
            }
        }
        /// <summary>
        /// Copies up to size items from the front, in order, without removing them; it returns true
        /// even when the result is empty, so size 3 on an empty queue gives an empty list and true.
        /// </summary>
        public bool TryPeek(int size, out IEnumerable<T> items)
        {
            lock (__coll)
            {
                var count = Math.Min(size, __coll.Count);
                var cnt = 0;
                var lst = new List<T>(count);
                foreach (var item in __coll)
                {
                    if (count > cnt)
                    {
                        lst.Add(item);
                        cnt++;
                    }
                }
                items = lst;
                return true;
            }
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        public void Dispose()
        {
            // Marks the collection complete for adding, so later Enqueue calls do nothing while
            // items already queued can still be taken.
            __coll.CompleteAdding();
        }
    }
    /// <summary>
    /// Serializes most calls on the wrapped provider by locking its SyncLock; Enqueue, single-item
    /// TryDequeue, Name and Dispose pass straight through without the lock.
    /// </summary>
    sealed class ThreadSafeMessageQueueProvider<T> :
        IMessageProvider<T>
        where T : class
    {
        private IMessageProvider<T> __p;
        public ThreadSafeMessageQueueProvider(
            IMessageProvider<T> provider)
        {
            __p = provider;
        }
        public int Count
        { get { lock (__p.SyncLock) { return __p.Count; } } }
        public string Name { get { return __p.Name; } }
        object IMessageProvider<T>.SyncLock { get { return __p.SyncLock; } }
        public void Enqueue(T item) { __p.Enqueue(item); }
        public T Dequeue() { lock (__p.SyncLock) { return __p.Dequeue(); } }
        public T Peek() { lock (__p.SyncLock) { return __p.Peek(); } }
        public IEnumerable<T> Dequeue(int size)
        { lock (__p.SyncLock) { return __p.Dequeue(size); } }
        /// <summary>
        /// The lock is held only while the inner enumerator is obtained, not while it is iterated.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        { lock (__p.SyncLock) { return __p.GetEnumerator(); } }
        public IEnumerable<T> Peek(int size)
        { lock (__p.SyncLock) { return __p.Peek(size); } }
        IEnumerator IEnumerable.GetEnumerator()
        { lock (__p.SyncLock) { return __p.GetEnumerator(); } }
        public bool TryDequeue(out T item) { return __p.TryDequeue(out item); }
        public bool TryDequeue(int size, out IEnumerable<T> items)
        { lock (__p.SyncLock) { return __p.TryDequeue(size, out items); } }
        public bool TryPeek(out T item) { lock (__p.SyncLock) { return __p.TryPeek(out item); } }
        public bool TryPeek(int size, out IEnumerable<T> items)
        { lock (__p.SyncLock) { return __p.TryPeek(size, out items); } }
        public void Dispose() { if (__p != null) { __p.Dispose(); } }
    }
    /// <summary>
    /// Stores each item as a System.Messaging message serialized with BinaryMessageFormatter; Pack
    /// and Unpack are virtual so a subclass can change the message form, and OnInit lets it
    /// configure the queue once opened.
    /// </summary>
    public class MessageQueueProvider<T> : IMessageProvider<T>
        where T : class
    {
        private string __name;
        private MessageQueue __queue;
        public MessageQueueProvider(string name, string path, int size = 1024)
        {
            try
            {
                // The assignment happens before OnInit runs, so __queue is already set when an
                // override is called; any failure has its stack trace written and is rethrown.
                OnInit(__queue = CreateQueueInstance(name, path, size));
            }
            catch (Exception ex) { Trace.WriteLine(ex.StackTrace); throw; }
        }
        /// <summary>
        /// Creates the queue when the path does not exist and otherwise opens it for sending and
        /// receiving; both paths apply the same access list and set the binary formatter that
        /// Receive, Peek and GetAllMessages use to read bodies.
        /// </summary>
        private MessageQueue CreateQueueInstance(string name, string path, int size)
        {
            var queue = (MessageQueue)null;
            __name = name;
            if (!MessageQueue.Exists(path))
            {
                queue = MessageQueue.Create(path);
                queue.SetPermissions(GetAccessControlList());
            }
            else
            {
                queue = new MessageQueue(path, QueueAccessMode.SendAndReceive);
                queue.SetPermissions(GetAccessControlList());
            }
            if (queue != null)
            {
                queue.Formatter = new BinaryMessageFormatter();
            }
            return queue;
        }
        /// <summary>
        /// Grants full generic and standard rights to the LOCAL SERVICE, NETWORK SERVICE and
        /// Administrators trustees.
        /// </summary>
        private AccessControlList GetAccessControlList()
        {
            var accessControlList = new AccessControlList();
            accessControlList.Add(new AccessControlEntry(
                new Trustee("LOCAL SERVICE"), GenericAccessRights.All,
                StandardAccessRights.All, AccessControlEntryType.Allow));
            accessControlList.Add(new AccessControlEntry(
                new Trustee("NETWORK SERVICE"), GenericAccessRights.All,
                StandardAccessRights.All, AccessControlEntryType.Allow));
            accessControlList.Add(new AccessControlEntry(
                new Trustee("Administrators"), GenericAccessRights.All,
                StandardAccessRights.All, AccessControlEntryType.Allow));
            return accessControlList;
        }
        protected virtual void OnInit(MessageQueue queue) { }
        protected virtual Message Pack(T source)
        {
            return new Message(
                source, new BinaryMessageFormatter());
        }
        /// <summary>
        /// A null message yields null, and a body that is not a T also yields null through the as
        /// cast.
        /// </summary>
        protected virtual T Unpack(Message source)
        {
            if (source == null)
            {
                return default(T);
            }
            else
            {
                source.Formatter = new BinaryMessageFormatter();
                return (source.Body as T);
            }
        }
        public void Enqueue(T item)
        {
            // Null items are skipped, so no message is sent for them.
            if (item == null) { return; }
            __queue.Send(Pack(item));
        }
        public T Dequeue()
        {
            try
            {
                // Receive with a timeout throws MessageQueueException when no message arrives
                // within 100 ms, and the catch turns that into null.
                var message = __queue.Receive(
                    TimeSpan.FromMilliseconds(100));
                if (message != null)
                { return Unpack(message); }
                return default(T);
            }
            catch (Exception)
            { return default(T); }
        }
        public T Peek()
        {
            try
            {
                var message = __queue.Peek(TimeSpan.FromMilliseconds(100));
                // Reads the body through the queue's binary formatter set at creation rather than
                // through Unpack.
                if (message != null) { return (message.Body as T); }
                return default(T);
            }
            catch (Exception) { return default(T); }
        }
        /// <summary>
        /// The loop count is fixed from Count at the start, and each Receive can wait up to 100 ms;
        /// size 10 with 4 messages makes at most 4 receives, and bodies that are not T are dropped,
        /// so fewer items can come back.
        /// </summary>
        public IEnumerable<T> Dequeue(int size)
        {
            var count = Math.Min(size, Count);
            var list = new List<T>();
            for (int i = 0; i < count; ++i)
            {
                var item = (T)null;
                try
                {
                    item = Unpack(__queue.Receive(
                        TimeSpan.FromMilliseconds(100)));
                }
                catch (MessageQueueException) { break; }
                if (item != null)
                {
                    list.Add(item);
                }
            }
            return list;
        }
        /// <summary>
        /// Reads every message without removing it; bodies that are not T appear here as null,
        /// while the non-generic enumerator skips them.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            foreach (var message in __queue.GetAllMessages())
            {
                yield return (message.Body as T);
            }
        }
        /// <summary>
        /// As an iterator this runs lazily, so Count and GetAllMessages are read when enumeration
        /// starts and again on each new enumeration; only non-null unpacked items count toward the
        /// limit.
        /// </summary>
        public IEnumerable<T> Peek(int size)
        {
            var count = Math.Min(size, Count);
            var taken = 0;
            foreach (var message in __queue.GetAllMessages())
            {
                if (!(count > taken)) { yield break; }
                var item = Unpack(message);
                if (item != null)
                {
                    taken++;
                    yield return item;
                }
            }
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (var message in __queue.GetAllMessages())
            {
                var item = Unpack(message);
                if (item != null) { yield return item; }
            }
        }
        public bool TryDequeue(out T item)
        {
            try
            {
                item = Unpack(__queue.Receive(TimeSpan.FromMilliseconds(100)));
                return item != null;
            }
            catch (Exception)
            {
                item = default(T);
                return false;
            }
        }
        /// <summary>
        /// Counting the result enumerates the list Dequeue already filled, so the messages are
        /// removed by the time this returns.
        /// </summary>
        public bool TryDequeue(int size, out IEnumerable<T> items)
        {
            return 0 < (items = Dequeue(size)).Count();
        }
        public bool TryPeek(out T item)
        {
            try
            {
                item = Unpack(__queue.Peek(TimeSpan.FromMilliseconds(100)));
                return item != null;
            }
            catch (Exception)
            {
                item = default(T);
                return false;
            }
        }
        /// <summary>
        /// Count() enumerates the lazy Peek sequence once; enumerating items afterwards reads the
        /// queue again and may see different messages.
        /// </summary>
        public bool TryPeek(int size, out IEnumerable<T> items)
        {
            return 0 < (items = Peek(size)).Count();
        }
        public void Dispose()
        {
            if (__queue != null)
            {
                __queue.Dispose();
            }
        }
        /// <summary>
        /// GetAllMessages copies every message in the queue, so the cost of Count grows with queue
        /// length, and Dequeue(size) and Peek(size) pay it on each call.
        /// </summary>
        public int Count
        { get { return __queue.GetAllMessages().Length; } }
        public string Name { get { return __name; } }
        /// <summary>
        /// The MessageQueue instance serves as the lock object that ThreadSafeMessageQueueProvider
        /// takes.
        /// </summary>
        object IMessageProvider<T>.SyncLock { get { return __queue; } }
    }
}
