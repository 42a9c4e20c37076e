/*
 * Sends Modbus requests over a serial or TCP channel and M-Bus frames over serial, checks the
 * replies, and turns them into a status byte and, for reads, a string value. A TChannel must first
 * be given through SetChannel, and its ChlType then picks the serial or socket path in each send
 * method. The high-level methods build a TCommandData from a TDevParam and pass it to the read or
 * write helpers. Those helpers build the frame with CModBusProtocol, send it, check the reply's
 * length and contents, and return the status. Status 1 means success, 2 a wrongly sized or failed
 * reply, 3 no reply, and 7 a missing channel object, a missing buffer or a register count below
 * one. Most requests and replies are passed to the main form's log, with 0 marking the request and
 * 1 the reply.
 */
using DHTools;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PrivaTor
{
    class CMeterDataDeal
    {
        /// <summary>
        /// Holds the most recently constructed instance, so other code can reach it through
        /// getClass without keeping its own reference.
        /// </summary>
        private static CMeterDataDeal m_Object = null;

        /// <summary>
        /// Has twelve entries, the same count as gArrDataTypeBytes.
        /// </summary>
        public static string[] gArrDataTypeName = unchecked(new string[]
            {
            SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(-1418043029 << 6 ^ -560441460), SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(-1770120786 >> 1 ^ -885063239), SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(-2045360665 ^ -2045360009), SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(939880384 >> 3 ^ 117481556), SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(1074155466 >> 5 ^ 33570734), SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(-2114715929 - -295872408 ^ -1818843013), SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(-677285725 ^ -677282171), SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(-1876898745 - 1875638673 ^ 542432480), SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(1276967186 ^ 1276966758), SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(433533859 << 4 ^ -1653394192), SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(~186874935 ^ -186872554), SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(1323673975 ^ 1323673191)

            });
        /// <summary>
        /// Byte sizes, twelve in all.
        /// </summary>
        public static byte[] gArrDataTypeBytes = new byte[]
            {
                4,
                8,
                2,
                4,
                4,
                8,
                4,
                2,
                8,
                16,
                30,
                2
            };

        public static byte[] gArrFunction = new byte[]
        {
            4,

            3,
        };

        /// <summary>
        /// Must be set through SetChannel before any send; every send method reads its ChlType or
        /// ChlObj, so a null channel throws NullReferenceException.
        /// </summary>
        public TChannel m_CommChanel;

        /// <summary>
        /// Each new instance replaces the one getClass returns, so the last one constructed wins.
        /// </summary>
        public CMeterDataDeal()
        {
            m_Object = this;
        }

        /// <summary>
        /// Returns null until the first instance is constructed.
        /// </summary>
        public static CMeterDataDeal getClass()
        {
            return m_Object;
        }

        public void SetChannel(TChannel CommChanel)
        {
            this.m_CommChanel = CommChanel;
        }

        /// <summary>
        /// A Com channel goes to the serial path, and every other channel type goes to the TCP
        /// path.
        /// </summary>
        public byte[] SendCommand(byte addr, byte[] buf, ref byte revLen)
        {
            if (this.m_CommChanel.ChlType == EChlType.Com)
            {
                return this.sendCommandToSerial(addr, buf, ref revLen);
            }
            return this.sendCommandToTCP(addr, buf, ref revLen);
        }

        /// <summary>
        /// Sends a raw frame and returns the whole 255-byte receive buffer, not a trimmed copy, so
        /// callers must use revLen to know how many bytes are valid. For example, a 20-byte reply
        /// returns the 255-byte array with revLen set to 20. On null input, an empty buffer or no
        /// reply, it returns null and leaves revLen unchanged.
        /// </summary>
        public byte[] sendCommandToSerial(byte addr, byte[] buf, ref byte revLen)
        {
            CSerial SerialPort = (CSerial)this.m_CommChanel.ChlObj;
            if (SerialPort == null || buf == null)
            {
                return null;
            }
            if (buf.Length < 1)
                return null;


            // 255 is the largest count a byte can hold, which matches the byte-typed revLen and
            // loop index below.
            byte[] rev_buf = new byte[255];

            // When the second byte of the frame is 0xAA, the exchange is kept out of the Modbus
            // log in both directions.
            if (buf[1] == 0XAA)
            {
                Console.WriteLine();
            }
            else
            {
                frmMain.getClass().AppendModbusCommandLog(0, buf);
            }

            // The 100 passed here is the wait given to CSerial for the reply.
            int len = SerialPort.SendCommand(buf, ref rev_buf, 100);


            // The reply is copied into a buffer of exactly len bytes so that only the received
            // bytes are logged.
            byte[] rev_temp = new byte[len];
            for (byte i = 0; i < len; i++)
            {
                rev_temp[i] = rev_buf[i];
            }
            if (buf[1] == 0XAA)
            {
            }
            else
            {
                frmMain.getClass().AppendModbusCommandLog(1, rev_temp);
            }

            if (len <= 0)
            {
                return null;
            }



            // Convert.ToByte throws OverflowException above 255, but the receive buffer is only
            // 255 bytes long.
            revLen = Convert.ToByte(len);


            return rev_buf;
        }

        /// <summary>
        /// Sends an M-Bus frame and accepts a reply of any length for reads, while a write reply
        /// must be exactly one byte long. The log, length check and content check run in the same
        /// order as in the Modbus serial path.
        /// </summary>
        public byte[] sendCommandToSerialMbus(byte[] buf, byte addr, TCommandData data, ref byte revStatus)
        {
            CSerial SerialPort = (CSerial)this.m_CommChanel.ChlObj;


            if (SerialPort == null || buf == null || data.RegisterCount < 1)
            {
                revStatus = 7;
                return null;
            }



            frmMain.getClass().AppendModbusCommandLog(0, buf);

            int len = 0;
            // Reads get room for up to 500 reply bytes. Writes get a one-byte buffer, which is
            // also the exact length a write reply must have.
            if (data.commandType == ModBusCommandType.Read)
            {
                len = 500;
            }
            else
            {

                len = 1;
            }

            byte[] rev_buf = new byte[len];


            // The M-Bus send is given 300 as its wait, longer than the 100 used by the Modbus
            // serial path.
            int revLen = SerialPort.SendMbusReadCommand(buf, ref rev_buf, 300);


            if (revLen <= 0)
            {
                revStatus = 3;
                return null;
            }

            // Length is checked only for writes; a read reply of any positive length goes on to
            // chkRevMBusData.
            if (revLen != len && data.commandType == ModBusCommandType.Write)
            {

                revStatus = 2;
                return null;
            }


            frmMain.getClass().AppendModbusCommandLog(1, rev_buf);

            if (!CModBusProtocol.chkRevMBusData(addr, data, rev_buf, revLen))
            {

                revStatus = 2;

                return null;
            }
            else
            {
                revStatus = 1;
                return rev_buf;
            }


        }

        /// <summary>
        /// Works like the serial raw sender but always logs both directions and gives the socket
        /// 1000 as its wait. It returns the full 255-byte buffer, with revLen holding the valid
        /// count.
        /// </summary>
        public byte[] sendCommandToTCP(byte addr, byte[] buf, ref byte revLen)
        {
            CSocket socket = (CSocket)this.m_CommChanel.ChlObj;
            if (socket == null || buf == null)
            {
                return null;
            }
            if (buf.Length < 1)
                return null;


            byte[] rev_buf = new byte[255];


            frmMain.getClass().AppendModbusCommandLog(0, buf);

            int len = socket.SendCommand(buf, ref rev_buf, 1000);


            byte[] rev_temp = new byte[len];
            for (byte i = 0; i < len; i++)
            {
                rev_temp[i] = rev_buf[i];
            }
            frmMain.getClass().AppendModbusCommandLog(1, rev_temp);

            if (len <= 0)
            {

                return null;
            }

            revLen = Convert.ToByte(len);


            return rev_buf;
        }

        /// <summary>
        /// Sends the frame and does not read any reply, so revLen is never set.
        /// </summary>
        public void sendCommandToTCP_NoAck(byte addr, byte[] buf, ref byte revLen)
        {
            CSocket socket = (CSocket)this.m_CommChanel.ChlObj;
            if (socket == null || buf == null)
            {
                return;
            }
            if (buf.Length < 1)
                return;



            int len = socket.SendCommand_NoAck(buf, 1000);
        }

        /// <summary>
        /// Modbus serial exchange. The exact reply length is worked out from the command before
        /// sending, and any reply of a different length is rejected with status 2 before its
        /// contents are checked.
        /// </summary>
        private byte[] sendCommandToSerial(byte[] buf, byte addr, TCommandData data, ref byte revStatus)
        {
            CSerial SerialPort = (CSerial)this.m_CommChanel.ChlObj;
            if (SerialPort == null || buf == null || data.RegisterCount < 1)
            {
                revStatus = 7;
                return null;
            }


            frmMain.getClass().AppendModbusCommandLog(0, buf);

            int len = 0;
            if (data.commandType == ModBusCommandType.Read)
            {
                // A read reply holds the header, one length field, two bytes per register and the
                // CRC. With RegisterCount 3 this is the header length plus the length field plus 6
                // plus the CRC length.
                len = Cconfig.C_MODBUS_HEAD_LEN + Cconfig.C_MODBUS_DATALEN_LEN + data.RegisterCount * 2 + Cconfig.C_MODBUS_CRC16_LEN;
            }
            else
            {
                // Write replies are taken to be a fixed 8 bytes.
                len = 8;
            }


            byte[] rev_buf = new byte[len];


            int revLen = SerialPort.SendCommand(buf, ref rev_buf, 100);


            if (revLen <= 0)
            {
                revStatus = 3;
                return null;
            }
            // For functions 1 and 2 the expected length is one byte shorter than the
            // register-based size.
            if (data.ModBusFun == 1 || data.ModBusFun == 2)
                len--;





            if (revLen != len)
            {

                revStatus = 2;
                return null;
            }






            // The reply is logged only after it passes the length check, so wrongly sized replies
            // are not logged here.
            frmMain.getClass().AppendModbusCommandLog(1, rev_buf);

            if (!CModBusProtocol.chkRevModBusData(addr, data, rev_buf, revLen))
            {

                revStatus = 2;

                return null;
            }
            else
            {
                revStatus = 1;
                return rev_buf;
            }
        }

        /// <summary>
        /// Modbus exchange over the socket, with the expected reply length sized for either RTU
        /// framing or TCP framing. Here the reply is logged before the length check, unlike the
        /// serial version.
        /// </summary>
        public byte[] sendCommandToTcpServer(byte[] buf, byte addr, TCommandData data, ref byte revStatus)
        {

            // The non-short-circuit | evaluates all three tests even when an earlier one is
            // already true.
            if (this.m_CommChanel.ChlObj == null | buf == null | data.RegisterCount < 1)
            {
                revStatus = 7;
                return null;
            }
            CSocket socket = (CSocket)this.m_CommChanel.ChlObj;

            int len = 0;
            if (data.commandType == ModBusCommandType.Read)
            {
                len = Cconfig.C_MODBUS_HEAD_LEN + Cconfig.C_MODBUS_DATALEN_LEN + data.RegisterCount * 2 + Cconfig.C_MODBUS_CRC16_LEN;
            }
            else
            {
                len = 8;
            }
            //tcp帧数据长度 
            if (data.ModBusType == Cconfig.C_MOBUS_TYPE_TCP)
            {
                // A TCP frame swaps the trailing CRC for the TCP header. A 2-register read thus
                // expects the header length plus the length field plus 4 plus the TCP header
                // length.
                len = len + Cconfig.C_MODBUS_TCP_HEAD_LEN - Cconfig.C_MODBUS_CRC16_LEN;
            }

            // Functions 1, 2 and 5 each expect one byte less; 5 is included here but not in the
            // serial version.
            if (data.ModBusFun == 1 || data.ModBusFun == 2 || data.ModBusFun == 5)
                len--;


            byte[] rev_buf = new byte[len];

            frmMain.getClass().AppendModbusCommandLog(0, buf);


            // The socket is given 3000 as its wait, longer than the serial paths.
            int revLen = socket.SendCommand(buf, ref rev_buf, 3000);

            if (revLen <= 0)
            {
                revStatus = 3;
                return null;
            }

            frmMain.getClass().AppendModbusCommandLog(1, rev_buf);

            if (revLen != len)
            {

                revStatus = 2;
                return null;
            }
            if (!CModBusProtocol.chkRevModBusData(addr, data, rev_buf, revLen))
            {

                revStatus = 2;

                return null;
            }
            else
            {
                revStatus = 1;

                return rev_buf;
            }








        }

        /// <summary>
        /// Reads one value and returns the status byte; sValue is written only when the status is 1
        /// and a reply exists. Functions 1 and 2 are built with BuildModBusData_Ex and yield a
        /// single byte shown as a decimal string. Other functions are decoded by getDataList, using
        /// the register byte count and the given Format.
        /// </summary>
        public byte ReadDevData_One(byte devAddr, TCommandData data, int Format, ref string sValue, byte[] DataBuf = null)
        {
            byte[] sendBuf = null;
            if (data.ModBusFun == 1 || data.ModBusFun == 2)
            {
                sendBuf = CModBusProtocol.BuildModBusData_Ex(devAddr, data, DataBuf);
            }
            else
            {
                sendBuf = CModBusProtocol.BuildModBusData_Read(devAddr, data);
            }
            byte revStatus = 2;
            byte[] revBuf = null;



            // Only SocketTCP goes to the socket path here; Com and every other channel type go to
            // the serial path.
            if (m_CommChanel.ChlType == EChlType.SocketTCP)
                revBuf = sendCommandToTcpServer(sendBuf, devAddr, data, ref revStatus);
            else
                revBuf = sendCommandToSerial(sendBuf, devAddr, data, ref revStatus);

            if (revStatus == 1 && revBuf != null)
            {
                if (data.ModBusFun == 1 || data.ModBusFun == 2)
                {
                    // The value byte sits at offset 3 of an RTU reply; for TCP it is shifted by
                    // the TCP header length.
                    byte offset = 3;
                    if (data.ModBusType == Cconfig.C_MOBUS_TYPE_TCP)
                        offset = Convert.ToByte(Cconfig.C_MODBUS_TCP_HEAD_LEN + offset);

                    byte tempValue = revBuf[offset];

                    sValue = tempValue.ToString();
                }
                else
                {
                    List<byte> dataBytesList = new List<byte>();
                    // getDataList receives one length entry, RegisterCount * 2, and one format
                    // entry, so only the first string it returns is used.
                    dataBytesList.Add(Convert.ToByte(data.RegisterCount * 2));

                    List<byte> dataFormat = new List<byte>();
                    dataFormat.Add(Convert.ToByte(Format));
                    List<string> hexDataList = new List<string>();

                    List<string> temp_data = CModBusProtocol.getDataList(revBuf, data, dataBytesList, dataFormat, ref hexDataList);



                    sValue = temp_data[0];
                }
            }



            revBuf = null;
            sendBuf = null;
            GC.Collect();

            return revStatus;
        }

        /// <summary>
        /// Writes one value and returns the status; the reply bytes themselves are discarded.
        /// Function 5 frames are built with BuildModBusData_Ex and all others with
        /// BuildModBusData_Write.
        /// </summary>
        public byte WriteDevData_One(byte devAddr, TCommandData data, byte[] dataBuf)
        {

            byte[] sendBuf = null;

            if (data.ModBusFun == 5)
                sendBuf = CModBusProtocol.BuildModBusData_Ex(devAddr, data, dataBuf);
            else
                sendBuf = CModBusProtocol.BuildModBusData_Write(devAddr, data, dataBuf);


            byte revStatus = 2;
            byte[] revBuf = null;


            // Here only Com goes to serial and every other channel type to the socket, the reverse
            // test of ReadDevData_One.
            if (this.m_CommChanel.ChlType == EChlType.Com)
                revBuf = this.sendCommandToSerial(sendBuf, devAddr, data, ref revStatus);
            else
                revBuf = this.sendCommandToTcpServer(sendBuf, devAddr, data, ref revStatus);

            sendBuf = null;
            revBuf = null;
            GC.Collect();
            return revStatus;
        }
        /// <summary>
        /// Sends the caller's M-Bus frame as is and returns only the status from
        /// sendCommandToSerialMbus.
        /// </summary>
        public byte WriteDevDataMbus_One(byte devAddr, TCommandData data, byte[] Sendbuf)
        {
            byte revStatus = 2;
            byte[] revBuf = null;
            revBuf = sendCommandToSerialMbus(Sendbuf, devAddr, data, ref revStatus);
            Sendbuf = null;
            revBuf = null;
            GC.Collect();
            return revStatus;
        }


        /// <summary>
        /// Reads an M-Bus value in two exchanges: a long frame sent as a write, which needs a
        /// one-byte reply, then a short frame sent as a read. Name tells CMbusConverter how to
        /// decode the reply into sValue. If the first step fails, its status is returned and no
        /// read is sent.
        /// </summary>
        public byte ReadDevDataMbus_One(byte devAddr, TCommandData data, string Name, ref string sValue, byte[] DataBuf = null)
        {
            byte revStatus = 2;
            // commandType is switched so that sendCommandToSerialMbus expects a one-byte reply for
            // this step and accepts any length for the next.
            data.commandType = ModBusCommandType.Write;
            bool sucess = ReadMbusMeterParam_set(data, devAddr, ref revStatus);


            if (!sucess)
            {
            }
            else
            {

                byte[] revBuf = null;
                data.commandType = ModBusCommandType.Read;

                revBuf = ReadMbusMeterParam_read(data, devAddr, ref revStatus);

                if (revStatus == 1 && revBuf != null)
                {
                    // If AnalysisRevByte returns false, the status becomes 2 even though the
                    // exchange itself succeeded.
                    bool chkSum = CMbusConverter.AnalysisRevByte(Name, revBuf, ref sValue);
                    if (chkSum == false)
                    {
                        revStatus = 2;
                    }
                }

                revBuf = null;
            }
            GC.Collect();
            return revStatus;
        }




        /// <summary>
        /// Builds a command for the channel in use. For example, devParam.Bytes of 4 gives 2
        /// registers, while Bytes of 1 gives 0, which every send path then rejects with status 7.
        /// Convert.ToByte throws if Bytes / 2 is above 255.
        /// </summary>
        public TCommandData getCommandData(ModBusCommandType CommandType, TDevParam devParam)
        {
            TCommandData tempData = new TCommandData();
            tempData.commandType = CommandType;
            tempData.FirstAddr = CToolunit.HexStrToInt16(devParam.FirstAddr);

            if (CommandType == ModBusCommandType.Read)
                tempData.ModBusFun = devParam.ModBusFunRO;
            else
                tempData.ModBusFun = devParam.ModBusFunWO;

            // The framing type follows the channel: RTU for Com, M-Bus for Mbus, TCP otherwise.
            if (m_CommChanel.ChlType == EChlType.Com)
                tempData.ModBusType = Cconfig.C_MOBUS_TYPE_RTU;
            else if (m_CommChanel.ChlType == EChlType.Mbus)
                tempData.ModBusType = Cconfig.C_MBUS_TYPE;
            else
                tempData.ModBusType = Cconfig.C_MOBUS_TYPE_TCP;


            tempData.PacketID = 0;
            tempData.RegisterCount = Convert.ToByte(devParam.Bytes / 2);
            tempData.ReadValueCount = 1;

            return tempData;
        }

        /// <summary>
        /// Same as getCommandData, except the type is always M-Bus whatever the channel.
        /// </summary>
        public TCommandData getMbusCommandData(ModBusCommandType CommandType, TDevParam devParam)
        {
            TCommandData tempData = new TCommandData();
            tempData.commandType = CommandType;
            tempData.FirstAddr = CToolunit.HexStrToInt16(devParam.FirstAddr);

            if (CommandType == ModBusCommandType.Read)
                tempData.ModBusFun = devParam.ModBusFunRO;
            else
                tempData.ModBusFun = devParam.ModBusFunWO;


            tempData.ModBusType = Cconfig.C_MBUS_TYPE;


            tempData.PacketID = 0;
            tempData.RegisterCount = Convert.ToByte(devParam.Bytes / 2);
            tempData.ReadValueCount = 1;

            return tempData;
        }


        /// <summary>
        /// Returns true only for status 1. Any exception is shown to the user through CToolunit and
        /// turned into false.
        /// </summary>
        public bool ReadMeterParam(byte DevAddr, TDevParam DevParam, ref string sValue)
        {
            try
            {
                TCommandData sendData = getCommandData(ModBusCommandType.Read, DevParam);

                byte revStatus = ReadDevData_One(DevAddr, sendData, DevParam.Format, ref sValue);

                if (revStatus == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception error)
            {
                CToolunit.showMessHintError(error.Message);
                return false;
            }
        }

        /// <summary>
        /// Writes through WriteDevData_One and maps status 1 to true; exceptions are shown and give
        /// false.
        /// </summary>
        public bool SetMeterParam(byte DevAddr, TDevParam DevParam, byte[] buf)
        {
            try
            {
                TCommandData senddata = getCommandData(ModBusCommandType.Write, DevParam);
                byte revStatus = WriteDevData_One(DevAddr, senddata, buf);
                if (revStatus == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception error)
            {
                CToolunit.showMessHintError(error.Message);
                return false;
            }



        }
        /// <summary>
        /// Sends the caller's buf as a finished M-Bus frame, so buf must already carry its own
        /// checksum and end byte.
        /// </summary>
        public bool SetMbusMeterParam_ini(byte DevAddr, TDevParam DevParam, byte[] buf)
        {
            try
            {


                TCommandData senddata = getMbusCommandData(ModBusCommandType.Write, DevParam);
                byte revStatus = WriteDevDataMbus_One(DevAddr, senddata, buf);
                if (revStatus == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception error)
            {
                CToolunit.showMessHintError(error.Message);
                return false;
            }



        }


        /// <summary>
        /// Takes the two-step M-Bus read, decoding by DevParam.Name.
        /// </summary>
        public bool ReadMbusMeterParam(byte DevAddr, TDevParam DevParam, ref string sValue)
        {
            try
            {


                TCommandData sendData = getMbusCommandData(ModBusCommandType.Read, DevParam);
                byte revStatus = ReadDevDataMbus_One(DevAddr, sendData, DevParam.Name, ref sValue);
                if (revStatus == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception error)
            {
                CToolunit.showMessHintError(error.Message);
                return false;
            }
        }

        /// <summary>
        /// Sends the first frame of the M-Bus read. It is a long frame of 0x68, a length byte given
        /// twice, 0x68 and four more bytes, so the length 0x04 matches those four bytes, and
        /// DevAddr is the second of them. The checksum and the 0x16 end byte are appended, making
        /// ten bytes.
        /// </summary>
        public bool ReadMbusMeterParam_set(TCommandData data, byte DevAddr, ref byte sRevStatus)
        {
            try
            {
                sRevStatus = 2;


                byte[] tempBuf = new byte[8] { 0X68, 0X04, 0X04, 0X68, 0X53, DevAddr, 0XAE, 0X06 };
                byte Checksum = CheckSum.CalculateChecksum(4, tempBuf);
                byte ent = 0x16;
                byte[] newTempArray = new byte[tempBuf.Length + 2];

                Array.Copy(tempBuf, 0, newTempArray, 0, tempBuf.Length);
                //检验码
                newTempArray[tempBuf.Length] = Checksum;
                //结束码
                newTempArray[tempBuf.Length + 1] = ent;


                byte revStatus = 0;

                if (newTempArray == null)
                {
                    sRevStatus = 7;
                    return false;
                }
                // Only a null reply is treated as failure, so sRevStatus becomes 3 even when the
                // cause was a failed check.
                byte[] buf = sendCommandToSerialMbus(newTempArray, DevAddr, data, ref revStatus);

                if (buf == null)
                {
                    sRevStatus = 3;
                    return false;
                }


                sRevStatus = 1;
                return true;
            }
            catch (Exception error)
            {
                CToolunit.showMessHintError(error.Message);
                return false;
            }
        }

        /// <summary>
        /// Builds a five-byte short frame: 0x10, one fixed byte, DevAddr, the checksum and the 0x16
        /// end byte. It returns whatever sendCommandToSerialMbus returns, with the status passed
        /// straight through to the caller.
        /// </summary>
        public byte[] ReadMbusMeterParam_read(TCommandData data, byte DevAddr, ref byte sRevStatus)
        {
            try
            {


                byte[] tempBuf = new byte[3] { 0X10, 0X7B, DevAddr };
                byte Checksum = CheckSum.CalculateChecksum(1, tempBuf);
                byte ent = 0x16;
                byte[] newTempArray = new byte[tempBuf.Length + 2];
                Array.Copy(tempBuf, 0, newTempArray, 0, tempBuf.Length);
                //检验码
                newTempArray[tempBuf.Length] = Checksum;
                //结束码
                newTempArray[tempBuf.Length + 1] = ent;



                byte[] buf = sendCommandToSerialMbus(newTempArray, DevAddr, data, ref sRevStatus);

                return buf;
            }
            catch (Exception error)
            {
                CToolunit.showMessHintError(error.Message);
                return null;
            }
        }

        /// <summary>
        /// Same steps as SetMeterParam: a Modbus write through WriteDevData_One.
        /// </summary>
        public bool SetMeterParam_ini(byte DevAddr, TDevParam DevParam, byte[] buf)
        {
            try
            {


                TCommandData senddata = getCommandData(ModBusCommandType.Write, DevParam);
                byte revStatus = WriteDevData_One(DevAddr, senddata, buf);
                if (revStatus == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception error)
            {
                CToolunit.showMessHintError(error.Message);
                return false;
            }



        }

        /// <summary>
        /// 读WIFI配置信息
        /// </summary>
        public byte[] WIFIModule_Read(ref byte rev_len)
        {
            // A fixed 12-byte request sent to address 1. On serial it is logged, since its second
            // byte is not 0xAA.
            byte[] out_buf = new byte[] { 0XFD, 0XFD, 0XFD, 0XFD, 0XFD, 0XFD, 0X52, 0X45, 0X41, 0X44, 0X31, 0X2A };
            byte[] buf = null;
            if (m_CommChanel.ChlType == EChlType.SocketTCP)
                buf = sendCommandToTCP(1, out_buf, ref rev_len);
            else
                buf = sendCommandToSerial(1, out_buf, ref rev_len);

            return buf;
        }

        /// <summary>
        /// 写WIFI配置信息
        /// </summary>
        public byte[] WIFIModule_Write(byte[] send_data, ref byte rev_len)
        {
            // Sends the caller's frame to address 1 and returns the raw 255-byte buffer, with
            // rev_len holding the valid count.
            byte[] buf = null;
            if (m_CommChanel.ChlType == EChlType.SocketTCP)
                buf = sendCommandToTCP(1, send_data, ref rev_len);
            else
                buf = sendCommandToSerial(1, send_data, ref rev_len);

            return buf;
        }


        /// <summary>
        /// 写WIFI配置信息,不返回应答数据
        /// </summary>
        public void WIFIModule_Write_NoAck(byte[] send_data, ref byte rev_len)
        {
            // Only the TCP path skips the reply; on other channels the serial sender still waits
            // for one and then discards it.
            byte[] buf = null;
            if (m_CommChanel.ChlType == EChlType.SocketTCP)
                sendCommandToTCP_NoAck(1, send_data, ref rev_len);
            else
                buf = sendCommandToSerial(1, send_data, ref rev_len);


        }
    }
}
