using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace PrivaTor
{
    /// <summary>
    /// 工具函数: messages, struct and hex/BCD conversions shared by the protocol code and the forms
    /// </summary>
    class CToolunit
    {
        /// <summary>
        /// Shows every hint; a test hands in its own to read the text instead of a MessageBox.
        /// </summary>
        public static Action<string, MessageBoxIcon> ShowMessage = (msg, icon) =>
            MessageBox.Show(msg, Application.ProductName, MessageBoxButtons.OK, icon);

        public static void showMessHint(string msg)
        {
            ShowMessage(msg, MessageBoxIcon.Information);
        }

        public static void showMessHintWarning(string msg)
        {
            ShowMessage(msg, MessageBoxIcon.Warning);
        }

        public static void showMessHintError(string msg)
        {
            ShowMessage(msg, MessageBoxIcon.Error);
        }

        /// <summary>
        /// 结构体转字节数组: the packed struct's bytes in a new array
        /// </summary>
        public static byte[] StructToBytes(object structObj)
        {
            return StructToBytes(structObj, new byte[Marshal.SizeOf(structObj)]);
        }

        /// <summary>
        /// Writes the struct's bytes at the start of buf and returns buf.
        /// </summary>
        public static byte[] StructToBytes(object structObj, byte[] buf)
        {
            int size = Marshal.SizeOf(structObj);
            IntPtr ptr = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.StructureToPtr(structObj, ptr, false);
                Marshal.Copy(ptr, buf, 0, size);
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
            return buf;
        }

        /// <summary>
        /// Hex text such as "04B2" to its value; the config's '\0' padding is dropped first.
        /// </summary>
        public static ushort HexStrToInt16(string strHex)
        {
            return Convert.ToUInt16(strHex.Trim('\0', ' '), 16);
        }

        /// <summary>
        /// Space-separated hex pairs (" 3F 80 00 00") to bytes, reversed when asked; null when the
        /// text does not parse.
        /// </summary>
        public static byte[] HexStrToByte(string strHex, bool reverse)
        {
            try
            {
                string[] items = strHex.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                byte[] buf = new byte[items.Length];
                for (int i = 0; i < items.Length; i++)
                {
                    buf[i] = Convert.ToByte(items[i], 16);
                }
                if (reverse)
                    Array.Reverse(buf);
                return buf;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static string ByteToHEXStr(byte b)
        {
            return b.ToString("X2");
        }

        /// <summary>
        /// 0..99 to packed BCD: 59 gives 0x59.
        /// </summary>
        public static byte PackBCD(byte val)
        {
            return (byte)(((val / 10) << 4) | (val % 10));
        }

        public static byte[] ConvertDecimalTo4ByteBCD(string strValue)
        {
            return ConvertDecimalToBCD(strValue, 8);
        }

        public static byte[] ConvertDecimalTo2ByteBCD(string strValue, int digits)
        {
            return ConvertDecimalToBCD(strValue, digits);
        }

        public static byte[] ConvertDecimalTo3ByteBCD(string strValue, int digits)
        {
            return ConvertDecimalToBCD(strValue, digits);
        }

        /// <summary>
        /// Decimal text to digits/2 BCD bytes in M-Bus order, least significant byte first:
        /// "1234" with 4 digits gives 34 12. Text that is not a number or has more digits throws.
        /// </summary>
        private static byte[] ConvertDecimalToBCD(string strValue, int digits)
        {
            string text = ulong.Parse(strValue).ToString().PadLeft(digits, '0');
            if (text.Length > digits)
                throw new OverflowException(strValue);
            byte[] buf = new byte[digits / 2];
            for (int i = 0; i < buf.Length; i++)
            {
                int pos = text.Length - 2 * (i + 1);
                buf[i] = (byte)(((text[pos] - '0') << 4) | (text[pos + 1] - '0'));
            }
            return buf;
        }

        /// <summary>
        /// Four BCD bytes, least significant first, to the decimal number: 78 56 34 12 gives
        /// "12345678".
        /// </summary>
        public static string Convert4ByteBCDToDecimal(byte[] bcd)
        {
            ulong val = 0;
            for (int i = bcd.Length - 1; i >= 0; i--)
            {
                val = val * 100 + (ulong)((bcd[i] >> 4) * 10 + (bcd[i] & 0x0F));
            }
            return val.ToString();
        }
    }
}
