// Stand-in for the outside M-Bus decoding library Protocol_Tool (not to be had here): finds the
// RSP_UD long frame in a receive buffer and decodes its data records (EN 13757-3 layout), written
// from its callers CModBusProtocol.chkRevMBusData and CMbusConverter.GetAnalsisRevByte.
using System;
using System.Collections.Generic;

namespace Protocol_Tool.MBus
{
    public class Analysis
    {
        /// <summary>
        /// Record names by VIF (and VIFE after the manufacturer VIF 0xFF), as the program looks
        /// them up.
        /// </summary>
        private static readonly Dictionary<int, string> RecordNames = new Dictionary<int, string>
        {
            { 0x7A, "酣z諨跗 Address" },
            { 0x79, "酣z諨 覆? Meter" },
            { 0xFF26, "酣z諨 Y? Par and Stop-bit" },
            { 0xFF27, "酣z諨CT肢堿栩方 CT Prim" },
            { 0xFF28, "酣z諨CT蔚戶方 CT Sec" },
            { 0xFF29, "酣z諨PT肢堿栩方 PT Prim" },
            { 0xFF2A, "酣z諨PT蔚戶方 PT Sec" },
            { 0xFF2D, "酣z諨狽t盧洐洎秿塯訊 Set System type" },
        };

        /// <summary>
        /// Finds the first good long frame (68 L L 68 ... CS 16) in raw and returns its content
        /// from the C field on; with none, sets err and returns an empty array.
        /// </summary>
        public static byte[] ReadDataCleaning(byte[] raw, ref string err)
        {
            for (int i = 0; i + 5 < raw.Length; i++)
            {
                int len = raw[i + 1];
                if (raw[i] != 0x68 || raw[i + 2] != len || raw[i + 3] != 0x68 || len < 3
                    || i + 6 + len > raw.Length || raw[i + 5 + len] != 0x16)
                    continue;
                byte cs = 0;
                for (int j = 0; j < len; j++)
                    cs += raw[i + 4 + j];
                if (cs != raw[i + 4 + len])
                    continue;
                byte[] data = new byte[len];
                Array.Copy(raw, i + 4, data, 0, len);
                return data;
            }
            err = "no valid M-Bus long frame";
            return new byte[0];
        }

        /// <summary>
        /// Decodes the data records that follow the 12-byte fixed header of an RSP_UD (CI 72) into
        /// name and value text: integers and BCD as the decimal number. Callers pass "" as
        /// filter, which this stand-in does not use.
        /// </summary>
        public static Dictionary<string, string> AnalysisDataDetail(byte[] data, string filter, ref string err)
        {
            Dictionary<string, string> infos = new Dictionary<string, string>();
            if (data.Length < 15 || data[2] != 0x72)
            {
                err = "not an RSP_UD with a fixed header";
                return infos;
            }
            int pos = 15;
            while (pos < data.Length)
            {
                int dif = data[pos++];
                if (dif == 0x2F)
                    continue;
                if ((dif & 0x0F) == 0x0F)
                    break;
                int dife = dif;
                while ((dife & 0x80) != 0 && pos < data.Length)
                    dife = data[pos++];
                if (pos >= data.Length)
                {
                    err = "record without VIF";
                    return infos;
                }
                int vif = data[pos++];
                int key = vif & 0x7F;
                if ((vif & 0x80) != 0)
                {
                    key = vif << 8;
                    int vife = vif;
                    for (bool first = true; (vife & 0x80) != 0 && pos < data.Length; first = false)
                    {
                        vife = data[pos++];
                        if (first)
                            key |= vife & 0x7F;
                    }
                }
                int size = DataSize(dif & 0x0F);
                if (size < 0 || pos + size > data.Length)
                {
                    err = string.Format("record DIF {0:X2} can't be read", dif);
                    return infos;
                }
                ulong value = 0;
                for (int i = size - 1; i >= 0; i--)
                {
                    byte b = data[pos + i];
                    value = (dif & 0x08) != 0 ? value * 100 + (ulong)((b >> 4) * 10 + (b & 0x0F)) : (value << 8) | b;
                }
                pos += size;
                string name;
                if (!RecordNames.TryGetValue(key, out name))
                    name = string.Format("VIF {0:X}", key);
                infos[name] = value.ToString();
            }
            return infos;
        }

        /// <summary>
        /// Bytes of the data field for the DIF's low nibble: integers 1, 2, 3, 4, 6, 8 bytes, BCD
        /// 2, 4, 6, 8, 12 digits; -1 for real and variable length, which this stand-in does not
        /// read.
        /// </summary>
        private static int DataSize(int code)
        {
            int[] sizes = { 0, 1, 2, 3, 4, -1, 6, 8, 0, 1, 2, 3, 4, -1, 6 };
            return sizes[code];
        }
    }
}
