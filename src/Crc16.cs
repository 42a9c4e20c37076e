/*
 * Computes the Modbus CRC-16 and appends it to a frame, low byte first.
 */
using System;

namespace PrivaTor
{
    class Crc16
    {
        /// <summary>
        /// Processes the first Length bytes starting from 0xFFFF, least significant bit first, with
        /// the reflected polynomial 0xA001 and no final XOR. Only the low 16 bits are ever set.
        /// </summary>
        public static UInt32 crc16_modbus(byte[] modbusdata, UInt32 Length)
        {
            UInt32 i, j;
            UInt32 crc16 = 0xffff;        //Initial value


            for (i = 0; i < Length; i++)
            {
                crc16 ^= (UInt32)modbusdata[i];

                for (j = 0; j < 8; j++)
                {
                    if ((crc16 & 0x01) == 1)
                        crc16 = ((crc16 >> 1) ^ 0xa001);
                    else crc16 >>= 1;
                }

            }

            return crc16;
        }

        /// <summary>
        /// Writes the CRC after the first Length bytes. It writes into the caller's array when two
        /// bytes are free there; otherwise it copies those bytes into a new array of Length plus 2.
        /// </summary>
        public static byte[] getCrc16_modbus_Buf(byte[] modbusdata, UInt32 Length)
        {
            UInt32 crcVal = crc16_modbus(modbusdata, Length);
            byte[] crcBuf = modbusdata;
            // crc16码占2位
            if (modbusdata.Length - Length < 2)
            {
                crcBuf = new byte[Length + 2];
                for (int i = 0; i < Length; i++)
                {
                    crcBuf[i] = modbusdata[i];
                }
            }
            crcBuf[Length] = Convert.ToByte(crcVal & 0xFF);
            crcBuf[Length + 1] = Convert.ToByte((crcVal >> 8) & 0xFF);
            return crcBuf;
        }
    }

}
