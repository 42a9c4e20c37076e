/*
 * Lets the user read a device parameter that holds a date and time into a picker, or write the
 * picked time back to the device. InitForm stores the parameter descriptor that both Read and Set
 * depend on, so it must run before either button is used. The single shared form instance is
 * reused from one parameter to the next.
 */
using System;
using System.Windows.Forms;

namespace PrivaTor
{
    public partial class frmTime : Form
    {

        static private frmTime m_frm = null;
        TDevParam m_DevParam;
        /// <summary>
        /// Creates the form on the first call and returns that same instance afterward, so each
        /// InitForm call reconfigures it.
        /// </summary>
        static public frmTime getClass()
        {

            if (m_frm == null)
            {
                m_frm = new frmTime();
            }
            return m_frm;
        }

        public frmTime()
        {
            InitializeComponent();
        }

        public void InitForm(TDevParam DevParam)
        {
            m_DevParam = DevParam;
            lbName.Text = DevParam.Name;
          
        }

        /// <summary>
        /// Returns without a message when the port is closed. A reply that Convert.ToDateTime
        /// cannot parse throws, and the catch shows that error.
        /// </summary>
        private void ReadMeterParam()
        {
            try
            {
                if (!frmMain.getClass().isComOpened()) return;
                string sOutValue = "";
                byte btAdd = frmMain.getClass().getDevAddr();
                bool isReaded = CMeterDataDeal.getClass().ReadMeterParam(btAdd, m_DevParam, ref sOutValue);
                if (isReaded)
                {
                    dpkTime.Value = Convert.ToDateTime(sOutValue);
                }
                else CToolunit.showMessHintError(Cconfig.getStrText_1(30005));

            }
            catch (Exception ex)
            {
                CToolunit.showMessHintError(ex.Message);
            }
        }

        private void btnNow_Click(object sender, EventArgs e)
        {
            dpkTime.Value = DateTime.Now;
        }
        private void btnReading_Click(object sender, EventArgs e)
        {
            ReadMeterParam();
        }

        /// <summary>
        /// The picker value is formatted with Cconfig.C_DATETIME_FORMAT and then encoded by
        /// CModBusProtocol according to m_DevParam.Format.
        /// </summary>
        private byte[] getDataBuf()
        {        
                string sValue = dpkTime.Value.ToString(Cconfig.C_DATETIME_FORMAT);
                return CModBusProtocol.getDataFormatBuf(m_DevParam.Format, sValue);
        }

        private bool SaveParam()
        {
            try
            {
                byte btAdd = frmMain.getClass().getDevAddr();

                byte[] DataBuf = getDataBuf();
                // A null buffer fails without a message of its own; btnConfirm_Click then shows
                // the generic failure text.
                if (DataBuf == null) return false;

                bool isOk = CMeterDataDeal.getClass().SetMeterParam(btAdd, m_DevParam, DataBuf);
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
           if (!frmMain.getClass().isComOpened()) return;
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
