/*
 * Runs M-Bus writes and reads through the parameter editors with the meter connected in the
 * constructor, so every test starts on an open channel; each test writes a value or choice,
 * disturbs the control and reads it back.
 */
using System.Windows.Forms;
using Xunit;

namespace PrivaTor.Tests
{
    /// <summary>
    /// The M-Bus jobs of the editors against the M-Bus meter stand-in on a pty.
    /// </summary>
    public class MbusJobTests : MainWindowTest
    {
        public MbusJobTests()
        {
            ConnectMeter("mbus");
        }

        [Theory]
        [InlineData("Meter number", 87654321)]
        [InlineData("CT1", 250)]
        [InlineData("CT2", 2)]
        [InlineData("PT1", 400000)]
        [InlineData("PT2", 110)]
        public void ValueIsSetAndReadBack(string param, int value)
        {
            Form editor = Choose("MBus_Meter", param);
            NumericUpDown edtValue = Find<NumericUpDown>(editor, "edtValue");
            edtValue.Value = value;
            Click(editor, "btnSave");
            // Setting 1 first means only a real read can bring the value back.
            edtValue.Value = 1;
            Click(editor, "btnReading");
            Assert.Equal(new[] { Done }, Messages);
            // Controls[1] is the box's text part, so the check is on what is shown.
            Assert.Equal(value.ToString(), edtValue.Controls[1].Text);
        }

        [Fact]
        public void PrimaryAddressIsSetAndTheMeterAnswersOnlyThere()
        {
            Form editor = Choose("MBus_Meter", "Address");
            NumericUpDown edtValue = Find<NumericUpDown>(editor, "edtValue");
            // A value that is not a whole number is refused, not sent as address 0.
            edtValue.Value = 1.5m;
            Click(editor, "btnSave");
            Assert.DoesNotContain("TX:", Log);
            edtValue.Value = 5;
            Click(editor, "btnSave");
            edtValue.Value = 1;
            Click(editor, "btnReading");
            // The meter no longer answers at address 1, so the box keeps the 1 typed before the
            // read.
            Assert.Equal("1", edtValue.Controls[1].Text);
            SetDevAddr(5);
            Click(editor, "btnReading");
            // The three messages must come in this order, over the whole test.
            Assert.Equal(new[] { Cconfig.getStrText_1(30003), Done, Cconfig.getStrText_1(30005) }, Messages);
            Assert.Equal("5", edtValue.Controls[1].Text);
        }

        [Theory]
        [InlineData("Parity_and_Sbit", "even")]
        [InlineData("SystemType", "dc")]
        public void ChoiceIsSetAndReadBack(string param, string choice)
        {
            Form editor = Choose("MBus_Meter", param);
            ComboBox cmbSelValue = Find<ComboBox>(editor, "cmbSelValue");
            cmbSelValue.SelectedItem = choice;
            Click(editor, "btnConfirm");
            // Clearing the selection means the read must pick the choice again.
            cmbSelValue.SelectedIndex = -1;
            Click(editor, "btnReading");
            Assert.Equal(new[] { Done }, Messages);
            Assert.Equal(choice, cmbSelValue.SelectedItem);
        }

        [Fact]
        public void BaudRateIsSet()
        {
            Form editor = Choose("MBus_Meter", "Baudrate");
            Find<ComboBox>(editor, "cmbSelValue").SelectedItem = "2400";
            Click(editor, "btnConfirm");
            Assert.Equal(new[] { Done }, Messages);
            // The frames show in the log: the SND_UD with code BB for 2400 baud, and the meter's E5.
            Assert.Contains("TX: 68 03 03 68 53 01 BB 0F 16", Log);
            // The checksum 0F is the low byte of 53 + 01 + BB = 0x10F, and the length 03 counts
            // those three bytes.
            Assert.EndsWith("RX: E5", Log.Trim());
        }
    }
}
