using IxroNix.Communication.Modbus;
using System;

namespace IxroNix.Communication.Weigh
{
    public class ST06D
    {
        /// <summary>
        /// 命令码(16进制说明里写了)
        /// </summary>
       public enum CommandCode : int
        {
            /// <summary>
            /// PV5 and TC both have the value 0x0A, and PV6 and PC2 both have 0x0C, so two names
            /// share one value and a cast back from the number gives only one of them.
            /// </summary>
            TV = 0x0,
            PV1 = 0x2,
            PV2 = 0x4,
            PV3 = 0x6,
            PV4 = 0x8,
            PV5 = 0x0A,
            PV6 = 0x0C,
            TC = 0x0A,
            /// <summary>
            /// PC1 to PC6 run one apart from 0x0B, so SetZero reaches channel n as PC1 plus n.
            /// </summary>
            PC1 = 0x0B,
            PC2 = 0x0C,
            PC3 = 0x0D,
            PC4 = 0x0E,
            PC5 = 0x0F,
            PC6 = 0x10,
        }
        /// <summary>
        /// Modbus的主机类
        /// </summary>
        public ModbusRTU Master;

        /// <summary>
        /// 波特率
        /// </summary>
        public int BaudRate = 9600;
        /// <summary>
        /// 数据位
        /// </summary>
        public int DataBits = 8;
        /// <summary>
        /// 停止位
        /// </summary>
        public System.IO.Ports.StopBits StopBits = System.IO.Ports.StopBits.One;
        /// <summary>
        /// 奇偶校验
        /// </summary>
        public System.IO.Ports.Parity Parity;
        /// <summary>
        /// 0点 定义值的重量
        /// </summary>
        public int[] ZERO;
        /// <summary>
        /// 测量的重量
        /// </summary>
        public int[] Weight;
        /// <summary>
        /// 重量显示修正比例
        /// </summary>
        public double[] Scale;
        /// <summary>
        /// 单位
        /// </summary>
        public string[] unit;
        /// <summary>
        /// 小数位数
        /// </summary>
        public ushort[] DecimalPlaces;
        /// <summary>
        /// 备注
        /// </summary>
        public string[] Remarks;


        /// <summary>
        /// 串口波特率等参数设置
        /// </summary>
        void SyncPortSettings()
        {
            // The master may be shared with other drivers, so its port settings are set back to
            // this device's values under the master's lock before each request.
            lock (Master.Lock)
            {
                if (Master.BaudRate != this.BaudRate) Master.BaudRate = this.BaudRate;
                if (Master.DataBits != this.DataBits) Master.DataBits = this.DataBits;
                if (Master.StopBits != this.StopBits) Master.StopBits = this.StopBits;
                if (Master.Parity != this.Parity) Master.Parity = this.Parity;
            }            
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public ST06D(ModbusRTU Master, int BaudRate = 9600, int DataBits = 8, System.IO.Ports.StopBits StopBits = System.IO.Ports.StopBits.One, System.IO.Ports.Parity Parity = System.IO.Ports.Parity.None)
        {
            this.Master = Master;
            this.BaudRate = BaudRate;
            this.DataBits = DataBits;
            this.StopBits = StopBits;
            this.Parity = Parity;
            // Every per-channel array holds six entries, one for each channel, so a channel index
            // must be from 0 to 5.
            this.ZERO = new int[6];
            this.Weight = new int[6];
            this.Scale = new double[6];
            this.unit = new string[6];
            this.DecimalPlaces = new ushort[6];
            this.Remarks = new string[6];
        }
        /// <summary>
        /// 灵闪置0操作
        /// </summary>
        /// <param name="Index">序号</param>
        /// <returns></returns>
        public bool SetZero(byte slaveStation, ushort Index)
        {
            // When the port is closed nothing is sent and the call returns false.
            // The settings and the write go out under one hold of the master's lock, so a device
            // sharing the master cannot change the settings between them.
            lock (Master.Lock)
            if (Master.IsOpen) {   // 串口波特率等参数设置
                SyncPortSettings();
                //设置灵闪未置0 的相关通道
                bool Result = Master.WriteSingleCoil(slaveStation, (ushort)(ST06D.CommandCode.PC1 + Index), true);
                // Waits a short time after the write before the next request can go out on the
                // shared line.
                System.Threading.Thread.Sleep(1);
                return Result;
      
            }
            return false;
        }
    }
}
