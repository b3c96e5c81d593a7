using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Cyladex;
using TdsSocket;
using Xunit;

public class SocketExampleTests : IDisposable
{
    private const string Key = "Software\\CYLADEX\\TDSLIBRARY";
    private readonly StandIn a = new StandIn();
    private readonly StandIn b = new StandIn();
    private FormDynamicMessage form;

    static SocketExampleTests()
    {
        // Mono keeps HKLM under this folder: the tests leave the machine's saved settings alone.
        Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "TdsSocket.Tests." + Guid.NewGuid()));
    }

    public SocketExampleTests()
    {
        // The whole tree is removed first, so values saved by an earlier test, such as LINE_1, do
        // not carry over.
        Registry.LocalMachine.DeleteSubKeyTree("Software\\CYLADEX", false);
        RegistryKey saved = Registry.LocalMachine.CreateSubKey(Key);
        saved.SetValue("IP_A", "127.0.0.1");
        saved.SetValue("IP_B", "127.0.0.1");
        saved.SetValue("PORT_A", a.Port);
        saved.SetValue("PORT_B", b.Port);
        saved.SetValue("BUS", "1;2");
        saved.SetValue("ADDRESS", "6;13");
        form = new FormDynamicMessage();
        form.Show();
    }

    public void Dispose()
    {
        form.Close();
        a.Dispose();
        b.Dispose();
    }

    private string Text(string field)
    {
        return Forms.Field<TextBox>(form, field).Text;
    }

    private void Type(string field, string text)
    {
        Forms.Field<TextBox>(form, field).Text = text;
    }

    [Fact]
    public void StartsWithTheSavedSettingsOrTheDefaults()
    {
        Assert.Equal("127.0.0.1", Text("txbIpAddressB"));
        Assert.Equal(b.Port.ToString(), Text("txbPortNumberB"));
        Assert.Equal("6;13", Text("txbInterfacAddress"));
        Assert.Equal("Hello, please", Text("txbLine1"));

        form.Close();
        Registry.LocalMachine.DeleteSubKeyTree("Software\\CYLADEX");
        // With the key gone every field falls back to a built-in default; for this check the form
        // is only constructed, not shown.
        form = new FormDynamicMessage();
        Assert.Equal("192.168.0.81", Text("txbIpAddressB"));
        Assert.Equal("55957", Text("txbPortNumberA"));
        Assert.Equal("1", Text("txbBusAddress"));
        Assert.Equal("12", Text("txbInterfacAddress"));
        Assert.Equal("call management", Text("txbLine2"));
    }

    [Fact]
    public void SendToMicrosASendsTheMessageSavesTheSettingsAndClosesTheEarlierPort()
    {
        Type("txbLine1", "Meeting at 3");
        // No message box means the send went through; both bus and address pairs, 1 with 6 and 2
        // with 13, receive the message.
        Assert.Empty(Forms.MessageBoxes(() => Forms.Handle(form, "btnMICROSA_Click")));
        Assert.True(StandIn.Eventually(() => a.Printed.Contains("bus 2 address 13: [Meeting at 3    ] [call management ] message 1 beeps 5")));
        Assert.Contains("bus 1 address 6: [Meeting at 3    ]", a.Printed);
        Assert.Equal("", b.Printed);
        // Sending writes the typed line back to the key.
        Assert.Equal("Meeting at 3", Registry.LocalMachine.OpenSubKey(Key).GetValue("LINE_1"));

        Tds_Port first = Forms.Field<Tds_Port[]>(form, "Ports")[0];
        // A second send must close the port used by the first, so the old Tds_Port now fails its
        // keep-alive.
        Assert.Empty(Forms.MessageBoxes(() => Forms.Handle(form, "btnMICROSA_Click")));
        Assert.Equal(-2, first.KeepAlive());
    }

    [Fact]
    public void SendToMicrosBSendsTheMessageAndSavesTheSettings()
    {
        // Unchecked, the lines go as UTF-16, so 16 bytes hold eight characters: "Hello, p" and
        // "call man".
        Forms.Field<CheckBox>(form, "chbAscii").Checked = false;
        Type("txbBusAddress", "4");
        Type("txbInterfacAddress", "99");
        Assert.Empty(Forms.MessageBoxes(() => Forms.Handle(form, "btnMICROSB_Click")));
        Assert.True(StandIn.Eventually(() => b.Printed.Contains("bus 4 address 99: [Hello, p] [call man] message 1 beeps 5")));
        Assert.Equal("", a.Printed);
        Assert.Equal("99", Registry.LocalMachine.OpenSubKey(Key).GetValue("ADDRESS"));
    }

    [Fact]
    public void SendToBothSendsToEachAndShowsEachFailure()
    {
        Assert.Empty(Forms.MessageBoxes(() => Forms.Handle(form, "btnBOTH_Click")));
        Assert.True(StandIn.Eventually(() => a.Printed.Contains("bus 2 address 13") && b.Printed.Contains("bus 2 address 13")));

        a.Device.Stop();
        b.Device.Stop();
        // With both devices stopped, each side shows its own failure, so one refusal does not hide
        // the other.
        Assert.Equal(new[] { "Unable to connect to 127.0.0.1, please try again", "Unable to connect to 127.0.0.1, please try again" },
            Forms.MessageBoxes(() => Forms.Handle(form, "btnBOTH_Click")));
    }

    [Fact]
    public void MistakesShowTheirMessageBoxes()
    {
        const string lists = "Interface addresses or Bus numbers not correct, please enter a valid addresses and number seperated by a ';'";
        Type("txbPortNumberA", "port");
        Assert.Equal("Port number is not valid, please enter a valid port number",
            Forms.MessageBoxes(() => Forms.Handle(form, "btnMICROSA_Click"))[0]);
        Type("txbPortNumberA", a.Port.ToString());

        // Each pair is refused: bus 5, address 100, an empty entry after ';' and an empty bus
        // list; bus 4 and address 99 pass in the B test.
        foreach (var list in new[] { new[] { "1;5", "6;13" }, new[] { "1;2", "6;100" }, new[] { "1;2", "6;" }, new[] { "", "6" } })
        {
            Type("txbBusAddress", list[0]);
            Type("txbInterfacAddress", list[1]);
            Assert.Equal(new[] { lists }, Forms.MessageBoxes(() => Forms.Handle(form, "btnMICROSA_Click")));
        }
        // None of the refused sends reached device A.
        Assert.DoesNotContain("display", a.Printed);
    }
}
