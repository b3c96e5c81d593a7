using System;
using System.Data;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

namespace TdsSocket
{
    public partial class FormDynamicMessage : Form
    {
        private Cyladex.Tds_Port[] Ports = new Cyladex.Tds_Port[2];
        private bool[] AnswerRec = new bool[] { false, false }; // Port A and Port B
        private bool[] MessageSent = new bool[] { false, false }; // Port A and Port B
        private Thread CheckConnection;

        public FormDynamicMessage()
        {
            InitializeComponent();

            try
            {
                // This uses HKLM, so writing needs admin rights. Without them, the exception below
                // stops all loading and the designer defaults stay in the text boxes.
                RegistryKey k1 = Registry.LocalMachine.CreateSubKey("Software\\CYLADEX");
                RegistryKey k2 = k1.CreateSubKey("TDSLIBRARY");
                string IP_A = Convert.ToString(k2.GetValue("IP_A", "192.168.0.80"));
                string IP_B = Convert.ToString(k2.GetValue("IP_B", "192.168.0.81"));
                int PORT_A = Convert.ToInt32(k2.GetValue("PORT_A", 55957));
                int PORT_B = Convert.ToInt32(k2.GetValue("PORT_B", 55957));
                // Integer defaults are turned into text because WriteRegistry stores these values
                // as strings, for example "6;13;20".
                string ADDRESS = k2.GetValue("ADDRESS", 12).ToString();
                string BUS = k2.GetValue("BUS", 1).ToString();
                string LINE_1 = Convert.ToString(k2.GetValue("LINE_1", "Hello, please"));
                string LINE_2 = Convert.ToString(k2.GetValue("LINE_2", "call management"));

                txbIpAddressA.Text = IP_A;
                txbIpAddressB.Text = IP_B;
                txbPortNumberA.Text = PORT_A.ToString();
                txbPortNumberB.Text = PORT_B.ToString();
                txbInterfacAddress.Text = ADDRESS;
                txbBusAddress.Text = BUS;
                txbLine1.Text = LINE_1;
                txbLine2.Text = LINE_2;

            }
            catch (Exception Error)
            {
                MessageBox.Show(Error.Message);
            }
        }


        private void btnMICROSA_Click(object sender, EventArgs e)
        {
            // set busy cursor
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            // write message to port
            WriteToPort(0, txbIpAddressA.Text, txbPortNumberA.Text);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            WriteRegistry();
        }

        private void btnMICROSB_Click(object sender, EventArgs e)
        {
            // Unlike the other buttons, this one never sets the wait cursor.
            WriteToPort(1, txbIpAddressB.Text, txbPortNumberB.Text);
            // set back default cursor
            this.Cursor = System.Windows.Forms.Cursors.Default;
            WriteRegistry();
        }

        private void btnBOTH_Click(object sender, EventArgs e)
        {
            // set busy cursor
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            WriteToPort(0, txbIpAddressA.Text, txbPortNumberA.Text);
            // Port B is tried even if port A failed, and each failure shows its own message box.
            WriteToPort(1, txbIpAddressB.Text, txbPortNumberB.Text);
            // set back default cursor
            this.Cursor = System.Windows.Forms.Cursors.Default;
            WriteRegistry();
        }

        private byte[] GetAddress(bool Bus)
        {
            byte[] Address;
            string[] values;

            try
            {
                // split the address text box in seperate strings
                if(Bus)
                    values = txbBusAddress.Text.Split(';');
                else
                    values = txbInterfacAddress.Text.Split(';');
                // initialize address array
                Address = new byte[values.Length];
                // set values in Address array
                for (int i = 0; i < Address.Length; i++)
                {
                    // Any bad entry rejects the whole list. Empty text, a trailing ';' such as
                    // "6;13;", or values over 255 make byte.Parse throw, and the method returns
                    // null.
                    Address[i] = byte.Parse(values[i]);
                }
            }
            catch (Exception)
            {
                return null;
            }

            // check range of address
            int MaxValue=99;
            if (Bus) MaxValue = 4;
            for(int i=0; i<Address.Length; i++)
            {
                // A byte is never below 0, so only the upper bound matters: interface addresses
                // are 0..99 and bus numbers are 0..4. For example, "1;2;5" as bus numbers returns
                // null.
                if(Address[i]<0 || Address[i]>MaxValue) return null;
            }

            return Address;

        }

        private bool WriteToPort(int Index, string Name, string Number)
        {
            // establish connection
            // convert port number
            int PortNumber = 0;
            try
            {
                PortNumber = Convert.ToInt32(Number);
            }
            catch (Exception)
            {
                MessageBox.Show("Port number is not valid, please enter a valid port number");                
                MessageSent[Index] = false;
                return false;
            }

            // start connecting
            try
            {
                MessageSent[Index] = true;
                // The port of an earlier send on this index is closed before it is replaced.
                if (Ports[Index] != null) Ports[Index].Close();
                Ports[Index] = new Cyladex.Tds_Port(Name, PortNumber, Index);
                Connecting = true;
                // start a thread for the timeout message
                CheckConnection = new Thread(Wait);
                // This watchdog runs on a background thread, so the MessageBox it shows has no
                // owner window and can appear behind the form. The thread is not cancelled after a
                // quick connect; it still sleeps the full 25 seconds, and then only the watchdog of
                // the latest send checks the flag.
                CheckConnection.Start();
                bool SocketConnected = Ports[Index].Connect();
                Connecting = false;

                if (!SocketConnected)
                {
                    MessageBox.Show("Unable to connect to " + Ports[Index].GetPortName() + ", please try again");                    
                    MessageSent[Index] = false;
                    return false;
                }
                // Reset for each send so an answer from an earlier send does not count for this
                // one.
                AnswerRec[Index] = false;
            }
            catch (Exception)
            {
                MessageBox.Show("Connection " + Ports[Index].GetPortName() + " is busy, please try again");
                MessageSent[Index] = false;
                return false;
            }

            // convert address
            byte[] Address = GetAddress(false);
            // convert bus
            byte[] Bus = GetAddress(true);

            if (Address == null || Bus==null)
            {
                MessageBox.Show("Interface addresses or Bus numbers not correct, please enter a valid addresses and number seperated by a ';'");
                MessageSent[Index] = false;
                Ports[Index].Close();
                return false;
            }

            // send message to port            
            int MessageOK = Ports[Index].WriteDisplayMessage(1, Bus, Address, chbMessage.Checked, chbAscii.Checked, txbLine1.Text, txbLine2.Text, 5 );
            if (MessageOK!=0)
            {
                Ports[Index].Close();
                return false;
            }

            return true;

        }

        private void Wait()
        {
            System.Threading.Thread.Sleep(25000);
            // Connecting is cleared only after Connect returns, and a watchdog of an earlier send
            // does not check it, so this fires only when a single Connect call is still blocked
            // after 25 seconds. In that case the whole application exits, even if the other port
            // is fine.
            if (Connecting && CheckConnection == Thread.CurrentThread)
            {
                MessageBox.Show("Unable to connect, please check cables and Firewall settings");
                Application.Exit();
            }
        }

        private void WriteRegistry()
        {
            try
            {
                

                // Write to registry; both keys are closed when done, also after a throw.
                using (RegistryKey k1 = Registry.LocalMachine.CreateSubKey("Software\\CYLADEX"))
                using (RegistryKey k2 = k1.CreateSubKey("TDSLIBRARY"))
                {
                    k2.SetValue("IP_A", txbIpAddressA.Text);
                    k2.SetValue("IP_B", txbIpAddressB.Text);
                    // A non-numeric port throws here before LINE_1 and the later values are
                    // written; the values set earlier in this block are kept.
                    k2.SetValue("PORT_A", Convert.ToInt32(txbPortNumberA.Text));
                    k2.SetValue("PORT_B", Convert.ToInt32(txbPortNumberB.Text));
                    k2.SetValue("ADDRESS", txbInterfacAddress.Text);
                    k2.SetValue("BUS", txbBusAddress.Text);
                    k2.SetValue("LINE_1", txbLine1.Text);
                    k2.SetValue("LINE_2", txbLine2.Text);
                }
            }
            catch (Exception error)
            {
                MessageBox.Show(error.Message);
            }
        }
    }
}
