namespace TdsSocket
{
    using System;
    using System.Windows.Forms;
    using Cyladex;
    using System.Drawing;
    using System.Collections;
    using System.Threading;

    /// <summary>
    /// In this example code it is explained how to connect to the TD System-IP Server and how to send 
    /// and receive data with this server.
    /// </summary>
    public class FormBasic : Form
    {
        #region *** Private Attributes ***
        private ArrayList Msg = new ArrayList();
        private int PortNr = 55957;
        private Cyladex.Tds_Port Port;
		private bool PortOpen;
		private int BaudRate = 19200;
		private const string NotANumber = "Number or value is not valid, please enter a valid number";
		private Thread AliveThread;
		private ListBox lsbReceivedData;
		private Button btnOpenPort;
		private Button btnFunctionSet;
		private Button btnFunctionGet;
		private Button btnFunctionLog;
		private Label lblFunction;
		private Label lblNumber;
		private TextBox txbNumber;
		private TextBox txbValue;
		private Label lblValue;
		private GroupBox grbFunctionSettings;
		private GroupBox grbPortSettings;
		private TextBox txbIpAdres;
		private Label lblPortNr;
		private Label lblIpAdres;
		private Button btnClosePort;
		private ComboBox cmbFunction;
		private GroupBox grbReceivedData;
        private System.ComponentModel.IContainer components;
		private ToolTip toolTip1;
		private TextBox txbPortNr;
		private Button btnTest;
		#endregion

		#region *** Public Methods ***
        /// <summary>
        /// Constructor
        /// </summary>
        public FormBasic()
        {
            InitializeComponent();
            // The text box starts with the field's default so that the display and PortNr agree
            // before the first Leave.
            this.txbPortNr.Text = PortNr.ToString();
            this.toolTip1.SetToolTip(this.lblFunction, "The function you want to use (e.g. Relay, Dimmer,...)");
            this.toolTip1.SetToolTip(this.lblNumber, "The number of the output you want to use (e.g. Relay 1, 2,...), (this is not used for 'Log')");
            this.toolTip1.SetToolTip(this.lblValue, "The value for Set or Log (this is not used for 'Get'). Use 0 for OFF and 255 for ON and the range 0-100 for dimmer values ");
            this.toolTip1.SetToolTip(this.btnFunctionGet, "Get the state of the selected function and number");
            this.toolTip1.SetToolTip(this.btnFunctionLog, "Opens or close the 'LOG' of the selected function, dependent on the value");
            this.toolTip1.SetToolTip(this.btnFunctionSet, "Sets the selected function and number to the given value");
            this.cmbFunction.Items.Add("Relay");
            this.cmbFunction.Items.Add("Dimmer");
            this.cmbFunction.Items.Add("TP Key");
            this.cmbFunction.Items.Add("Logs");
            // Selecting the first entry ensures SelectedIndex is never -1. Otherwise Fnc would
            // become 0 in the button handlers.
            this.cmbFunction.SelectedIndex = 0;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormBasic));
			this.lsbReceivedData = new System.Windows.Forms.ListBox();
			this.btnOpenPort = new System.Windows.Forms.Button();
			this.btnFunctionSet = new System.Windows.Forms.Button();
			this.btnFunctionGet = new System.Windows.Forms.Button();
			this.btnFunctionLog = new System.Windows.Forms.Button();
			this.lblFunction = new System.Windows.Forms.Label();
			this.lblNumber = new System.Windows.Forms.Label();
			this.txbNumber = new System.Windows.Forms.TextBox();
			this.txbValue = new System.Windows.Forms.TextBox();
			this.lblValue = new System.Windows.Forms.Label();
			this.grbFunctionSettings = new System.Windows.Forms.GroupBox();
			this.cmbFunction = new System.Windows.Forms.ComboBox();
			this.grbPortSettings = new System.Windows.Forms.GroupBox();
			this.txbPortNr = new System.Windows.Forms.TextBox();
			this.btnClosePort = new System.Windows.Forms.Button();
			this.txbIpAdres = new System.Windows.Forms.TextBox();
			this.lblPortNr = new System.Windows.Forms.Label();
			this.lblIpAdres = new System.Windows.Forms.Label();
			this.grbReceivedData = new System.Windows.Forms.GroupBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.btnTest = new System.Windows.Forms.Button();
			this.grbFunctionSettings.SuspendLayout();
			this.grbPortSettings.SuspendLayout();
			this.grbReceivedData.SuspendLayout();
			this.SuspendLayout();
			// 
			// lsbReceivedData
			// 
			this.lsbReceivedData.FormattingEnabled = true;
			this.lsbReceivedData.Location = new System.Drawing.Point(6, 19);
			this.lsbReceivedData.Name = "lsbReceivedData";
			this.lsbReceivedData.Size = new System.Drawing.Size(295, 264);
			this.lsbReceivedData.TabIndex = 0;
			// 
			// btnOpenPort
			// 
			this.btnOpenPort.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOpenPort.Location = new System.Drawing.Point(5, 82);
			this.btnOpenPort.Name = "btnOpenPort";
			this.btnOpenPort.Size = new System.Drawing.Size(85, 28);
			this.btnOpenPort.TabIndex = 1;
			this.btnOpenPort.Text = "Open Port";
			this.btnOpenPort.Click += new System.EventHandler(this.btnOpenPort_Click);
			// 
			// btnFunctionSet
			// 
			this.btnFunctionSet.Location = new System.Drawing.Point(5, 110);
			this.btnFunctionSet.Name = "btnFunctionSet";
			this.btnFunctionSet.Size = new System.Drawing.Size(85, 28);
			this.btnFunctionSet.TabIndex = 2;
			this.btnFunctionSet.Text = "Set";
			this.btnFunctionSet.Click += new System.EventHandler(this.btnFunctionSet_Click);
			// 
			// btnFunctionGet
			// 
			this.btnFunctionGet.Location = new System.Drawing.Point(96, 110);
			this.btnFunctionGet.Name = "btnFunctionGet";
			this.btnFunctionGet.Size = new System.Drawing.Size(85, 28);
			this.btnFunctionGet.TabIndex = 3;
			this.btnFunctionGet.Text = "Get";
			this.btnFunctionGet.Click += new System.EventHandler(this.btnFunctionGet_Click);
			// 
			// btnFunctionLog
			// 
			this.btnFunctionLog.Location = new System.Drawing.Point(187, 110);
			this.btnFunctionLog.Name = "btnFunctionLog";
			this.btnFunctionLog.Size = new System.Drawing.Size(85, 28);
			this.btnFunctionLog.TabIndex = 4;
			this.btnFunctionLog.Text = "Log";
			this.btnFunctionLog.Click += new System.EventHandler(this.btnFunctionLog_Click);
			// 
			// lblFunction
			// 
			this.lblFunction.AutoSize = true;
			this.lblFunction.Location = new System.Drawing.Point(6, 22);
			this.lblFunction.Name = "lblFunction";
			this.lblFunction.Size = new System.Drawing.Size(51, 13);
			this.lblFunction.TabIndex = 6;
			this.lblFunction.Text = "Function:";
			// 
			// lblNumber
			// 
			this.lblNumber.AutoSize = true;
			this.lblNumber.Location = new System.Drawing.Point(6, 49);
			this.lblNumber.Name = "lblNumber";
			this.lblNumber.Size = new System.Drawing.Size(47, 13);
			this.lblNumber.TabIndex = 7;
			this.lblNumber.Text = "Number:";
			// 
			// txbNumber
			// 
			this.txbNumber.Location = new System.Drawing.Point(132, 46);
			this.txbNumber.Name = "txbNumber";
			this.txbNumber.Size = new System.Drawing.Size(146, 20);
			this.txbNumber.TabIndex = 8;
			this.txbNumber.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// txbValue
			// 
			this.txbValue.Location = new System.Drawing.Point(132, 72);
			this.txbValue.Name = "txbValue";
			this.txbValue.Size = new System.Drawing.Size(146, 20);
			this.txbValue.TabIndex = 9;
			this.txbValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// lblValue
			// 
			this.lblValue.AutoSize = true;
			this.lblValue.Location = new System.Drawing.Point(6, 75);
			this.lblValue.Name = "lblValue";
			this.lblValue.Size = new System.Drawing.Size(37, 13);
			this.lblValue.TabIndex = 10;
			this.lblValue.Text = "Value:";
			// 
			// grbFunctionSettings
			// 
			this.grbFunctionSettings.Controls.Add(this.cmbFunction);
			this.grbFunctionSettings.Controls.Add(this.lblValue);
			this.grbFunctionSettings.Controls.Add(this.txbValue);
			this.grbFunctionSettings.Controls.Add(this.txbNumber);
			this.grbFunctionSettings.Controls.Add(this.lblNumber);
			this.grbFunctionSettings.Controls.Add(this.lblFunction);
			this.grbFunctionSettings.Controls.Add(this.btnFunctionLog);
			this.grbFunctionSettings.Controls.Add(this.btnFunctionGet);
			this.grbFunctionSettings.Controls.Add(this.btnFunctionSet);
			this.grbFunctionSettings.Enabled = false;
			this.grbFunctionSettings.Location = new System.Drawing.Point(12, 158);
			this.grbFunctionSettings.Name = "grbFunctionSettings";
			this.grbFunctionSettings.Size = new System.Drawing.Size(284, 153);
			this.grbFunctionSettings.TabIndex = 11;
			this.grbFunctionSettings.TabStop = false;
			this.grbFunctionSettings.Text = "Function settings:";
			// 
			// cmbFunction
			// 
			this.cmbFunction.FormattingEnabled = true;
			this.cmbFunction.Location = new System.Drawing.Point(132, 19);
			this.cmbFunction.Name = "cmbFunction";
			this.cmbFunction.Size = new System.Drawing.Size(146, 21);
			this.cmbFunction.TabIndex = 13;
			// 
			// grbPortSettings
			// 
			this.grbPortSettings.Controls.Add(this.txbPortNr);
			this.grbPortSettings.Controls.Add(this.btnClosePort);
			this.grbPortSettings.Controls.Add(this.txbIpAdres);
			this.grbPortSettings.Controls.Add(this.lblPortNr);
			this.grbPortSettings.Controls.Add(this.lblIpAdres);
			this.grbPortSettings.Controls.Add(this.btnOpenPort);
			this.grbPortSettings.Location = new System.Drawing.Point(12, 19);
			this.grbPortSettings.Name = "grbPortSettings";
			this.grbPortSettings.Size = new System.Drawing.Size(284, 120);
			this.grbPortSettings.TabIndex = 12;
			this.grbPortSettings.TabStop = false;
			this.grbPortSettings.Text = "Port settings:";
			// 
			// txbPortNr
			// 
			this.txbPortNr.Location = new System.Drawing.Point(132, 45);
			this.txbPortNr.Name = "txbPortNr";
			this.txbPortNr.Size = new System.Drawing.Size(146, 20);
			this.txbPortNr.TabIndex = 7;
			this.txbPortNr.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.txbPortNr.Leave += new System.EventHandler(this.txbPortNr_Leave);
			// 
			// btnClosePort
			// 
			this.btnClosePort.Location = new System.Drawing.Point(96, 82);
			this.btnClosePort.Name = "btnClosePort";
			this.btnClosePort.Size = new System.Drawing.Size(85, 28);
			this.btnClosePort.TabIndex = 6;
			this.btnClosePort.Text = "Close Port";
			this.btnClosePort.Click += new System.EventHandler(this.btnClosePort_Click);
			// 
			// txbIpAdres
			// 
			this.txbIpAdres.Location = new System.Drawing.Point(132, 19);
			this.txbIpAdres.Name = "txbIpAdres";
			this.txbIpAdres.Size = new System.Drawing.Size(146, 20);
			this.txbIpAdres.TabIndex = 4;
			this.txbIpAdres.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// lblPortNr
			// 
			this.lblPortNr.AutoSize = true;
			this.lblPortNr.Location = new System.Drawing.Point(6, 48);
			this.lblPortNr.Name = "lblPortNr";
			this.lblPortNr.Size = new System.Drawing.Size(67, 13);
			this.lblPortNr.TabIndex = 3;
			this.lblPortNr.Text = "Port number:";
			// 
			// lblIpAdres
			// 
			this.lblIpAdres.AutoSize = true;
			this.lblIpAdres.Location = new System.Drawing.Point(6, 22);
			this.lblIpAdres.Name = "lblIpAdres";
			this.lblIpAdres.Size = new System.Drawing.Size(61, 13);
			this.lblIpAdres.TabIndex = 2;
			this.lblIpAdres.Text = "IP Address:";
			// 
			// grbReceivedData
			// 
			this.grbReceivedData.Controls.Add(this.lsbReceivedData);
			this.grbReceivedData.Location = new System.Drawing.Point(310, 19);
			this.grbReceivedData.Name = "grbReceivedData";
			this.grbReceivedData.Size = new System.Drawing.Size(310, 292);
			this.grbReceivedData.TabIndex = 13;
			this.grbReceivedData.TabStop = false;
			this.grbReceivedData.Text = "Received data:";
			// 
			// btnTest
			// 
			this.btnTest.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
			this.btnTest.BackColor = System.Drawing.SystemColors.ControlDarkDark;
			this.btnTest.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnTest.ForeColor = System.Drawing.SystemColors.ControlLightLight;
			this.btnTest.Location = new System.Drawing.Point(168, 350);
			this.btnTest.Name = "btnTest";
			this.btnTest.Size = new System.Drawing.Size(200, 61);
			this.btnTest.TabIndex = 14;
			this.btnTest.Text = "TEST";
			this.btnTest.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnTest.UseVisualStyleBackColor = false;
			this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
			// 
			// FormBasic
			// 
			this.ClientSize = new System.Drawing.Size(623, 460);
			this.Controls.Add(this.btnTest);
			this.Controls.Add(this.grbReceivedData);
			this.Controls.Add(this.grbPortSettings);
			this.Controls.Add(this.grbFunctionSettings);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "FormBasic";
			this.Text = "TDS Basic Example";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormBasic_FormClosing);
			this.grbFunctionSettings.ResumeLayout(false);
			this.grbFunctionSettings.PerformLayout();
			this.grbPortSettings.ResumeLayout(false);
			this.grbPortSettings.PerformLayout();
			this.grbReceivedData.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region *** Main ***
		/// <summary>
		/// Windows Forms needs a single-threaded apartment on the UI thread.
		/// </summary>
		[STAThread]
		private static void Main() 
        {
            Application.EnableVisualStyles();
		    // This must run before any window is created.
		    Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new FormBasic());
		}
        #endregion
        #region *** Form events ***

        /// <summary>
        /// When the port nr is changed into a value that can't be converted to an integer, the default port number is used.
        /// </summary>
        private void txbPortNr_Leave(object sender, System.EventArgs e)
        {
            try
            {
                // Only the format is checked. Any integer, including 0 or a negative number, is
                // accepted as the port.
                this.PortNr = Convert.ToInt32(this.txbPortNr.Text);
            }
            catch (Exception)
            {
                // Text that cannot be parsed restores the default, and the text box and PortNr are
                // kept the same.
                this.txbPortNr.Text = "55957";
                this.PortNr = 55957;
            }
        }

        /// <summary>
        /// When the open button is pressed. A new Port-object is created, and if the connection is successfully established the settings are updated.
        /// </summary>
        private void btnOpenPort_Click(object sender, System.EventArgs e)
        {
            try
            {
                // A new port object is created on every press. A port that is still open is first
                // closed and its keep-alive thread stopped, as Close Port does.
                btnClosePort_Click(sender, e);
                this.Port = new Cyladex.Tds_Port(this.txbIpAdres.Text, this.PortNr, 0);
                // Handlers are attached before Connect, so reports or a close raised during
                // connection are not lost.
                this.Port.ExtReport += new ExtReportEventHandler(Port_Report);
		        this.Port.PortClosed += new PortClosedHandler(Port_PortClosed);
		        this.Port.LogReport += new LogReportEventHandler(Port_LogReport);
		        // The function buttons and the keep-alive thread are enabled only after Connect
		        // returns true. A false result leaves the form in its closed state.
		        if(this.Port.Connect())
                {
    		        this.grbFunctionSettings.Enabled = true;
		            this.PortOpen = true;
    		        // A foreground thread, so it can keep the process alive until PortOpen is
    		        // cleared.
    		        this.AliveThread = new Thread(this.KeepAlive);
                    this.AliveThread.Start();
                }
            }
            catch(Exception)
            {
               // If the port could not be opened.
            }
        }

        /// <summary>
        /// When the close button is pressed. If there is a thread running it is terminated and the port is closed and the settings are updated.
        /// </summary>
        private void btnClosePort_Click(object sender, System.EventArgs e)
        {
	        this.grbFunctionSettings.Enabled = false;

	        // PortOpen is cleared before the interrupt, so the woken keep-alive loop sees false
	        // and exits instead of sleeping again. Join waits at most one second, and then the UI
	        // goes on. The port is closed after that, so no keep-alive is sent on a closed port.
	        if(this.AliveThread != null && this.AliveThread.IsAlive)
	        {
	            // The flag is cleared only while the thread is alive. If the thread has already
	            // ended, the flag keeps its value.
	            this.PortOpen = false;
	            this.AliveThread.Interrupt();
	            this.AliveThread.Join(1000);
	        }

            if (this.Port != null)
            {
                this.Port.Close();
            }
        }

        /// <summary>
        /// When the Set button is pressed. The function, number and value are read from the GUI and the sent to the open port(if it is open).
        /// </summary>
        private void btnFunctionSet_Click(object sender, System.EventArgs e)
        {
            #region Get the settings from the GUI.
            int Cen = 0x01;
            // The combo index maps to a function code: Relay gives 1, Dimmer gives 2, and TP Key,
            // which would give 3, is remapped to TPKEY.
            int Fnc = this.cmbFunction.SelectedIndex + 1;
	        if(Fnc == 3)
	        {
	            Fnc = (int)Functions.TPKEY;
	        }
            // Empty or non-numeric text is not sent, and a message asks for a number. The (byte)
            // cast keeps only the low 8 bits, so 256 is sent as 0; the tooltip range is 0 to 255.
            int Val;
            int Nr;
            if (!int.TryParse(this.txbValue.Text, out Val) || !int.TryParse(this.txbNumber.Text, out Nr))
            {
                MessageBox.Show(NotANumber);
                return;
            }
            #endregion

            // Port is null until Open Port has been pressed. This group box is only enabled after
            // a successful Connect, and that keeps the button unusable before then.
            this.Port.FunctionSet((byte)Cen, (byte)Fnc, Nr, (byte)Val);
        }

        /// <summary>
        /// When the Get button is pressed. The function, and number are read from the GUI and the sent to the open port(if it is open).
        /// </summary>
        private void btnFunctionGet_Click(object sender, System.EventArgs e)
        {
            #region Get the settings from the GUI.
            int Cen = 0x01;
            int Fnc = this.cmbFunction.SelectedIndex + 1; 
            if(Fnc == 3) 
            { 
                Fnc = (int)Functions.TPKEY; 
            }
            int Nr;
            if (!int.TryParse(this.txbNumber.Text, out Nr))
            {
                MessageBox.Show(NotANumber);
                return;
            }
            #endregion

            this.Port.FunctionGet((byte)Cen, (byte)Fnc, Nr);
        }

        /// <summary>
        /// When the Log button is pressed. The function, number and value are read from the GUI and the sent to the open port(if it is open).
        /// </summary>
        private void btnFunctionLog_Click(object sender, System.EventArgs e)
        {
            #region Get the settings from the GUI.
            int Fnc = this.cmbFunction.SelectedIndex + 1; 
            if(Fnc == 3) 
            { 
                Fnc = (int)Functions.TPKEY; 
            }
            // Logs, at index 3, gives 4 here and is sent as LOGS. Any other entry keeps its mapped
            // code from above.
            if(Fnc == 4) 
            { 
                Fnc = (int)Functions.LOGS;
            }
            int Val;
            if (!int.TryParse(this.txbValue.Text, out Val))
            {
                MessageBox.Show(NotANumber);
                return;
            }
            #endregion

            this.Port.FunctionLog(Fnc, Val);
        }

        /// <summary>
        /// When the Form closes, the thread and port are closed too.
        /// </summary>
        private void FormBasic_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
	        // The same shutdown as Close Port, so the keep-alive thread does not keep running or
	        // write to the port after the form is gone. The port itself is not closed here.
	        if(this.AliveThread != null && this.AliveThread.IsAlive)
	        {
	            this.PortOpen = false;
	            this.AliveThread.Interrupt();
	            this.AliveThread.Join(1000);
	        }
        }
        #endregion

        #region *** Events from the library ***
        /// <summary>
        /// This event is raised when data was send by the unit. First control is done is the InvokeRequired property is set, when is this not the case the update method is called.
        /// When this property is set, this event calls it self, because the caller will be the Windows message pump thread for the form.
        /// For the explanation, please look at the InvokeRequired Property in the .NET-Framework manual
        /// </summary>
        /// <param name="Sender">The port from where the data is sent. (Not used in this demo-program)</param>
        /// <param name="cen">The building/home number.</param>
        /// <param name="Fnc">The function.</param>
        /// <param name="Nr">The function number.</param>
        /// <param name="data">The data probably contains the answer to a command (Get, Log,...). This paramater can contain multiple commands.</param>
        private void Port_Report(Cyladex.Tds_Port Sender, int cen, int Fnc, int Nr, byte[] data)
        {
            UpdateGUI(Sender, cen, Fnc, Nr, data);
        }

        /// <summary>
        /// This method puts data received by the unit in the listbox. 
        /// For Leran asynchonous programming look at InvokeRequired Property, EventHandler Dictionary and BeginInvoke. In The 
        /// .NET-Framework manual there is more information about this properties.
        /// </summary>
        /// <param name="cen">The building/home number.</param>
        private void UpdateGUI(Cyladex.Tds_Port Sender, int cen, int Fnc, int Nr, byte[] data)
        {
            // Library events can arrive on a non-UI thread, so the call is re-posted to the form's
            // thread with BeginInvoke; the second pass finds InvokeRequired false and updates the
            // listbox directly.
            if (this.InvokeRequired)
            {
                Cyladex.ExtReportEventHandler x = new ExtReportEventHandler(UpdateGUI);
                this.BeginInvoke(x, new object[]{Sender, cen, Fnc, Nr, data});
                return;
            }
            // Each data byte is written in decimal followed by a semicolon, so bytes 1 and 255
            // give "Val = 1;255;". An empty array leaves just "Val = ".
            String s = "Cen = " + cen + ", Fnc = " + Fnc + ", Nr = " + Nr + ", Val = ";
            for(int i = 0; i < data.Length; i++)
            {
                s = s + data[i] + ";";
            }
            this.lsbReceivedData.Items.Add(s);
        }

        /// <summary>
        /// This event is raised when the port is closes. First control is done is the InvokeRequired property is set, when is this not the case the 
        /// update the listbox, enable/disable buttons and stups the alive thread.
        /// When this property is set, this event calls it self, because the caller will be the Windows message pump thread for the form. For the explanation, please look at the InvokeRequired Property in the .NET-Framework manual
        /// </summary>
        private void Port_PortClosed() 
        {
	        if(this.InvokeRequired)
	        {
	            Cyladex.PortClosedHandler x = new PortClosedHandler(Port_PortClosed);
		        this.BeginInvoke(x, new object[]{});
		        return;
	        }
	        this.lsbReceivedData.Items.Add("Port Is closed");
	        
	        // This can run after Close Port has already stopped the thread, and the IsAlive check
	        // makes that second pass a no-op.
	        if(this.AliveThread != null && this.AliveThread.IsAlive)
	        {
	            this.PortOpen = false;
	            // The function buttons are disabled here only while the keep-alive thread is still
	            // running. Close Port disables them in its own handler.
	            this.grbFunctionSettings.Enabled = false;
	            this.AliveThread.Interrupt();
	            this.AliveThread.Join(1000);
	        }
        }


        private void Port_LogReport(Cyladex.Tds_Port sender, string log)
        {
            if (this.InvokeRequired)
            {
                Cyladex.LogReportEventHandler x = new LogReportEventHandler(Port_LogReport);
                this.BeginInvoke(x, new object[] { sender, log });
                return;
            }
            this.lsbReceivedData.Items.Add(log);

        }
        #endregion
        #region *** Function for Generating Guard time ***

        /// <summary>
        /// This method sends every 5 seconds guard time over the port.
        /// For Leran asynchonous programming look at Safe Thread Syncronisation in the .NET-Framework manual.
        /// </summary>
        private void KeepAlive()
		{
	        // Runs on the worker thread started when Connect succeeds; the loop ends once PortOpen
	        // is cleared by close, form closing or the PortClosed event. An Interrupt cuts the
	        // five-second sleep short, and the PortOpen check after it stops a final KeepAlive
	        // from being sent on a port that is being closed.
	        while(this.PortOpen)
	        {
	            try
	            {
		            // Wait 5 seconds
	                Thread.Sleep(5000);
	            }catch(System.Threading.ThreadInterruptedException)
	            {
	            }
	            if(this.PortOpen)
	            {
	                this.Port.KeepAlive();
	            }
	        }
}
        #endregion

        private void btnTest_Click(object sender, EventArgs e)
        {
            // Only fills in the address text; no connection is made.
            txbIpAdres.Text = "192.168.0.80";
        }

    }
}
