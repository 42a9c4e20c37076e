/*
 * Checks Modbus paths that need no working meter: a write held back when a listener never replies,
 * reply checking by CRC, exception code and transaction id, TCP frame building and the decoding of
 * signed big-endian values.
 */
using System.Collections.Generic;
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
            // The listener accepts the connection but never answers.
            TcpListener silentMeter = new TcpListener(IPAddress.Loopback, 0);
            silentMeter.Start();
            try
            {
                OpenChannel(EChlType.SocketTCP, "", ((IPEndPoint)silentMeter.LocalEndpoint).Port);
                Form editor = Choose("Modbus_Meter", "CT ratio");
                Find<NumericUpDown>(editor, "edtValue").Value = 25;
                Click(editor, "btnSave");
                Assert.Equal(new[] { Cconfig.getStrText_1(30019) }, Messages);
                // A function 3 read of two registers at 0x0018 from unit 1 is sent; no function
                // 0x10 write from unit 1 follows.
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
            // The CRC is appended to the five bytes: unit 1, function 3, byte count 2, value
            // 0x001A.
            byte[] rtu = Crc16.getCrc16_modbus_Buf(new byte[] { 1, 3, 2, 0, 0x1A }, 5);
            Assert.True(CModBusProtocol.chkRevModBusData(1, read, rtu, rtu.Length));
            // Flipping one data bit makes the CRC disagree.
            rtu[4] ^= 1;
            Assert.False(CModBusProtocol.chkRevModBusData(1, read, rtu, rtu.Length));
            // 0x83 is function 3 with the high bit set, an exception reply, refused even with a
            // good CRC.
            byte[] exception = Crc16.getCrc16_modbus_Buf(new byte[] { 1, 0x83, 2, 0, 0 }, 5);
            Assert.False(CModBusProtocol.chkRevModBusData(1, read, exception, exception.Length));

            read.ModBusType = Cconfig.C_MOBUS_TYPE_TCP;
            read.PacketID = 5;
            // Header: transaction 5, protocol 0, length 5 for the unit, function, byte count and
            // two data bytes.
            byte[] tcp = { 0, 5, 0, 0, 0, 5, 1, 3, 2, 0, 0x1A };
            Assert.True(CModBusProtocol.chkRevModBusData(1, read, tcp, tcp.Length));
            // A reply in a larger receive buffer is checked by its own length.
            byte[] received = new byte[255];
            tcp.CopyTo(received, 0);
            Assert.True(CModBusProtocol.chkRevModBusData(1, read, received, tcp.Length));
            read.PacketID = 6;
            // A transaction id other than the request's is refused.
            Assert.False(CModBusProtocol.chkRevModBusData(1, read, tcp, tcp.Length));

            // A reply shorter than its fields gives no values.
            List<string> hex = null;
            // The byte count promises two data bytes but only one follows.
            byte[] shortReply = { 0, 5, 0, 0, 0, 4, 1, 3, 2, 0 };
            Assert.Null(CModBusProtocol.getDataList(shortReply, read, new List<byte> { 4 }, new List<byte> { 4 }, ref hex));
        }

        [Fact]
        public void TcpFramesCarryTheTransactionIdAndTheirLength()
        {
            TCommandData data = new TCommandData();
            data.ModBusType = Cconfig.C_MOBUS_TYPE_TCP;
            data.PacketID = 0x1234;
            data.FirstAddr = 0x0102;
            data.RegisterCount = 1;
            data.ModBusFun = 3;
            data.commandType = ModBusCommandType.Read;
            // Length 6 counts unit, function, two address bytes and two count bytes after the
            // six-byte header.
            Assert.Equal(new byte[] { 0x12, 0x34, 0, 0, 0, 6, 1, 3, 1, 2, 0, 1 }, CModBusProtocol.BuildModBusData_Read(1, data));
            data.ModBusFun = 0x10;
            data.commandType = ModBusCommandType.Write;
            // Length 9 adds the byte count 2 and the two data bytes to those six.
            Assert.Equal(new byte[] { 0x12, 0x34, 0, 0, 0, 9, 1, 0x10, 1, 2, 0, 1, 2, 0, 0x1A },
                CModBusProtocol.BuildModBusData_Write(1, data, new byte[] { 0, 0x1A }));
            data.ModBusFun = 5;
            Assert.Equal(new byte[] { 0x12, 0x34, 0, 0, 0, 6, 1, 5, 1, 2, 0xFF, 0 },
                CModBusProtocol.BuildModBusData_Ex(1, data, new byte[] { 0xFF, 0 }));
        }

        [Fact]
        public void SignedValuesAreReadBigEndian()
        {
            // FF FF FF FE is 0xFFFFFFFE, -2 in two's complement; 00 00 00 00 00 00 01 00 is 0x100
            // = 256.
            Assert.Equal("-2", CModBusProtocol.getDataFormatStr((int)DataFormat.Int32, " FF FF FF FE"));
            Assert.Equal("256", CModBusProtocol.getDataFormatStr((int)DataFormat.Int64, " 00 00 00 00 00 00 01 00"));
        }
    }
}
