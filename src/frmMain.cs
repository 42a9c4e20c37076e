/*
 * Runs the main window: it lists the models named as section headers in DH_MeterConfig.ini, and
 * opens or closes a TCP socket or serial port kept in m_MeterDataDeal's channel. A picked model
 * fills lstParam from Cconfig's shared gs_MeterParam in the same order, so a list index is the
 * parameter index given back to Cconfig. A picked parameter is loaded and shown in one of three
 * single-instance editors docked in pnlEditor.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Windows.Forms;
using DHTools;

namespace PrivaTor
{
    public partial class frmMain : Form
    {
        /// <summary>
        /// One shared instance, the one Program runs; the editors and CMeterDataDeal reach it
        /// through getClass.
        /// </summary>
        static private frmMain m_frm = null;
        CMeterDataDeal m_MeterDataDeal;
        TComParam m_ComParam;
        TSocketParam m_SocketParam;

        static public frmMain getClass()
        {
            if (m_frm == null)
            {
                m_frm = new frmMain();
            }
            return m_frm;
        }

        public frmMain()
        {
            InitializeComponent();
            // The constructor registers the instance that CMeterDataDeal.getClass() hands out.
            m_MeterDataDeal = new CMeterDataDeal();
            // Enum.GetNames lists names by value, so a combo index equals the enum value only
            // while the values run 0, 1, 2 and so on; the casts in btnOpen_Click rely on this.
            cmbChlType.Items.AddRange(Enum.GetNames(typeof(EChlType)));
            cmbChlType.SelectedIndex = (int)EChlType.SocketTCP;
            // The port list is read once here; cmbPort is not a drop-down list, so a port that
            // appears later can still be typed in.
            cmbPort.Items.AddRange(SerialPort.GetPortNames());
            cmbParity.Items.AddRange(Enum.GetNames(typeof(Parity)));
            cmbParity.SelectedIndex = (int)Parity.None;
            cmbBaudRate.SelectedIndex = cmbBaudRate.Items.IndexOf("9600");
            cmbDataBits.SelectedIndex = cmbDataBits.Items.IndexOf("8");
            cmbStopBits.SelectedIndex = cmbStopBits.Items.IndexOf("1");
            // The file is looked for in the working directory, not beside the program; without it
            // the model list stays empty.
            string iniFile = System.Environment.CurrentDirectory + "\\DH_MeterConfig.ini";
            if (File.Exists(iniFile))
            {
                // The models are the section names of DH_MeterConfig.ini.
                foreach (string line in File.ReadAllLines(iniFile))
                {
                    string name = line.Trim();
                    // For example "[Modbus_Meter]" gives Substring(1, 12), "Modbus_Meter"; models
                    // keep their file order.
                    if (name.StartsWith("[") && name.EndsWith("]"))
                        cmbModel.Items.Add(name.Substring(1, name.Length - 2));
                }
            }
        }

        public string SelectedModel
        {
            get { return cmbModel.Text; }
        }

        public byte getDevAddr()
        {
            return (byte)edtDevAddr.Value;
        }

        public bool isComOpened()
        {
            return m_MeterDataDeal.m_CommChanel.ChlObj != null;
        }

        /// <summary>
        /// Appends one line to the log: the direction (0 sent, 1 received) and the bytes in hex.
        /// </summary>
        public void AppendModbusCommandLog(int direction, byte[] buf)
        {
            // Any direction other than 0 is logged as RX; direction 0 with bytes 0x01, 0x03 gives
            // "TX: 01 03".
            StringBuilder line = new StringBuilder(direction == 0 ? "TX:" : "RX:");
            foreach (byte b in buf)
            {
                line.Append(" " + CToolunit.ByteToHEXStr(b));
            }
            txtLog.AppendText(line + Environment.NewLine);
        }

        private void btnOpen_Click(object sender, EventArgs e)
        {
            TChannel chl = m_MeterDataDeal.m_CommChanel;
            if (isComOpened())
            {
                if (chl.ChlType == EChlType.SocketTCP)
                    ((CSocket)chl.ChlObj).Close();
                else
                    ((CSerial)chl.ChlObj).Close();
                chl.ChlObj = null;
            }
            else
            {
                chl.ChlType = (EChlType)cmbChlType.SelectedIndex;
                try
                {
                    if (chl.ChlType == EChlType.SocketTCP)
                    {
                        m_SocketParam.m_ServerIP = txtServerIP.Text.Trim();
                        m_SocketParam.m_ServerPort = (int)edtServerPort.Value;
                        CSocket socket = new CSocket(m_SocketParam.m_ServerIP, m_SocketParam.m_ServerPort);
                        socket.Open();
                        chl.ChlObj = socket;
                    }
                    else
                    {
                        m_ComParam.ComPort = cmbPort.Text.Trim();
                        m_ComParam.BaudRate = Convert.ToInt32(cmbBaudRate.Text);
                        m_ComParam.parity = (Parity)cmbParity.SelectedIndex;
                        m_ComParam.Databit = Convert.ToInt32(cmbDataBits.Text);
                        // StopBit 1 or 2 casts to StopBits.One or StopBits.Two, whose values are 1
                        // and 2.
                        m_ComParam.StopBit = Convert.ToInt32(cmbStopBits.Text);
                        CSerial serial = new CSerial(m_ComParam.ComPort, m_ComParam.BaudRate, m_ComParam.parity,
                            m_ComParam.Databit, (StopBits)m_ComParam.StopBit);
                        serial.Open();
                        chl.ChlObj = serial;
                    }
                }
                catch (Exception ex)
                {
                    // Returning here skips SetChannel and the UI update, so ChlObj stays null and
                    // the button still reads Open.
                    CToolunit.showMessHintError(ex.Message);
                    return;
                }
            }
            // SetChannel runs before the checks below, which read the channel held by
            // m_MeterDataDeal; while it is open the settings group is locked.
            m_MeterDataDeal.SetChannel(chl);
            grpChannel.Enabled = !isComOpened();
            btnOpen.Text = isComOpened() ? "Close" : "Open";
        }

        private void cmbModel_SelectedIndexChanged(object sender, EventArgs e)
        {
            // List position i is the parameter index used when an entry is picked.
            Cconfig.GetMeterSetParaName(SelectedModel);
            lstParam.Items.Clear();
            for (int i = 0; i < Cconfig.gs_MeterParam.ParaNum; i++)
            {
                lstParam.Items.Add(Cconfig.gs_MeterParam.ParaName[i]);
            }
        }

        /// <summary>
        /// Shows the chosen parameter's editor in the panel: a choice for SetType 1, the clock for
        /// the date format, a value otherwise.
        /// </summary>
        private void lstParam_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clearing the list leaves no selection (-1), which opens no editor.
            if (lstParam.SelectedIndex < 0)
                return;
            // Loads the chosen parameter into Cconfig's shared state; the SetType test below reads
            // that state, so this must come first.
            Cconfig.GetMeterSetPara(SelectedModel, lstParam.SelectedIndex);
            TDevParam devParam = new TDevParam();
            Cconfig.getDevParam_ini(ref devParam);
            Form editor;
            // SetType 1 takes the choice editor even when the format is a date.
            if (Cconfig.gs_MeterParam.SetType == 1)
            {
                frmUpdSelValue.getClass().InitForm(devParam);
                editor = frmUpdSelValue.getClass();
            }
            else if (devParam.Format == (int)DataFormat.Date_Year_Month_Day_Week)
            {
                frmTime.getClass().InitForm(devParam);
                editor = frmTime.getClass();
            }
            else
            {
                frmUpdValue.getClass().InitForm(devParam);
                editor = frmUpdValue.getClass();
            }
            pnlEditor.Controls.Clear();
            // A form must stop being top-level before it can be added as a child control.
            editor.TopLevel = false;
            editor.Dock = DockStyle.Fill;
            pnlEditor.Controls.Add(editor);
            editor.Show();
        }
    }
}
