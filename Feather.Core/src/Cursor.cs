namespace Feather.Core {
    using System;

    /// <summary>
    ///
    /// To avoid duplication between two or more tasks I recommend using a
    /// shared resource manager pattern when working with a scheduler or
    /// similar producer consumer pattern.
    ///
    /// @see https://en.wikipedia.org/wiki/Producer%E2%80%93consumer_problem
    /// </summary>
    public abstract class Cursor {
        private String         __name;
        private ServerContext  __context;

        public Cursor(String name, ServerContext context) {
            __context = context;
            __name    = name;
        }

        public Boolean SaveIndex(Object target) {
            try {
                // Errors are logged through the context and turned into false, or into null for
                // LoadIndex.
                return SaveIndex(__name, target, __context);
            } catch (Exception ex) {
                __context.Exception(ex.ToString());
                return false;
            }
        }

        public Object LoadIndex() {
            try {
                return LoadIndex(__name, __context);
            } catch (Exception ex) {
                __context.Exception(ex.ToString());
                return null;
            }
        }

        protected abstract Boolean SaveIndex(String name, Object target, ServerContext context);
        protected abstract Object  LoadIndex(String name, ServerContext context);
    }

}
