/*
 * Shared types for a device configuration tool: channel kinds, edit modes, serial and socket
 * settings, packed Modbus frame layouts, descriptions of device and meter parameters, database
 * settings, and numeric format codes. It holds no methods, so nothing here keeps state or sets an
 * order of calls. The Modbus structs are byte-packed so that each field sits at a fixed offset in
 * a frame, and every multi-byte frame value is split into separate high and low bytes.
 */
using System;
using System.Data.Odbc;
using System.IO.Ports;
using System.Windows.Forms;
using DHTools;
using System.Security.Policy;
using System.Runtime.InteropServices;

namespace PrivaTor
{
    /// <summary>
    /// 通道类型
    /// </summary>
    public enum EChlType
    {
        /// <summary>
        /// 串口
        /// </summary>
        Com,
        /// <summary>
        /// Socket
        /// </summary>
        SocketTCP,
        /// <summary>
        /// Mbus
        /// </summary>
        Mbus,
    }
    /// <summary>
    /// 表示语言
    /// </summary>
    public enum LanguageType
    {
        /// <summary>
        /// 中文
        /// </summary>
        Chinese = 0,
        /// <summary>
        /// 英文
        /// </summary>
        EngLish = 1
    };
    /// <summary>
    /// 数据输入形式
    /// </summary>
    public enum EInputForm
    {
        /// <summary>
        /// 直接输入数据
        /// </summary>
        InputForm,
        /// <summary>
        /// 选择数据
        /// </summary>
        SelectForm,
        /// <summary>
        /// 时间数据
        /// </summary>
        TimeForm,
        /// <summary>
        /// 费率数据
        /// </summary>
        TariffForm,
        /// <summary>
        /// 测试数据
        /// </summary>
        TestForm,
        /// <summary>
        /// Ip地址数据
        /// </summary>
        IPAddr,
        /// <summary>
        /// Wifi
        /// </summary>
        WIFISet,
    }
    /// <summary>
    /// Serial-port settings; since this is a struct, assigning it copies every field rather than
    /// sharing one instance.
    /// </summary>
    public struct TComParam
    {
        public string ComPort;
        public int BaudRate;
        public Parity parity;
        public int Databit;
        public int StopBit;
    }
    public struct TSocketParam
    {
        public string m_ServerIP;
        public int m_ServerPort;
    }
    /// <summary>
    /// Pack = 1 removes padding, so the six single-byte fields take exactly six bytes in declared
    /// order: address, function code, start register high and low, register count high and low.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct TModBusData
    {
        public byte addr;
        public byte ModBusFun;
        public byte FirstAddr_H;
        public byte FirstAddr_L;
        public byte RegistCount_H;
        public byte RegistCount_L;
    };
    /// <summary>
    /// Same header with the register count left out: four packed bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct TModBusDataEX
    {
        public byte addr;
        public byte ModBusFun;
        public byte FirstAddr_H;
        public byte FirstAddr_L;
    };
    /// <summary>
    /// Six header bytes followed by the embedded six-byte request, twelve bytes in all with Pack =
    /// 1; keeping each length and id as _H and _L bytes puts the high byte first whatever the
    /// platform's byte order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct TModBusTCPData
    {
        public byte PacketID_H;
        public byte PacketID_L;
        public byte ProtocolID_H;
        public byte ProtocolID_L;
        public byte ModBusDataLen_H;
        public byte ModBusDataLen_L;
        public TModBusData modBusData;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct TModBusTCPDataEX
    {
        public byte PacketID_H;
        public byte PacketID_L;
        public byte ProtocolID_H;
        public byte ProtocolID_L;
        public byte ModBusDataLen_H;
        public byte ModBusDataLen_L;
        public TModBusDataEX modBusData;
    }
    /// <summary>
    /// Six request bytes followed by the two-byte crc16, eight bytes packed; unlike the other frame
    /// fields, crc16 is one UInt16, so its byte order in memory is the platform's.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct TModBusRTUData
    {
        public TModBusData modBusData;
        public UInt16 crc16;
    }
    public enum ModBusCommandType
    {
        Read,
        Write,
    }
    /// <summary>
    /// Carries no StructLayout attribute, so field order and padding are left to the runtime; it
    /// holds whole 16-bit values such as RegisterCount, FirstAddr and PacketID, which match the _H
    /// and _L byte pairs in the frame structs.
    /// </summary>
    struct TCommandData
    {
        public UInt16 RegisterCount;
        public byte ModBusFun;
        public byte ReadValueCount;
        public UInt16 FirstAddr;
        public int ProtocolGropID;
        public byte ModBusType;
        public UInt16 PacketID;
        public ModBusCommandType commandType;
    }
    /// <summary>
    /// 通道消息
    /// </summary>
    public struct TChannel
    {
        public EChlType ChlType;//[属性检测]--[通道类型]
        public Object ChlObj;//[属性检测]--[通道对象]
    }
    /// <summary>
    /// 设备参数
    /// </summary>
    public struct TDevParam
    {
        public string FirstAddr;//首地址
        public byte ModBusFunRO;//仅可读时对应的串口功能码
        public byte ModBusFunWO;//仅可写时的串口功能码
        public Int32 Format;//数据格式
        public string Name;//参数名称
        public int minRange;//范围下线
        /// <summary>
        /// The bounds have different types: minRange is signed and can go below zero, while
        /// maxRange is unsigned and can reach 4294967295, above int.MaxValue.
        /// </summary>
        public UInt32 maxRange;//范围上限
        public string sUnits;//编码单位
        public byte Bytes;//与的位置
        public string Value;//值
        public EInputForm FormType;//输入方式
        public bool Verify;//有效性
        public string[] SelList;//装置选择
        public string[] SelValueList;
        public bool ReadOnly;
        public bool WriteOnly;//仅写
    }
    struct C_MeterParam
    {
        public short ParaNum;//参数编号
        public string[] ParaName;//参数名称
        public byte SetType;//参数类型
        public byte RWType;//读写类型
        public byte LockEn;//密码锁有效性
        public byte DataType;//数据类型
        public byte FunCode;//功能码
        public string FirstAddress;//起始地址
        public byte DataCount;//数据长度
        public string TitleName;//参数名称
        public string UnitName;//参数单位
        public int MinValue;//最小值
        public uint MaxValue;//最大值
        public string[] OptionName;//可选项名称
        public UInt16[] OptionValue;//可选项值
        /// <summary>
        /// Being a byte, this count holds at most 255.
        /// </summary>
        public byte OptionNum;//可选项数量
        public string NoteName;
    };
    /// <summary>
    /// MySql配置参数
    /// </summary>
    public struct TMySQL_Config
    {
        public string Server;//服务器地址
        public uint Port;//端口
        public string DBName;//数据库
        public string UserName;//用户名
        public string UserPass;//密码
    }
    /// <summary>
    /// 其他系统配置参数
    /// </summary>
    public struct TSYS_OTHER_Config
    {
        /// <summary>
        /// Left unset, this field holds default(DateTime), which is DateTime.MinValue.
        /// </summary>
        public DateTime LastCalcDLYearMoth;//最后一次统动力计年月
    }
    /// <summary>
    /// 测量主机通讯模式参数功能码定义
    /// </summary>
    public enum CMbusRegisterType
    {
        Address,  // 地址
        BaudRate,//波特率
        Class2Address,//二级转发地址

        ParityAndSbit,

        /// 电流互感器系数
        CT1,
        CT2,
        /// 电压互感器系数
        PT1,
        PT2,

        /// <summary>
        /// No values are given, so each member is numbered from 0 by position: Address 0, BaudRate
        /// 1, Class2Address 2, ParityAndSbit 3, CT1 4, CT2 5, PT1 6, PT2 7, SystemType 8.
        /// </summary>
        SystemType
    }
    /// <summary>
    /// 数据格式: the Format values that Cconfig.getDevParam_ini gives
    /// </summary>
    public enum DataFormat
    {
        Float = 0,
        Double = 1,
        Int16 = 2,
        Int32 = 3,
        UInt32 = 4,
        Int64 = 5,
        Mac = 6,
        UInt16 = 7,
        Date_Year_Month_Day_Week = 8,
        String = 9,
        MeterStatus = 10,
        /// <summary>
        /// HexString and UInt16Hex share the value 11, so they compare equal; a switch can carry
        /// only one case label for 11, and turning 11 back into a name yields just one of the two.
        /// </summary>
        HexString = 11,
        UInt16Hex = 11,
        HandPower = 12,
        DlagOperate = 13,
        CurAngleWithStaute = 14,
        LedSet = 15,
        Float_FaultData = 16,
    }
    /// <summary>
    /// 数值编辑格式 (frmUpdValue)
    /// </summary>
    public enum EFormat
    {
        /// <summary>
        /// Each member takes its number from DataFormat, so (int)EFormat.FM_U4 is 4, the same as
        /// DataFormat.UInt32; FM_SDate at 17 lies one past DataFormat's highest value, 16, so it
        /// matches no DataFormat member.
        /// </summary>
        FM_4S1 = DataFormat.Float,
        FM_U4 = DataFormat.UInt32,
        FM_HEX = DataFormat.HexString,
        FM_SDate = 17,
    }
}
