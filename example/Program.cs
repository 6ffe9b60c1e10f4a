namespace TouchPadDiag.Example
{
    using System;

    /// <summary>
    /// Runs the touchpad test as a diagnostics program does: each line typed is a touch, the end of
    /// input (Ctrl+D) takes the touchpad away and Ctrl+C cancels the running test.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            using (DiagWrapper wrapper = new DiagWrapper())
            {
                Touchpad.Connect(Console.In);

                // Keeps the process alive, so that the test can report that it was cancelled.
                Console.CancelKeyPress += (sender, e) =>
                {
                    e.Cancel = true;
                    wrapper.SetCancelFlag(true);
                };

                wrapper.RunTest(1, args.Length > 0 ? args[0] : string.Empty);
                Console.WriteLine(wrapper.TestResults);
            }
        }
    }// Program
}// TouchPadDiag.Example
