namespace Diagnostic
{
    using System.Collections.Concurrent;

    using Dword = System.UInt32;
    using Handle = System.IntPtr;
    using BOOL = System.Int32;

    /// <summary>
    /// The touchpad test. It has no fields: its one piece of state, the cancel flag, lives in the
    /// module's global scope.
    /// </summary>
    internal struct TestEvent
    {
        public void SetCancelFlag(bool cancel)
        {
            // Stays set until the caller clears it; a finished test does not reset it.
            Module1._cancel = cancel;
        }

        /// <summary>
        /// Opens the touchpad and waits for an input report, which passes the test. Returns 0 when
        /// the cancel flag is set or the touchpad goes away with no report left. The test id and
        /// the other two arguments are not used.
        /// </summary>
        public BOOL Run(int test, Dword flags, Handle window)
        {
            BlockingCollection<string> reports = Touchpad.Open();
            string report;

            // A short poll, so that a cancel from another thread is seen while the test waits.
            while (!Module1._cancel)
            {
                if (reports.TryTake(out report, 100))
                    return 1;
                if (reports.IsCompleted)
                    return 0;
            }
            return 0;
        }
    }// TestEvent
}// Diagnostic
