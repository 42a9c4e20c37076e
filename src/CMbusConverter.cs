/*
 * Turns register setting names and value text into bytes, wraps them in a checksummed command
 * frame, and reads values back out of a received frame. StringToMbusType first maps a setting name
 * to a CMbusRegisterType. SetNameConverToSetItemByte then encodes the value text, and
 * SetNameConverToSendByte places those bytes behind a fixed header. CombineCsCommand then appends
 * the checksum and the 0x16 tail. On the receive side, GetAnalsisRevByte cleans and analyses the
 * reply into a dictionary, AnalysisRevByte picks one entry by register type, and ValueIntoString
 * maps a stored code back to text. Public methods catch exceptions and report failure as null or
 * false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace PrivaTor
{
    public class CMbusRegister
    {
        public byte FirstAddr_H { get; set; }
        public byte FirstAddr_L { get; set; }
        public byte L_Field { get; set; }
        public byte C_Field { get; set; }
    }

    public class CMbusConverter
    {
        /// <summary>
        /// Canonical keys that StringToMbusType produces; every normalized name it returns must
        /// exist here, or the lookup falls through to null.
        /// </summary>
        private static readonly Dictionary<string, CMbusRegisterType> RegisterToMbusType = new Dictionary<string, CMbusRegisterType>
        {
            {"address",CMbusRegisterType.Address},
            {"meter",CMbusRegisterType.Class2Address},
            {"baudrate",CMbusRegisterType.BaudRate},
            {"parity_and_sbit",CMbusRegisterType.ParityAndSbit},
            {"ct1",CMbusRegisterType.CT1},
            {"ct2",CMbusRegisterType.CT2},
            {"pt1",CMbusRegisterType.PT1},
            {"pt2",CMbusRegisterType.PT2},
            {"systemtype",CMbusRegisterType.SystemType},

        };
        /// <summary>
        /// Matching is by substring in a fixed order, so the first test that fits wins. "Meter
        /// Address" becomes meter, because address is taken only when meter is absent, and "CT12"
        /// becomes ct1 because ct1 is tested before ct2. Names that match nothing give null;
        /// callers dereference .Value, which then throws and lands in their catch blocks.
        /// </summary>
        private static CMbusRegisterType? StringToMbusType(string Name)
        {
            // Lowercases and removes spaces, so "Baud Rate" becomes "baudrate"; underscores are
            // kept, so parity must be written with them. A null name throws here.
            string nameDef = Name.Trim().ToLower().Replace(" ", "");
            if (nameDef.Contains("address") && !nameDef.Contains("meter"))
            {
                nameDef = "address";
            }
            else if (nameDef.Contains("meter"))
            {
                nameDef = "meter";
            }
            else if (nameDef.Contains("baudrate"))
            {
                nameDef = "baudrate";
            }
            else if (nameDef.Contains("parity_and_sbit"))
            {
                nameDef = "parity_and_sbit";
            }
            else if (nameDef.Contains("ct1"))
            {
                nameDef = "ct1";
            }
            else if (nameDef.Contains("ct2"))
            {
                nameDef = "ct2";
            }
            else if (nameDef.Contains("pt1"))
            {
                nameDef = "pt1";
            }
            else if (nameDef.Contains("pt2"))
            {
                nameDef = "pt2";
            }
            else if (nameDef.Contains("systemtype"))
            {
                nameDef = "systemtype";
            }
            else return null;
            if (RegisterToMbusType.TryGetValue(nameDef, out var mbustype)) return mbustype;
            return null;
        }
        /// <summary>
        /// Baud rates accepted for writing and their one-byte codes; CodeToBaudRate below is the
        /// exact inverse and must be edited in step with it.
        /// </summary>
        private static readonly Dictionary<int, byte> BaudRateToCode = new Dictionary<int, byte>
        {
            {300,0xB8 },
            {600,0xB9 },
            {1200,0xBA },
            {2400,0xBB },
            {4800,0xBC },
            {9600,0xBD }
        };
        private static readonly Dictionary<byte, int> CodeToBaudRate = new Dictionary<byte, int>
        {
            {0xB8,300  },
            {0xB9,600  },
            {0xBA,1200 },
            {0xBB,2400 },
            {0xBC,4800 },
            {0xBD,9600 }
        };
        /// <summary>
        /// Returns null for any rate not in the table, such as 0 or 19200; callers cast the result
        /// to byte, so an unknown rate ends in an exception.
        /// </summary>
        private static byte? BaudRateToHex(int baudRate)
        {
            if (BaudRateToCode.TryGetValue(baudRate, out byte hex)) return hex;
            return null;
        }
        /// <summary>
        /// Takes a code back to its rate as decimal text, e.g. 0xBD gives "9600"; unknown codes
        /// give an empty string, which ValueIntoString reports as failure.
        /// </summary>
        private static string HexToBaudRate(byte baudRate)
        {
            if (CodeToBaudRate.TryGetValue(baudRate, out int rate)) return rate.ToString();
            return string.Empty;
        }
        private static readonly Dictionary<string, byte> ParityAndStopbitToCode = new Dictionary<string, byte>
        {
            {"none" ,0},
            {"even" ,1},
            {"odd" ,2},
            {"no" ,3}
        };
        private static readonly Dictionary<byte, string> CodeToParityAndStopbit = new Dictionary<byte, string>
        {
            {0,"none" },
            {1,"even" },
            {2,"odd" },
            {3,"no" }
        };
        /// <summary>
        /// Trims, lowercases and drops spaces before lookup, so " Even " gives 1; unknown text
        /// gives null.
        /// </summary>
        public static byte? ParityAndStopbitToHex(string parityAndstopBits)
        {
            string nameDef = parityAndstopBits.Trim().ToLower().Replace(" ", "");
            if (ParityAndStopbitToCode.TryGetValue(nameDef, out byte hex)) return hex;
            return null;
        }
        private static string HexToParityAndStopbit(byte parityAndstopBits)
        {
            if (CodeToParityAndStopbit.TryGetValue(parityAndstopBits, out string ss)) return ss;
            return string.Empty;
        }
        /// <summary>
        /// Names are stored without spaces because SystemTypeToHex removes them, so "Cold Water"
        /// finds 0x03; CodeToSystemType must mirror this table.
        /// </summary>
        private static readonly Dictionary<string, byte> SystemTypeToCode = new Dictionary<string, byte>
        {
            {"ac" ,0x01},
            {"pumppressure" ,0x02},
            {"coldwater" ,0x03},
            {"dc" ,0x04},
            {"mbus" ,0x05},
            {"twomodel" ,0x06},
            {"ttl" ,0x07},
            {"hotwater" ,0x08}
        };
        private static readonly Dictionary<byte, string> CodeToSystemType = new Dictionary<byte, string>
        {
            {0x01,"ac" },
            {0x02,"pumppressure" },
            {0x03,"coldwater" },
            {0x04,"dc" },
            {0x05,"mbus" },
            {0x06,"twomodel" },
            {0x07,"ttl" },
            {0x08,"hotwater" }
        };
        public static byte? SystemTypeToHex(string systemType)
        {
            string nameDef = systemType.Trim().ToLower().Replace(" ", "");
            if (SystemTypeToCode.TryGetValue(nameDef, out byte hex)) return hex;
            return null;
        }
        private static string HexToSystemType(byte systemType)
        {
            if (CodeToSystemType.TryGetValue(systemType, out string ss)) return ss;
            return string.Empty;
        }


        /// <summary>
        /// Encodes the value text for one setting into the payload that SetNameConverToSendByte
        /// expects for the same name. Single-byte settings are looked up or converted directly,
        /// while Class2Address, CT1, PT2 and PT1 go through CToolunit BCD helpers whose sizes match
        /// the payload counts in those frame headers. An unrecognized name or an unknown lookup
        /// value throws and gives null.
        /// </summary>
        public static byte[] SetNameConverToSetItemByte(string name, string setItem)
        {
            try
            {
                var mbustype = StringToMbusType(name).Value;
                byte[] buff = null;
                switch (mbustype)
                {
                    case CMbusRegisterType.Address:
                    case CMbusRegisterType.CT2:
                        {
                            // Text that is not a whole number makes int.Parse throw, and values
                            // above 255 make Convert.ToByte throw; both give null.
                            int item = int.Parse(setItem);
                            byte hex = Convert.ToByte(item);
                            buff = new byte[] { hex };
                            break;
                        }
                    //meter
                    case CMbusRegisterType.Class2Address:
                        {
                            buff = CToolunit.ConvertDecimalTo4ByteBCD(setItem);
                            break;
                        }
                    //baudrate
                    case CMbusRegisterType.BaudRate:
                        {
                            // A non-numeric rate leaves item at 0, which is not in the table, so
                            // the nullable cast on the next line throws and the method returns
                            // null. Example: "2400" gives 0xBB.
                            int.TryParse(setItem, out int item);
                            byte hex = (byte)BaudRateToHex(item);
                            buff = new byte[] { hex };
                            break;
                        }
                    //paritystop
                    case CMbusRegisterType.ParityAndSbit:
                        {
                            // Casting a null lookup result throws, so an unknown parity name ends
                            // in null rather than a default code.
                            byte hex = (byte)ParityAndStopbitToHex(setItem);
                            buff = new byte[] { hex };
                            break;
                        }
                    case CMbusRegisterType.CT1:
                    case CMbusRegisterType.PT2:
                        {
                            buff = CToolunit.ConvertDecimalTo2ByteBCD(setItem,4);
                            break;
                        }
                    case CMbusRegisterType.PT1:
                        {
                            buff = CToolunit.ConvertDecimalTo3ByteBCD(setItem, 6);
                            break;
                        }
                    case CMbusRegisterType.SystemType:
                        {
                            byte hex = (byte)SystemTypeToHex(setItem);
                            buff = new byte[] { hex };
                            break;
                        }
                }
                return buff;

            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Builds the full frame for one setting: four header bytes, a body starting with 0x53 and
        /// the target address, the payload, then the checksum and 0x16 from CombineCsCommand.
        /// Single-byte settings reject any payload that is not exactly one byte; multi-byte ones
        /// reject only an empty payload. Returns null on any failure.
        /// </summary>
        public static byte[] SetNameConverToSendByte(string name, byte Addr, byte[] setItem)
        {
            try
            {
                var mbustype = StringToMbusType(name).Value;
                byte[] buff = null;
                byte[] buffNoCs = null;
                switch (mbustype)
                {
                    case CMbusRegisterType.Address:
                        {
                            if (setItem.Length != 1) return null;
                            // The second and third bytes repeat the count of bytes from index 4 to
                            // the end of buffNoCs: 0x53, Addr, 0x51, 0x01, 0x7A and the value make
                            // 6. Changing a body length means updating both counts.
                            buffNoCs = new byte[] { 0x68, 0x06, 0x06, 0x68, 0x53, Addr, 0x51, 0x01, 0x7A, setItem[0] };
                            break;
                        }
                    case CMbusRegisterType.Class2Address:
                        {
                            if (setItem.Length == 0) return null;
                            // The count 0x09 covers these five body bytes plus a four-byte
                            // payload.
                            byte[] buff_temp = new byte[] { 0x68, 0x09, 0x09, 0x68, 0x53, Addr, 0x51, 0x04, 0x79 };
                            buffNoCs = new byte[buff_temp.Length + setItem.Length];
                            Array.Copy(buff_temp, 0, buffNoCs, 0, buff_temp.Length);
                            Array.Copy(setItem, 0, buffNoCs, buff_temp.Length, setItem.Length);
                            break;
                        }
                    case CMbusRegisterType.BaudRate:
                        {
                            if (setItem.Length != 1) return null;
                            buffNoCs = new byte[] { 0x68, 0x03, 0x03, 0x68, 0x53, Addr, setItem[0] };
                            break;
                        }
                    case CMbusRegisterType.ParityAndSbit:
                        {
                            if (setItem.Length != 1) return null;
                            buffNoCs = new byte[] { 0x68, 0x04, 0x04, 0x68, 0x53, Addr, 0xA6, setItem[0] };
                            break;
                        }
                    case CMbusRegisterType.CT1:
                        {
                            if (setItem.Length == 0) return null;
                            // Count 0x05 is three fixed bytes plus a two-byte payload; PT2 has the
                            // same shape with another register byte, and PT1 adds one payload byte
                            // for a count of 0x06.
                            byte[] buff_temp = new byte[] { 0x68, 0x05, 0x05, 0x68, 0x53, Addr, 0xA7 };
                            buffNoCs = new byte[buff_temp.Length + setItem.Length];
                            Array.Copy(buff_temp, 0, buffNoCs, 0, buff_temp.Length);
                            Array.Copy(setItem, 0, buffNoCs, buff_temp.Length, setItem.Length);
                            break;
                        }
                    case CMbusRegisterType.CT2:
                        {
                            if (setItem.Length != 1) return null;
                            buffNoCs = new byte[] { 0x68, 0x04, 0x04, 0x68, 0x53, Addr, 0xA8, setItem[0] };
                            break;
                        }
                    case CMbusRegisterType.PT1:
                        {
                            if (setItem.Length == 0) return null;
                            byte[] buff_temp = new byte[] { 0x68, 0x06, 0x06, 0x68, 0x53, Addr, 0xA9 };
                            buffNoCs = new byte[buff_temp.Length + setItem.Length];
                            Array.Copy(buff_temp, 0, buffNoCs, 0, buff_temp.Length);
                            Array.Copy(setItem, 0, buffNoCs, buff_temp.Length, setItem.Length);
                            break;
                        }
                    case CMbusRegisterType.PT2:
                        {
                            if (setItem.Length == 0) return null;
                            byte[] buff_temp = new byte[] { 0x68, 0x05, 0x05, 0x68, 0x53, Addr, 0xAA };
                            buffNoCs = new byte[buff_temp.Length + setItem.Length];
                            Array.Copy(buff_temp, 0, buffNoCs, 0, buff_temp.Length);
                            Array.Copy(setItem, 0, buffNoCs, buff_temp.Length, setItem.Length);
                            break;
                        }
                    case CMbusRegisterType.SystemType:
                        {
                            if (setItem.Length != 1) return null;
                            buffNoCs = new byte[] { 0x68, 0x04, 0x04, 0x68, 0x53, Addr, 0xAD, setItem[0] };
                            break;
                        }
                }
                // A null buffNoCs, left when no case matched, makes CombineCsCommand fail and
                // return null.
                buff = CombineCsCommand(buffNoCs);
                return buff;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// The sum skips the first four header bytes. Example: 68 03 03 68 53 01 BB sums 0x53 +
        /// 0x01 + 0xBB = 0x10F, keeps 0x0F, and yields 68 03 03 68 53 01 BB 0F 16.
        /// </summary>
        private static byte[] CombineCsCommand(byte[] buffNoCs)
        {
            try
            {
                byte[] resbuff = null;
                byte cs = CheckSum.CalculateChecksum(4, buffNoCs);
                byte tail = 0x16;
                resbuff = new byte[buffNoCs.Length + 2];
                Array.Copy(buffNoCs, 0, resbuff, 0, buffNoCs.Length);
                resbuff[buffNoCs.Length] = cs;
                resbuff[buffNoCs.Length + 1] = tail;
                return resbuff;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Parses a received frame into ReDic and adds two entries of its own. The caller's
        /// dictionary is replaced by the analysis result, not merged; if a later step fails, ReDic
        /// may already hold that result even though false is returned.
        /// </summary>
        public static bool GetAnalsisRevByte(byte[] Rev, ref Dictionary<string, string> ReDic)
        {
            try
            {
                string error = "";
                var cleanData = Protocol_Tool.MBus.Analysis.ReadDataCleaning(Rev, ref error);
                if (error.Length > 0 || cleanData.Length == 0)
                {
                    return false;
                }
                ReDic = Protocol_Tool.MBus.Analysis.AnalysisDataDetail(cleanData, "", ref error);

                if (error.Length > 0 || ReDic.Count == 0)
                {
                    return false;
                }

                // Index 1 is a byte stored as decimal text, e.g. 0x12 gives "18". Data shorter
                // than seven bytes makes this indexing throw, which returns false; bytes 3 to 6
                // are then decoded as four-byte BCD.
                int.TryParse(cleanData[1].ToString(), out int status);
                string Rev_Mvolt = CToolunit.Convert4ByteBCDToDecimal(new byte[]
                {
                    cleanData[3],cleanData[4],cleanData[5],cleanData[6]
                });

                // Add throws if the analysis already produced either key, and that exception also
                // ends in false.
                ReDic.Add("OPStatus", status.ToString());
                ReDic.Add("Rev_Mvolt", Rev_Mvolt);

                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Reads one setting's value by mapping its register type to the label under which the
        /// analysis stores it; labels must match that output character for character. BaudRate sets
        /// no label, so this method returns false for it, as it does for missing keys and empty
        /// values.
        /// </summary>
        public static bool AnalysisRevByte(string selName, byte[] Rev, ref string value)
        {
            try
            {
                Dictionary<string, string> ReDic = new Dictionary<string, string>();
                if (!GetAnalsisRevByte(Rev, ref ReDic))
                {
                    return false;
                }

                var mbustype = StringToMbusType(selName).Value;
                string value_Dic = "";
                switch (mbustype)
                {
                    case CMbusRegisterType.Address:
                        {
                            value_Dic = "酣z諨跗 Address";
                            break;
                        }
                    //meter
                    case CMbusRegisterType.Class2Address:
                        {
                            value_Dic = "酣z諨 覆? Meter";
                            break;
                        }
                    //baudrate
                    case CMbusRegisterType.BaudRate:
                        {
                            break;
                        }
                    //paritystop
                    case CMbusRegisterType.ParityAndSbit:
                        {

                            value_Dic = "酣z諨 Y? Par and Stop-bit";
                            break;
                        }
                    case CMbusRegisterType.CT1:
                        {
                            value_Dic = "酣z諨CT肢堿栩方 CT Prim";
                            break;
                        }
                    case CMbusRegisterType.CT2:
                        {
                            value_Dic = "酣z諨CT蔚戶方 CT Sec";
                            break;
                        }
                    case CMbusRegisterType.PT1:
                        {
                            value_Dic = "酣z諨PT肢堿栩方 PT Prim";
                            break;
                        }
                    case CMbusRegisterType.PT2:
                        {
                            value_Dic = "酣z諨PT蔚戶方 PT Sec";
                            break;
                        }
                    case CMbusRegisterType.SystemType:
                        {

                            value_Dic = "酣z諨狽t盧洐洎秿塯訊 Set System type";
                            break;
                        }
                }

                if (string.IsNullOrEmpty(value_Dic)) return false;
                if (!ReDic.ContainsKey(value_Dic)) return false;

                value = ReDic[value_Dic];
                if (string.IsNullOrEmpty(value))
                {
                    return false;
                }
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Numeric settings pass data through unchanged; BaudRate, ParityAndSbit and SystemType
        /// parse it as a decimal byte and look up its name, so "189" for baud rate gives "9600",
        /// "1" for parity gives "even", and "5" for system type gives "mbus".
        /// </summary>
        public static bool ValueIntoString(string selName, string data, ref string item)
        {
            try
            {
                var mbustype = StringToMbusType(selName).Value;
                switch (mbustype)
                {
                    case CMbusRegisterType.Address:
                    case CMbusRegisterType.Class2Address:
                    case CMbusRegisterType.CT1:
                    case CMbusRegisterType.CT2:
                    case CMbusRegisterType.PT1:
                    case CMbusRegisterType.PT2:
                        {
                            item = data;
                            break;
                        }
                    //baudrate
                    case CMbusRegisterType.BaudRate:
                        {
                            // Convert.ToByte parses decimal text only; hex text such as "BD" or
                            // values above 255 throw and return false.
                            byte buff = Convert.ToByte(data);
                            item = HexToBaudRate(buff);
                            break;
                        }
                    //paritystop
                    case CMbusRegisterType.ParityAndSbit:
                        {
                            byte buff = Convert.ToByte(data);
                            item = HexToParityAndStopbit(buff);
                            break;
                        }
                    case CMbusRegisterType.SystemType:
                        {
                            byte buff = Convert.ToByte(data);
                            item = HexToSystemType(buff);
                            break;
                        }
                }
                // An unknown code yields an empty string from the reverse lookup and is reported
                // as false.
                if (string.IsNullOrEmpty(item))
                {
                    return false;
                }
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
    }

}
