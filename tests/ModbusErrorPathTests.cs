using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Xunit;

namespace PrivaTor.Tests
{
    public class ModbusErrorPathTests : MainWindowTest
    {
        [Fact]
        public void LockedValueIsNotWrittenWhenThePasswordCantBeRead()
        {
            TcpListener silentMeter = new TcpListener(IPAddress.Loopback, 0);
            silentMeter.Start();
            try
            {
                OpenChannel(EChlType.SocketTCP, "", ((IPEndPoint)silentMeter.LocalEndpoint).Port);
                Form editor = Choose("Modbus_Meter", "CT ratio");
                Find<NumericUpDown>(editor, "edtValue").Value = 25;
                Click(editor, "btnSave");
                Assert.Equal(new[] { Cconfig.getStrText_1(30019) }, Messages);
                Assert.Contains("01 03 00 18 00 02", Log);
                Assert.DoesNotContain("01 10", Log);
            }
            finally
            {
                silentMeter.Stop();
            }
        }

        [Fact]
        public void RepliesAreCheckedBeforeUse()
        {
            TCommandData read = new TCommandData();
            read.commandType = ModBusCommandType.Read;
            read.ModBusFun = 3;
            read.RegisterCount = 1;
            read.ModBusType = Cconfig.C_MOBUS_TYPE_RTU;
            byte[] rtu = Crc16.getCrc16_modbus_Buf(new byte[] { 1, 3, 2, 0, 0x1A }, 5);
            Assert.True(CModBusProtocol.chkRevModBusData(1, read, rtu, rtu.Length));
            rtu[4] ^= 1;
            Assert.False(CModBusProtocol.chkRevModBusData(1, read, rtu, rtu.Length));
            byte[] exception = Crc16.getCrc16_modbus_Buf(new byte[] { 1, 0x83, 2, 0, 0 }, 5);
            Assert.False(CModBusProtocol.chkRevModBusData(1, read, exception, exception.Length));

            read.ModBusType = Cconfig.C_MOBUS_TYPE_TCP;
            read.PacketID = 5;
            byte[] tcp = { 0, 5, 0, 0, 0, 5, 1, 3, 2, 0, 0x1A };
            Assert.True(CModBusProtocol.chkRevModBusData(1, read, tcp, tcp.Length));
            read.PacketID = 6;
            Assert.False(CModBusProtocol.chkRevModBusData(1, read, tcp, tcp.Length));
        }
    }
}
