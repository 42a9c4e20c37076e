/*
 * Builds Modbus request frames in RTU or TCP form, checks received replies against the request
 * that produced them, and converts register data between hex text and typed display values. Every
 * builder and checker branches on TCommandData.ModBusType. RTU frames end in a CRC from
 * Crc16.crc16_modbus, stored low byte first, while TCP frames start with a prefix carrying the
 * packet id, the protocol id and a byte count. Pass the same TCommandData to the reply check that
 * built the request, because its PacketID, ModBusFun and RegisterCount define what a valid reply
 * looks like. After a read reply passes, getDataList cuts its data area into fields and decodes
 * each one through getDataFormatStr, and getDataFormatBuf builds bytes in several of the same
 * layouts for writing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using PrivaTor;

namespace PrivaTor
{
    class CModBusProtocol
    {
        /// <summary>
        /// Builds a read request from the unit address, function code, start register and register
        /// count, with each 16-bit value split high byte first. The result is either an RTU frame
        /// with a CRC or a TCP frame whose length field is six. Returns null for an unknown
        /// ModBusType, for a marshalled size that differs from the struct size, or when any
        /// exception is thrown.
        /// </summary>
        public static byte[] BuildModBusData_Read(byte addr, TCommandData data)
        {
            try
            {
                TModBusData modBusData = new TModBusData();
                modBusData.addr = addr;
                modBusData.ModBusFun = data.ModBusFun;
                ushort reg = data.FirstAddr;
                // Example: FirstAddr 0x1234 gives FirstAddr_H 0x12 and FirstAddr_L 0x34, and a
                // RegisterCount of 10 gives 0x00 and 0x0A.
                modBusData.FirstAddr_H = Convert.ToByte(reg >> 8);
                modBusData.FirstAddr_L = Convert.ToByte(reg & 0xFF);
                modBusData.RegistCount_H = Convert.ToByte((data.RegisterCount >> 8) & 0xFF);
                modBusData.RegistCount_L = Convert.ToByte((data.RegisterCount) & 0xFF);
                byte[] DataBuf = null;

                if (data.ModBusType == Cconfig.C_MOBUS_TYPE_RTU)
                {
                    TModBusRTUData modBusRTU = new TModBusRTUData();
                    modBusRTU.modBusData = modBusData;
                    DataBuf = CToolunit.StructToBytes(modBusRTU);
                    // StructToBytes must return exactly the struct's marshalled size, or the CRC
                    // offsets below would point at the wrong bytes; a mismatch yields null.
                    if (DataBuf.Length == Marshal.SizeOf(modBusRTU))
                    {
                        // The RTU struct reserves a trailing CRC slot, so the CRC covers every
                        // byte before it. It is stored low byte first, the opposite of the
                        // big-endian header fields.
                        uint Length = (uint)(DataBuf.Length - Cconfig.C_MODBUS_CRC16_LEN);
                        uint CRCVal = Crc16.crc16_modbus(DataBuf, Length);
                        DataBuf[Length] = Convert.ToByte(CRCVal & 0xFF);
                        DataBuf[Length + 1] = Convert.ToByte((CRCVal >> 8) & 0xFF);
                        return DataBuf;
                    }
                    else
                    {
                        return null;
                    }
                }
                else if (data.ModBusType == Cconfig.C_MOBUS_TYPE_TCP)
                {
                    TModBusTCPData modBusTCPData = new TModBusTCPData();
                    // The packet id is stored big-endian, and chkRevModBusData_Read later compares
                    // the reply's first two bytes with this same PacketID.
                    modBusTCPData.PacketID_H = Convert.ToByte(data.PacketID >> 8);
                    modBusTCPData.PacketID_L = Convert.ToByte(data.PacketID & 0xFF);
                    modBusTCPData.ProtocolID_H = Convert.ToByte(Cconfig.C_PROTOCOL_ID_MODBUS >> 8);
                    modBusTCPData.ProtocolID_L = Convert.ToByte(Cconfig.C_PROTOCOL_ID_MODBUS);
                    modBusTCPData.ModBusDataLen_H = 0;
                    // The length counts the bytes after the prefix: address, function, two
                    // start-address bytes and two count bytes, 6 in all. No CRC is added in TCP
                    // form.
                    modBusTCPData.ModBusDataLen_L = 6;
                    modBusTCPData.modBusData = modBusData;
                    DataBuf = CToolunit.StructToBytes(modBusTCPData);
                    if (DataBuf.Length == Marshal.SizeOf(modBusTCPData))
                    {
                        return DataBuf;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Builds a write request: the read-style header, then a one-byte payload length, then
        /// DataBuf, and in RTU form a CRC over everything before it. DataBuf must be non-null, and
        /// its length must fit in one byte (in TCP form 7 plus its length must fit too). Otherwise
        /// the exception is caught and null is returned.
        /// </summary>
        public static byte[] BuildModBusData_Write(byte addr, TCommandData data, byte[] DataBuf)
        {
            try
            {
                TModBusData modBusData = new TModBusData();
                modBusData.addr = addr;
                modBusData.ModBusFun = data.ModBusFun;
                ushort reg = data.FirstAddr;
                modBusData.FirstAddr_H = Convert.ToByte(reg >> 8);
                modBusData.FirstAddr_L = Convert.ToByte(reg & 0xFF);
                modBusData.RegistCount_H = Convert.ToByte((data.RegisterCount >> 8) & 0xFF);
                modBusData.RegistCount_L = Convert.ToByte((data.RegisterCount) & 0xFF);
                byte[] Buf = null;

                if (data.ModBusType == Cconfig.C_MOBUS_TYPE_RTU)
                {
                    int modBusDataLen = Marshal.SizeOf(modBusData);
                    // Example: a 4-byte payload makes the frame the marshalled header, a count
                    // byte of 4, the four data bytes and the CRC slot.
                    int length = modBusDataLen + 1 + DataBuf.Length + Cconfig.C_MODBUS_CRC16_LEN;
                    byte[] structBuf = new byte[length];
                    Buf = CToolunit.StructToBytes(modBusData, structBuf);
                    // The length check confirms the returned array is the full frame size before
                    // the count, payload and CRC are written past the header.
                    if (Buf.Length == length)
                    {
                        Buf[modBusDataLen] = Convert.ToByte(DataBuf.Length);
                        Array.Copy(DataBuf, 0, Buf, modBusDataLen + 1, DataBuf.Length);

                        uint Length = (uint)(Buf.Length - Cconfig.C_MODBUS_CRC16_LEN);
                        uint CRCVal = Crc16.crc16_modbus(Buf, Length);
                        Buf[Length] = Convert.ToByte(CRCVal & 0xFF);
                        Buf[Length + 1] = Convert.ToByte((CRCVal >> 8) & 0xFF);
                        return Buf;
                    }
                    else
                    {
                        return null;
                    }

                }
                else if (data.ModBusType == Cconfig.C_MOBUS_TYPE_TCP)
                {
                    TModBusTCPData modBusTCPData = new TModBusTCPData();
                    modBusTCPData.PacketID_H = Convert.ToByte(data.PacketID >> 8);
                    modBusTCPData.PacketID_L = Convert.ToByte(data.PacketID & 0xFF);
                    modBusTCPData.ProtocolID_H = Convert.ToByte(Cconfig.C_PROTOCOL_ID_MODBUS >> 8);
                    modBusTCPData.ProtocolID_L = Convert.ToByte(Cconfig.C_PROTOCOL_ID_MODBUS);
                    modBusTCPData.ModBusDataLen_H = 0;
                    // The length field counts the bytes after the prefix. A Read command type
                    // keeps the six of a plain read request; otherwise 7 covers address, function,
                    // two start-address bytes, two count bytes and the payload-length byte, so a
                    // 4-byte payload gives 11.
                    if (data.commandType == ModBusCommandType.Read)
                    {
                        modBusTCPData.ModBusDataLen_L = 6;
                    }
                    else
                    {
                        modBusTCPData.ModBusDataLen_L = Convert.ToByte(7 + DataBuf.Length);
                    }

                    modBusTCPData.modBusData = modBusData;
                    int modBusTCPDataLen = Marshal.SizeOf(modBusTCPData);
                    // TCP form has no CRC space: the frame is the prefixed header, the count byte
                    // and the payload.
                    int length = modBusTCPDataLen + 1 + DataBuf.Length;
                    byte[] structBuf = new byte[length];
                    Buf = CToolunit.StructToBytes(modBusTCPData, structBuf);
                    if (Buf.Length == length)
                    {
                        // The count byte sits right after the prefixed header and the payload
                        // follows it, so a 4-byte payload yields a frame of header size plus 5.
                        Buf[modBusTCPDataLen] = Convert.ToByte(DataBuf.Length);
                        Array.Copy(DataBuf, 0, Buf, modBusTCPDataLen + 1, DataBuf.Length);
                        return Buf;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Builds a frame from a short header of address, function and start register only, with
        /// DataBuf appended directly. Unlike BuildModBusData_Write, it has no register count and no
        /// payload-length byte. RTU form adds a CRC over header and payload, and TCP form adds only
        /// the prefix. Returns null on an unknown type, a size mismatch or any exception.
        /// </summary>
        public static byte[] BuildModBusData_Ex(byte addr, TCommandData data, byte[] DataBuf)
        {
            try
            {
                TModBusDataEX modBusData = new TModBusDataEX();
                modBusData.addr = addr;
                modBusData.ModBusFun = data.ModBusFun;
                ushort reg = data.FirstAddr;
                modBusData.FirstAddr_H = Convert.ToByte(reg >> 8);
                modBusData.FirstAddr_L = Convert.ToByte(reg & 0xFF);
                byte[] Buf = null;

                if (data.ModBusType == Cconfig.C_MOBUS_TYPE_RTU)
                {
                    int modBusDataLen = Marshal.SizeOf(modBusData);
                    // Example: with a 3-byte payload, the RTU frame is the marshalled header, the
                    // three payload bytes and the CRC slot.
                    int length = modBusDataLen + DataBuf.Length + Cconfig.C_MODBUS_CRC16_LEN;
                    byte[] structBuf = new byte[length];
                    Buf = CToolunit.StructToBytes(modBusData, structBuf);
                    if (Buf.Length == length)
                    {
                        // The payload starts right after the header, with no count byte in
                        // between.
                        Array.Copy(DataBuf, 0, Buf, modBusDataLen, DataBuf.Length);

                        uint Length = (uint)(Buf.Length - Cconfig.C_MODBUS_CRC16_LEN);
                        uint CRCVal = Crc16.crc16_modbus(Buf, Length);
                        Buf[Length] = Convert.ToByte(CRCVal & 0xFF);
                        Buf[Length + 1] = Convert.ToByte((CRCVal >> 8) & 0xFF);
                        return Buf;
                    }
                    else
                    {
                        return null;
                    }

                }
                else if (data.ModBusType == Cconfig.C_MOBUS_TYPE_TCP)
                {
                    TModBusTCPDataEX modBusTCPData = new TModBusTCPDataEX();
                    modBusTCPData.PacketID_H = Convert.ToByte(data.PacketID >> 8);
                    modBusTCPData.PacketID_L = Convert.ToByte(data.PacketID & 0xFF);
                    modBusTCPData.ProtocolID_H = Convert.ToByte(Cconfig.C_PROTOCOL_ID_MODBUS >> 8);
                    modBusTCPData.ProtocolID_L = Convert.ToByte(Cconfig.C_PROTOCOL_ID_MODBUS);
                    modBusTCPData.ModBusDataLen_H = 0;
                    // The TCP length covers the unit id, function and two address bytes before
                    // the payload plus the payload itself.
                    modBusTCPData.ModBusDataLen_L = Convert.ToByte(4 + DataBuf.Length);
                    modBusTCPData.modBusData = modBusData;
                    int modBusTCPDataLen = Marshal.SizeOf(modBusTCPData);
                    int length = modBusTCPDataLen + DataBuf.Length;
                    byte[] structBuf = new byte[length];
                    Buf = CToolunit.StructToBytes(modBusTCPData, structBuf);
                    if (Buf.Length == length)
                    {
                        Array.Copy(DataBuf, 0, Buf, modBusTCPDataLen, DataBuf.Length);
                        return Buf;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }


        /// <summary>
        /// Dispatches on the command type. Read replies get the full length and byte-count check,
        /// and every other type gets the write-reply check.
        /// </summary>
        public static bool chkRevModBusData(byte addr, TCommandData data, byte[] buf, int len)
        {
            if (data.commandType == ModBusCommandType.Read)
                return chkRevModBusData_Read(addr, data, buf, len);
            else
                return chkRevModBusData_Write(addr, data, buf, len);
        }

        /// <summary>
        /// Checks a reply by M-Bus rules instead of Modbus. A read reply passes only if
        /// Protocol_Tool.MBus.Analysis cleans it into a non-empty frame and parses at least one
        /// detail entry, with no error text from either step. A reply to any other command passes
        /// only when it is the single byte 0xE5.
        /// </summary>
        public static bool chkRevMBusData(byte addr, TCommandData data, byte[] buf, int len)
        {
            if (data.commandType == ModBusCommandType.Read)
            {
                // errMsg starts empty, so any text either analysis step leaves in it marks the
                // reply as invalid.
                string errMsg = "";
                byte[] ReadData = Protocol_Tool.MBus.Analysis.ReadDataCleaning(buf, ref errMsg);
                if (errMsg.Length > 0 || ReadData.Length == 0)
                    return false;
                Dictionary<string, string> Infos = Protocol_Tool.MBus.Analysis.AnalysisDataDetail(ReadData, "", ref errMsg);
                if (errMsg.Length > 0 || Infos.Count == 0)
                    return false;

                return true;
            }
            else
            {
                if (buf.Length == 1)
                    return (buf[0] == 0xE5);
                else
                    return false;
            }
        }

        /// <summary>
        /// Validates a read reply held in the first len bytes of buf against the request in data.
        /// The expected length is the header, the byte-count field, two bytes per requested
        /// register and the CRC, adjusted for TCP and for functions 0x01 and 0x02. Length, function
        /// code, byte count, and the CRC or the TCP length field must all agree.
        /// </summary>
        private static bool chkRevModBusData_Read(byte addr, TCommandData data, byte[] buf, int len)
        {
            try
            {
                if (buf == null)
                    return false;
                // len is the number of received bytes that count; buf may be longer than that but
                // never shorter.
                if (buf.Length < len)
                    return false;
                int ExpReceiveLen = Cconfig.C_MODBUS_HEAD_LEN + Cconfig.C_MODBUS_DATALEN_LEN
                    + data.RegisterCount * 2 + Cconfig.C_MODBUS_CRC16_LEN;
                byte startIndex = 0;
                if (data.ModBusType == Cconfig.C_MOBUS_TYPE_TCP)
                {
                    // TCP replies carry the prefix instead of a CRC. A buffer too short for the
                    // prefix reads below throws, and the catch turns that into false.
                    ExpReceiveLen = ExpReceiveLen + Cconfig.C_MODBUS_TCP_HEAD_LEN - Cconfig.C_MODBUS_CRC16_LEN;
                    ushort rev = (ushort)((buf[0] << 8) | buf[1]);
                    if (rev != data.PacketID)
                    {
                        return false;
                    }
                    ushort ProtocolId = (ushort)((buf[2] << 8) | buf[3]);
                    if (ProtocolId != Cconfig.C_PROTOCOL_ID_MODBUS)
                        return false;
                    startIndex = Cconfig.C_MODBUS_TCP_HEAD_LEN;
                }
                // Functions 0x01 and 0x02 (read coils and discrete inputs) expect one byte fewer
                // than the register formula gives.
                if (data.ModBusFun == 0x01 || data.ModBusFun == 0x02)
                    ExpReceiveLen--;
                if (len != ExpReceiveLen)
                    return false;
                // A reply whose function byte differs from the request's, such as a Modbus
                // exception reply, fails here.
                if (buf[startIndex + 1] != data.ModBusFun)
                    return false;
                // dataLen is what remains after the header, the byte-count field and any TCP
                // prefix. Example: reading 10 registers over RTU, a matching len leaves 20 once
                // the CRC is also removed, and that must equal the reply's byte-count byte. Over
                // TCP no CRC is removed and the result is again 20.
                Byte dataLen = Convert.ToByte(len - Cconfig.C_MODBUS_HEAD_LEN - Cconfig.C_MODBUS_DATALEN_LEN - startIndex);
                if (data.ModBusFun == 0x03 || data.ModBusFun == 0x04)
                {
                    if (data.ModBusType == Cconfig.C_MOBUS_TYPE_RTU)
                        dataLen = Convert.ToByte(dataLen - Cconfig.C_MODBUS_CRC16_LEN);
                    if (dataLen != buf[startIndex + 2])
                        return false;
                }
                if (data.ModBusType == Cconfig.C_MOBUS_TYPE_RTU)
                {
                    // The CRC is recomputed over the bytes before the CRC field and compared with
                    // the last two bytes, low byte first, the order the builders write.
                    uint CRCVal = Crc16.crc16_modbus(buf, (uint)(len - Cconfig.C_MODBUS_CRC16_LEN));
                    Byte CRCLow = Convert.ToByte(CRCVal & 0xFF);
                    Byte CRCHigh = Convert.ToByte((CRCVal >> 8) & 0xFF);
                    if (buf[len - 2] != CRCLow || buf[len - 1] != CRCHigh)
                        return false;
                }
                else if (data.ModBusType == Cconfig.C_MOBUS_TYPE_TCP)
                {
                    // The TCP length field must equal the received bytes after the prefix.
                    ushort revTcpDataLen = (ushort)((buf[4] << 8) | buf[5]);
                    if (revTcpDataLen != len - Cconfig.C_MODBUS_TCP_HEAD_LEN)
                        return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// Validates a write reply. For TCP, the packet id and protocol id must match; for both
        /// forms, the function byte must equal the request's; for RTU, the last two bytes must hold
        /// the CRC of the bytes before them. Null input, a buffer shorter than len, or any
        /// exception while reading buf gives false.
        /// </summary>
        private static bool chkRevModBusData_Write(byte addr, TCommandData data, byte[] buf, int len)
        {
            try
            {
                if (buf == null)
                    return false;
                if (buf.Length < len)
                    return false;
                int ExpReceiveLen = Cconfig.C_MODBUS_HEAD_LEN + 2 + 2 + Cconfig.C_MODBUS_CRC16_LEN;
                byte startIndex = 0;
                if (data.ModBusType == Cconfig.C_MOBUS_TYPE_TCP)
                {
                    ExpReceiveLen = ExpReceiveLen + Cconfig.C_MODBUS_TCP_HEAD_LEN - Cconfig.C_MODBUS_CRC16_LEN;
                    ushort rev = (ushort)((buf[0] << 8) | buf[1]);
                    if (rev != data.PacketID)
                    {
                        return false;
                    }
                    ushort ProtocolId = (ushort)((buf[2] << 8) | buf[3]);
                    if (ProtocolId != Cconfig.C_PROTOCOL_ID_MODBUS)
                        return false;
                    startIndex = Cconfig.C_MODBUS_TCP_HEAD_LEN;
                }
                if (data.ModBusFun == 0x05)
                    ExpReceiveLen--;
                // The function byte sits one past the address, after the TCP prefix when there is
                // one.
                if (buf[startIndex + 1] != data.ModBusFun)
                    return false;
                if (data.ModBusType == Cconfig.C_MOBUS_TYPE_RTU)
                {
                    uint CRCVal = Crc16.crc16_modbus(buf, (uint)(len - Cconfig.C_MODBUS_CRC16_LEN));
                    Byte CRCLow = Convert.ToByte(CRCVal & 0xFF);
                    Byte CRCHigh = Convert.ToByte((CRCVal >> 8) & 0xFF);
                    if (buf[len - 2] != CRCLow || buf[len - 1] != CRCHigh)
                        return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Turns hex text of received bytes into display text for the given DataFormat. Blank
        /// input, an unknown format or any exception gives an empty string. Formats that require an
        /// exact byte count also give an empty string when the count differs. Several layouts put a
        /// comma before each element, so their result begins with one.
        /// </summary>
        public static string getDataFormatStr(int Format, string strSource)
        {
            string strDataList = "";
            byte[] buf = null;
            try
            {
                if (strSource.Trim().Equals(""))
                    return "";
                switch (Format)
                {
                    case (int)DataFormat.Float:
                        // Float and every other numeric format except Int16 pass true to
                        // HexStrToByte and read the bytes with BitConverter directly. Int16 passes
                        // false and swaps its first two bytes by hand instead.
                        buf = CToolunit.HexStrToByte(strSource, true);
                        if (buf != null)
                        {
                            strDataList = BitConverter.ToSingle(buf, 0).ToString("G");
                        }
                        break;
                    case (int)DataFormat.Double:
                        buf = CToolunit.HexStrToByte(strSource, true);
                        if (buf != null)
                        {
                            strDataList = BitConverter.ToDouble(buf, 0).ToString("F2");
                        }
                        break;
                    case (int)DataFormat.Int16:
                        buf = CToolunit.HexStrToByte(strSource, false);
                        if (buf != null)
                        {
                            byte temp = buf[1];
                            buf[1] = buf[0];
                            buf[0] = temp;
                            strDataList = BitConverter.ToInt16(buf, 0).ToString();
                        }
                        break;
                    case (int)DataFormat.Int32:
                        buf = CToolunit.HexStrToByte(strSource, true);
                        if (buf != null)
                        {
                            strDataList = BitConverter.ToInt32(buf, 0).ToString();
                        }
                        break;
                    case (int)DataFormat.UInt32:
                        buf = CToolunit.HexStrToByte(strSource, true);
                        if (buf != null)
                        {
                            strDataList = BitConverter.ToUInt32(buf, 0).ToString();
                        }
                        break;
                    case (int)DataFormat.Int64:
                        buf = CToolunit.HexStrToByte(strSource, true);
                        if (buf != null)
                        {
                            strDataList = BitConverter.ToInt64(buf, 0).ToString();
                        }
                        break;
                    case (int)DataFormat.Mac:
                        buf = CToolunit.HexStrToByte(strSource, false);
                        // Four bytes print as dotted decimal; any other count leaves the result
                        // empty.
                        if (buf != null && buf.Length == 4)
                        {
                            strDataList = string.Format("{0}.{1}.{2}.{3}", buf[0], buf[1], buf[2], buf[3]);
                        }
                        break;
                    case (int)DataFormat.UInt16:
                        buf = CToolunit.HexStrToByte(strSource, true);
                        if (buf != null)
                        {
                            strDataList = BitConverter.ToUInt16(buf, 0).ToString();
                        }
                        break;
                    case (int)DataFormat.Date_Year_Month_Day_Week:
                        buf = CToolunit.HexStrToByte(strSource, false);
                        // The eight bytes follow the layout getDataFormatBuf writes: seconds,
                        // minutes and hours at 0 to 2, the weekday at 3, then day, month and
                        // two-digit year at 4 to 6. The century byte at 7 is not read.
                        if (buf != null && buf.Length == 8)
                        {
                            // The packed-BCD bytes are printed in hex, which gives their decimal
                            // digits, as date and time with a fixed century prefix.
                            string strData = string.Format("20{0:X2}-{1:X2}-{2:X2} {3:X2}:{4:X2}:{5:X2}", buf[6], buf[5], buf[4], buf[2], buf[1], buf[0]);
                            string str = Cconfig.getWeekName(buf[3]);
                            strDataList = strData + " " + str;
                        }
                        break;
                    case (int)DataFormat.String:
                        buf = CToolunit.HexStrToByte(strSource, false);
                        // Needs exactly 16 bytes, and each one becomes the char with the same
                        // code.
                        if (buf != null && buf.Length == 16)
                        {
                            char[] c = new char[buf.Length];
                            for (int i = 0; i < 16; i++)
                            {
                                c[i] = Convert.ToChar(buf[i]);
                            }
                            strDataList = new string(c);
                        }
                        break;
                    case (int)DataFormat.MeterStatus:
                        buf = CToolunit.HexStrToByte(strSource, false);
                        // Thirty bytes form ten triples. The format string has two placeholders,
                        // so each entry shows only the first and third byte of its triple; for
                        // example, triple 1, 0, 5 adds ",Bit1:5".
                        if (buf != null && buf.Length == 30)
                        {
                            strDataList = "";
                            for (int i = 0; i < 10; i++)
                            {
                                string str = string.Format("Bit{0}:{1}", buf[i * 3], buf[i * 3 + 2], buf[i * 3 + 1]);
                                strDataList = strDataList + "," + str;
                            }
                        }
                        break;
                    case (int)DataFormat.HexString:
                        strDataList = strSource;
                        break;
                    case (int)DataFormat.HandPower:
                        buf = CToolunit.HexStrToByte(strSource, false);
                        // Six bytes print as two-digit decimals in the year, month, day, hour,
                        // minute, second order that getDataFormatBuf writes; bytes 1 to 6 give
                        // "0102-03_04:05:06".
                        if (buf != null && buf.Length == 6)
                        {
                            string str = string.Format("{0:D2}{1:D2}-{2:D2}_{3:D2}:{4:D2}:{5:D2}", buf[0], buf[1], buf[2], buf[3], buf[4], buf[5]);
                            strDataList = str;
                        }
                        break;
                    case (int)DataFormat.DlagOperate:
                        buf = CToolunit.HexStrToByte(strSource, false);
                        strDataList = "";
                        // Needs at least two bytes. Each prints as a decimal of at least two
                        // digits, separated by spaces, so bytes 0x05 and 0x0C give "05 12".
                        if (buf != null && buf.Length > 1)
                        {
                            for (int i = 0; i < buf.Length; i++)
                            {
                                strDataList += string.Format("{0:D2}", buf[i]) + " ";
                            }
                            strDataList = strDataList.Trim();
                        }
                        break;
                    case (int)DataFormat.CurAngleWithStaute:
                        buf = CToolunit.HexStrToByte(strSource, false);
                        // Fourteen bytes: three 4-byte groups, each printed as two-digit decimals
                        // around a dot, then a big-endian status word from bytes 12 and 13.
                        // Example: group 1, 23, 4, 5 adds ",0123.0405", and status bytes 0x01,
                        // 0x02 add ",258".
                        if (buf != null && buf.Length == 14)
                        {
                            strDataList = "";
                            for (int i = 0; i < 3; i++)
                            {
                                string str = string.Format("{0:D2}{1:D2}.{2:D2}{3:D2}", buf[i * 4], buf[i * 4 + 1], buf[i * 4 + 2], buf[i * 4 + 3]);
                                strDataList = strDataList + "," + str;
                            }
                            ushort status = Convert.ToUInt16(((buf[12] << 8) | buf[13]));
                            strDataList = strDataList + "," + status.ToString();
                        }
                        break;
                    case (int)DataFormat.LedSet:
                        buf = CToolunit.HexStrToByte(strSource, false);
                        // Twenty-four bytes form eight triples, printed as first, third, then
                        // second byte, so triple 1, 3, 2 adds ",0102.03".
                        if (buf != null && buf.Length == 24)
                        {
                            strDataList = "";
                            for (int i = 0; i < 8; i++)
                            {
                                string str = string.Format("{0:D2}{1:D2}.{2:D2}", buf[i * 3], buf[i * 3 + 2], buf[i * 3 + 1]);
                                strDataList = strDataList + "," + str;
                            }
                        }
                        break;
                    case (int)DataFormat.Float_FaultData:
                        // Reads four floats from fixed positions of the text: 11-character chunks
                        // at offsets 1, 13, 25 and 37, skipping one character before each. With
                        // two-digit bytes each preceded by a space, as getDataList builds the
                        // text, every chunk is four space-separated bytes. Each decoded value is
                        // appended after a comma with two decimals, and a "%" closes the list.
                        // Text shorter than 48 characters throws and yields an empty string.
                        char[] c1 = new char[11];
                        byte index = 1;
                        for (byte i = 0; i < 4; i++)
                        {
                            for (byte j = 0; j < 11; j++)
                            {
                                c1[j] = strSource[index++];
                            }
                            index++;
                            buf = CToolunit.HexStrToByte(new string(c1), true);
                            if (buf != null)
                            {
                                float val = BitConverter.ToSingle(buf, 0);
                                strDataList = strDataList + "," + val.ToString("F2");
                            }
                        }
                        strDataList += "%";
                        break;
                }
            }
            catch (Exception)
            {
                return "";
            }
            return strDataList;
        }

        /// <summary>
        /// Converts display text back into the bytes to write for a DataFormat, mirroring
        /// getDataFormatStr for the formats it handles. Blank text returns null. Any exception also
        /// returns null, because buf is only assigned once a conversion has finished, and parse
        /// failures therefore surface as null too.
        /// </summary>
        public static byte[] getDataFormatBuf(int Format, string strSource)
        {
            byte[] buf = null;
            bool revers = false;
            try
            {
                if (strSource.Trim().Equals(""))
                    return null;
                switch (Format)
                {
                    case (int)DataFormat.Float:
                        float fVal = float.Parse(strSource);
                        buf = BitConverter.GetBytes(fVal);
                        // Reversing BitConverter's host-order bytes puts the most significant byte
                        // first on a little-endian machine.
                        revers = true;
                        break;
                    case (int)DataFormat.Double:

                        break;
                    case (int)DataFormat.Int16:
                        // The Int16 format is parsed as signed, as it is shown.
                        short sVal = Convert.ToInt16(strSource);
                        buf = BitConverter.GetBytes(sVal);
                        revers = true;
                        break;
                    case (int)DataFormat.Int32:

                        break;
                    case (int)DataFormat.UInt32:
                        uint ulVal = uint.Parse(strSource);
                        buf = BitConverter.GetBytes(ulVal);
                        revers = true;
                        break;
                    case (int)DataFormat.Int64:

                        break;
                    case (int)DataFormat.Mac:

                        break;
                    case (int)DataFormat.UInt16:
                        // Example: "258" gives host bytes 0x02, 0x01 on a little-endian machine,
                        // which the reverse below turns into 0x01, 0x02.
                        ushort usVal = ushort.Parse(strSource);
                        buf = BitConverter.GetBytes(usVal);
                        revers = true;
                        break;
                    case (int)DataFormat.Date_Year_Month_Day_Week:
                        // Produces eight bytes, each passed through PackBCD, in the order
                        // getDataFormatStr reads back: seconds, minutes, hours, then the weekday
                        // from DayOfWeek (Sunday is 0), day, month, two-digit year and century.
                        DateTime dt = DateTime.Parse(strSource);
                        byte[] drBuf = new byte[8];
                        drBuf[0] = CToolunit.PackBCD((byte)dt.Second);
                        drBuf[1] = CToolunit.PackBCD((byte)dt.Minute);
                        drBuf[2] = CToolunit.PackBCD((byte)dt.Hour);
                        drBuf[3] = CToolunit.PackBCD((byte)dt.DayOfWeek);
                        drBuf[4] = CToolunit.PackBCD((byte)dt.Day);
                        drBuf[5] = CToolunit.PackBCD((byte)dt.Month);
                        drBuf[6] = CToolunit.PackBCD((byte)(dt.Year % 100));
                        drBuf[7] = CToolunit.PackBCD((byte)(dt.Year / 100));
                        buf = drBuf;
                        break;
                    case (int)DataFormat.String:

                        break;
                    case (int)DataFormat.MeterStatus:

                        break;
                    case (int)DataFormat.UInt16Hex:
                        // Parses the text as hex through HexStrToInt16 and then orders the bytes
                        // like the other 16-bit values.
                        ushort HexVal = CToolunit.HexStrToInt16(strSource);
                        buf = BitConverter.GetBytes(HexVal);
                        revers = true;
                        break;
                    case (int)DataFormat.HandPower:
                        // Produces six PackBCD bytes in year, month, day, hour, minute, second
                        // order, the order the HandPower branch of getDataFormatStr prints.
                        DateTime dt1 = DateTime.Parse(strSource);
                        byte[] dt1Buf = new byte[6];
                        dt1Buf[0] = CToolunit.PackBCD((byte)(dt1.Year % 100));
                        dt1Buf[1] = CToolunit.PackBCD((byte)dt1.Month);
                        dt1Buf[2] = CToolunit.PackBCD((byte)dt1.Day);
                        dt1Buf[3] = CToolunit.PackBCD((byte)dt1.Hour);
                        dt1Buf[4] = CToolunit.PackBCD((byte)dt1.Minute);
                        dt1Buf[5] = CToolunit.PackBCD((byte)dt1.Second);
                        buf = dt1Buf;
                        break;
                    case (int)DataFormat.DlagOperate:
                        // With commas removed, the characters are read as decimal digit pairs, and
                        // each pair is packed with PackBCD. An odd character count makes the first
                        // digit a byte of its own, and an odd byte count gets a leading 0x00 so
                        // the result has an even length. Example: "1,23,45" becomes "12345", then
                        // bytes 1, 23, 45, then 0x00 followed by their three PackBCD values.
                        string strHex = strSource.Replace(",", "");
                        #region
                        int j, k, i;
                        int ibuflen = strHex.Length / 2;
                        char[] cdata = new char[2];
                        j = 0;
                        k = 0;
                        byte[] bHexBuf0;
                        if ((strHex.Length % 2) > 0)
                        {
                            bHexBuf0 = new byte[ibuflen + 1];
                            cdata[1] = strHex[j++];
                            cdata[0] = '0';
                            bHexBuf0[k++] = Convert.ToByte(new string(cdata));
                        }
                        else
                        {
                            bHexBuf0 = new byte[ibuflen];
                        }
                        i = 0;
                        for (; i < ibuflen; i++)
                        {
                            // Convert.ToByte parses each pair as decimal, so a non-digit pair
                            // throws and the method returns null.
                            cdata[0] = strHex[j++];
                            cdata[1] = strHex[j++];
                            bHexBuf0[k++] = Convert.ToByte(new string(cdata));
                        }
                        i = 0;
                        byte[] bHexBuf1;
                        if ((k % 2) > 0)
                        {
                            bHexBuf1 = new byte[k + 1];
                            bHexBuf1[i++] = 0x00;
                        }
                        else
                        {
                            bHexBuf1 = new byte[k];
                        }
                        j = 0;
                        for (; j < k; j++)
                        {
                            bHexBuf1[i++] = CToolunit.PackBCD(bHexBuf0[j]);
                        }
                        #endregion
                        buf = bHexBuf1;
                        break;
                }
                if (revers)
                {
                    Array.Reverse(buf);
                }
                return buf;
            }
            catch
            {
                return buf;
            }
        }

        /// <summary>
        /// Splits the data area of a read reply into fields, whose byte lengths and formats come
        /// from two parallel lists, and decodes each field through getDataFormatStr. When
        /// hexDataList is not null, each field's raw text, with a space before every byte, is added
        /// to it as well. Returns null when buf is null, when the lists differ in length, or when
        /// any field would run past the data; it never returns a partial list.
        /// </summary>
        public static List<string> getDataList(byte[] buf, TCommandData data,
            List<byte> dataBytesList, List<byte> dataFormatList, ref List<string> hexDataList)
        {
            if (buf == null)
                return null;
            if (dataBytesList.Count != dataFormatList.Count)
                return null;
            byte startIndex = 0;
            // Data starts three bytes into the Modbus part, after address, function and byte
            // count; TCP replies have the prefix length added in front.
            byte offset = 3;
            List<string> list = new List<string>();
            if (data.ModBusType == Cconfig.C_MOBUS_TYPE_TCP)
                startIndex = Cconfig.C_MODBUS_TCP_HEAD_LEN;
            for (int i = 0; i < dataBytesList.Count; i++)
            {
                byte len = dataBytesList[i];
                byte format = dataFormatList[i];
                string strHex = "";
                for (byte j = 0; j < len; j++)
                {
                    // The bound check counts the TCP prefix, and reserves the two CRC bytes of RTU.
                    if ((startIndex + offset + j) >= buf.Length - (startIndex > 0 ? 0 : Cconfig.C_MODBUS_CRC16_LEN))
                        return null;
                    strHex = strHex + " " + CToolunit.ByteToHEXStr(buf[startIndex + (offset + j)]);
                }
                // A field that fails to decode still consumes its bytes and adds an empty string,
                // so list positions stay aligned with dataFormatList.
                string strdata = getDataFormatStr(format, strHex);
                list.Add(strdata);
                if (hexDataList != null)
                    hexDataList.Add(strHex);
                // Fields sit back to back: with dataBytesList 2 and 4, the first reads offsets 3
                // and 4 and the second reads offsets 5 to 8.
                offset += len;
            }
            return list;
        }
    }
}
