/*
 * Lets the user read or write a device parameter whose value is one of a fixed set of options
 * picked from a drop-down. InitForm fills the list, lays out the controls and enables Read and Set
 * from the parameter's read and write flags. Read and Set then go through CMeterDataDeal, either
 * over an Mbus channel or over the default path. On the default path the option codes and their
 * encoding come from the global Cconfig.gs_MeterParam. Its OptionValue order must match the order
 * of the combo items, because one index is used as the position in both.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

namespace PrivaTor
{
    public partial class frmUpdSelValue : Form
    {

        /// <summary>
        /// A single shared instance is created on the first getClass call, and InitForm
        /// reconfigures that same form for each parameter.
        /// </summary>
        static private frmUpdSelValue m_frm = null;
        TDevParam m_DevParam;
        CMeterDataDeal m_MeterDataDeal;
        static public frmUpdSelValue getClass()
        {

            if (m_frm == null)
            {
                m_frm = new frmUpdSelValue();
            }
            return m_frm;
        }

        public frmUpdSelValue()
        {
            InitializeComponent();
        }


        public void InitForm(TDevParam DevParam)
        {
            // Colons are stripped so that both the label and the error text in btnConfirm_Click
            // show the bare name.
            lbName.Text = DevParam.Name.Replace(":", "");
            lbUnit.Text = DevParam.sUnits;
           Point p = cmbSelValue.Location;
            // The combo is placed 8 pixels per character of the name from the label's left edge,
            // so a four-character name at X=24 puts it at X=56.
            p.X = lbName.Location.X + lbName.Text.Length * 8;
            cmbSelValue.Location = p;
            // Width is 8 pixels per character of the longest trimmed option, plus 32. The longest
            // option "Option 5" gives 96. A null list keeps the designer items while len stays 1,
            // which gives 40.
            int len = 1;
            if (DevParam.SelList != null)
            {
                cmbSelValue.Items.Clear();
                foreach (string str in DevParam.SelList)
                {
                    cmbSelValue.Items.Add(str);
                    if (str.Trim().Length > len) len = str.Trim().Length;
                }
            }
            // Clearing the selection stops a choice left from the previously shown parameter from
            // being written by Set.
            cmbSelValue.SelectedIndex = -1;
            cmbSelValue.Width = len * 8;
            cmbSelValue.Width += 32;
            // The unit label follows 15 pixels past the combo's right edge, so it moves with the
            // computed width.
            p = lbUnit.Location;
           p.X = cmbSelValue.Location.X + cmbSelValue.Width + 15;
            lbUnit.Location = p;
            lbNote.Text = Cconfig.gs_MeterParam.NoteName;
            // Read-only disables Set and the list, and write-only disables Read. With both flags
            // set or neither set, everything is enabled.
            if (DevParam.ReadOnly && !DevParam.WriteOnly)
            {
                btnReading.Enabled = true;
                btnConfirm.Enabled = false;
                cmbSelValue.Enabled = false;
            }
            else if (!DevParam.ReadOnly && DevParam.WriteOnly)
            {
                btnReading.Enabled = false;
                btnConfirm.Enabled = true;
                cmbSelValue.Enabled = true;
            }
            else
            {
                btnReading.Enabled = true;
                btnConfirm.Enabled = true;
                cmbSelValue.Enabled = true;
            }
            m_DevParam =DevParam;
            m_MeterDataDeal = CMeterDataDeal.getClass();
            // On an Mbus channel, Read is turned off for parameters whose name contains this text.
            if (m_MeterDataDeal.m_CommChanel.ChlType == EChlType.Mbus && m_DevParam.Name.Contains("工作模式"))
            {
                btnReading.Enabled = false;
            }

        }

        /// <summary>
        /// Does a linear search of SelValueList, comparing trimmed strings. It gives -1 when the
        /// list is null or nothing matches, and throws if Value is null.
        /// </summary>
        private int FindIdxByValue(string Value)
        {
            if (m_DevParam.SelValueList == null) return -1;
            for (int i = 0; i < m_DevParam.SelValueList.Length; i++)
            {
                if (Value.Trim().Equals(m_DevParam.SelValueList[i].Trim()))
                {
                    return i;
                }
            }
            return -1;
        }


        private void ReadMeterParam()
        {
            try
            {
                if (!frmMain.getClass().isComOpened()) return;
                string sOutValue = "";
                byte btAdd = frmMain.getClass().getDevAddr();
                bool isReaded;
                // For one model, and for names containing this pattern, a fixed frame starting
                // with the device address is passed through Crc16.getCrc16_modbus_Buf and sent
                // before reading. Its reply and result are not checked; SaveParam does the same.
                if (m_DevParam.Name.Trim().IndexOf("013?") > -1 && frmMain.getClass().SelectedModel == "慈溪")
                {
                    byte[] TxBuf = new byte[] { btAdd, 0xaa, 0xdd, 0x20, 0xb1, 0x25, 0xa6 , 0x55, 0x55 };
                    byte revLen = 0;
                    TxBuf = Crc16.getCrc16_modbus_Buf(TxBuf, (uint)TxBuf.Length);
                    CMeterDataDeal.getClass().SendCommand(btAdd, TxBuf, ref revLen);
                }
                // On Mbus, CMbusConverter turns the raw reply into text, which is matched against
                // the combo items after each item is trimmed, stripped of colons and lowercased.
                // If nothing matches, the current selection stays and the method returns without a
                // message.
                if (m_MeterDataDeal.m_CommChanel.ChlType == EChlType.Mbus)
                {
                     isReaded = m_MeterDataDeal.ReadMbusMeterParam(btAdd, m_DevParam, ref sOutValue);
                    if(!isReaded)
                    {
                        CToolunit.showMessHintError(Cconfig.getStrText_1(30005));
                      return;
                    }
                    string sOut = "";
                    bool bconved = CMbusConverter.ValueIntoString(m_DevParam.Name, sOutValue,ref  sOut);
                    if (!bconved)
                    {
                        CToolunit.showMessHintError(Cconfig.getStrText_1(30005));
                     return;
                    }
                    byte dwIndex = 0;
                     foreach (var item in cmbSelValue.Items)
                    {
                        if (item.ToString().Trim().Replace(":","").ToLower().Equals(sOut))
                        {
                            cmbSelValue.SelectedIndex = dwIndex;
                            return;
                        }
                        dwIndex++;
                    }                        
                  return;
                }
                isReaded = m_MeterDataDeal.ReadMeterParam(btAdd, m_DevParam, ref sOutValue);
                if (isReaded)
                {
                    ushort ucValue = 0;
                    // Format 0 rounds the float ("2.6" gives 3), and 11 reads hex after dropping
                    // "H" and the spaces (" 00 1A" gives 26). Other formats leave 0, so they select
                    // the option whose value is 0. Out-of-range values throw and are caught below.
                    switch (m_DevParam.Format)
                    {
                        case (int)DataFormat.Float:
                            float f = float.Parse(sOutValue);
                            ucValue = Convert.ToUInt16(f);
                            break;                
                        case (int)DataFormat.Int16:               
                            ucValue = Convert.ToUInt16(sOutValue.Replace("H", ""), 10);
                            break;
                        case (int)DataFormat.UInt32:
                            uint u = uint.Parse(sOutValue);
                            ucValue = Convert.ToUInt16(u);
                            break;
                        case (int)DataFormat.HexString:
                            ucValue = Convert.ToUInt16(sOutValue.Replace("H", "").Replace(" ", ""), 16);
                            break;
                        case (int)DataFormat.Double:
                            break;
                        case (int)DataFormat.Int32:
                            break;
                        default:
                            break;
                    }

                    byte dwIndex = 0;
                    // Searches the first OptionNum entries of the global option table for the
                    // decoded code and selects the combo item at the same index. For example, a
                    // code equal to OptionValue[2] selects the third item.
                    while (dwIndex < Cconfig.gs_MeterParam.OptionNum)
                    {
                        if (Cconfig.gs_MeterParam.OptionValue[dwIndex] == ucValue)
                        {
                            cmbSelValue.SelectedIndex = dwIndex;
                            break;
                        }
                        dwIndex++;
                    }
                    // Reaching OptionNum means no option matched, so the selection is cleared
                    // rather than left showing an older value.
                    if (dwIndex >= Cconfig.gs_MeterParam.OptionNum)
                    {
                        cmbSelValue.SelectedIndex = -1;
                        CToolunit.showMessHintError(Cconfig.getStrText_1(30005));
                    }
                }
                else CToolunit.showMessHintError(Cconfig.getStrText_1(30005));

            }
            catch (Exception ex)
            {
                CToolunit.showMessHintError(ex.Message);
            }
        }

        private void btnReading_Click(object sender, EventArgs e)
        {
            ReadMeterParam();
        }


        /// <summary>
        /// Returns null when nothing is selected. Otherwise it encodes the selected option code by
        /// Cconfig.gs_MeterParam.DataType: 0 as a 4-byte float, 2 as a 4-byte unsigned int, 1 and 3
        /// as a 2-byte unsigned value, and anything else as four zero bytes.
        /// </summary>
        private byte[] getDataBuf()
        {
           if (cmbSelValue.SelectedIndex == -1) return null;
            byte[] buftmp;byte[] bytBuf;
           if (Cconfig.gs_MeterParam.DataType == 0)
           {
               float f =Cconfig.gs_MeterParam.OptionValue[cmbSelValue.SelectedIndex];
               buftmp = System.BitConverter.GetBytes(f);
               bytBuf = new byte[4];
               // BitConverter gives the bytes in machine order, and reversing them puts the most
               // significant byte first on a little-endian machine. For example, 1.0f (00 00 80
               // 3F) becomes 3F 80 00 00.
               for (byte i = 0; i < 4; i++)
               {
                   bytBuf[3-i] = buftmp[i];
               }
           }
          else if (Cconfig.gs_MeterParam.DataType == 2)
           {
               uint f = Cconfig.gs_MeterParam.OptionValue[cmbSelValue.SelectedIndex];
               buftmp = System.BitConverter.GetBytes(f);
               bytBuf = new byte[4];
               for (byte i = 0; i < 4; i++)
               {
                   bytBuf[3-i] = buftmp[i];
               }
           }
           else if (Cconfig.gs_MeterParam.DataType == 1)
           {
               UInt16 f = Cconfig.gs_MeterParam.OptionValue[cmbSelValue.SelectedIndex];
               buftmp = System.BitConverter.GetBytes(f);
               bytBuf = new byte[2];
               // The two-byte value is reversed the same way, so 0x0102 is sent as 01 02.
               for (byte i = 0; i < 2; i++)
               {
                   bytBuf[1-i] = buftmp[i];
               }
           }
           else if(Cconfig.gs_MeterParam.DataType == 3)
           {
               UInt16 f = Cconfig.gs_MeterParam.OptionValue[cmbSelValue.SelectedIndex];
               buftmp = System.BitConverter.GetBytes(f);
               bytBuf = new byte[2];
               for (byte i = 0; i < 2; i++)
               {
                   bytBuf[1-i] = buftmp[i];
               }
           }
        
           else
           {
               bytBuf = new byte[4];
           }
            return bytBuf;
            
        }

        /// <summary>
        /// Returns false on any failure. Exceptions are also reported here, so the caller then adds
        /// its own failure message.
        /// </summary>
        private bool SaveParam()
        {
            try
            {
                byte btAdd = frmMain.getClass().getDevAddr();
                byte[] DataBuf;
              bool isOk;
                if (m_DevParam.Name.Trim().IndexOf("013?") > -1 && frmMain.getClass().SelectedModel == "慈溪")
                {
                    byte[] TxBuf = new byte[] { btAdd, 0xaa, 0xdd, 0x20, 0xb1, 0x25, 0xa6, 0x55, 0x55 };
                    byte revLen = 0;
                    TxBuf = Crc16.getCrc16_modbus_Buf(TxBuf, (uint)TxBuf.Length);
                    CMeterDataDeal.getClass().SendCommand(btAdd, TxBuf, ref revLen);
                }
                 // The default encoding is built even on Mbus, and a null result stops the save
                 // before the channel is checked.
                 DataBuf = getDataBuf();
                if (DataBuf == null) return false;
                if (m_MeterDataDeal.m_CommChanel.ChlType == EChlType.Mbus)
                {
                    string sName = m_DevParam.Name;
                    string sText = cmbSelValue.Text;
                    // On Mbus the payload comes from the parameter name and the selected item's
                    // text rather than from the option table. It is then wrapped into a full frame
                    // for the device address before sending.
                    byte[] bufValue = CMbusConverter.SetNameConverToSetItemByte(sName, sText);
                    if (bufValue == null || bufValue.Length == 0) return false;
                    DataBuf = bufValue;
                    byte[] buff = CMbusConverter.SetNameConverToSendByte(m_DevParam.Name, btAdd, DataBuf);
                    
                    isOk=m_MeterDataDeal.SetMbusMeterParam_ini(btAdd, m_DevParam, buff);
                    if (isOk)
                    {
  
                        return true;
                    }
                    return false;
                }
                // The default path sends the most-significant-first option bytes from getDataBuf.
                isOk = m_MeterDataDeal.SetMeterParam_ini(btAdd, m_DevParam, DataBuf);
                if (isOk)
                {
 
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                CToolunit.showMessHintError(ex.Message);
                return false;
            }
        }

        private void btnConfirm_Click(object sender, EventArgs e)
        {
            // An empty selection is reported with the bare parameter name in front of the message
            // text; otherwise a closed port returns silently.
            if (cmbSelValue.SelectedIndex == -1)
            {
                CToolunit.showMessHintError(lbName.Text + Cconfig.getStrText_1(30001));
            }
            else
            {
                if (!frmMain.getClass().isComOpened()) return;
                if (m_MeterDataDeal.m_CommChanel.ChlType == EChlType.Mbus)
                {
                }
                else 
                {
                // On the default channel, a nonzero LockEn means the device password must be read
                // and checked before writing, and either failure stops with a message. The Mbus
                // branch skips this check.
                if (Cconfig.gs_MeterParam.LockEn != 0)
                {
                    byte btAdd = frmMain.getClass().getDevAddr();
                    byte[] bufPwd1 = Cconfig.ReadPWD(btAdd);
                    if (bufPwd1 == null)
                    {
                        CToolunit.showMessHintError("读取密码失败");
                        return;
                    }
                    if (!Cconfig.CheckPWD(btAdd, bufPwd1, Cconfig.gs_MeterParam.LockEn))
                    {
                        CToolunit.showMessHintError("密码校验失败");
                        return;
                    }

                }}
                // Success and failure are both shown through showMessHint, each with its own text
                // id.
                if (SaveParam())
                {
                    CToolunit.showMessHint(Cconfig.getStrText_1(30002));
                }
                else
                {
                    CToolunit.showMessHint(Cconfig.getStrText_1(30003));
                }
            }
        }
    }
}
