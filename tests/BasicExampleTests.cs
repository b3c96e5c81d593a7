using System;
using System.Threading;
using System.Windows.Forms;
using TdsSocket;
using Xunit;

public class BasicExampleTests : IDisposable
{
    private readonly StandIn standIn = new StandIn();
    private readonly FormBasic form = new FormBasic();
    private const string NotANumber = "Number or value is not valid, please enter a valid number";

    public BasicExampleTests()
    {
        form.Show();
    }

    public void Dispose()
    {
        form.Close();
        standIn.Dispose();
    }

    /// <summary>
    /// Sets Text directly, so no key or focus events run; handlers such as txbPortNr_Leave must be
    /// called by hand afterwards.
    /// </summary>
    private void Type(string field, string text)
    {
        Forms.Field<TextBox>(form, field).Text = text;
    }

    private void OpenPort()
    {
        Type("txbIpAdres", "127.0.0.1");
        Type("txbPortNr", standIn.Port.ToString());
        // Leave is what turns the typed text into the PortNr field, as the fallback to 55957 in
        // the first test shows.
        Forms.Handle(form, "txbPortNr_Leave");
        Forms.Handle(form, "btnOpenPort_Click");
        Assert.True(Forms.Field<GroupBox>(form, "grbFunctionSettings").Enabled);
    }

    private void Choose(int function, string number, string value)
    {
        // The index picks the function: 1 and 2 come back as Fnc 2 and Fnc 52 in the received
        // data, and 3 is the log of logs.
        Forms.Field<ComboBox>(form, "cmbFunction").SelectedIndex = function;
        Type("txbNumber", number);
        Type("txbValue", value);
    }

    private ListBox.ObjectCollection Received
    {
        get { return Forms.Field<ListBox>(form, "lsbReceivedData").Items; }
    }

    [Fact]
    public void OpenPortFallsBackToTheDefaultPortAndSendsKeepAlives()
    {
        Type("txbPortNr", "port");
        Forms.Handle(form, "txbPortNr_Leave");
        Assert.Equal("55957", Forms.Field<TextBox>(form, "txbPortNr").Text);
        Assert.Equal(55957, Forms.Field<int>(form, "PortNr"));

        OpenPort();
        // Keep-alives arrive without any button being pressed, so this waits up to seven seconds,
        // longer than the default five.
        Assert.True(StandIn.Eventually(() => standIn.Printed.Contains("keep-alive"), 7000));
        Thread first = Forms.Field<Thread>(form, "AliveThread");
        // Opening a second time must end the earlier keep-alive thread.
        OpenPort();
        Assert.False(first.IsAlive);
    }

    [Fact]
    public void SetAndGetShowTheValueInReceivedDataAndAskForANumber()
    {
        OpenPort();
        Choose(1, "", "75");
        // An empty number is refused before anything is sent, so Set and Get each show the message
        // once.
        Assert.Equal(new[] { NotANumber, NotANumber }, Forms.MessageBoxes(() =>
        {
            Forms.Handle(form, "btnFunctionSet_Click");
            Forms.Handle(form, "btnFunctionGet_Click");
        }));
        Choose(1, "3", "75");
        Forms.Handle(form, "btnFunctionSet_Click");
        Forms.Handle(form, "btnFunctionGet_Click");
        Choose(2, "4", "1");
        Forms.Handle(form, "btnFunctionSet_Click");
        Forms.Handle(form, "btnFunctionGet_Click");
        Assert.True(StandIn.Eventually(() => Received.Count == 2));
        Assert.Equal("Cen = 1, Fnc = 2, Nr = 3, Val = 75;", Received[0]);
        Assert.Equal("Cen = 1, Fnc = 52, Nr = 4, Val = 1;", Received[1]);
    }

    [Fact]
    public void LogOfLogsShowsTheLogTextAndAsksForANumber()
    {
        OpenPort();
        Choose(3, "", "on");
        Assert.Equal(new[] { NotANumber }, Forms.MessageBoxes(() => Forms.Handle(form, "btnFunctionLog_Click")));
        Choose(3, "", "1");
        Forms.Handle(form, "btnFunctionLog_Click");
        Assert.True(StandIn.Eventually(() => Received.Count == 1));
        Assert.Equal("IC,1", Received[0]);
        Assert.Contains("report function 255: on", standIn.Printed);
    }

    [Fact]
    public void ClosePortTheInterfaceClosingAndClosingTheWindowStopTheKeepAlive()
    {
        OpenPort();
        Forms.Handle(form, "btnClosePort_Click");
        Assert.False(Forms.Field<GroupBox>(form, "grbFunctionSettings").Enabled);
        Assert.False(Forms.Field<Thread>(form, "AliveThread").IsAlive);

        OpenPort();
        // Stopping the device closes the connection from its side; the form must notice it, write
        // the closed line and undo the open.
        standIn.Device.Stop();
        Assert.True(StandIn.Eventually(() => Received.Contains("Port Is closed")));
        Assert.False(Forms.Field<GroupBox>(form, "grbFunctionSettings").Enabled);
        Assert.False(Forms.Field<Thread>(form, "AliveThread").IsAlive);

        using (var again = new StandIn())
        {
            Type("txbPortNr", again.Port.ToString());
            Forms.Handle(form, "txbPortNr_Leave");
            Forms.Handle(form, "btnOpenPort_Click");
            Thread alive = Forms.Field<Thread>(form, "AliveThread");
            Assert.True(alive.IsAlive);
            // Closing the window must also end the keep-alive thread.
            form.Close();
            Assert.False(alive.IsAlive);
        }
    }

    [Fact]
    public void TestFillsInTheAddress()
    {
        Forms.Handle(form, "btnTest_Click");
        Assert.Equal("192.168.0.80", Forms.Field<TextBox>(form, "txbIpAdres").Text);
    }
}
