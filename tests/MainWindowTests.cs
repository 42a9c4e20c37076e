/*
 * Drives the main window through the shared test base: picking models and parameters and checking
 * which editor appears and what it shows, reading a hand-written config from a temp folder, and
 * opening and closing a channel against a local listener or a port that does not exist.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace PrivaTor.Tests
{
    public class MainWindowTests : MainWindowTest
    {
        [Fact]
        public void ModelsListTheirParametersAndEachGetsItsEditor()
        {
            // Models appear in their section order in DH_MeterConfig.ini.
            Assert.Equal(new[] { "Modbus_Meter", "MBus_Meter" }, Find<ComboBox>(Main, "cmbModel").Items.Cast<string>());

            Form editor = Choose("Modbus_Meter", "PT ratio");
            Assert.Equal(6, Find<ListBox>(Main, "lstParam").Items.Count);
            Assert.IsType<frmUpdValue>(editor);
            Assert.Equal("PT ratio", Find<Label>(editor, "lbName").Text);
            // Texts from the config may end in NUL characters, so they are trimmed before
            // comparing.
            Assert.Equal("Voltage transformer ratio", Find<Label>(editor, "lbNote").Text.TrimEnd('\0'));

            editor = Choose("Modbus_Meter", "Baud rate");
            // Baud rate has SetType 1, so it gets the choice editor.
            Assert.IsType<frmUpdSelValue>(editor);
            Assert.Equal("bps", Find<Label>(editor, "lbUnit").Text.TrimEnd('\0'));
            Assert.Equal(new[] { "2400", "4800", "9600", "19200" }, Find<ComboBox>(editor, "cmbSelValue").Items.Cast<string>());

            editor = Choose("Modbus_Meter", "Meter time");
            // Meter time has the date format, so it gets the clock editor.
            Assert.IsType<frmTime>(editor);
            Assert.Equal("Meter time", Find<Label>(editor, "lbName").Text);

            // Read-only and write-only parameters get only Read or only Set.
            editor = Choose("Modbus_Meter", "Firmware version");
            Assert.True(Find<Button>(editor, "btnReading").Enabled);
            Assert.False(Find<Button>(editor, "btnSave").Enabled);
            editor = Choose("MBus_Meter", "Baudrate");
            Assert.False(Find<Button>(editor, "btnReading").Enabled);
            Assert.True(Find<Button>(editor, "btnConfirm").Enabled);
            Assert.Equal(new[] { "300", "600", "1200", "2400", "4800", "9600" }, Find<ComboBox>(editor, "cmbSelValue").Items.Cast<string>());
        }

        [Fact]
        public void ConfigReadsEndOnAMissingFileOrAnOptionWithoutItsEnd()
        {
            // The process id keeps runs of this test apart in the shared temp folder.
            string dir = Path.Combine(Path.GetTempPath(), "privator-config-" + Process.GetCurrentProcess().Id);
            Directory.CreateDirectory(dir);
            // Mode2 has no closing semicolon, the case the read must not hang on.
            File.WriteAllText(Path.Combine(dir, "DH_MeterConfig.ini"),
                "[M]\nParam1=Mode,1,0,0,1,3,0x0100,2,Mode,,0,1,Mode;\nMode1=on,1;\nMode2=off,0\n");
            try
            {
                // A missing file gives back the default passed in.
                Assert.Equal("error", CIniFileRW.ReadIniData("M", "Param1", "error", Path.Combine(dir, "none.ini")));
                // The reads below go to the temp file by way of the working directory.
                Environment.CurrentDirectory = dir;
                Cconfig.GetMeterSetParaName("M");
                // The read runs on a background thread so a hang fails the five-second join
                // instead of stopping the test run.
                Thread read = new Thread(() => Cconfig.GetMeterSetPara("M", 0)) { IsBackground = true };
                read.Start();
                Assert.True(read.Join(5000));
                // Only the terminated option, on, is counted.
                Assert.Equal(1, Cconfig.gs_MeterParam.OptionNum);
                Assert.Equal("on", Cconfig.gs_MeterParam.OptionName[0]);
            }
            finally
            {
                // Puts the working directory back for the other tests before the folder is
                // deleted.
                Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
                Directory.Delete(dir, true);
                // The main window's parameter list goes on with the names of its own model.
                Cconfig.GetMeterSetParaName(Main.SelectedModel);
            }
        }

        [Fact]
        public void ChannelOpensOverTcpAndCloses()
        {
            // Port 0 lets the system pick a free port, read back from LocalEndpoint.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                OpenChannel(EChlType.SocketTCP, "", ((IPEndPoint)listener.LocalEndpoint).Port);
                Assert.True(Main.isComOpened());
                Assert.Equal("Close", Find<Button>(Main, "btnOpen").Text);
                Assert.False(Find<GroupBox>(Main, "grpChannel").Enabled);
                // A second click closes the channel.
                Click(Main, "btnOpen");
                Assert.False(Main.isComOpened());
                Assert.Empty(Messages);
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void ChannelThatWontOpenSaysSo()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Starting and stopping a listener yields a port that nothing listens on.
            int closedPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            OpenChannel(EChlType.SocketTCP, "", closedPort);
            Assert.False(Main.isComOpened());
            OpenChannel(EChlType.Com, "/tmp/privator-no-such-port");
            Assert.False(Main.isComOpened());
            // Each failed open leaves one message and the channel closed.
            Assert.Equal(2, Messages.Count);
            Assert.Equal("Open", Find<Button>(Main, "btnOpen").Text);
        }
    }
}
