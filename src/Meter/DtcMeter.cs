/*
 * Holds the ModbusRTU link and serial settings for one temperature controller. CommandCode maps
 * controller parameters to 16-bit register addresses, and Sensor numbers input types from 0 to 17.
 * The constructor only stores its arguments, and the class issues no reads or writes of its own.
 */
using IxroNix.Communication.Modbus;
using IxroNix.Control;
using System.IO.Ports;

namespace IxroNix.Communication.Meter
{
    /// <summary>
    /// 日测温控制仪 DTC1001系列
    /// </summary>
    public class DtcMeter
    {
        /// <summary>
        /// This is the shared link; SyncPortSettings pushes the settings below into it.
        /// </summary>
        public ModbusRTU Master;
        /// <summary>
        /// These initial values are always replaced by the constructor's arguments, whose defaults
        /// are the same.
        /// </summary>
        public int BaudRate = 9600;
        public int DataBits = 8;
        public StopBits StopBits = System.IO.Ports.StopBits.One;
        public Parity Parity = System.IO.Ports.Parity.None;

        /// <summary>
        /// 指令代码列表
        /// </summary>
        public enum CommandCode : ushort
        {
            /// <summary>
            /// 反馈值（显示值）
            /// </summary>
            PV = 0x1000,
            /// <summary>
            /// 温度设定
            /// </summary>
            SV = 0x1001,
            /// <summary>
            /// 输入最大-显示最大值
            /// </summary>
            InPut_Max = 0x1002,
            /// <summary>
            /// 输入最小-显示最小值
            /// </summary>
            InPut_Min = 0x1003,
            /// <summary>
            /// 传感器选择
            /// </summary>
            传感器 = 0x1004,
            /// <summary>
            /// These members are register addresses too. Most step by one from 0x1000, with gaps
            /// such as 0x1017 to 0x101F and 0x1030 to 0x1036.
            /// </summary>
            控制方式 = 0x1005,
            输出1控制选择 = 0x1006,
            第一组控制周期 = 0x1007,
            第二组控制周期 = 0x1008,
            PB比例带设定值 = 0x1009,
            Ti积分设定值 = 0x100A,
            Td微分设定值 = 0x100B,
            积分量默认值 = 0x100C,
            比例控制误差补偿 = 0x100D,
            双输出时COEF设定 = 0x100E,
            双输出时Dead_Band设定 = 0x100F,
            输出1迟滞设定值 = 0x1010,
            输出2迟滞设定值 = 0x1011,
            输出1读写 = 0x1012,
            输出2读写 = 0x1013,
            模拟输出上限调整 = 0x1014,
            模拟输出下限调整 = 0x1015,
            误差补偿 = 0x1016,
            警报1输出模式 = 0x1020,
            警报2输出模式 = 0x1021,
            自动设定通信 = 0x1022,
            输出2控制选择 = 0x1023,
            输出1上限报警值 = 0x1024,
            输出1下限报警值 = 0x1025,
            输出2上限报警值 = 0x1026,
            输出2下限报警值 = 0x1027,
            读写状态 = 0x102A,
            读取CT电流 = 0x102B,
            设定正负比例输出 = 0x102C,
            LED状态 = 0x102E,
            软件版本 = 0x102F,
            比例输出上限 = 0x1037,
            比例输出下限 = 0x1038,
            读取CT警报状态 = 0x1039,
            控制执行停止设定 = 0x1068,
            读写通信地址 = 0x1071,
            读写通信格式 = 0x1072,
            读写通信速度 = 0x1073,
            读写通信位长度 = 0x1074,
            读写通信校验位 = 0x1075,
            读写通信停止位 = 0x1076,
            /// <summary>
            /// These three lie in a separate 0x08xx range, below the 0x1000 block.
            /// </summary>
            温度单位选择 = 0x0811,
            读写自动调谐状态 = 0x0813,
            控制执行停止 = 0x0814
        }

        /// <summary>
        /// 传感器类型
        /// </summary>
        public enum Sensor : ushort
        {
            /// <summary>
            /// Codes run from 0 to 17 with no gaps.
            /// </summary>
            K = 0,
            J = 1,
            T = 2,
            E = 3,
            N = 4,
            R = 5,
            S = 6,
            B = 7,
            L = 8,
            U = 9,
            TXK = 10,
            JPt100 = 11,
            Pt100 = 12,
            /// <summary>
            /// The leading underscore is there because a C# identifier cannot begin with a digit.
            /// </summary>
            _0_5V = 13,
            _0_10V = 14,
            _0_20ma = 15,
            _4_20ma = 16,
            _0_50ma = 17
        }

        /// <summary>
        /// Copies the four settings into Master under Master.Lock and writes only those that
        /// differ.
        /// </summary>
        private void SyncPortSettings()
        {
            lock (Master.Lock)
            {
                if (Master.BaudRate != BaudRate)
                {
                    Master.BaudRate = BaudRate;
                }
                if (Master.DataBits != DataBits)
                {
                    Master.DataBits = DataBits;
                }
                if (Master.StopBits != StopBits)
                {
                    Master.StopBits = StopBits;
                }
                if (Master.Parity != Parity)
                {
                    Master.Parity = Parity;
                }
            }
        }

        /// <summary>
        /// Only stores the link and settings; the port is not opened or reconfigured here.
        /// </summary>
        public DtcMeter(ModbusRTU Master, int BaudRate = 9600, int DataBits = 8, StopBits StopBits = System.IO.Ports.StopBits.One, Parity Parity = Parity.None)
        {
            this.Master = Master;
            this.BaudRate = BaudRate;
            this.DataBits = DataBits;
            this.StopBits = StopBits;
            this.Parity = Parity;
        }
    }
}
