namespace TouchPadDiag.Tests
{
    using System.IO;
    using System.IO.Pipes;
    using System.Threading.Tasks;
    using Xunit;

    /// <summary>
    /// One class, so that the tests, which share the touchpad and the cancel flag, never run at
    /// the same time; each one connects its own touchpad first.
    /// </summary>
    public class DiagWrapperTests
    {
        [Fact]
        public void ATouchpadThatReportsALinePasses()
        {
            Touchpad.Connect(new StringReader("touch\n"));
            using (DiagWrapper wrapper = new DiagWrapper())
            {
                Assert.True(wrapper.RunTest(1, string.Empty));
                Assert.Equal("Touchpad Test Passed", wrapper.TestResults);
            }
        }

        [Fact]
        public void ATouchpadThatGoesAwayWithNoReportAborts()
        {
            Touchpad.Connect(new StringReader(string.Empty));
            using (DiagWrapper wrapper = new DiagWrapper())
            {
                // A test that never sees the touchpad go away fails here instead of hanging.
                Task<bool> run = Task.Run(() => wrapper.RunTest(1, string.Empty));
                Assert.True(run.Wait(10000));
                Assert.False(run.Result);
                Assert.Equal("Touchpad Test Aborted", wrapper.TestResults);
            }
        }

        [Fact]
        public void TheCancelFlagSetFromAnotherThreadCancels()
        {
            // The pipe's write end stays open and the pipe is never disposed, so the touchpad stays
            // connected and reports nothing while its reader thread waits.
            AnonymousPipeServerStream pipe = new AnonymousPipeServerStream(PipeDirection.In);
            Touchpad.Connect(new StreamReader(pipe));
            using (DiagWrapper wrapper = new DiagWrapper())
            {
                Task<bool> run = Task.Run(() => wrapper.RunTest(1, string.Empty));
                try
                {
                    Assert.False(run.Wait(300));
                    wrapper.SetCancelFlag(true);
                    Assert.True(run.Wait(10000));
                    Assert.False(run.Result);
                    Assert.Equal("Touchpad Test Cancelled", wrapper.TestResults);
                }
                finally
                {
                    wrapper.SetCancelFlag(false);
                }
            }
        }
    }// DiagWrapperTests
}// TouchPadDiag.Tests
