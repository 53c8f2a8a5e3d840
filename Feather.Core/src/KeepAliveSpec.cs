/*
 * Counts keep-alive pulses against a required iteration count, running the Init callback once on
 * the first PulseAlive; its exceptions are swallowed, and Reset restarts only the count, not the
 * callback.
 */
namespace Feather.Core {
    using System;

    public sealed class KeepAliveSpec {
        private static readonly Int32 DEF_INTERATION_COUNT = 1;
        private Action<KeepAliveSpec> __callback = _ => { };
        private Boolean               __init     = false;
        private Int32                 __cnt      = 0;
        private Int32                 __iteration = DEF_INTERATION_COUNT;

        KeepAliveSpec() {
        }

        public static KeepAliveSpec New() {
            return new KeepAliveSpec();
        }

        public KeepAliveSpec MustIterates(Int32 iteration) {
            // Counts below 1 become 1, so MustIterates(0) makes the first pulse return true.
            __iteration = Math.Max(DEF_INTERATION_COUNT, iteration);
            return this;
        }

        public KeepAliveSpec Init(Action<KeepAliveSpec> callback) {
            __callback = callback ?? __callback;
            return this;
        }

        public Boolean PulseAlive() {
            if (!__init) {
                try {
                    __callback(this);
                } catch {
                }
                __init     = true;
            }
            __cnt = __cnt + 1;
            // With 3 iterations, pulses return false, false, true, then true until Reset.
            return __cnt >= __iteration;
        }

        public KeepAliveSpec Reset() {
            __cnt = 0;
            return this;
        }
    }
}
