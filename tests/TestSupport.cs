using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using DHTools;
using PrivaTor;
using Xunit;

// The forms are single instances shared by every test, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrivaTor.Tests
{
    /// <summary>
    /// Drives the program as a user does: the main window's controls and the editors it shows.
    /// Message boxes are caught into Messages instead of waiting for a click.
    /// </summary>
    public abstract class MainWindowTest : IDisposable
    {
        protected static readonly List<string> Messages = new List<string>();
        /// <summary>
        /// What the editors say when a Set has worked.
        /// </summary>
        protected static readonly string Done = Cconfig.getStrText_1(30002);
        protected readonly frmMain Main;
        private StandIn m_Meter;

        static MainWindowTest()
        {
            // Cconfig reads DH_MeterConfig.ini from the working folder, as beside PrivaTor.exe.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            CToolunit.ShowMessage = (msg, icon) => Messages.Add(msg);
        }

        protected MainWindowTest()
        {
            Main = frmMain.getClass();
            Main.Show();
            Messages.Clear();
            Find<TextBox>(Main, "txtLog").Clear();
        }

        public void Dispose()
        {
            if (Main.isComOpened())
                Click(Main, "btnOpen");
            if (m_Meter != null)
                m_Meter.Dispose();
        }

        /// <summary>
        /// Starts a meter stand-in (see StandIn) and opens the channel to it, at device address 1.
        /// </summary>
        protected void ConnectMeter(string kind)
        {
            m_Meter = new StandIn(kind);
            if (kind == "tcp")
                OpenChannel(EChlType.SocketTCP, "", m_Meter.TcpPort);
            else
                OpenChannel(kind == "rtu" ? EChlType.Com : EChlType.Mbus, m_Meter.Device);
            Assert.True(Main.isComOpened());
            SetDevAddr(1);
        }

        protected static T Find<T>(Control root, string name) where T : Control
        {
            return (T)root.Controls.Find(name, true)[0];
        }

        protected static void Click(Control root, string name)
        {
            Find<Button>(root, name).PerformClick();
        }

        protected string Log
        {
            get { return Find<TextBox>(Main, "txtLog").Text; }
        }

        protected void OpenChannel(EChlType type, string port, int tcpPort = 502)
        {
            Find<ComboBox>(Main, "cmbChlType").SelectedIndex = (int)type;
            Find<ComboBox>(Main, "cmbPort").Text = port;
            Find<NumericUpDown>(Main, "edtServerPort").Value = tcpPort;
            Click(Main, "btnOpen");
        }

        protected void SetDevAddr(int addr)
        {
            Find<NumericUpDown>(Main, "edtDevAddr").Value = addr;
        }

        /// <summary>
        /// Chooses the model and the parameter in the main window and returns the editor it shows.
        /// </summary>
        protected Form Choose(string model, string param)
        {
            Find<ComboBox>(Main, "cmbModel").SelectedItem = model;
            ListBox list = Find<ListBox>(Main, "lstParam");
            list.SelectedIndex = -1;
            for (int i = 0; i < list.Items.Count; i++)
            {
                if (list.Items[i].ToString().TrimEnd('\0') == param)
                    list.SelectedIndex = i;
            }
            Panel panel = Find<Panel>(Main, "pnlEditor");
            Assert.Single(panel.Controls);
            return (Form)panel.Controls[0];
        }
    }

    /// <summary>
    /// Starts a meter stand-in of stubs/ (and socat for a serial one) and stops it on Dispose.
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        private static int s_Count;
        private readonly List<Process> m_Processes = new List<Process>();
        public readonly string Device;
        public readonly int TcpPort;

        private static readonly string Stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs"));

        /// <summary>
        /// kind is "tcp" (Modbus TCP), "rtu" (Modbus RTU on a pty) or "mbus" (M-Bus on a pty);
        /// the program's side of a pty is Device.
        /// </summary>
        public StandIn(string kind)
        {
            if (kind == "tcp")
            {
                TcpListener free = new TcpListener(System.Net.IPAddress.Loopback, 0);
                free.Start();
                TcpPort = ((System.Net.IPEndPoint)free.LocalEndpoint).Port;
                free.Stop();
                Start("/usr/bin/python3", Stubs + "/modbus_meter.py tcp " + TcpPort);
                WaitFor(() => { using (TcpClient c = new TcpClient()) { c.Connect("127.0.0.1", TcpPort); } });
                return;
            }
            string link = string.Format("/tmp/privator-test-{0}-{1}", Process.GetCurrentProcess().Id, ++s_Count);
            Device = link + "A";
            Start("socat", string.Format("pty,raw,echo=0,link={0}A pty,raw,echo=0,link={0}B", link));
            WaitFor(() => { if (!File.Exists(link + "B")) throw new IOException(); });
            if (kind == "rtu")
                Start("/usr/bin/python3", Stubs + "/modbus_meter.py rtu " + link + "B");
            else
                Start("/usr/bin/python3", Stubs + "/mbus_meter.py " + link + "B");
            // Ready once it answers: a Modbus read of register 0, or an M-Bus REQ_UD2.
            byte[] probe = kind == "rtu"
                ? Crc16.getCrc16_modbus_Buf(new byte[] { 1, 3, 0, 0, 0, 1 }, 6)
                : new byte[] { 0x10, 0x7B, 1, 0x7C, 0x16 };
            CSerial serial = new CSerial(Device, 9600, System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.One);
            serial.Open();
            try
            {
                WaitFor(() =>
                {
                    byte[] rev = new byte[1];
                    if (serial.SendCommand(probe, ref rev, 300) == 0)
                        throw new TimeoutException();
                    Thread.Sleep(300);
                });
            }
            finally
            {
                serial.Close();
            }
        }

        private void Start(string file, string args)
        {
            ProcessStartInfo info = new ProcessStartInfo(file, args);
            info.UseShellExecute = false;
            m_Processes.Add(Process.Start(info));
        }

        private static void WaitFor(Action ready)
        {
            for (int i = 0; ; i++)
            {
                try
                {
                    ready();
                    return;
                }
                catch (Exception)
                {
                    if (i == 100)
                        throw;
                    Thread.Sleep(100);
                }
            }
        }

        public void Dispose()
        {
            foreach (Process p in m_Processes)
            {
                try
                {
                    p.Kill();
                }
                catch (Exception)
                {
                    // It ended by itself when the other end of its pty closed.
                }
                p.WaitForExit();
            }
        }
    }
}
