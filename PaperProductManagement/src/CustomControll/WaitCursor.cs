using System;
using System.Windows.Input;

namespace PaperProductManagement.CustomControll
{
    /// <summary>Shows the wait cursor until disposed, then restores the cursor it replaced.</summary>
    public class WaitCursor : IDisposable
    {
        private readonly Cursor __previousCursor;

        public WaitCursor()
        {
            __previousCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
        }

        public void Dispose()
        {
            Mouse.OverrideCursor = __previousCursor;
        }
    }
}
