/*
 * Drives the main window's meter-parameter editors through Modbus jobs and checks the results in
 * the controls, the message list and the frame log. The abstract class holds the tests, and the
 * two subclasses run them once per transport by passing "tcp" or "rtu" to the constructor, which
 * connects the meter. Each test writes a value, spoils the control, then reads it back, so only
 * the reply can restore it.
 */
using System;
using System.Windows.Forms;
using Xunit;

namespace PrivaTor.Tests
{
    /// <summary>
    /// The Modbus jobs of the three editors against the register stand-in, once over Modbus TCP
    /// and once over Modbus RTU on a pty.
    /// </summary>
    public abstract class ModbusJobTests : MainWindowTest
    {
        protected ModbusJobTests(string kind)
        {
            // xUnit builds a new instance for every test, so the meter is connected afresh each
            // time.
            ConnectMeter(kind);
        }

        [Fact]
        public void ValueIsSetAndReadBack()
        {
            Form editor = Choose("Modbus_Meter", "Modbus ID");
            NumericUpDown edtValue = Find<NumericUpDown>(editor, "edtValue");
            edtValue.Value = 26;
            Click(editor, "btnSave");
            // Changing the value before the read means the later check proves the read replaced
            // it, rather than 26 being left over.
            edtValue.Value = 7;
            Click(editor, "btnReading");
            Assert.Equal(new[] { Done }, Messages);
            Assert.Equal("26", edtValue.Controls[1].Text);
            // The frames show in the log: the write of 0x001A to register 0x0102, and the reply to the read.
            Assert.Contains("TX:", Log);
            Assert.Contains("01 10 01 02 00 01 02 00 1A", Log);
            Assert.Contains("RX:", Log);
            Assert.Contains("01 03 02 00 1A", Log);
        }

        [Fact]
        public void LockedValueIsSetAfterThePassword()
        {
            Form editor = Choose("Modbus_Meter", "CT ratio");
            Find<NumericUpDown>(editor, "edtValue").Value = 25;
            Click(editor, "btnSave");
            Assert.Equal(new[] { Done }, Messages);
            // The password read, the password check and the write must appear in this order. The
            // bytes 41 C8 00 00 are 25.0 as an IEEE 754 single.
            int readPwd = Log.IndexOf("01 03 00 18 00 02");
            int checkPwd = Log.IndexOf("01 10 00 18 00 02 04");
            int write = Log.IndexOf("01 10 01 08 00 02 04 41 C8 00 00");
            Assert.True(readPwd >= 0 && readPwd < checkPwd && checkPwd < write, Log);

            TDevParam devParam = new TDevParam();
            // Reads the parameter back outside the editor, so the stored value is checked apart
            // from the form.
            Cconfig.getDevParam_ini(ref devParam);
            string value = "";
            Assert.True(CMeterDataDeal.getClass().ReadMeterParam(1, devParam, ref value));
            Assert.Equal("25", value);
        }

        [Fact]
        public void ChoiceIsSetAndReadBack()
        {
            Form editor = Choose("Modbus_Meter", "Baud rate");
            ComboBox cmbSelValue = Find<ComboBox>(editor, "cmbSelValue");
            cmbSelValue.SelectedItem = "9600";
            Click(editor, "btnConfirm");
            cmbSelValue.SelectedIndex = -1;
            Click(editor, "btnReading");
            Assert.Equal(new[] { Done }, Messages);
            Assert.Equal("9600", cmbSelValue.SelectedItem);
        }

        [Fact]
        public void ClockIsSetToNowAndReadBack()
        {
            Form editor = Choose("Modbus_Meter", "Meter time");
            DateTimePicker dpkTime = Find<DateTimePicker>(editor, "dpkTime");
            Click(editor, "btnNow");
            DateTime now = dpkTime.Value;
            // The Now button must have set the current time, at most five seconds before this
            // check.
            Assert.InRange((DateTime.Now - now).TotalSeconds, 0, 5);
            Click(editor, "btnConfirm");
            dpkTime.Value = new DateTime(2001, 2, 3, 4, 5, 6);
            Click(editor, "btnReading");
            Assert.Equal(new[] { Done }, Messages);
            // Only whole seconds survive the round trip, so the expected value drops the fraction:
            // 10:15:30.750 becomes 10:15:30.000.
            Assert.Equal(now.AddTicks(-(now.Ticks % TimeSpan.TicksPerSecond)), dpkTime.Value);
        }
    }

    public class ModbusTcpJobTests : ModbusJobTests
    {
        public ModbusTcpJobTests() : base("tcp")
        {
        }
    }

    public class ModbusRtuJobTests : ModbusJobTests
    {
        public ModbusRtuJobTests() : base("rtu")
        {
        }
    }
}
