/*
 * Sets the application-wide Mouse.OverrideCursor for the lifetime of a using block. The
 * constructor saves the current override, and Dispose puts the saved override back.
 * SystemWaitCursor uses the wait cursor.
 */
using System;
using System.Windows.Input;

namespace Badging.Common.Helpers
{
    public class SystemCursorChanger : IDisposable
    {
        private Cursor _OldCursor;

        public SystemCursorChanger(Cursor newCursor)
        {
            _OldCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = newCursor;
        }

        public virtual void Dispose()
        {
            Mouse.OverrideCursor = _OldCursor;
        }
    }

    public class SystemWaitCursor : SystemCursorChanger
    {
        public SystemWaitCursor()
            : base(Cursors.Wait)
        {
        }
    }
}
