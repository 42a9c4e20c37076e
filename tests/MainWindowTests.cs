using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Xunit;

namespace PrivaTor.Tests
{
    public class MainWindowTests : MainWindowTest
    {
        [Fact]
        public void ModelsListTheirParametersAndEachGetsItsEditor()
        {
            Assert.Equal(new[] { "Modbus_Meter", "MBus_Meter" }, Find<ComboBox>(Main, "cmbModel").Items.Cast<string>());

            Form editor = Choose("Modbus_Meter", "PT ratio");
            Assert.Equal(6, Find<ListBox>(Main, "lstParam").Items.Count);
            Assert.IsType<frmUpdValue>(editor);
            Assert.Equal("PT ratio", Find<Label>(editor, "lbName").Text);
            Assert.Equal("Voltage transformer ratio", Find<Label>(editor, "label1").Text.TrimEnd('\0'));

            editor = Choose("Modbus_Meter", "Baud rate");
            Assert.IsType<frmUpdSelValue>(editor);
            Assert.Equal("bps", Find<Label>(editor, "label1").Text.TrimEnd('\0'));
            Assert.Equal(new[] { "2400", "4800", "9600", "19200" }, Find<ComboBox>(editor, "cmbSelValue").Items.Cast<string>());

            editor = Choose("Modbus_Meter", "Meter time");
            Assert.IsType<frmTime>(editor);
            Assert.Equal("Meter time", Find<Label>(editor, "lbName").Text);

            // Read-only and write-only parameters get only Read or only Set.
            editor = Choose("Modbus_Meter", "Firmware version");
            Assert.True(Find<Button>(editor, "button1").Enabled);
            Assert.False(Find<Button>(editor, "btnSave").Enabled);
            editor = Choose("MBus_Meter", "Baudrate");
            Assert.False(Find<Button>(editor, "btnReading").Enabled);
            Assert.True(Find<Button>(editor, "btnConfirm").Enabled);
            Assert.Equal(new[] { "300", "600", "1200", "2400", "4800", "9600" }, Find<ComboBox>(editor, "cmbSelValue").Items.Cast<string>());
        }

        [Fact]
        public void ChannelOpensOverTcpAndCloses()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                OpenChannel(EChlType.SocketTCP, "", ((IPEndPoint)listener.LocalEndpoint).Port);
                Assert.True(Main.isComOpened());
                Assert.Equal("Close", Find<Button>(Main, "btnOpen").Text);
                Assert.False(Find<GroupBox>(Main, "grpChannel").Enabled);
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
            int closedPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            OpenChannel(EChlType.SocketTCP, "", closedPort);
            Assert.False(Main.isComOpened());
            OpenChannel(EChlType.Com, "/tmp/privator-no-such-port");
            Assert.False(Main.isComOpened());
            Assert.Equal(2, Messages.Count);
            Assert.Equal("Open", Find<Button>(Main, "btnOpen").Text);
        }
    }
}
