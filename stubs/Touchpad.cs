// Stand-in for the touchpad, a device these machines lack. The caller plugs one in with Connect:
// each line its reader gives is one input report, and the reader's end is the touchpad going away.
using System.Collections.Concurrent;
using System.IO;
using System.Threading;

public static class Touchpad
{
    static BlockingCollection<string> s_reports;

    /// <summary>
    /// Connects a touchpad whose input reports are the lines of input; a background thread reads
    /// them and completes the reports at the reader's end.
    /// </summary>
    public static void Connect(TextReader input)
    {
        BlockingCollection<string> reports = new BlockingCollection<string>();
        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = input.ReadLine()) != null)
                reports.Add(line);
            reports.CompleteAdding();
        });
        reader.IsBackground = true;
        reader.Start();
        s_reports = reports;
    }

    /// <summary>
    /// Opens the connected touchpad's input reports; throws IOException when none was connected.
    /// </summary>
    public static BlockingCollection<string> Open()
    {
        if (s_reports == null)
            throw new IOException("No touchpad is connected.");
        return s_reports;
    }
}// Touchpad
