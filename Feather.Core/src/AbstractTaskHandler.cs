namespace Feather.Core {
    using System;

    /// <summary>Implement common properties and behaviors of a task-handler.</summary>
    /// <typeparam name="T">Type of the object which task handles.</typeparam>
    /// <typeparam name="V">Type of the object to return.</typeparam>
    /// <seealso cref="System.IDisposable" />
    /// <seealso cref="Feather.Core.ITaskHandler{T, V}" />
    public abstract class AbstractTaskHandler<T, V> : ITaskHandler<T, V> where T : class where V : class {
        private AbstractTask __task;
        private String       __name;
        
        /// <summary>Releases unmanaged and - optionally - managed resourceds.</summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected abstract void Dispose(Boolean disposing);
        /// <summary>Executes the on the specified object.</summary>
        /// <param name="task">The current task.</param>
        /// <param name="context">The current context.</param>
        /// <param name="val">Value of type <typeparamref name="T" />.</param>
        protected abstract V Execute(AbstractTask task, ServerContext context, T val);
        /// <summary>Supports the specified task handler.</summary>
        /// <param name="task">The current task.</param>
        /// <param name="context">The current context.</param>
        /// <param name="val">Value of type <typeparamref name="T" />.</param>
        protected abstract Boolean Support(AbstractTask task, ServerContext context, T val);

        /// <summary>Initializes a new instance of the <see cref="AbstractTaskHandler{T, V}"/> class.</summary>
        protected AbstractTaskHandler(AbstractTask task) {
            __task = task;
            // The handler name is the task name plus "_T_" and this instance's hash code, so it
            // differs between handler instances.
            __name = String.Format("{0}_T_{1}", __task.Name, GetHashCode());
        }

        /// <summary>Determines whether the specified object instance is supported.</summary>
        /// <param name="obj">The object instance to test.</param>
        /// <returns><c>true</c> if the specified object instance is support; otherwise, <c>false</c>.</returns>
        public Boolean Support(T obj) {
            try {
                // Any exception thrown by a subclass is reported as not supported instead of being
                // passed to the caller.
                return Support(__task, __task._Context, obj);
            } catch (Exception ex) {
                try {
                    // Logging failures are swallowed here so Support always returns a Boolean.
                    __task._Context.Exception(ex.ToString());
                } catch (Exception) {
                }
                return false;
            }
        }

        /// <summary>Executes and returns the specified object instance.</summary>
        /// <param name="obj">The object instance to execute.</param>
        public V Execute(T obj) {
            var ctx = __task._Context;
            try {
                return Execute(__task, ctx, obj);
            } catch (Exception ex) {
                // Unlike Support, a failure while logging here does propagate to the caller.
                ctx.Exception(ex.ToString());
                // A failed execution returns null, so callers cannot tell it apart from a handler
                // that legitimately returned null.
                return default(V);
            }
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

        /// <summary>
        /// Supports the specified object.
        /// </summary>
        /// <param name="obj">Object instance to use.</param>
        bool ITaskHandler.Support(Object obj) {
            // An object of another type becomes null through the "as" cast, and the subclass
            // Support receives that null.
            return Support(obj as T);
        }

        /// <summary>
        /// Executes the specified object.
        /// </summary>
        /// <param name="obj">Object instance to use.</param>
        Object ITaskHandler.Execute(Object obj) {
            return Execute(obj as T);
        }

        /// <summary>Gets the name.</summary>
        /// <value>The name.</value>
        public String Name {
            get {
                return __name;
            }
        }
    }

}
