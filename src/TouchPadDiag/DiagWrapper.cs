/*
 * Wraps a native touchpad test object in a managed, disposable class. The constructor allocates
 * and constructs the native object. RunTest runs it under a per-instance mutex and turns the
 * outcome into a TestResults message, SetCancelFlag forwards cancellation to it, and Dispose frees
 * it. The private Is* helpers classify a device by case-insensitive substring matches on its name
 * and description.
 */
namespace TouchPadDiag
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using msclr.interop;

    using Dword = System.UInt32;
    using Handle = System.IntPtr;
    using BOOL = System.Int32;

    using static Module1;

    public unsafe class DiagWrapper : IDisposable
    {
        Diagnostic.TestEvent* m_touchPadTest;
        Mutex m_mut;

        public string TestResults;

        private bool IsTestableTouchpad(string devName, string devDesc)
        {
            string nameString = devName.ToLower();
            string descString = devDesc.ToLower();

            // Either string can match: a description of "Precision TouchPad" lowers to text
            // containing "touchpad" and returns true. A null argument throws from ToLower.
            if (nameString.Contains("touchpad") || nameString.Contains("touch pad") || nameString.Contains("tpfhid")
                || descString.Contains("touchpad") || descString.Contains("touch pad") || descString.Contains("tpfhid"))
                return true;

            return false;
        }

        private bool IsTestablePS2Touchpad(string devName, string devDesc)
        {
            string nameString = devName.ToLower();
            string descString = devDesc.ToLower();

            if (nameString.Contains("ps/2") || descString.Contains("ps/2"))
                return true;

            return false;
        }

        private bool IsTestableHIDMouseTouchpad(string devName, string devDesc)
        {
            string nameString = devName.ToLower();
            string descString = devDesc.ToLower();

            if (nameString.Contains("hid-compliant mouse") || descString.Contains("hid-compliant mouse"))
                return true;

            return false;
        }

        public DiagWrapper()
        {
            // Allocates one byte for the native object, which ConstructTestEvent then initializes
            // in place.
            Diagnostic.TestEvent* touchPadTest = (Diagnostic.TestEvent*)Module1.@new(1ul);
            Diagnostic.TestEvent* constructed = null;
            bool done = false;
            try
            {
                if (touchPadTest != null)
                    constructed = Module1.ConstructTestEvent(touchPadTest);
                done = true;
            }
            finally
            {
                // done stays false only if construction threw, so the raw allocation is freed
                // before the exception propagates.
                if (!done)
                    Module1.delete(touchPadTest, 1ul);
            }
            m_touchPadTest = constructed;
            TestResults = string.Empty;
            m_mut = new Mutex();
        }

        private void ReleaseResources()
        {
            Module1.delete(m_touchPadTest, 1ul);
            m_touchPadTest = null;
            if (m_mut != null)
                m_mut.Dispose();
        }

        public bool RunTest(int test, string devId)
        {
                bool passed = false;

            TestResults = string.Empty;
            // The ANSI copy of devId lives in unmanaged memory and is freed on both the success
            // path and the exception path below.
            IntPtr tmpId = Marshal.StringToHGlobalAnsi(devId);

            //test doesn't currently use the test id to run the correct test
            m_mut.WaitOne();
            try
            {
                // A nonzero return from the native Run counts as a pass; the last two arguments
                // are passed as zero.
                passed = m_touchPadTest[0].Run(test, 0, IntPtr.Zero) != 0;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                // Releases the mutex and the string before returning, because the release lines
                // after the catch are skipped on this path.
                m_mut.ReleaseMutex();
                Marshal.FreeHGlobal(tmpId);

                TestResults = "Touchpad Test Failed";
                return passed;
            }

            m_mut.ReleaseMutex();
            Marshal.FreeHGlobal(tmpId);

            // A failed run is reported as Cancelled when Module1._cancel is set and as Aborted
            // otherwise.
            if (passed)
                TestResults = "Touchpad Test Passed";
            else
                TestResults = Module1._cancel ? "Touchpad Test Cancelled" : "Touchpad Test Aborted";
            return passed;
        }

        public void SetCancelFlag(bool cancel)
        {
            m_touchPadTest[0].SetCancelFlag(cancel);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only explicit disposal frees resources; with disposing false nothing is released.
            if (disposing)
                ReleaseResources();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }// DiagWrapper
}// TouchPadDiag
