using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Cyladex;
using TdsIpInterface;
using Xunit;

public class LibraryTests : IDisposable
{
    private readonly StandIn standIn = new StandIn();
    private readonly Tds_Port port;

    public LibraryTests()
    {
        port = new Tds_Port(IPAddress.Loopback, standIn.Port, 7);
    }

    public void Dispose()
    {
        port.Close();
        standIn.Dispose();
    }

    [Fact]
    public void DisplayMessageArrivesAsSentInAsciiAndUtf16()
    {
        Assert.True(port.Connect());
        Assert.Equal(0, port.WriteDisplayMessage(1, new byte[] { 1, 2 }, new byte[] { 6, 13 }, true, true, "Hello, please", "call management and more", 5));
        Assert.Equal(0, port.WriteDisplayMessage(0, new byte[] { 3 }, new byte[] { 20 }, false, false, "Grüße", "AΩ", 0));
        Assert.True(StandIn.Eventually(() => standIn.Printed.Contains("bus 3")));
        // Lines are cut or padded to 16 characters: the second line loses "and more", the first
        // gains three spaces, and both buses receive the same text.
        Assert.Contains("display bus 1 address 6: [Hello, please   ] [call management ] message 1 beeps 5", standIn.Printed);
        Assert.Contains("display bus 2 address 13: [Hello, please   ] [call management ] message 1 beeps 5", standIn.Printed);
        // GetUnicodeBytes pads with single 0x20 bytes, which read as U+2020 in UTF-16.
        Assert.Contains("display bus 3 address 20: [Grüße\u2020\u2020\u2020] [A Ω\u2020\u2020\u2020\u2020\u2020] message 0 beeps 0", standIn.Printed);
    }

    [Fact]
    public void SetThenGetRaisesExtReportWithTheValueEvenWhenAHandlerThrows()
    {
        var reports = new List<string>();
        port.ExtReport += (sender, cen, fnc, ld, data) =>
        {
            lock (reports) reports.Add(sender.GetTag() + ":" + cen + "/" + fnc + "/" + ld + "=" + string.Join(",", data));
        };
        // This handler throws on every report; the other handler must still see the second report,
        // so a throwing handler must not stop the port's reading.
        port.ExtReport += (sender, cen, fnc, ld, data) => { throw new InvalidOperationException(); };
        Assert.True(port.Connect());
        // Number 300 does not fit in a byte: it travels as 1 and 44 big-endian and comes back as
        // 300.
        Assert.Equal(0, port.FunctionSet(1, 2, 300, 75));
        Assert.Equal(0, port.FunctionSet(1, 52, 4, 1, new byte[] { 39 }));
        Assert.Equal(0, port.FunctionGet(1, 2, 300));
        Assert.Equal(0, port.FunctionGet(1, 52, 4));
        // Only the gets answer with reports; the sets stay silent because no report function was
        // switched on.
        Assert.True(StandIn.Eventually(() => { lock (reports) return reports.Count == 2; }));
        Assert.Equal(new[] { "7:1/2/300=75", "7:1/52/4=1" }, reports);
    }

    [Fact]
    public void LoggingSwitchedOnRaisesLogReportAndReports()
    {
        var logs = new List<string>();
        int reports = 0;
        port.LogReport += (sender, log) => { lock (logs) logs.Add(log); };
        port.ExtReport += (sender, cen, fnc, ld, data) => Interlocked.Increment(ref reports);
        Assert.True(port.Connect());
        Assert.Equal(0, port.FunctionLog(255, 1));
        // Switching function 1 on makes the later set of function 1 come back as exactly one
        // report.
        Assert.Equal(0, port.FunctionLog(1, 1));
        Assert.Equal(0, port.FunctionSet(1, 1, 3, 255));
        Assert.True(StandIn.Eventually(() => { lock (logs) return logs.Count == 1 && reports == 1; }));
        Assert.Equal("IC,1", logs[0]);
    }

    [Fact]
    public void KeepAliveIsAcknowledged()
    {
        Assert.True(port.Connect());
        Assert.Equal(0, port.KeepAlive());
        Assert.True(StandIn.Eventually(() => standIn.Printed.Contains("keep-alive")));
    }

    [Fact]
    public void ConnectsAgainByHostNameAfterCloseAndAfterTheInterfaceClosedOrReset()
    {
        var byName = new Tds_Port("localhost", standIn.Port, 0);
        Assert.True(byName.Connect());
        byName.Close();
        Assert.True(byName.Connect());
        Assert.Equal(0, byName.KeepAlive());
        byName.Close();

        int closed = 0, number = standIn.Port;
        port.PortClosed += () => Interlocked.Increment(ref closed);
        Assert.True(port.Connect());
        // The interface closing the connection must raise PortClosed once; the later Close by the
        // caller must not raise it again, as the final count shows.
        standIn.Device.Stop();
        Assert.True(StandIn.Eventually(() => closed == 1));
        // A new device on the same port number lets the same Tds_Port connect again.
        var back = new Device(number, TextWriter.Null);
        back.Start();
        Assert.True(port.Connect());
        Assert.Equal(0, port.KeepAlive());
        port.Close();
        back.Stop();
        Assert.Equal(1, closed);

        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var reset = new Tds_Port(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port, 0);
        reset.PortClosed += () => Interlocked.Increment(ref closed);
        Assert.True(reset.Connect());
        using (Socket device = listener.AcceptSocket())
        {
            // Linger on with a zero timeout makes disposing the socket send a reset instead of a
            // normal close, and that must raise PortClosed too.
            device.LingerState = new LingerOption(true, 0);
        }
        Assert.True(StandIn.Eventually(() => closed == 2));
        Assert.True(reset.Connect());
        reset.Close();
        listener.Stop();
    }

    [Fact]
    public void ConnectFailsWhenNothingListensOrTheNameDoesNotResolve()
    {
        int free = standIn.Port;
        standIn.Device.Stop();
        Assert.False(new Tds_Port("127.0.0.1", free, 0).Connect());
        Assert.False(new Tds_Port("no-such-host.invalid", free, 0).Connect());
    }

    [Fact]
    public void CommandsFailWithoutConnectionOrAcknowledgementAndOnUnequalLists()
    {
        Assert.Equal(-1, port.KeepAlive());
        Assert.True(port.Connect());
        Assert.Equal(-2, port.WriteDisplayMessage(1, new byte[] { 1, 2 }, new byte[] { 6 }, true, true, "a", "b", 0));
        Assert.DoesNotContain("display", standIn.Printed);

        var silent = new TcpListener(IPAddress.Loopback, 0);
        silent.Start();
        // The connection completes in the listener's backlog but nothing reads from it, so no 0x0D
        // acknowledgement comes back and KeepAlive returns -2.
        var unanswered = new Tds_Port(IPAddress.Loopback, ((IPEndPoint)silent.LocalEndpoint).Port, 0);
        Assert.True(unanswered.Connect());
        Assert.Equal(-2, unanswered.KeepAlive());
        unanswered.Close();
        silent.Stop();
    }

    [Fact]
    public void FrameWithWrongChecksumRaisesNoEvent()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var peer = new Tds_Port(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port, 0);
        var values = new List<byte>();
        peer.ExtReport += (sender, cen, fnc, ld, data) => { lock (values) values.Add(data[0]); };
        Assert.True(peer.Connect());
        using (Socket device = listener.AcceptSocket())
        {
            // Both frames carry central 1, function 2, number 3; the bad one ends in 0, which is
            // not the sum of its first nine bytes (44), so it must be dropped.
            byte[] bad = { 0x02, 0x09, 0x10, 1, 2, 0, 3, 0, 11, 0x00 };
            byte[] good = { 0x02, 0x09, 0x10, 1, 2, 0, 3, 0, 22, 0x00 };
            for (int i = 0; i < 9; i++) good[9] += good[i];
            device.Send(bad);
            device.Send(good);
            Assert.True(StandIn.Eventually(() => { lock (values) return values.Count > 0; }));
            // Waits a little longer so that a report from the bad frame, if it were raised late,
            // would still show up in the list.
            Thread.Sleep(200);
            Assert.Equal(new byte[] { 22 }, values);
        }
        peer.Close();
        listener.Stop();
    }
}
