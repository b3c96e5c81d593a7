namespace TdsSocket
{
    partial class FormDynamicMessage
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormDynamicMessage));
            this.grbConnection = new System.Windows.Forms.GroupBox();
            this.grbEthernet = new System.Windows.Forms.GroupBox();
            this.txbPortNumberB = new System.Windows.Forms.TextBox();
            this.txbIpAddressB = new System.Windows.Forms.TextBox();
            this.txbPortNumberA = new System.Windows.Forms.TextBox();
            this.lblMICROSB = new System.Windows.Forms.Label();
            this.txbIpAddressA = new System.Windows.Forms.TextBox();
            this.lblMICROSA = new System.Windows.Forms.Label();
            this.lblPortNumber = new System.Windows.Forms.Label();
            this.lblIpAddress = new System.Windows.Forms.Label();
            this.grbMessageSettings = new System.Windows.Forms.GroupBox();
            this.chbAscii = new System.Windows.Forms.CheckBox();
            this.txbBusAddress = new System.Windows.Forms.TextBox();
            this.lblBusAddress = new System.Windows.Forms.Label();
            this.btnBOTH = new System.Windows.Forms.Button();
            this.btnMICROSB = new System.Windows.Forms.Button();
            this.btnMICROSA = new System.Windows.Forms.Button();
            this.txbInterfacAddress = new System.Windows.Forms.TextBox();
            this.lblInterfaceAddress = new System.Windows.Forms.Label();
            this.txbLine2 = new System.Windows.Forms.TextBox();
            this.txbLine1 = new System.Windows.Forms.TextBox();
            this.lblLine2 = new System.Windows.Forms.Label();
            this.lblLine1 = new System.Windows.Forms.Label();
            this.chbMessage = new System.Windows.Forms.CheckBox();
            this.grbConnection.SuspendLayout();
            this.grbEthernet.SuspendLayout();
            this.grbMessageSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // grbConnection
            // 
            this.grbConnection.Controls.Add(this.grbEthernet);
            this.grbConnection.Location = new System.Drawing.Point(12, 14);
            this.grbConnection.Name = "grbConnection";
            this.grbConnection.Size = new System.Drawing.Size(394, 122);
            this.grbConnection.TabIndex = 0;
            this.grbConnection.TabStop = false;
            this.grbConnection.Text = "Connection Settings:";
            // 
            // grbEthernet
            // 
            this.grbEthernet.Controls.Add(this.txbPortNumberB);
            this.grbEthernet.Controls.Add(this.txbIpAddressB);
            this.grbEthernet.Controls.Add(this.txbPortNumberA);
            this.grbEthernet.Controls.Add(this.lblMICROSB);
            this.grbEthernet.Controls.Add(this.txbIpAddressA);
            this.grbEthernet.Controls.Add(this.lblMICROSA);
            this.grbEthernet.Controls.Add(this.lblPortNumber);
            this.grbEthernet.Controls.Add(this.lblIpAddress);
            this.grbEthernet.Location = new System.Drawing.Point(9, 19);
            this.grbEthernet.Name = "grbEthernet";
            this.grbEthernet.Size = new System.Drawing.Size(376, 92);
            this.grbEthernet.TabIndex = 11;
            this.grbEthernet.TabStop = false;
            this.grbEthernet.Text = "Ethernet connections";
            // 
            // txbPortNumberB
            // 
            this.txbPortNumberB.Location = new System.Drawing.Point(255, 60);
            this.txbPortNumberB.Name = "txbPortNumberB";
            this.txbPortNumberB.Size = new System.Drawing.Size(115, 20);
            this.txbPortNumberB.TabIndex = 7;
            this.txbPortNumberB.Text = "55957";
            // 
            // txbIpAddressB
            // 
            this.txbIpAddressB.Location = new System.Drawing.Point(134, 60);
            this.txbIpAddressB.Name = "txbIpAddressB";
            this.txbIpAddressB.Size = new System.Drawing.Size(115, 20);
            this.txbIpAddressB.TabIndex = 6;
            this.txbIpAddressB.Text = "192.168.0.81";
            // 
            // txbPortNumberA
            // 
            this.txbPortNumberA.Location = new System.Drawing.Point(255, 37);
            this.txbPortNumberA.Name = "txbPortNumberA";
            this.txbPortNumberA.Size = new System.Drawing.Size(115, 20);
            this.txbPortNumberA.TabIndex = 3;
            this.txbPortNumberA.Text = "55957";
            // 
            // lblMICROSB
            // 
            this.lblMICROSB.AutoSize = true;
            this.lblMICROSB.Location = new System.Drawing.Point(6, 63);
            this.lblMICROSB.Name = "lblMICROSB";
            this.lblMICROSB.Size = new System.Drawing.Size(62, 13);
            this.lblMICROSB.TabIndex = 8;
            this.lblMICROSB.Text = "MICROS B:";
            // 
            // txbIpAddressA
            // 
            this.txbIpAddressA.Location = new System.Drawing.Point(134, 35);
            this.txbIpAddressA.Name = "txbIpAddressA";
            this.txbIpAddressA.Size = new System.Drawing.Size(115, 20);
            this.txbIpAddressA.TabIndex = 2;
            this.txbIpAddressA.Text = "192.168.0.80";
            // 
            // lblMICROSA
            // 
            this.lblMICROSA.AutoSize = true;
            this.lblMICROSA.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMICROSA.Location = new System.Drawing.Point(6, 38);
            this.lblMICROSA.Name = "lblMICROSA";
            this.lblMICROSA.Size = new System.Drawing.Size(62, 13);
            this.lblMICROSA.TabIndex = 5;
            this.lblMICROSA.Text = "MICROS A:";
            // 
            // lblPortNumber
            // 
            this.lblPortNumber.AutoSize = true;
            this.lblPortNumber.Location = new System.Drawing.Point(252, 16);
            this.lblPortNumber.Name = "lblPortNumber";
            this.lblPortNumber.Size = new System.Drawing.Size(67, 13);
            this.lblPortNumber.TabIndex = 1;
            this.lblPortNumber.Text = "Port number:";
            // 
            // lblIpAddress
            // 
            this.lblIpAddress.AutoSize = true;
            this.lblIpAddress.Location = new System.Drawing.Point(131, 16);
            this.lblIpAddress.Name = "lblIpAddress";
            this.lblIpAddress.Size = new System.Drawing.Size(60, 13);
            this.lblIpAddress.TabIndex = 0;
            this.lblIpAddress.Text = "IP address:";
            // 
            // grbMessageSettings
            // 
            this.grbMessageSettings.Controls.Add(this.chbMessage);
            this.grbMessageSettings.Controls.Add(this.chbAscii);
            this.grbMessageSettings.Controls.Add(this.txbBusAddress);
            this.grbMessageSettings.Controls.Add(this.lblBusAddress);
            this.grbMessageSettings.Controls.Add(this.btnBOTH);
            this.grbMessageSettings.Controls.Add(this.btnMICROSB);
            this.grbMessageSettings.Controls.Add(this.btnMICROSA);
            this.grbMessageSettings.Controls.Add(this.txbInterfacAddress);
            this.grbMessageSettings.Controls.Add(this.lblInterfaceAddress);
            this.grbMessageSettings.Controls.Add(this.txbLine2);
            this.grbMessageSettings.Controls.Add(this.txbLine1);
            this.grbMessageSettings.Controls.Add(this.lblLine2);
            this.grbMessageSettings.Controls.Add(this.lblLine1);
            this.grbMessageSettings.Location = new System.Drawing.Point(12, 142);
            this.grbMessageSettings.Name = "grbMessageSettings";
            this.grbMessageSettings.Size = new System.Drawing.Size(394, 268);
            this.grbMessageSettings.TabIndex = 1;
            this.grbMessageSettings.TabStop = false;
            this.grbMessageSettings.Text = "Message Settings";
            // 
            // chbAscii
            // 
            this.chbAscii.AutoSize = true;
            this.chbAscii.Checked = true;
            this.chbAscii.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbAscii.Location = new System.Drawing.Point(9, 106);
            this.chbAscii.Name = "chbAscii";
            this.chbAscii.Size = new System.Drawing.Size(53, 17);
            this.chbAscii.TabIndex = 14;
            this.chbAscii.Text = "ASCII";
            this.chbAscii.UseVisualStyleBackColor = true;
            // 
            // txbBusAddress
            // 
            this.txbBusAddress.Location = new System.Drawing.Point(191, 19);
            this.txbBusAddress.MaxLength = 16;
            this.txbBusAddress.Name = "txbBusAddress";
            this.txbBusAddress.Size = new System.Drawing.Size(180, 20);
            this.txbBusAddress.TabIndex = 12;
            this.txbBusAddress.Text = "12";
            this.txbBusAddress.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lblBusAddress
            // 
            this.lblBusAddress.AutoSize = true;
            this.lblBusAddress.Location = new System.Drawing.Point(6, 22);
            this.lblBusAddress.Name = "lblBusAddress";
            this.lblBusAddress.Size = new System.Drawing.Size(125, 13);
            this.lblBusAddress.TabIndex = 11;
            this.lblBusAddress.Text = "Bus numbers (e.g. 1;2;1):";
            // 
            // btnBOTH
            // 
            this.btnBOTH.Location = new System.Drawing.Point(137, 223);
            this.btnBOTH.Name = "btnBOTH";
            this.btnBOTH.Size = new System.Drawing.Size(119, 29);
            this.btnBOTH.TabIndex = 10;
            this.btnBOTH.Text = "Send to A & B";
            this.btnBOTH.UseMnemonic = false;
            this.btnBOTH.UseVisualStyleBackColor = true;
            this.btnBOTH.Click += new System.EventHandler(this.btnBOTH_Click);
            // 
            // btnMICROSB
            // 
            this.btnMICROSB.Location = new System.Drawing.Point(266, 223);
            this.btnMICROSB.Name = "btnMICROSB";
            this.btnMICROSB.Size = new System.Drawing.Size(119, 29);
            this.btnMICROSB.TabIndex = 9;
            this.btnMICROSB.Text = "Send to MICROS B";
            this.btnMICROSB.UseVisualStyleBackColor = true;
            this.btnMICROSB.Click += new System.EventHandler(this.btnMICROSB_Click);
            // 
            // btnMICROSA
            // 
            this.btnMICROSA.Location = new System.Drawing.Point(6, 223);
            this.btnMICROSA.Name = "btnMICROSA";
            this.btnMICROSA.Size = new System.Drawing.Size(119, 29);
            this.btnMICROSA.TabIndex = 8;
            this.btnMICROSA.Text = "Send to MICROS A";
            this.btnMICROSA.UseVisualStyleBackColor = true;
            this.btnMICROSA.Click += new System.EventHandler(this.btnMICROSA_Click);
            // 
            // txbInterfacAddress
            // 
            this.txbInterfacAddress.Location = new System.Drawing.Point(191, 47);
            this.txbInterfacAddress.MaxLength = 16;
            this.txbInterfacAddress.Name = "txbInterfacAddress";
            this.txbInterfacAddress.Size = new System.Drawing.Size(180, 20);
            this.txbInterfacAddress.TabIndex = 7;
            this.txbInterfacAddress.Text = "12";
            this.txbInterfacAddress.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lblInterfaceAddress
            // 
            this.lblInterfaceAddress.AutoSize = true;
            this.lblInterfaceAddress.Location = new System.Drawing.Point(6, 50);
            this.lblInterfaceAddress.Name = "lblInterfaceAddress";
            this.lblInterfaceAddress.Size = new System.Drawing.Size(172, 13);
            this.lblInterfaceAddress.TabIndex = 5;
            this.lblInterfaceAddress.Text = "Interface addresses (e.g. 6;13;20) :";
            // 
            // txbLine2
            // 
            this.txbLine2.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txbLine2.Location = new System.Drawing.Point(119, 175);
            this.txbLine2.MaxLength = 16;
            this.txbLine2.Name = "txbLine2";
            this.txbLine2.Size = new System.Drawing.Size(252, 32);
            this.txbLine2.TabIndex = 4;
            // 
            // txbLine1
            // 
            this.txbLine1.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txbLine1.Location = new System.Drawing.Point(119, 132);
            this.txbLine1.MaxLength = 16;
            this.txbLine1.Name = "txbLine1";
            this.txbLine1.Size = new System.Drawing.Size(252, 32);
            this.txbLine1.TabIndex = 3;
            // 
            // lblLine2
            // 
            this.lblLine2.AutoSize = true;
            this.lblLine2.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLine2.Location = new System.Drawing.Point(36, 175);
            this.lblLine2.Name = "lblLine2";
            this.lblLine2.Size = new System.Drawing.Size(77, 26);
            this.lblLine2.TabIndex = 1;
            this.lblLine2.Text = "Line 2:";
            // 
            // lblLine1
            // 
            this.lblLine1.AutoSize = true;
            this.lblLine1.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLine1.Location = new System.Drawing.Point(36, 135);
            this.lblLine1.Name = "lblLine1";
            this.lblLine1.Size = new System.Drawing.Size(77, 26);
            this.lblLine1.TabIndex = 0;
            this.lblLine1.Text = "Line 1:";
            // 
            // chbMessage
            // 
            this.chbMessage.AutoSize = true;
            this.chbMessage.Checked = true;
            this.chbMessage.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbMessage.Location = new System.Drawing.Point(9, 83);
            this.chbMessage.Name = "chbMessage";
            this.chbMessage.Size = new System.Drawing.Size(69, 17);
            this.chbMessage.TabIndex = 15;
            this.chbMessage.Text = "Message";
            this.chbMessage.UseVisualStyleBackColor = true;
            // 
            // FormDynamicMessage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(417, 422);
            this.Controls.Add(this.grbMessageSettings);
            this.Controls.Add(this.grbConnection);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormDynamicMessage";
            this.Text = "TDS Socket Example";
            this.grbConnection.ResumeLayout(false);
            this.grbEthernet.ResumeLayout(false);
            this.grbEthernet.PerformLayout();
            this.grbMessageSettings.ResumeLayout(false);
            this.grbMessageSettings.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox grbConnection;
        private System.Windows.Forms.TextBox txbPortNumberA;
        private System.Windows.Forms.TextBox txbIpAddressA;
        private System.Windows.Forms.Label lblPortNumber;
        private System.Windows.Forms.Label lblIpAddress;
        private System.Windows.Forms.GroupBox grbMessageSettings;
        private System.Windows.Forms.Label lblInterfaceAddress;
        private System.Windows.Forms.TextBox txbLine2;
        private System.Windows.Forms.TextBox txbLine1;
        private System.Windows.Forms.Label lblLine2;
        private System.Windows.Forms.Label lblLine1;
        private System.Windows.Forms.TextBox txbInterfacAddress;
        private System.Windows.Forms.Label lblMICROSA;
        private System.Windows.Forms.Label lblMICROSB;
        private System.Windows.Forms.TextBox txbPortNumberB;
        private System.Windows.Forms.TextBox txbIpAddressB;
        private System.Windows.Forms.Button btnMICROSB;
        private System.Windows.Forms.Button btnMICROSA;
        private System.Windows.Forms.Button btnBOTH;
        private System.Windows.Forms.GroupBox grbEthernet;
        private System.Windows.Forms.TextBox txbBusAddress;
        private System.Windows.Forms.Label lblBusAddress;
        private bool Connecting;
        private System.Windows.Forms.CheckBox chbAscii;
        private System.Windows.Forms.CheckBox chbMessage;
    }
}
