/*
 * Shows one device parameter in a numeric box and lets the user read its value from the meter or
 * write it back. InitForm must run first: it fills the labels, places the box and unit label by
 * the name's length, sets the box range and enables the Read and Set buttons by the parameter's
 * access flags. Both actions take the device address from frmMain, stop silently when its port is
 * not open, and branch on whether the channel type is Mbus. Reading turns the reply text into a
 * number by the parameter's format and shows it. Setting encodes the box value, sends it and
 * reports the outcome in a hint message.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using DHTools;

namespace PrivaTor
{
    public class frmUpdValue : Form
    {
        /// <summary>
        /// Instance handed out by getClass. It is created on the first call and never cleared in
        /// this class.
        /// </summary>
        private static frmUpdValue m_frm;

        private System.ComponentModel.IContainer components = null;
        private Label lbName;
        private NumericUpDown edtValue;
        private Button btnReading;
        private Button btnSave;
        private Label lbUnit;
        private Label lbNote;

        /// <summary>
        /// Creates the form on first use and then returns that same instance. Every caller
        /// therefore shares its state, including the parameter from the most recent InitForm.
        /// </summary>
        public static frmUpdValue getClass()
        {
            if (m_frm == null)
            {
                m_frm = new frmUpdValue();
            }
            return m_frm;
        }

        /// <summary>
        /// These are assigned only in InitForm, so InitForm must run before either button handler.
        /// </summary>
        private CMeterDataDeal m_MeterDataDeal;
        private TDevParam currDevParam ;

        public frmUpdValue()
        {
            InitializeComponent();
        }

        public void InitForm(TDevParam DevParam)
        {
            lbName.Text = DevParam.Name.Replace(Cconfig.getStrText_1(30000), "");
            lbUnit.Text = DevParam.sUnits;
            Point pp = edtValue.Location;
            // Assumes about 8 pixels per character. A 5-character name at X 35 puts the box at X
            // 75, and the unit label follows 120 pixels further right.
            pp.X = lbName.Location.X + lbName.Text.Length*8;
            edtValue.Location = pp;
            pp = lbUnit.Location;
            pp.X = edtValue.Location.X + 120;
            lbUnit.Location = pp;
            // The box clamps its value into this range. The designer values (1 to 10000) apply
            // only until this runs.
            edtValue.Minimum = DevParam.minRange;
            edtValue.Maximum = DevParam.maxRange;
            // Controls[1] is the NumericUpDown's inner edit field. Blanking it keeps an earlier
            // reading from showing for the new parameter.
            edtValue.Controls[1].Text = "";
            currDevParam = DevParam;
            lbNote.Text = Cconfig.gs_MeterParam.NoteName;
            // Read-only alone enables only Read and locks the box. Write-only alone enables only
            // Set. Any other mix, both flags or neither, enables everything.
            if (DevParam.ReadOnly && !DevParam.WriteOnly)
            {
                btnReading.Enabled = true;
                btnSave.Enabled = false;
                edtValue.Enabled = false;
            }
            else if (!DevParam.ReadOnly && DevParam.WriteOnly)
            {
                btnReading.Enabled = false;
                btnSave.Enabled = true;
                edtValue.Enabled = true;
            }
            else
            {//读写相同
                btnReading.Enabled = true;
                btnSave.Enabled = true;
                edtValue.Enabled = true;
            }
            m_MeterDataDeal = CMeterDataDeal.getClass();
        }

        /// <summary>
        /// Reads currDevParam from the device at the address frmMain reports and writes the result
        /// as text into the box's edit field. Every failure ends in a message and leaves the box
        /// unchanged.
        /// </summary>
        private void ReadMeterParam()
        {
            try
            {
                if (!frmMain.getClass().isComOpened())
                    return;
                uint Val ;
                string mystr = "";
                byte addr = frmMain.getClass().getDevAddr();

                // When the parameter name contains one configured text and the selected model
                // equals another, a fixed command goes through Crc16.getCrc16_modbus_Buf and is
                // sent before the read. Its reply length is not checked.
                if (currDevParam.Name.Trim().IndexOf(Cconfig.getStrText_1(30001)) > -1
                    && frmMain.getClass().SelectedModel == Cconfig.getStrText_1(30002))
                {
                    byte[] buff = { addr, 0xAA, 0xDD, 0x20, 0xB1, 0x25, 0xA6, 0x55, 0x55 };
                    byte valueLen = 0;
                    buff = Crc16.getCrc16_modbus_Buf(buff, (uint)buff.Length);
                    CMeterDataDeal.getClass().SendCommand(addr, buff, ref valueLen);
                }
                // The Mbus path reads raw text and converts it by parameter name. A failed read
                // and a failed conversion show the same error.
                if (m_MeterDataDeal.m_CommChanel.ChlType == EChlType.Mbus)
                {
                    bool bReaded = m_MeterDataDeal.ReadMbusMeterParam(addr, currDevParam, ref mystr);
                    if (!bReaded)
                    {
                        CToolunit.showMessHintError(Cconfig.getStrText_1(30005));
                        return;
                    }
                    string sval = "";
                    bool bconved = CMbusConverter.ValueIntoString(currDevParam.Name, mystr, ref sval);
                    if (!bconved)
                    {
                        CToolunit.showMessHintError(Cconfig.getStrText_1(30005));
                        return;
                    }
                    edtValue.Controls[1].Text = sval;
                }
                else
                {
                    //非mbus通道
                    bool isReaded = m_MeterDataDeal.ReadMeterParam(addr, currDevParam, ref mystr);
                    // Every format branch must leave a uint in Val. Text that does not parse
                    // throws, and the catch below shows the exception message.
                    if (isReaded)
                    {
                        if (currDevParam.Format == (byte)EFormat.FM_4S1)
                        {
                            // The float is formatted with a configured format string before
                            // Convert.ToUInt32. If that string leaves a fraction or sign, the
                            // conversion throws.
                            mystr = float.Parse(mystr).ToString(Cconfig.getStrText_1(30007));
                            Val = Convert.ToUInt32(mystr);
                        }
                        else if (currDevParam.Format == (byte)EFormat.FM_U4)
                        {
                            mystr = uint.Parse(mystr).ToString(Cconfig.getStrText_1(30007));
                            Val = Convert.ToUInt32(mystr);
                        }
                        else if (currDevParam.Format == (byte)EFormat.FM_SDate)
                        {//按年月日存储
                            // The dashes are removed and the digits parsed as hex. For example,
                            // "12-34" becomes "1234", which is 0x1234 = 4660, and that is
                            // formatted in turn.
                            mystr = Convert.ToUInt16((mystr.Replace("-", "")), 16).ToString(Cconfig.getStrText_1(30007));
                            Val = Convert.ToUInt32(mystr);
                        }
                        else if (currDevParam.Format == (byte)EFormat.FM_HEX)
                        {//按16进制显示  大端存储
                            // Spaces are removed and each pair of hex digits becomes one byte.
                            // With an odd digit count, the last digit is dropped because nByte is
                            // Length / 2.
                            string sval = mystr.Replace(" ", "");
                            int nByte = sval.Length / 2;
                            byte[] bval = new byte[nByte];
                            char[] bstr = new char[2];
                            int strIndex = 0;
                            for (int i = 0; i < nByte; i++)
                            {
                                bstr[0] = sval[strIndex++];
                                bstr[1] = sval[strIndex++];
                                bval[i] = Convert.ToByte(new string(bstr), 16);
                            }
                            // Bytes are combined big-endian: "01 02" gives 0x0102 = 258. With more
                            // than four bytes, only the last four remain after the shifts.
                            Val = 0;
                           for(int i=0;i<nByte;i++)
                            {
                                Val <<= 8;
                                Val += bval[i];
                            }
                        }
                        else
                        {
                            mystr = float.Parse(mystr).ToString(Cconfig.getStrText_1(30007));
                            Val = Convert.ToUInt32(mystr);
                        }
                        // The range is widened so a zero reading fits even when minRange is above
                        // zero.
                        if (Val == 0)
                            edtValue.Minimum = 0;
                        // For the year-named parameter, a prefix text is chosen by the number of
                        // digits. Val 5 takes text 30008 and Val 42 takes 30009, up to seven
                        // digits. Values of eight or more digits are shown bare.
                        if (lbName.Text == Cconfig.getStrText_1(30006))
                        {//年
                            if (Val < 10)
                            {
                                edtValue.Controls[1].Text = Cconfig.getStrText_1(30008) + Convert.ToString(Val);
                            }
                            else if (Val < 100)
                            {
                                edtValue.Controls[1].Text = Cconfig.getStrText_1(30009) + Convert.ToString(Val);
                            }
                            else if (Val < 1000)
                            {
                                edtValue.Controls[1].Text = Cconfig.getStrText_1(30010) + Convert.ToString(Val);
                            }
                            else if (Val < 10000)
                            {
                                edtValue.Controls[1].Text = Cconfig.getStrText_1(30011) + Convert.ToString(Val);
                            }
                            else if (Val < 100000)
                            {
                                edtValue.Controls[1].Text = Cconfig.getStrText_1(30012) + Convert.ToString(Val);
                            }
                            else if (Val < 1000000)
                            {
                                edtValue.Controls[1].Text = Cconfig.getStrText_1(30013) + Convert.ToString(Val);
                            }
                            else if (Val < 10000000)
                            {
                                edtValue.Controls[1].Text = Cconfig.getStrText_1(30014) + Convert.ToString(Val);
                            }
                            else
                            {
                                edtValue.Controls[1].Text = Convert.ToString(Val);
                            }
                        }
                        else if (lbName.Text == Cconfig.getStrText_1(30015))
                        {//月
                            if (Val < 10)
                            {
                                edtValue.Controls[1].Text = Cconfig.getStrText_1(30012) + Convert.ToString(Val);
                            }
                            else if (Val < 100)
                            {
                                edtValue.Controls[1].Text = Cconfig.getStrText_1(30013) + Convert.ToString(Val);
                            }
                            else if (Val < 1000)
                            {
                                edtValue.Controls[1].Text = Cconfig.getStrText_1(30014) + Convert.ToString(Val);
                            }
                            else
                            {
                                edtValue.Controls[1].Text = Convert.ToString(Val);
                            }
                        }
                        else
                        {
                            edtValue.Controls[1].Text = Convert.ToString(Val);
                        }
                    }
                    else
                        CToolunit.showMessHintError(Cconfig.getStrText_1(30005));
                }

            }
            catch (Exception ex)
            {
                // This also catches parse and conversion exceptions from the format branches,
                // showing only their message.
                CToolunit.showMessHintError(ex.Message);
            }
        }

        #region "模态"
        private void btnReading_Click(object sender, EventArgs e)
        {
            ReadMeterParam();
        }
        /// <summary>
        /// The value is encoded as text according to the parameter's format: decimal, or hex for
        /// FM_HEX, whose text the encoder reads as hex. The result is null when the encoder gives
        /// none.
        /// </summary>
        private byte[] getDataBuf()
        {
            // The cast to uint drops any fraction. "X" gives uppercase hex without leading zeros,
            // so 255 becomes "FF".
            string val = currDevParam.Format == (int)EFormat.FM_HEX ? ((uint)edtValue.Value).ToString("X") : edtValue.Value.ToString();

            return CModBusProtocol.getDataFormatBuf(currDevParam.Format, val);
        }
        /// <summary>
        /// Writes the box value to the device at the address from frmMain. On a non-Mbus channel
        /// with locking enabled, the device password must read and check correctly first. Any
        /// exception is shown as an error message.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                if (!frmMain.getClass().isComOpened())
                    return;
                byte addr = frmMain.getClass().getDevAddr();
                if (string.IsNullOrEmpty(edtValue.Value.ToString()))
                    return;
                if (m_MeterDataDeal.m_CommChanel.ChlType == EChlType.Mbus)
                {
                }
                else
                {//非mbus通道
                    // The password is read back from the device and checked against the lock
                    // setting. A failed read and a failed check each stop the write with their own
                    // message.
                    if (Cconfig.gs_MeterParam.LockEn != 0x00)
                    {
                        byte[] mbytes = Cconfig.ReadPWD(addr);

                        if (mbytes == null)
                        {
                            CToolunit.showMessHintError(Cconfig.getStrText_1(30019));
                            return;
                        }
                        if (!Cconfig.CheckPWD(addr, mbytes, Cconfig.gs_MeterParam.LockEn))
                        {
                            CToolunit.showMessHintError(Cconfig.getStrText_1(30020));
                            return;
                        }
                    }
                    //编码序列号提前
                    if (currDevParam.Name.Trim().IndexOf(Cconfig.getStrText_1(30001)) > -1
                        && frmMain.getClass().SelectedModel == Cconfig.getStrText_1(30002))
                    {
                        byte[] buff = { addr, 0xAA, 0xDD, 0x20, 0xB1, 0x25, 0xA6, 0x55, 0x55 };
                        byte valueLen = 0;
                        buff = Crc16.getCrc16_modbus_Buf(buff, (uint)buff.Length);
                        CMeterDataDeal.getClass().SendCommand(addr, buff, ref valueLen);
                    }

                }

                // This buffer is built for every channel type, but the Mbus branch replaces it
                // with its own encoding.
                byte[] buf = getDataBuf();

                if (m_MeterDataDeal.m_CommChanel.ChlType == EChlType.Mbus)
                {
                    // The box value goes out as decimal text. CMbusConverter turns it into item
                    // bytes by parameter name, then wraps those with the address into the frame
                    // that is sent.
                    string setName = currDevParam.Name;
                    string sval = edtValue.Value.ToString();
                    buf = CMbusConverter.SetNameConverToSetItemByte(setName, sval);
                    byte[] buff = CMbusConverter.SetNameConverToSendByte(currDevParam.Name, addr, buf);
                    bool bok = m_MeterDataDeal.SetMbusMeterParam_ini(addr, currDevParam, buff);
                    if (bok == true)
                    {
                        CToolunit.showMessHint(Cconfig.getStrText_1(30002));
                        return;
                    }
                    else
                    {
                        CToolunit.showMessHintWarning(Cconfig.getStrText_1(30003));
                        return;
                    }
                }
                else
                {
                    // Both outcomes are reported with hint messages and are not thrown.
                    bool isOk = m_MeterDataDeal.SetMeterParam(addr, currDevParam, buf);

                    if (isOk == true)
                    {
                        CToolunit.showMessHint(Cconfig.getStrText_1(30002));
                    }
                    else
                    {
                        CToolunit.showMessHintWarning(Cconfig.getStrText_1(30003));
                    }
                }
            }
            catch (Exception ex)
            {
                CToolunit.showMessHintError(ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// Disposes the designer container's components before the base form is released.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and layout. The box range and the label positions set here are
        /// overwritten by InitForm. The form is borderless and opens maximized.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbName = new Label();
            this.edtValue = new NumericUpDown();
            this.btnReading = new Button();
            this.btnSave = new Button();
            this.lbUnit = new Label();
            this.lbNote = new Label();
            ((System.ComponentModel.ISupportInitialize)(this.edtValue)).BeginInit();
            this.SuspendLayout();
            // 
            // lbName
            // 
            this.lbName.AutoSize = true;
            this.lbName.Location = new Point(35, 21);
            this.lbName.Name = "lbName";
            this.lbName.Size = new Size(41, 12);
            this.lbName.TabIndex = 0;
            // 
            // edtValue
            // 
            this.edtValue.Location = new Point(104, 17);
            this.edtValue.Maximum = 10000M;
            this.edtValue.Minimum = 1M;
            this.edtValue.Name = "edtValue";
            this.edtValue.Size = new Size(111, 21);
            this.edtValue.TabIndex = 12;
            this.edtValue.Value = 1M;
            // 
            // btnReading
            // 
            this.btnReading.Location = new Point(37, 56);
            this.btnReading.Name = "btnReading";
            this.btnReading.Size = new Size(75, 23);
            this.btnReading.TabIndex = 13;
            this.btnReading.Text = "Read";
            this.btnReading.UseVisualStyleBackColor = true;
            this.btnReading.Click += new EventHandler(this.btnReading_Click);
            // 
            // btnSave
            // 
            this.btnSave.Location = new Point(118, 56);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new Size(75, 23);
            this.btnSave.TabIndex = 14;
            this.btnSave.Text = "Set";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            // 
            // lbUnit
            // 
            this.lbUnit.AutoSize = true;
            this.lbUnit.Location = new Point(221, 21);
            this.lbUnit.Name = "lbUnit";
            this.lbUnit.Size = new Size(41, 12);
            this.lbUnit.TabIndex = 15;
            // 
            // lbNote
            // 
            this.lbNote.AutoSize = true;
            this.lbNote.ForeColor = Color.Red;
            this.lbNote.Location = new Point(221, 62);
            this.lbNote.Margin = new Padding(2, 0, 2, 0);
            this.lbNote.Name = "lbNote";
            this.lbNote.Size = new Size(83, 12);
            this.lbNote.TabIndex = 16;
            // 
            // frmUpdValue
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.ClientSize = new Size(418, 318);
            this.Controls.Add(this.lbNote);
            this.Controls.Add(this.lbUnit);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnReading);
            this.Controls.Add(this.edtValue);
            this.Controls.Add(this.lbName);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "frmUpdValue";
            this.WindowState = FormWindowState.Maximized;
            ((System.ComponentModel.ISupportInitialize)(this.edtValue)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
