namespace PrivaTor
{
    partial class frmMain
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.grpChannel = new System.Windows.Forms.GroupBox();
            this.lbChlType = new System.Windows.Forms.Label();
            this.cmbChlType = new System.Windows.Forms.ComboBox();
            this.lbPort = new System.Windows.Forms.Label();
            this.cmbPort = new System.Windows.Forms.ComboBox();
            this.lbBaudRate = new System.Windows.Forms.Label();
            this.cmbBaudRate = new System.Windows.Forms.ComboBox();
            this.lbParity = new System.Windows.Forms.Label();
            this.cmbParity = new System.Windows.Forms.ComboBox();
            this.lbDataBits = new System.Windows.Forms.Label();
            this.cmbDataBits = new System.Windows.Forms.ComboBox();
            this.lbStopBits = new System.Windows.Forms.Label();
            this.cmbStopBits = new System.Windows.Forms.ComboBox();
            this.lbServerIP = new System.Windows.Forms.Label();
            this.txtServerIP = new System.Windows.Forms.TextBox();
            this.lbServerPort = new System.Windows.Forms.Label();
            this.edtServerPort = new System.Windows.Forms.NumericUpDown();
            this.btnOpen = new System.Windows.Forms.Button();
            this.lbDevAddr = new System.Windows.Forms.Label();
            this.edtDevAddr = new System.Windows.Forms.NumericUpDown();
            this.lbModel = new System.Windows.Forms.Label();
            this.cmbModel = new System.Windows.Forms.ComboBox();
            this.lstParam = new System.Windows.Forms.ListBox();
            this.pnlEditor = new System.Windows.Forms.Panel();
            this.txtLog = new System.Windows.Forms.TextBox();
            this.grpChannel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.edtServerPort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edtDevAddr)).BeginInit();
            this.SuspendLayout();
            // 
            // grpChannel
            // 
            this.grpChannel.Controls.Add(this.lbChlType);
            this.grpChannel.Controls.Add(this.cmbChlType);
            this.grpChannel.Controls.Add(this.lbPort);
            this.grpChannel.Controls.Add(this.cmbPort);
            this.grpChannel.Controls.Add(this.lbBaudRate);
            this.grpChannel.Controls.Add(this.cmbBaudRate);
            this.grpChannel.Controls.Add(this.lbParity);
            this.grpChannel.Controls.Add(this.cmbParity);
            this.grpChannel.Controls.Add(this.lbDataBits);
            this.grpChannel.Controls.Add(this.cmbDataBits);
            this.grpChannel.Controls.Add(this.lbStopBits);
            this.grpChannel.Controls.Add(this.cmbStopBits);
            this.grpChannel.Controls.Add(this.lbServerIP);
            this.grpChannel.Controls.Add(this.txtServerIP);
            this.grpChannel.Controls.Add(this.lbServerPort);
            this.grpChannel.Controls.Add(this.edtServerPort);
            this.grpChannel.Location = new System.Drawing.Point(12, 12);
            this.grpChannel.Name = "grpChannel";
            this.grpChannel.Size = new System.Drawing.Size(300, 242);
            this.grpChannel.TabIndex = 0;
            this.grpChannel.TabStop = false;
            this.grpChannel.Text = "Channel";
            // 
            // lbChlType
            // 
            this.lbChlType.AutoSize = true;
            this.lbChlType.Location = new System.Drawing.Point(10, 26);
            this.lbChlType.Name = "lbChlType";
            this.lbChlType.TabIndex = 1;
            this.lbChlType.Text = "Channel";
            // 
            // cmbChlType
            // 
            this.cmbChlType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbChlType.Location = new System.Drawing.Point(100, 22);
            this.cmbChlType.Name = "cmbChlType";
            this.cmbChlType.Size = new System.Drawing.Size(180, 21);
            this.cmbChlType.TabIndex = 2;
            // 
            // lbPort
            // 
            this.lbPort.AutoSize = true;
            this.lbPort.Location = new System.Drawing.Point(10, 53);
            this.lbPort.Name = "lbPort";
            this.lbPort.TabIndex = 3;
            this.lbPort.Text = "Port";
            // 
            // cmbPort
            // 
            this.cmbPort.Location = new System.Drawing.Point(100, 49);
            this.cmbPort.Name = "cmbPort";
            this.cmbPort.Size = new System.Drawing.Size(180, 21);
            this.cmbPort.TabIndex = 4;
            // 
            // lbBaudRate
            // 
            this.lbBaudRate.AutoSize = true;
            this.lbBaudRate.Location = new System.Drawing.Point(10, 80);
            this.lbBaudRate.Name = "lbBaudRate";
            this.lbBaudRate.TabIndex = 5;
            this.lbBaudRate.Text = "Baud rate";
            // 
            // cmbBaudRate
            // 
            this.cmbBaudRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBaudRate.Items.AddRange(new object[] {
            "1200",
            "2400",
            "4800",
            "9600",
            "19200",
            "38400",
            "57600",
            "115200"});
            this.cmbBaudRate.Location = new System.Drawing.Point(100, 76);
            this.cmbBaudRate.Name = "cmbBaudRate";
            this.cmbBaudRate.Size = new System.Drawing.Size(180, 21);
            this.cmbBaudRate.TabIndex = 6;
            // 
            // lbParity
            // 
            this.lbParity.AutoSize = true;
            this.lbParity.Location = new System.Drawing.Point(10, 107);
            this.lbParity.Name = "lbParity";
            this.lbParity.TabIndex = 7;
            this.lbParity.Text = "Parity";
            // 
            // cmbParity
            // 
            this.cmbParity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbParity.Location = new System.Drawing.Point(100, 103);
            this.cmbParity.Name = "cmbParity";
            this.cmbParity.Size = new System.Drawing.Size(180, 21);
            this.cmbParity.TabIndex = 8;
            // 
            // lbDataBits
            // 
            this.lbDataBits.AutoSize = true;
            this.lbDataBits.Location = new System.Drawing.Point(10, 134);
            this.lbDataBits.Name = "lbDataBits";
            this.lbDataBits.TabIndex = 9;
            this.lbDataBits.Text = "Data bits";
            // 
            // cmbDataBits
            // 
            this.cmbDataBits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDataBits.Items.AddRange(new object[] {
            "7",
            "8"});
            this.cmbDataBits.Location = new System.Drawing.Point(100, 130);
            this.cmbDataBits.Name = "cmbDataBits";
            this.cmbDataBits.Size = new System.Drawing.Size(180, 21);
            this.cmbDataBits.TabIndex = 10;
            // 
            // lbStopBits
            // 
            this.lbStopBits.AutoSize = true;
            this.lbStopBits.Location = new System.Drawing.Point(10, 161);
            this.lbStopBits.Name = "lbStopBits";
            this.lbStopBits.TabIndex = 11;
            this.lbStopBits.Text = "Stop bits";
            // 
            // cmbStopBits
            // 
            this.cmbStopBits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbStopBits.Items.AddRange(new object[] {
            "1",
            "2"});
            this.cmbStopBits.Location = new System.Drawing.Point(100, 157);
            this.cmbStopBits.Name = "cmbStopBits";
            this.cmbStopBits.Size = new System.Drawing.Size(180, 21);
            this.cmbStopBits.TabIndex = 12;
            // 
            // lbServerIP
            // 
            this.lbServerIP.AutoSize = true;
            this.lbServerIP.Location = new System.Drawing.Point(10, 188);
            this.lbServerIP.Name = "lbServerIP";
            this.lbServerIP.TabIndex = 13;
            this.lbServerIP.Text = "IP";
            // 
            // txtServerIP
            // 
            this.txtServerIP.Location = new System.Drawing.Point(100, 184);
            this.txtServerIP.Name = "txtServerIP";
            this.txtServerIP.Size = new System.Drawing.Size(180, 21);
            this.txtServerIP.TabIndex = 14;
            this.txtServerIP.Text = "127.0.0.1";
            // 
            // lbServerPort
            // 
            this.lbServerPort.AutoSize = true;
            this.lbServerPort.Location = new System.Drawing.Point(10, 215);
            this.lbServerPort.Name = "lbServerPort";
            this.lbServerPort.TabIndex = 15;
            this.lbServerPort.Text = "TCP port";
            // 
            // edtServerPort
            // 
            this.edtServerPort.Location = new System.Drawing.Point(100, 211);
            this.edtServerPort.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.edtServerPort.Value = new decimal(new int[] {
            502,
            0,
            0,
            0});
            this.edtServerPort.Name = "edtServerPort";
            this.edtServerPort.Size = new System.Drawing.Size(180, 21);
            this.edtServerPort.TabIndex = 16;
            // 
            // btnOpen
            // 
            this.btnOpen.Location = new System.Drawing.Point(12, 262);
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new System.Drawing.Size(90, 25);
            this.btnOpen.TabIndex = 17;
            this.btnOpen.Text = "Open";
            this.btnOpen.UseVisualStyleBackColor = true;
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
            // 
            // lbDevAddr
            // 
            this.lbDevAddr.AutoSize = true;
            this.lbDevAddr.Location = new System.Drawing.Point(130, 267);
            this.lbDevAddr.Name = "lbDevAddr";
            this.lbDevAddr.TabIndex = 18;
            this.lbDevAddr.Text = "Address";
            // 
            // edtDevAddr
            // 
            this.edtDevAddr.Location = new System.Drawing.Point(212, 264);
            this.edtDevAddr.Maximum = new decimal(new int[] {
            247,
            0,
            0,
            0});
            this.edtDevAddr.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.edtDevAddr.Name = "edtDevAddr";
            this.edtDevAddr.Size = new System.Drawing.Size(100, 21);
            this.edtDevAddr.TabIndex = 19;
            this.edtDevAddr.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // lbModel
            // 
            this.lbModel.AutoSize = true;
            this.lbModel.Location = new System.Drawing.Point(12, 302);
            this.lbModel.Name = "lbModel";
            this.lbModel.TabIndex = 20;
            this.lbModel.Text = "Model";
            // 
            // cmbModel
            // 
            this.cmbModel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbModel.Location = new System.Drawing.Point(80, 298);
            this.cmbModel.Name = "cmbModel";
            this.cmbModel.Size = new System.Drawing.Size(232, 21);
            this.cmbModel.TabIndex = 21;
            this.cmbModel.SelectedIndexChanged += new System.EventHandler(this.cmbModel_SelectedIndexChanged);
            // 
            // lstParam
            // 
            this.lstParam.Location = new System.Drawing.Point(12, 328);
            this.lstParam.Name = "lstParam";
            this.lstParam.Size = new System.Drawing.Size(300, 184);
            this.lstParam.TabIndex = 22;
            this.lstParam.SelectedIndexChanged += new System.EventHandler(this.lstParam_SelectedIndexChanged);
            // 
            // pnlEditor
            // 
            this.pnlEditor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlEditor.Location = new System.Drawing.Point(324, 18);
            this.pnlEditor.Name = "pnlEditor";
            this.pnlEditor.Size = new System.Drawing.Size(624, 494);
            this.pnlEditor.TabIndex = 23;
            // 
            // txtLog
            // 
            this.txtLog.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, 9F);
            this.txtLog.Location = new System.Drawing.Point(12, 520);
            this.txtLog.Multiline = true;
            this.txtLog.Name = "txtLog";
            this.txtLog.ReadOnly = true;
            this.txtLog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtLog.Size = new System.Drawing.Size(936, 128);
            this.txtLog.TabIndex = 24;
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(960, 660);
            this.Controls.Add(this.txtLog);
            this.Controls.Add(this.pnlEditor);
            this.Controls.Add(this.lstParam);
            this.Controls.Add(this.cmbModel);
            this.Controls.Add(this.lbModel);
            this.Controls.Add(this.edtDevAddr);
            this.Controls.Add(this.lbDevAddr);
            this.Controls.Add(this.btnOpen);
            this.Controls.Add(this.grpChannel);
            this.Name = "frmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "PrivaTor";
            this.grpChannel.ResumeLayout(false);
            this.grpChannel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.edtServerPort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edtDevAddr)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.GroupBox grpChannel;
        private System.Windows.Forms.Label lbChlType;
        private System.Windows.Forms.ComboBox cmbChlType;
        private System.Windows.Forms.Label lbPort;
        private System.Windows.Forms.ComboBox cmbPort;
        private System.Windows.Forms.Label lbBaudRate;
        private System.Windows.Forms.ComboBox cmbBaudRate;
        private System.Windows.Forms.Label lbParity;
        private System.Windows.Forms.ComboBox cmbParity;
        private System.Windows.Forms.Label lbDataBits;
        private System.Windows.Forms.ComboBox cmbDataBits;
        private System.Windows.Forms.Label lbStopBits;
        private System.Windows.Forms.ComboBox cmbStopBits;
        private System.Windows.Forms.Label lbServerIP;
        private System.Windows.Forms.TextBox txtServerIP;
        private System.Windows.Forms.Label lbServerPort;
        private System.Windows.Forms.NumericUpDown edtServerPort;
        private System.Windows.Forms.Button btnOpen;
        private System.Windows.Forms.Label lbDevAddr;
        private System.Windows.Forms.NumericUpDown edtDevAddr;
        private System.Windows.Forms.Label lbModel;
        private System.Windows.Forms.ComboBox cmbModel;
        private System.Windows.Forms.ListBox lstParam;
        private System.Windows.Forms.Panel pnlEditor;
        private System.Windows.Forms.TextBox txtLog;
    }
}
