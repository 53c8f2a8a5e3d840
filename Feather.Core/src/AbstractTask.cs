namespace Feather.Core {
    using Feather.Core.SetUp;
    using System;
    using System.Runtime.ConstrainedExecution;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Linq;

    /// <summary>Implement common properties and behaviors of a task.</summary>
    /// <seealso cref="Feather.Core.ITaskInfo" />
    /// <seealso cref="System.IDisposable" />
    public abstract class AbstractTask : IDisposable, ITaskInfo {
        /// <summary>
        /// Assigned by Start before the worker starts, so Stop and Dispose see null until Start
        /// has run.
        /// </summary>
        private CancellationTokenSource __ctokensrc;
        private PollingPeriod           __polling;
        private String                  __name;
        private String                  __typeId;
        private String                  __desc;
        private ServerContext           __cxt;
        private TaskContext             __cxtTask;
        private TaskAttribute           __attr;

        /// <summary>Initializes a new instance of the <see cref="AbstractTask"/> class.</summary>
        protected AbstractTask() {
        }

        /// <summary>Initializes a new instance of the <see cref="AbstractTask"/> class.</summary>
        /// <param name="name">Name of the task.</param>
        /// <param name="context">The current context.</param>
        protected AbstractTask(String name, ServerContext context) : this() {
            __name    = name;
            __cxt     = context;
            //
            __polling = GetPollingPeriod(__cxt);
            __cxtTask = TaskContext.New(name, __cxt);
            __attr    = GetTaskAttribute(__cxtTask.TaskSetUp);
            //
            __typeId  = __attr.Type;
            __desc    = (String) __cxtTask.TaskSetUp.Description;
        }

        /// <summary>Raised when [start].</summary>
        /// <param name="context">The context.</param>
        protected abstract void OnStart(ServerContext context);

        /// <summary>Raised when [stopped].</summary>
        /// <param name="context">The context.</param>
        protected abstract void OnStopped(ServerContext context);

        /// <summary>Raised when [exception].</summary>
        /// <param name="context">The context.</param>
        /// <param name="e">The e.</param>
        protected abstract void OnException(ServerContext context, Exception e);

        /// <summary>Raised when [execute].</summary>
        /// <param name="context">The context.</param>
        protected abstract void OnExecute(ServerContext context);

        /// <summary>Starts this task instance.</summary>
        public void Start() {
            // LongRunning asks the scheduler for a dedicated thread, because this loop never
            // returns while the task is alive and would otherwise hold a pool thread. The source is
            // registered before the worker starts, so a Stop right after Start still cancels it.
            __ctokensrc = __cxt.RegisterCancellation(this);
            Task t = Task.Factory.StartNew(() => {
                var ct      = __ctokensrc.Token;
                //
                // NOTE: used by TaskContext.
                if (__cxtTask != null) {
                    // The task context gets the same source, so code that holds only the
                    // TaskContext can observe or trigger this task's cancellation.
                    __cxtTask.Cancellation(__ctokensrc);
                }

                // Failures in OnStart are swallowed and the state is not set to running, but the
                // execution loop still starts.
                try {
                    OnStart(__cxt);
                    __cxt.SetTaskState(Name, true);
                } catch {
                }

                while (true) {
                    try {
                        if (__ctokensrc.IsCancellationRequested) {
                            // Converts a pending cancel into OperationCanceledException so the
                            // outer catch leaves the loop through one exit path.
                            ct.ThrowIfCancellationRequested();
                        }

                        try {
                            // An exception from one run goes to OnException and the loop
                            // continues, so a failing run never stops the task.
                            OnExecute(__cxt);
                        } catch (Exception ex) {
                            try {
                                OnException(__cxt, ex);
                            } catch { }
                        }

                        // NOTE: We must wait on the operating system event rather than use
                        //     Thread.Sleep to be able to make the task more responsive to shutdown
                        //     requests.
                        ct.WaitHandle.WaitOne((int) __polling.To(Interval.MilliSeconds));
                    } catch (OperationCanceledException) {
                        // Cancellation is the only way out of the loop, and OnStopped only runs
                        // after it.
                        break;
                    } catch (Exception ex) {
                        try {
                            // Catches failures outside OnExecute, such as the wait itself, so the
                            // loop keeps polling.
                            OnException(__cxt, ex);
                        } catch { }
                    }
                } // while-loop

                try {
                    OnStopped(__cxt);
                } catch (Exception ex) {
                    // This call is not guarded, so an exception thrown here ends the worker before
                    // the task state is set to false.
                    OnException(__cxt, ex);
                }

                __cxt.SetTaskState(Name, false);
            }, TaskCreationOptions.LongRunning);
        }

        /// <summary>Stops this task instance.</summary>
        public void Stop() {
            // Throws if called before Start has assigned the source.
            __ctokensrc.Cancel();
        }

        /// <summary>Releases unmanaged and - optionally - managed resources.</summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(Boolean disposing) {
            if (disposing) {
                // Throws when Start never ran. The public Dispose swallows that exception. A running
                // task is cancelled first, so its loop ends instead of waiting on a disposed token.
                __ctokensrc.Cancel();
                __ctokensrc.Dispose();
            }
        }

        /// <summary>
        /// Get TaskAttribute.
        /// </summary>
        /// <param name="setup">TaskSetUp</param>
        TaskAttribute GetTaskAttribute(TaskSetUp setup) {
            var attr = GetType().GetCustomAttributes(typeof(TaskAttribute), inherit: true).FirstOrDefault() as TaskAttribute;
            // Without a TaskAttribute on the type, the type's short class name serves as the task
            // type.
            return attr ?? new TaskAttribute(GetType().Name);
        }

        /// <summary>
        /// Gets polling period.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>PoolingPeriod</returns>
        PollingPeriod GetPollingPeriod(ServerContext context) {
            // Takes the first enabled polling entry of this task's set-up. It reads Name, which
            // must already be assigned, so the constructor sets __name first.
            var pc = context.GetVariable<TaskSetUp>(Name).Pollings.Where(p => p.Enabled).FirstOrDefault();
            if (pc == null || context.GetVariable<PollingPeriod>(null) == null) {
                // The default period is 1000 ms, which is used when no polling entry is enabled or
                // no polling period is registered.
                return PollingPeriod.New("__d__", 1000.0, Interval.MilliSeconds, false);
            }
            return context.GetVariable<PollingPeriod>(pc.Id);
        }

        /// <summary>Releases the resources of this instance.</summary>
        public void Dispose() {
            try {
                /* NOTE:
                 * "To be conservative the CAS spec also states that the
                 * Dispose method should not throw an exception when it is
                 * called more than once on the same object instance." */
                Dispose(disposing: true);
            } catch {
            }
        }

        /// <summary>Gets the name of the server.</summary>
        /// <value>The name of the server.</value>
        public String ServerName {
            get {
                return __cxt.Name;
            }
        }

        /// <summary>Gets the name.</summary>
        /// <value>The name.</value>
        public String Name {
            get {
                return __name;
            }
        }

        /// <summary>Gets the type of this instance.</summary>
        /// <value>The type.</value>
        public String Type {
            get {
                return __attr.Type;
            }
        }

        /// <summary>Gets the description.</summary>
        /// <value>The description.</value>
        public String Description {
            get {
                if (__cxtTask == null || __cxtTask.TaskSetUp == null) {
                    return String.Empty;
                } else {
                    return (String) __cxtTask.TaskSetUp.Description;
                }
            }
        }

        public String TaskID {
            get {
                // Combines the name with the hash code, so two instances with the same name get
                // different IDs, for example "Import_46104728".
                return String.Format("{0}_{1}", Name, GetHashCode());
            }
        }

        /// <summary>Gets the context.</summary>
        /// <value>The context of the current task.</value>
        protected internal TaskContext TaskContext {
            get {
                return __cxtTask;
            }
        }

        /// <summary>Gets the context.</summary>
        /// <value>The context of the current server.</value>
        protected internal ServerContext _Context {
            get {
                return __cxt;
            }
        }
    }
}
