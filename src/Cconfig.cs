/*
 * Holds the program's shared constants and static state, plus helpers that read meter parameter
 * definitions from an INI file, look up localized text, and send Modbus requests to a meter.
 * GetMeterSetParaName fills gs_MeterParam's name list from consecutive ParamN keys.
 * GetMeterSetPara then parses one entry's comma-separated fields and its option keys into
 * gs_MeterParam, and getDevParam_ini copies that into a TDevParam, so these run in that order for
 * one meter section. getDevParam instead builds a TDevParam from a fixed switch. ReadPWD, CheckPWD
 * and Write_AlarmValue build a Modbus RTU frame with CRC or a Modbus TCP frame carrying
 * gui_TCPPacketID, depending on the channel type, and send it through CMeterDataDeal.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Reflection;
using System.Text;

namespace PrivaTor
{
    class Cconfig
    {
        /// <summary>
        /// Zero is the Modbus TCP protocol identifier; the TCP frames built below write literal
        /// zeros into those two header bytes and do not read this field.
        /// </summary>
        public static ushort C_PROTOCOL_ID_MODBUS = 0;
        public static byte C_MOBUS_TYPE_RTU = 0;
        public static byte C_MOBUS_TYPE_TCP = 1;

        public static byte C_MBUS_TYPE = 2;

        /// <summary>
        /// Six bytes come before the unit id in a Modbus TCP frame: transaction id (2), protocol id
        /// (2) and length (2), which is the layout filled at the start of each TCP frame below.
        /// </summary>
        public static byte C_MODBUS_TCP_HEAD_LEN = 6;
        /// <summary>
        /// Address plus function code make 2 bytes, CRC 2 and byte count 1. A read of 2 registers
        /// therefore replies with 2 + 1 + 4 data + 2 = 9 bytes, the length ReadPWD expects.
        /// </summary>
        public static byte C_MODBUS_HEAD_LEN = 2;
        public static byte C_MODBUS_CRC16_LEN = 2;
        public static byte C_MODBUS_DATALEN_LEN = 1;

       /// <summary>
       /// 通讯打开标志
       /// </summary>
        public static byte C_CHANEL_STATUS_OPENED = 1;
        /// <summary>
        /// Channel open or closed flag values.
        /// </summary>
        public static byte C_CHANEL_STATUS_CLOSED = 0;
        

        /// <summary>
        /// Thread status values: 1 asks a thread to exit, 2 marks it running.
        /// </summary>
        public static byte C_THREAD_STATUS_EXCUTEEXIT = 1;
        public static byte C_THREAD_STATUS_RUN = 2;

        /// <summary>
        /// Plan type and task progress values; progress runs 1 start, 2 run, 3 over.
        /// </summary>
        public static byte C_PLAN_TYPE_NORMAL = 1;
        public static byte C_PLAN_TYPE_CALC_DL = 0;
        public static byte C_TASKPROGRESS_START = 1;
        public static byte C_TASKPROGRESS_RUN = 2;
        public static byte C_TASKPROGRESS_OVER = 3;

        /// <summary>
        /// Schedule period codes numbered 0 through 8, from monthly down to every 15 minutes.
        /// </summary>
        public static byte C_PLANTIME_TYPE_PER_MONTH = 0;
        public static byte C_PLANTIME_TYPE_PER_WEEK  = 1;
        public static byte C_PLANTIME_TYPE_PER_DAY  = 2;
        public static byte C_PLANTIME_TYPE_PER_12HOUR  = 3;
        public static byte C_PLANTIME_TYPE_PER_6HOUR  = 4;
        public static byte C_PLANTIME_TYPE_PER_3HOUR  = 5;
        public static byte C_PLANTIME_TYPE_PER_1HOUR  = 6;
        public static byte C_PLANTIME_TYPE_PER_30MINUTE  = 7;
        public static byte C_PLANTIME_TYPE_PER_15MINUTE  = 8;



        /// <summary>
        /// 通道类型
        /// </summary>
        public static byte C_CHANEL_TYPE_RS485 = 0;
        /// <summary>
        /// Channel types continue the 0-based sequence started by RS485.
        /// </summary>
        public static byte C_CHANEL_TYPE_TCPIP = 1;
        public static byte C_CHANEL_TYPE_DEV = 2;
        
        /// <summary>
        /// Image list indexes for a channel in normal or error state and for a device.
        /// </summary>
        public static byte C_CHANEL_IMG_IDEX_NOR = 4;
        public static byte C_CHANEL_IMG_IDEX_ERR = 7;
        public static byte C_DEV_IMG_IDEX = 0;

        /// <summary>
        /// Returned as a handle value to signal failure.
        /// </summary>
        public static int C_HANDLE_ERROR = -1;

        /// <summary>
        /// 窗口状态：1.添加，2.更新，3显示
        /// </summary>
        public static byte C_FORM_STATUS_ADD = 1;
        public static byte C_FORM_STATUS_UPD = 2;
        public static byte C_FORM_STATUS_SHOW = 3;
        
        /// <summary>
        /// Text ids for getStrText, which turns them into resource keys such as 2002 -&gt; "L2002".
        /// </summary>
        public static int C_TEXT_UPD = 2002;
        public static int C_TEXT_ADD = 2001;
        public static int C_TEXT_PROTOCOLGROP = 2003;
        public static int C_TEXT_NOSEL_PLEASESEL = 1002;
        public static int C_TEXT_DATANULL_PLEASEINPUT = 1001;

        public static int C_TEXT_PROTOCOL_SEL_IS_NULL_PLEASE_SEL = 1019;
        public static int C_TEXT_DEL_QUE = 1014;
        public static int C_TEXT_DATABASE_ERROR = 1005;
        
        public static int C_TEXT_CHANEL_BUSY = 1032;
        public static int C_TEXT_CHANEL_NOCNNET = 1033;
        public static int C_TEXT_CHANEL_COMMUNICATION_ERROR = 1034;
        public static int C_TEXT_EXCUTE_SUCCESS = 1048;
        public static int C_TEXT_EXCUTE_NO_START = 1049;
        public static int C_TEXT_EXCUTE_NO_PROTOCOL = 1065;
        public static int C_TEXT_EXCUTE_NO_RECV_DATA = 1100;

        public static int C_TEXT_CMB_NULLTEXT_HINT = 2031;


        /// <summary>
        /// Fallback value that ReadOtherConfig parses when reading its setting throws.
        /// </summary>
        public static string C_ININIT_DATETIME = "1900-01-01 00:00:00";
        /// <summary>
        /// getFormatTime uses the seconds format; the millisecond variant adds three fraction
        /// digits after a dot.
        /// </summary>
        public static string C_DATETIME_FORMAT = "yyyy-MM-dd HH:mm:ss";
        public static string C_DATETIME_MIL_FORMAT = "yyyy-MM-dd HH:mm:ss.fff"; 
        /// <summary>
        /// INI file name and the key names of the MySQL connection settings inside it.
        /// </summary>
        public static string C_CONFIG_FILE_NAME = "Config.ini";
        public static string C_CONFIG_NAME_MYSQL_SERVER = "MySqlSever";
        public static string C_CONFIG_NAME_MYSQL_PORT = "MySqlDataPort";
        public static string C_CONFIG_NAME_MYSQL_DBNAME = "MySqlDbName";
        public static string C_CONFIG_NAME_MYSQL_USERNAME = "MySqlUserName";
        public static string C_CONFIG_NAME_MYSQL_USERPASS = "MySqlUserPass";


        /// <summary>
        /// Shared parse result: GetMeterSetParaName and GetMeterSetPara write it, getDevParam_ini
        /// reads it, so each call overwrites what the previous one left.
        /// </summary>
        public static C_MeterParam gs_MeterParam;

        /// <summary>
        /// Modbus TCP transaction id written big-endian into the first two header bytes. It is
        /// incremented after every TCP send, successful or not, and as a ushort it wraps from 65535
        /// to 0 in the default unchecked context.
        /// </summary>
        public static ushort gui_TCPPacketID;

        /// <summary>
        /// Chooses which resource set getStrText loads; any value other than EngLish selects the
        /// Chinese set.
        /// </summary>
        public static LanguageType C_SYS_CONFIG_LANGUAGE = LanguageType.EngLish; 

        public static TSYS_OTHER_Config gSysOther_config; 

        /// <summary>
        /// 获取表计配置参数
        /// </summary>
        public static void GetMeterSetParaName(string meter_name)
        {
            // Room for 100 names; ParaNum counts how many slots are filled.
            gs_MeterParam.ParaName = new string[100];
            string result, str_idx;
            int i = 1;

            gs_MeterParam.ParaNum = 0;
            while (true)
            {
                // Keys are 1-based: Param1, Param2, and so on.
                str_idx = "Param" + System.Convert.ToString(i);
                // The default "error" comes back when the key is missing, which ends the scan at
                // the first gap in the numbering.
                result = CIniFileRW.ReadIniData(meter_name, str_idx, "error", System.Environment.CurrentDirectory + "\\DH_MeterConfig.ini");
                if (result != null && result != "error")
                {
                    string strData = null;
                    char[] aData = new char[100];
                    int j = 0;

                    // Copies characters at the same index into aData up to the first comma; only
                    // the text before it is kept as the name. A value with no comma adds no name
                    // but still moves on to the next key.
                    for (j = 0; j < result.Length; j++)
                    {
                        if (result[j] != ',')
                        {
                            aData[j] = result[j];
                        }
                        else
                        {
                            // new string(aData) takes all 100 buffer characters, so the name is
                            // followed by the buffer's unused '\0' characters. For example
                            // "Volt,0,1,..." gives "Volt" and 96 '\0'.
                            strData = new string(aData);
                            gs_MeterParam.ParaName[gs_MeterParam.ParaNum] = strData;
                            gs_MeterParam.ParaNum++;
                            j++;
                            break;
                        }
                    }
                    i++;
                }
                else
                {
                    break; ;
                }
            }
        }

        /// <summary>
        /// 获取表计配置参数
        /// </summary>
        public static void GetMeterSetPara(string meter_name, int index)
        {
            // Out-of-range indexes leave gs_MeterParam unchanged, so GetMeterSetParaName must have
            // counted this section first.
            if( index >= gs_MeterParam.ParaNum)
                return ;

            string result;
            // index is zero-based, so index 0 reads key Param1.
            string str_idx = "Param" + System.Convert.ToString(index + 1);
            result = CIniFileRW.ReadIniData(meter_name, str_idx, "null", System.Environment.CurrentDirectory + "\\DH_MeterConfig.ini");
            // The value layout is
            // name,SetType,RWType,LockEn,DataType,FunCode,FirstAddress,DataCount,TitleName,UnitName,MinValue,MaxValue,NoteName;
            // with the last field ended by ';'. For example
            // "V,0,1,0,0,3,0x0100,4,Voltage,V,0,500,x;" gives SetType 0, RWType 1, FunCode 3,
            // FirstAddress "0x0100", DataCount 4 and MaxValue 500.
            if (result != null && result != "null")
            {
                string strData = null;
                char[] aData = new char[100];
                int j,k;
                int index_str;

                index_str = 0;
                // Skips the name field only; j and index_str advance together, and index_str ends
                // just past the first comma.
                for (j = 0; j < result.Length; j++, index_str++)
                {
                    if (result[index_str] != ',')
                    {
                    }
                    else
                    {
                        index_str++;
                        break;
                    }
                }

                // Each block below restarts k at 0, copies one field from index_str up to its
                // comma and leaves index_str past that comma. If the comma is missing the loop
                // stops at the end of the string, and that field and all later fields keep the
                // values from an earlier call.
                aData = new char[100];
                k = 0;
                j = index_str;
                for (; j < result.Length; j++, index_str++)
                {
                    if (result[index_str] != ',')
                    {
                        aData[k++] = result[index_str];
                    }
                    else
                    {
                        index_str++;
                        strData = new string(aData);
                        // Convert.ToByte throws on text that is not a number or is outside 0..255.
                        // Nothing here catches it, so the exception reaches the caller with
                        // gs_MeterParam partly updated.
                        gs_MeterParam.SetType = System.Convert.ToByte(strData);
                        break;
                    }
                }
                aData = new char[100];
                k = 0;
                j = index_str;
                for (; j < result.Length; j++, index_str++)
                {
                    if (result[index_str] != ',')
                    {
                        aData[k++] = result[index_str];
                    }
                    else
                    {
                        index_str++;
                        strData = new string(aData);
                        gs_MeterParam.RWType = System.Convert.ToByte(strData);
                        break;
                    }
                }
                aData = new char[100];
                k = 0;
                j = index_str;
                for (; j < result.Length; j++, index_str++)
                {
                    if (result[index_str] != ',')
                    {
                        aData[k++] = result[index_str];
                    }
                    else
                    {
                        index_str++;
                        strData = new string(aData);
                        gs_MeterParam.LockEn = System.Convert.ToByte(strData);
                        break;
                    }
                }
                aData = new char[100];
                k = 0;
                j = index_str;
                for (; j < result.Length; j++, index_str++)
                {
                    if (result[index_str] != ',')
                    {
                        aData[k++] = result[index_str];
                    }
                    else
                    {
                        index_str++;
                        strData = new string(aData);
                        gs_MeterParam.DataType = System.Convert.ToByte(strData);
                        break;
                    }
                }
                aData = new char[100];
                k = 0;
                j = index_str;
                for (; j < result.Length; j++, index_str++)
                {
                    if (result[index_str] != ',')
                    {
                        aData[k++] = result[index_str];
                    }
                    else
                    {
                        index_str++;
                        strData = new string(aData);
                        gs_MeterParam.FunCode = System.Convert.ToByte(strData);
                        break;
                    }
                }
                aData = new char[100];
                k = 0;
                j = index_str;
                for (; j < result.Length; j++, index_str++)
                {
                    if (result[index_str] != ',')
                    {
                        aData[k++] = result[index_str];
                    }
                    else
                    {
                        index_str++;
                        strData = new string(aData);
                        // Kept as text, including any "0x" prefix, which getDevParam_ini strips.
                        gs_MeterParam.FirstAddress = strData;
                        break;
                    }
                }
                aData = new char[100];
                k = 0;
                j = index_str;
                for (; j < result.Length; j++, index_str++)
                {
                    if (result[index_str] != ',')
                    {
                        aData[k++] = result[index_str];
                    }
                    else
                    {
                        index_str++;
                        strData = new string(aData);
                        gs_MeterParam.DataCount = System.Convert.ToByte(strData);
                        break;
                    }
                }
                aData = new char[100];
                k = 0;
                j = index_str;
                for (; j < result.Length; j++, index_str++)
                {
                    if (result[index_str] != ',')
                    {
                        aData[k++] = result[index_str];
                    }
                    else
                    {
                        index_str++;
                        strData = new string(aData);
                        // Trailing '\0' are trimmed here because TitleName becomes the prefix of
                        // the option keys read below.
                        gs_MeterParam.TitleName = strData.TrimEnd('\0');
                        break;
                    }
                }
                aData = new char[100];
                k = 0;
                j = index_str;
                for (; j < result.Length; j++, index_str++)
                {
                    if (result[index_str] != ',')
                    {
                        aData[k++] = result[index_str];
                    }
                    else
                    {
                        index_str++;
                        strData = new string(aData);
                        gs_MeterParam.UnitName = strData;
                        break;
                    }
                }
                aData = new char[100];
                k = 0;
                j = index_str;
                for (; j < result.Length; j++, index_str++)
                {
                    if (result[index_str] != ',')
                    {
                        aData[k++] = result[index_str];
                    }
                    else
                    {
                        index_str++;
                        strData = new string(aData);
                        // MinValue is parsed as a signed int and MaxValue as an unsigned int.
                        gs_MeterParam.MinValue = System.Convert.ToInt32(strData);
                        break;
                    }
                }
                aData = new char[100];
                k = 0;
                j = index_str;
                for (; j < result.Length; j++, index_str++)
                {
                    if (result[index_str] != ',')
                    {
                        aData[k++] = result[index_str];
                    }
                    else
                    {
                        index_str++;
                        strData = new string(aData);
                        gs_MeterParam.MaxValue = System.Convert.ToUInt32( strData);
                        break;
                    }
                }
                aData = new char[100];
                k = 0;
                j = index_str;
                for (; j < result.Length; j++, index_str++)
                {
                    // The last field ends at ';' rather than a comma, and nothing after it is
                    // read.
                    if (result[index_str] != ';')
                    {
                        aData[k++] = result[index_str];
                    }
                    else
                    {
                        strData = new string(aData);
                        gs_MeterParam.NoteName = strData;
                        break;
                    }
                }
                // Options live under keys made from TitleName with literal "\n" text removed plus
                // a 1-based counter. For example a TitleName of Baud\nRate gives keys BaudRate1,
                // BaudRate2 and so on, and each value has the form name,value;. There are 40
                // slots.
                gs_MeterParam.OptionNum = 0;
                string option_idx = null;
                gs_MeterParam.OptionName = new string[40];
                gs_MeterParam.OptionValue = new ushort[40];
                while(true  )
                {
                    option_idx = gs_MeterParam.TitleName.Replace("\\n", "");
                    str_idx = option_idx + System.Convert.ToString(gs_MeterParam.OptionNum + 1);
                    // The default "null" comes back for a missing key, which ends the option list.
                    result = CIniFileRW.ReadIniData(meter_name, str_idx, "null", System.Environment.CurrentDirectory + "\\DH_MeterConfig.ini");
                    if (result != null && result != "null")
                    {
                        string strData1 = null;
                        char[] aData1 = new char[100]; 
                        int m1, j1;
                        int index_str1;

                        index_str1 = 0;
                        // Copies the option name up to the first comma, using the same position in
                        // aData1 as in the value.
                        for (j1 = 0; j1 < result.Length; j1++, index_str1++)
                        {
                            if (result[index_str1] != ',')
                            {
                                aData1[j1] = result[index_str1];
                            }
                            else
                            {
                                strData1 = new string(aData1);
                                gs_MeterParam.OptionName[gs_MeterParam.OptionNum] = strData1.TrimEnd('\0');
                                index_str1++;
                                break;
                            }
                        }
                        // The value runs from after the comma up to ';' and is parsed as a ushort,
                        // so it must be a number from 0 to 65535 or Convert throws.
                        aData1 = new char[100];
                        m1 = 0;
                        j1 = index_str1;
                        for (; j1 < result.Length; j1++, index_str1++)
                        {
                            if (result[index_str1] != ';')
                            {
                                aData1[m1++] = result[index_str1];
                            }
                            else
                            {
                                strData1 = new string(aData1);
                                gs_MeterParam.OptionValue[gs_MeterParam.OptionNum] = System.Convert.ToUInt16(strData1);
                                // The count only grows when a ';' is found.
                                gs_MeterParam.OptionNum++;
                                break;
                            }
                        }
                        // An entry without its ';' ends the options, so its key is not read again.
                        if (j1 >= result.Length)
                            break;

                    }
                    else
                    {
                        break;
                    }
                }
            }
        }


        /// <summary>
        /// 读其他参数
        /// </summary>
        public static void ReadOtherConfig( )
        {
            try
            {
            }
            catch
            {
                // On an exception the last calculation month is set to 1900-01-01 00:00:00 parsed
                // from C_ININIT_DATETIME.
                gSysOther_config.LastCalcDLYearMoth = System.Convert.ToDateTime(C_ININIT_DATETIME);
            }
        }


        /// <summary>
        /// 获取字符串
        /// </summary>
        public static String getStrText(int idx)
        {
            try
            {
                System.Resources.ResourceManager m_resourceManager;
                // A new ResourceManager is built on every call, reading the embedded resource set
                // MyLanguage_ENG or MyLanguage_CN from this assembly.
                if (C_SYS_CONFIG_LANGUAGE == LanguageType.EngLish)
                {
                    m_resourceManager = new System.Resources.ResourceManager("PrivaTor.MyLanguage_ENG", System.Reflection.Assembly.GetExecutingAssembly());
                }
                else
                {
                    m_resourceManager = new System.Resources.ResourceManager("PrivaTor.MyLanguage_CN", System.Reflection.Assembly.GetExecutingAssembly());
                }

                // The id is padded to at least four digits after "L": 5 -> "L0005", 2002 ->
                // "L2002", and 30721 -> "L30721" with nothing cut off.
                string s = string.Format("L{0:0000}", idx);
                // ResourceManager.GetString returns null when the key is not in the set.
                return m_resourceManager.GetString(s);
            }
            catch (System.Exception)
            {
                // Any failure, such as a resource set that cannot be found, gives an empty string
                // instead of an exception.
                return "";
            }
        }

        public static String getStrText_1(int idx)
        {
            // Returned for any id without a case below.
            string str = "Text not define";
            switch (idx)
            {
                // Fixed texts that do not go through the resource sets and so do not change with
                // C_SYS_CONFIG_LANGUAGE.
                case 30001:
                    str = "时段1";
                    break;
                case 30002:
                    str = "时段2";
                    break;
                case 30003:
                    str = "时段3";
                    break;
                case 30004:
                    str = "时段4";
                    break;
                case 30005:
                    str = "时段5";
                    break;
                case 30006:
                    str = "时段6";
                    break;
                case 30007:
                    str = "时段7";
                    break;
                case 30008:
                    str = "时段8";
                    break;
                case 30009:
                    str = "时段9";
                    break;
                case 30010:
                    str = "时段10";
                    break;
                case 30011:
                    str = "时段11";
                    break;
                case 30012:
                    str = "时段12";
                    break;
                case 30013:
                    str = "时段13";
                    break;
                case 30014:
                    str = "时段14";
                    break;
                case 40001:
                    str = "ID号";
                    break;
                case 40002:
                    str = "前4位";
                    break;
                default:
                    break;
            }
            return str;
        }

        /// <summary>
        /// 获取费率时段列表
        /// </summary>
        public static List<string> getTimeRateStringList()
        {
            // Nine entries from text ids 2005 through 2013.
            List<String> tr = new List<string>();
            int idx = 2005;
            for (int i = 0; i < 9; i++)
            {
                tr.Add(Cconfig.getStrText(idx + i));
            }
            return tr;
        }
        /// <summary>
        /// 获取月度的天数
        /// </summary>
        public static List<string> getMonthDaysStrList()
        {
            List<String> tr = new List<string>();
            // Only days 1 to 28 are offered, so every listed day exists in every month.
            for (int i = 1; i <= 28; i++)
            {
                tr.Add(System.Convert.ToString( i));
            }
            return tr;
        }
        /// <summary>
        /// 获取月份
        /// </summary>
        public static List<string> getMonthStrList()
        {
            List<String> tr = new List<string>();
            // Twelve entries from text ids 3237 through 3248, in order.
            int idx = 3237;
            for (int i = 0; i < 12; i++)
            {
                tr.Add(Cconfig.getStrText(idx + i));
            }
            return tr;
        }

        public static List<string> getWeekStrList()
        {
            List<String> tr = new List<string>();
            // Seven entries from text ids 2015 through 2021; getWeekName uses the same base.
            int idx = 2015;
            for (int i = 0; i < 7; i++)
            {
                tr.Add(Cconfig.getStrText(idx + i));
            }
            return tr;
        }

        public static string getWeekName(int weekIdx)
        {
            // Out-of-range indexes fall back to 0, so weekIdx 9 returns the text for id 2015, the
            // same as weekIdx 0.
            if (weekIdx < 0 || weekIdx > 6)
            {
                weekIdx = 0;
            }
            int idx = 2015;
            return Cconfig.getStrText(idx + weekIdx);
        }

        public static List<string> getSelDateTypeStrList()
        {
            List<String> tr = new List<string>();
            // Seven entries from ids 3168 through 3174; the last three are the same ids
            // getSelDateTypeStrList2 returns.
            int idx = 3168;
            for (int i = 0; i < 7; i++)
            {
                tr.Add(Cconfig.getStrText(idx + i));
            }
            return tr;
        }

        public static List<string> getSelDateTypeStrList2()
        {
            List<String> tr = new List<string>();
            // Three entries from text ids 3172 through 3174.
            int idx = 3172;
            for (int i = 0; i < 3; i++)
            {
                tr.Add(Cconfig.getStrText(idx + i));
            }
            return tr;
        }

        /// <summary>
        /// 校验位列表
        /// </summary>
        public static List<string> getParityNameList()
        {
            List<String> tr = new List<string>();
            // Three entries from text ids 3189 through 3191.
            int idx = 3189;
            for (int i = 0; i < 3; i++)
            {
                tr.Add(Cconfig.getStrText(idx + i));
            }
            return tr;
        }
        /// <summary>
        /// 获取格式化的时间，可按本公司要求变化
        /// </summary>
        public static string getFormatTime(DateTime dt)
        {
            // Uses C_DATETIME_FORMAT, a 24-hour clock with seconds and no fraction.
            return dt.ToString(C_DATETIME_FORMAT);
        }
        /// <summary>
        /// 获取日率类型名称
        /// </summary>
        public static string getRateTypeName(byte DevRateType)
        {
            // Zero picks one text and any other value picks the other.
            if (DevRateType == 0)
                return getStrText_1(20003);
            else
                return getStrText_1(20004);
        }
        /// <summary>
        /// 获取方向类型名称
        /// </summary>
        public static string getDevRateTypeName(byte DevRateType)
        {
            // Same zero or non-zero choice as getRateTypeName, with a different pair of text ids.
            if (DevRateType == 0)
                return getStrText_1(20005);
            else
                return getStrText_1(20006);
        }
        /// <summary>
        /// 获取参数配置信息
        /// </summary>
        public static bool getDevParam(int ParamNO, ref TDevParam devParam)
        {
            // Defaults shared by every case: read with Modbus function 3, write with function
            // 0x10, 4 bytes, a plain input form. Fields that a case does not set (FirstAddr, Name,
            // ranges, SelList, sUnits) keep whatever the caller's struct already held.
            devParam.ModBusFunRO = 0x3;
            devParam.ModBusFunWO = 0x10;
            devParam.Bytes = 0x04;
            devParam.Format = 0;
            devParam.FormType = EInputForm.InputForm;
            devParam.SelValueList = null;
            devParam.ReadOnly = false;

            // Unlisted numbers return false after the defaults above have already been written
            // into devParam.
            switch (ParamNO)
            {
               // Only the form type changes; no address or name is set.
               case 2:
                     devParam.FormType = EInputForm.WIFISet;
                     break ; 
                case 11: //通讯地址
                    // Addresses are decimal text here, while getDevParam_ini strips a "0x" prefix
                    // from INI addresses.
                    devParam.FirstAddr = "1258";
                    devParam.minRange = 1;
                    // 1 to 247 is the range of Modbus slave addresses.
                    devParam.maxRange = 247;
                    devParam.Name = "通讯地址";
                    break;
                case 15:
                    devParam.FirstAddr = "1297";
                    // Six fixed choices with no SelValueList, which the defaults left null.
                    devParam.SelList = new string[6];
                    devParam.SelList[0] = "300";
                    devParam.SelList[1] = "600";
                    devParam.SelList[2] = "1200";
                    devParam.SelList[3] = "2400";
                    devParam.SelList[4] = "4800";
                    devParam.SelList[5] = "9600";
                    devParam.Name = getStrText_1(40002);
                    devParam.FormType = EInputForm.SelectForm;
                    break;
                case 10:
                    devParam.FirstAddr = "1265";
                    devParam.SelList = new string[4];
                    devParam.SelList[0] = "0无效";
                    devParam.SelList[1] = "1偶";
                    devParam.SelList[2] = "2奇";
                    devParam.SelList[3] = "3无";
                    devParam.FormType = EInputForm.SelectForm;
                    devParam.Name = getStrText_1(40003);
                    break;
                case 24: //常数
                    devParam.FirstAddr = "3904";
                    devParam.minRange = 100;
                    devParam.maxRange = 500000;
                    devParam.sUnits = "imp/kW.h";
                    devParam.Name = getStrText_1(40026);
                    break;
                case 25: //脉宽
                    devParam.FirstAddr = "3905";
                    devParam.minRange = 100;
                    devParam.maxRange = 500;
                    devParam.sUnits = "ms";
                    devParam.Name = getStrText_1(40027);
                    break;
                case 26: //电表位数
                    devParam.FirstAddr = "3918";
                    devParam.minRange = 1;
                    devParam.maxRange = 9999;
                    devParam.sUnits = "个";
                    devParam.Name = getStrText_1(40028);
                    break;
                case 17: //电压变比
                    devParam.FirstAddr = "3919";
                    devParam.minRange = 1;
                    devParam.maxRange = 9999;
                    devParam.Name = getStrText_1(40029);
                    break;
                case 18: //电流变比
                    devParam.FirstAddr = "3920";
                    devParam.minRange = 1;
                    devParam.maxRange = 9999;
                    devParam.Name = getStrText_1(40030);
                    break;
                case 30721://实时时间
                    // For this and some later cases FirstAddr holds a tag with a name and number
                    // rather than only digits.
                    devParam.FirstAddr = "VirtualReg-90";
                    devParam.FormType = EInputForm.TimeForm;
                    devParam.Name = getStrText_1(40032);
                    devParam.Format = 8;
                    devParam.Bytes = 8;
                    break;
                case 31617: //电价
                    devParam.FirstAddr = "VirtualReg-62";
                    devParam.FormType = EInputForm.TariffForm;
                    devParam.Format = 10;
                    // 30 bytes with format 10 for the tariff form.
                    devParam.Bytes = 30;
                    break;
                case 40005: //通讯参数
                    devParam.FirstAddr = "14456";
                    devParam.Name = getStrText_1(40005);
                    devParam.Bytes = 4;
                    break;
                case 0:
                    devParam.FormType = EInputForm.TestForm;
                    break;
                case 461447: //备用通道IP地址
                    devParam.FormType = EInputForm.IPAddr;
                    // 14 bytes with format 14 for an IP address form.
                    devParam.FirstAddr = "SYSReg-105";
                    devParam.Bytes = 14;
                    devParam.Format = 14;
                    break;
                case 463777: //备用通道协议
                    devParam.FirstAddr = "SYSReg-178";
                    // Labels and values pair by index: "Modbus_TCP" -> "1", "IEC104" -> "6",
                    // "IEC61850" -> "2", and the unused entry -> "0".
                    devParam.SelList = new string[4];
                    devParam.SelValueList = new string[4];
                    devParam.SelList[0] = "Modbus_TCP";
                    devParam.SelList[1] = "IEC104";
                    devParam.SelList[2] = "IEC61850";
                    devParam.SelList[3] = "未使用";
                    devParam.SelValueList[0] = "1";
                    devParam.SelValueList[1] = "6";
                    devParam.SelValueList[2] = "2";
                    devParam.SelValueList[3] = "0";
                    devParam.FormType = EInputForm.SelectForm;
                    devParam.Name = getStrText_1(10010);
                    devParam.Bytes = 2;
                    devParam.Format = 11;
                    break;
                case 464513: //设备EEPROM CRC
                    devParam.FirstAddr = "VirtualReg-153";
                    devParam.Name = getStrText_1(40043);
                    devParam.Bytes = 4;
                    devParam.Format = 4;
                    devParam.minRange = 1;
                    // 0xffffffff is the largest 32-bit unsigned value, so any nonzero 4-byte value
                    // is within range; the field is read-only.
                    devParam.maxRange = 0xffffffff;
                    devParam.ReadOnly = true;
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// 通过表计配置的参数获取设置参数
        /// </summary>
        public static bool getDevParam_ini(ref TDevParam devParam)
        {
            // The read function code comes from the INI entry, while the write function stays
            // 0x10.
            devParam.ModBusFunRO = gs_MeterParam.FunCode;
            devParam.ModBusFunWO = 0x10;
            devParam.Bytes = gs_MeterParam.DataCount;
            // "0x0100" becomes "0100"; Replace removes every "0x", not only a leading one.
            devParam.FirstAddr = gs_MeterParam.FirstAddress.Replace("0x", "");
            devParam.minRange = gs_MeterParam.MinValue;
            devParam.maxRange = gs_MeterParam.MaxValue;
            devParam.Name = gs_MeterParam.TitleName;
            devParam.sUnits = gs_MeterParam.UnitName;
            // RWType 1 means read-only, 2 means write-only, and any other value allows both.
            if (gs_MeterParam.RWType == 1)
            {
                devParam.ReadOnly = true;
                devParam.WriteOnly = false;
            }
            else if (gs_MeterParam.RWType == 2)
            {
                devParam.ReadOnly = false;
                devParam.WriteOnly = true;
            }
            else
            {
                devParam.ReadOnly = false;
                devParam.WriteOnly = false;
            }
            // DataType codes 0 through 8 map to DataFormat values; any other code falls back to
            // Float.
            switch (gs_MeterParam.DataType)
            {
                case 0:
                    devParam.Format = (int)DataFormat.Float;
                    break;
                case 1:
                    devParam.Format = (int)DataFormat.HexString;
                    break;
                case 2:
                    devParam.Format = (int)DataFormat.UInt32;
                    break;
                case 3:
                    devParam.Format = (int)DataFormat.Int16;
                    break;
                case 4:
                    devParam.Format = (int)DataFormat.Date_Year_Month_Day_Week;
                    break;
                // Code 5 depends on the byte count: exactly 24 bytes selects LedSet, any other
                // count MeterStatus.
                case 5:
                    if( devParam.Bytes ==24)
                        devParam.Format = (int)DataFormat.LedSet;
                    else
                        devParam.Format = (int)DataFormat.MeterStatus;
                    break;
                case 6:
                    devParam.Format = (int)DataFormat.Float_FaultData;
                    break;
                case 7:
                    devParam.Format = (int)DataFormat.CurAngleWithStaute;
                    break;
                case 8:
                    devParam.Format = (int)DataFormat.DlagOperate;
                    break;
                default:
                    devParam.Format = (int)DataFormat.Float;
                    break;
            }
            // Only SetType 1 builds the selection lists, sized to OptionNum. For other types
            // SelList and SelValueList keep what the caller's struct held.
            if (gs_MeterParam.SetType == 1)
            {
                devParam.SelList = new string[gs_MeterParam.OptionNum];
                devParam.SelValueList = new string[gs_MeterParam.OptionNum];

                for (byte i = 0; i < gs_MeterParam.OptionNum; i++)
                {
                    // The literal \n text is removed from each option name here.
                    devParam.SelList[i] = gs_MeterParam.OptionName[i].Replace("\\n", "");
                    // Option values are turned back into decimal text, for example 9600 -> "9600".
                    devParam.SelValueList[i] = System.Convert.ToString(gs_MeterParam.OptionValue[i]);
                }
            }
            


            // Always returns true; parse failures surface earlier in GetMeterSetPara.
            return true;
        }
        /// <summary>
        /// 读密码
        /// </summary>
        public static byte[] ReadPWD(byte address)
        {
            #region //赋值
            
            byte[] PWD;
            CMeterDataDeal MeterDeal = CMeterDataDeal.getClass();
            // Nine is the expected RTU reply length for two registers; the same variable is passed
            // by ref and updated by the send call.
            byte retLen = 9;
            byte[] commArray = new byte[4];

            


            #endregion
            if (MeterDeal.m_CommChanel.ChlType == EChlType.Com)
            {
                // RTU request: address, function 3, start register 0x0018, count 2, then two bytes
                // left for the CRC, which the call below computes over the first 6 bytes. Its
                // result replaces PWD and is what gets sent.
                PWD = new byte[8];
                PWD[0] = address;
                PWD[1] = 0x03;
                PWD[2] = 0x00;
                PWD[3] = 0x18;
                PWD[4] = 0x00;
                PWD[5] = 0x02;
                PWD = Crc16.getCrc16_modbus_Buf(PWD, (uint)(PWD.Length - 2));
                byte[] retBuf = MeterDeal.sendCommandToSerial(0, PWD, ref retLen);

                if (retBuf == null)
                    return null;
                // Anything but a 9-byte reply is rejected.
                if (retLen != 9)
                    return null;
                // A Modbus exception reply carries the function code with its high bit set (0x83),
                // so it fails this check.
                if (retBuf[1] !=0x03)
                    return null;
                // Bytes 3 to 6 are the four data bytes after address, function and byte count.
                commArray[0] = retBuf[3];
                commArray[1] = retBuf[4];
                commArray[2] = retBuf[5];
                commArray[3] = retBuf[6];
            }
            else
            {
                //1.包头
                PWD = new byte[12];
                PWD[0] = System.Convert.ToByte(gui_TCPPacketID>>8);
                PWD[1] = System.Convert.ToByte(gui_TCPPacketID&0xFF);
                PWD[2] = 0x00;
                PWD[3] = 0x00;
                PWD[4] = 0x00;
                PWD[5] = 0x06;
                PWD[6] = address;
                PWD[7] = 0x03;
                PWD[8] = 0x00;
                PWD[9] = 0x18;
                PWD[10] = 0x00;
                PWD[11] = 0x02;
                byte[] retBuf = MeterDeal.sendCommandToTCP( 0, PWD, ref retLen);
                // The id advances after the send whatever the result.
                gui_TCPPacketID++;

                if (retBuf == null)
                    return null;
                // Length byte 7 counts unit id, function, byte count and four data bytes.
                if (retBuf[5] != 0x07)
                    return null;
                if (retBuf[7] != 0x03)
                    return null;
                // Data starts at byte 9: the 6-byte header, unit id, function and byte count come
                // first.
                commArray[0] = retBuf[9];
                commArray[1] = retBuf[10];
                commArray[2] = retBuf[11];
                commArray[3] = retBuf[12];
            }
           return commArray;
        }
        public static bool CheckPWD( byte address, byte[] PWD,byte type)
        {
            #region //赋值

            // Only the first four bytes of PWD are written; shorter or null arrays are rejected
            // before anything is sent.
            if(PWD==null || PWD.Length <4)
                return false ;
            CMeterDataDeal MeterDeal = CMeterDataDeal.getClass();
            // Passed by ref to the send call, which may update it.
            byte retLen =4;
            byte[] commArray;

            #endregion

            #region /封装通讯报文
            if (MeterDeal.m_CommChanel.ChlType == EChlType.Com)
            {
                // 13 bytes: address, function 0x10, register high and low bytes, register count 2,
                // byte count 4, four data bytes, then two bytes left for the CRC.
                byte[] writeData = new byte[13];
                writeData[0] = address;
                writeData[1] = 0x10;
                writeData[2] = 0x00;
                writeData[4] = 0x00;
                writeData[5] = 0x02;
                writeData[6] = 0x04;
                writeData[7] = PWD[0];
                writeData[8] = PWD[1];
                writeData[9] = PWD[2];
                writeData[10] = PWD[3];
                // type 1 writes register 0x0018 and type 2 writes 0x000E; any other type returns
                // false before sending.
                if( 1==type)
                {
                    writeData[3] = 0x18;
                }else if( 2==type){
                    writeData[3] = 0x0E;
                }else{
                    return false;
                }

                writeData = Crc16.getCrc16_modbus_Buf(writeData, (uint)(writeData.Length - 2));
                commArray = MeterDeal.sendCommandToSerial(0, writeData, ref retLen);
                if (commArray == null)
                    return false;
                // Success is judged only by the echoed function code 0x10 at byte 1.
                if (commArray[1] != 0x10)
                    return false;
            }
            else
            {
                //1.包头
                byte[] writeData = new byte[17];
                writeData[0] = System.Convert.ToByte(gui_TCPPacketID >>8);
                writeData[1] = System.Convert.ToByte(gui_TCPPacketID & 0xFF);
                writeData[2] = 0x00;
                writeData[3] = 0x00;
                writeData[4] = 0x00;
                // Length 0x0B = 11: unit id, function, 2 address bytes, 2 count bytes, byte count
                // and 4 data bytes.
                writeData[5] = 0x0B;
                writeData[6] = address;
                writeData[7] = 0x10;
                writeData[8] = 0x00;
                if (1 == type)
                {
                    writeData[9] = 0x18;
                }
                else if (2 == type)
                {
                    writeData[9] = 0x0E;
                }
                else
                {
                    // An invalid type returns before sending, so the packet id is not incremented
                    // in that case.
                    return false;
                }
                writeData[10] = 0x00;
                writeData[11] = 0x02;
                writeData[12] = 0x04;
                writeData[13] = PWD[0];
                writeData[14] = PWD[1];
                writeData[15] = PWD[2];
                writeData[16] = PWD[3]; 

                commArray = MeterDeal.sendCommandToTCP(0, writeData, ref retLen);
                gui_TCPPacketID++;
                if (commArray == null)
                    return false;
                // In a TCP reply the function code sits at byte 7, after the 6-byte header and
                // unit id.
                if (commArray[7] != 0x10)
                return false;
            }

            #endregion

            return true;
        }
        /// <summary>
        /// 报警设置
        /// </summary>
        public static bool Write_AlarmValue(byte address,byte[] reg_addr,float[] alarm_value)
        {
            #region //赋值

            // reg_addr must hold at least 2 bytes (high, low) and alarm_value at least 4 floats,
            // or an index exception is thrown.
            byte[] PWD;
            CMeterDataDeal MeterDeal = CMeterDataDeal.getClass();
            byte retLen = 4;
            byte[] writeData = new byte[4];

            #endregion
            if (MeterDeal.m_CommChanel.ChlType == EChlType.Com)
            {
                // 25 bytes: 7 header bytes (address, function 0x10, register, count 8, byte count
                // 16), 16 data bytes, then 2 for the CRC.
                PWD = new byte[25];
                PWD[0] = address;
                PWD[1] = 0x10;
                PWD[2] = reg_addr[0];
                PWD[3] = reg_addr[1];
                PWD[4] = 0x00;
                PWD[5] = 0x08;
                PWD[6] = 0x10;

                // Float i byte j goes to index 7 + 4i + j, taken from the BitConverter bytes in
                // reverse. On a little-endian machine this puts the most significant byte first:
                // 1.0f gives 00 00 80 3F and is written as 3F 80 00 00.
                for (byte i= 0; i<4; i++)
                {
                    writeData = BitConverter.GetBytes(alarm_value[i]);
                    for (byte j = 0; j < 4; j++)
                    {
                        PWD[j + 7 + i * 4] = writeData[ 3-j];
                    }
                }

                PWD = Crc16.getCrc16_modbus_Buf(PWD, (uint)(PWD.Length - 2));
                byte[] retBuf = MeterDeal.sendCommandToSerial(0, PWD, ref retLen);

                if (retBuf == null)
                    return false;
                // Success is judged only by the echoed function code 0x10.
                if (retBuf[1] != 0x10)
                    return false;
            }
            else
            {
                //1.包头
                PWD = new byte[29];
                PWD[0] = System.Convert.ToByte(gui_TCPPacketID >> 8);
                PWD[1] = System.Convert.ToByte(gui_TCPPacketID & 0xFF);
                PWD[2] = 0x00;
                PWD[3] = 0x00;
                PWD[4] = 0x00;
                // Length 0x17 = 23: unit id, function, 2 address bytes, 2 count bytes, byte count
                // and 16 data bytes.
                PWD[5] = 0x17;
                PWD[6] = address;
                PWD[7] = 0x10;
                PWD[8] = reg_addr[0];
                PWD[9] = reg_addr[1];
          
                PWD[10] = 0x00;
                PWD[11] = 0x08;
                PWD[12] = 0x10;
                // Same byte reversal as the serial frame, offset by the 6-byte TCP header so the
                // data starts at index 13.
                for (byte i = 0; i < 4; i++)
                {
                    writeData = BitConverter.GetBytes(alarm_value[i]);
                    for (byte j = 0; j < 4; j++)
                    {
                        PWD[j + 13 + i * 4] = writeData[3 - j];
                    }
                }
                byte[] retBuf = MeterDeal.sendCommandToTCP(0, PWD, ref retLen);
                gui_TCPPacketID++;

                if (retBuf == null)
                    return false;
                // The function code sits at byte 7 of a TCP reply; only the echo of 0x10 is
                // checked.
                if (retBuf[7] != 0x10)
                    return false;
            }
            return true;
        }
    }
}
