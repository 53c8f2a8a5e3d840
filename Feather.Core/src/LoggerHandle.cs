namespace Feather.Core {
    using System;
    using System.Collections.Concurrent;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>Represents a logger handle to binding the logger instance and the cancellation token source instance.</summary>
    sealed class LoggerHandle {
        LoggerSource __srclog;
        ConcurrentQueue<Tuple<String, Object>> __queue;
        CancellationTokenSource __srctoken;
        Action __callback;
        /// <summary>Initializes a new instance of the <see cref="LoggerHandle" /> class.</summary>
        /// <param name="source">The source.</param>
        /// <param name="queue">The queue.</param>
        public LoggerHandle(LoggerSource source, ConcurrentQueue<Tuple<String, Object>> queue) {
            __srclog = source;
            __queue = queue;
        }

        /// <summary>Sets the source.</summary>
        /// <param name="source">The source.</param>
        internal LoggerHandle SetSource(CancellationTokenSource source) {
            __srctoken = source;
            return this;
        }

        internal void Start() {
            // Passing the token means the task never starts if it is already cancelled. In that
            // case the source is not disposed and no callback runs. The worker keeps the source it
            // started with, so a restart's new source is not drained by the old worker.
            var src = __srctoken;
            Task.Factory.StartNew(obj => {
                while (true) {
                    try {
                        if (src.Token.IsCancellationRequested && __queue.IsEmpty) {
                            src.Token.ThrowIfCancellationRequested();
                        }
                        Tuple<String, Object> arg = null;
                        if (__queue.TryDequeue(out arg)) {
                            // The codes E, X, I, T and D match the ones LoggerProxy enqueues. Any
                            // other code is written with the code as its category.
                            if ("E".Equals(arg.Item1)) {
                                __srclog.Error(arg.Item2 as String);
                            } else if ("X".Equals(arg.Item1)) {
                                __srclog.Exception(arg.Item2 as String);
                            } else if ("I".Equals(arg.Item1)) {
                                __srclog.Info(arg.Item2 as String);
                            } else if ("T".Equals(arg.Item1)) {
                                __srclog.Trace(arg.Item2 as String);
                            } else if ("D".Equals(arg.Item1)) {
                                __srclog.Data(arg.Item2);
                            } else {
                                __srclog.Write(arg.Item1, arg.Item2);
                            }
                        }
                        // Sleeps 2 ms after every pass, even when an item was written, which
                        // limits throughput to about 500 entries per second.
                        Thread.Sleep(2);
                    } catch (OperationCanceledException) {
                        // Cancellation is honoured only once the queue has been drained.
                        break;
                    } catch (Exception ex) {
                        System.Diagnostics.Trace.WriteLine(ex.ToString());
                    }
                } // @while
                try {
                    src.Dispose();
                } catch { }

                // The callback runs only after the loop has ended and the token source has been
                // disposed.
                if (null != __callback) {/* NOTE: Wake-up EventWaitHandle*/
                    try {
                        __callback();
                    } catch {
                        // Any exeptions are not necessary.
                    }
                    
                }
            }, src);
        }

        /// <summary>Stops the logger handle and frees the instance of the logger source.</summary>
        internal void Stop(Action callback = null) {
            // The callback must be set before Cancel so the worker sees it when it finishes.
            __callback = callback;
            if (null != __srctoken) {
                try {
                    __srctoken.Cancel();
                } catch { }
            }
        }
    }

}
