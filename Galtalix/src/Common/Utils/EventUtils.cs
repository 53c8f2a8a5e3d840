/*
 * Invokes each handler of a delegate in turn with the given arguments, so one throwing handler
 * does not stop the rest.
 */
namespace Galtalix.Common.Utils
{
    using System;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;

    #region Using Directives

    #endregion

    public static class EventUtils
    {
        [DebuggerStepThrough]
        public static void Notify(Delegate callback, params object[] args)
        {
            // A null delegate means no subscribers, so nothing runs.
            if (null == callback) return;

            try
            {
                foreach (var current in callback.GetInvocationList())
                {
                    try
                    {
                        current.DynamicInvoke(args);
                    }
                    catch (Exception exce)
                    {
                        // Handler failures are only traced, never passed to the caller.
                        System.Diagnostics.Trace.WriteLine(exce.Message);
                    }
                }
            }
            catch
            {
            }
        }
    }
}
