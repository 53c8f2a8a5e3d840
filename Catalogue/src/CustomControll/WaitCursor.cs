using System;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;

namespace Catalogue.CustomControll
{
    /// <summary>
    /// Shows the wait cursor over the whole application until disposed:
    /// <c>using (new WaitCursor()) { ... }</c>. The cursor belongs to the UI thread, so on a
    /// thread without a dispatcher nothing is changed.
    /// </summary>
    public class WaitCursor : IDisposable
    {
        private readonly bool __onUiThread = Dispatcher.FromThread(Thread.CurrentThread) != null;
        private object __previousCursor;

        public WaitCursor()
        {
            if (__onUiThread)
                __previousCursor = Override(true, null);
        }

        public void Dispose()
        {
            if (__onUiThread)
                Override(false, __previousCursor);
        }

        /// <summary>
        /// Sets the wait cursor, or puts back the given one, and returns the cursor it replaced.
        /// </summary>
        private static object Override(bool wait, object previous)
        {
            object current = Mouse.OverrideCursor;
            Mouse.OverrideCursor = wait ? Cursors.Wait : (Cursor)previous;
            return current;
        }
    }
}
