using System;
using System.IO;
using System.Threading;
using TdsIpInterface;

/// <summary>
/// The TDS-IP interface stand-in on a free port of 127.0.0.1, with what it prints kept for the tests.
/// </summary>
public sealed class StandIn : IDisposable
{
    private readonly StringWriter printed = new StringWriter();
    public readonly Device Device;

    public StandIn()
    {
        Device = new Device(0, TextWriter.Synchronized(printed));
        Device.Start();
    }

    public int Port
    {
        get { return Device.Port; }
    }

    public string Printed
    {
        get { lock (printed) { return printed.ToString(); } }
    }

    /// <summary>
    /// Waits for the condition, five seconds unless told otherwise, pumping the windows' messages
    /// meanwhile, and tells whether it came true.
    /// </summary>
    public static bool Eventually(Func<bool> condition, int milliseconds = 5000)
    {
        DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
        while (!condition())
        {
            if (DateTime.Now > end)
            {
                return false;
            }
            System.Windows.Forms.Application.DoEvents();
            Thread.Sleep(20);
        }
        return true;
    }

    public void Dispose()
    {
        Device.Stop();
    }
}
